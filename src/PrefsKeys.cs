/// <summary>
/// The keys of the values saved on the device.
/// </summary>
public enum PrefsKeys {
	SettingBGM,
	SettingSFX,
	ReviewPopupShowCount,
	UserInfo
}
