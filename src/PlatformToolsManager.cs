using UnityEngine;

/// <summary>
/// What the layout needs to know of the device.
/// </summary>
public class PlatformToolsManager : SA.Common.Pattern.Singleton<PlatformToolsManager> {
	/// <summary>An iPhone X, whose notch the top of the screen keeps clear of.</summary>
	public bool isiPhoneXDevice;

	void Awake () {
		isiPhoneXDevice = SystemInfo.deviceModel.StartsWith("iPhone10,3") || SystemInfo.deviceModel.StartsWith("iPhone10,6");
	}
}
