using System.Collections.Generic;
using UnityEngine.Analytics;

/// <summary>
/// Reports the players' retention: each start and continue of a play mode.
/// </summary>
public class ExtraSDKManager : SA.Common.Pattern.Singleton<ExtraSDKManager> {
	public void Retention(string gamePlayMode, string eventName)
	{
		Analytics.CustomEvent(eventName, new Dictionary<string, object> { { "mode", gamePlayMode } });
	}
}
