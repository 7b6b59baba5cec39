using UnityEngine;

/// <summary>
/// Saves the player's profile to the signed-in player's saved games, then tells the listener how it went.
/// </summary>
public class GameCloudSaveManager : SA.Common.Pattern.Singleton<GameCloudSaveManager> {
	/// <summary>
	/// With isSaveLocal the profile is saved on the device first; else the last one saved there goes. The
	/// listener gets the callback with the result text.
	/// </summary>
	public void SaveToCloud(GameObject listener, string callbackFunction, bool isSaveLocal = false)
	{
		if (isSaveLocal) {
			Common.mainUserInfo.SaveData();
		}
		bool isSaved = UM_GameServiceManager.Instance.SaveGame(PrefsKeys.UserInfo.ToString(), Prefs.GetString(PrefsKeys.UserInfo));
		if (null != listener) {
			listener.SendMessage(callbackFunction, isSaved ? "Saved to the cloud." : "The cloud save failed.", SendMessageOptions.DontRequireReceiver);
		}
	}
}
