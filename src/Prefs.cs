using UnityEngine;

/// <summary>
/// The values saved on the device, over PlayerPrefs.
/// </summary>
public static class Prefs {
	/// <summary>
	/// On the first run, saves the settings' defaults: music and sound effects on.
	/// </summary>
	public static void Initialize()
	{
		if (!PlayerPrefs.HasKey(PrefsKeys.SettingBGM.ToString())) {
			SetInt(PrefsKeys.SettingBGM, 1);
		}
		if (!PlayerPrefs.HasKey(PrefsKeys.SettingSFX.ToString())) {
			SetInt(PrefsKeys.SettingSFX, 1);
		}
	}

	public static bool GetBoolean(PrefsKeys key, bool defaultValue)
	{
		return 0 != GetInt(key, defaultValue ? 1 : 0);
	}

	public static int GetInt(PrefsKeys key, int defaultValue)
	{
		return PlayerPrefs.GetInt(key.ToString(), defaultValue);
	}

	public static void SetInt(PrefsKeys key, int value)
	{
		PlayerPrefs.SetInt(key.ToString(), value);
	}

	public static string GetString(PrefsKeys key)
	{
		return PlayerPrefs.GetString(key.ToString(), string.Empty);
	}

	public static void SetString(PrefsKeys key, string value)
	{
		PlayerPrefs.SetString(key.ToString(), value);
	}
}
