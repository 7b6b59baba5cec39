using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Values and helpers shared across scenes.
/// </summary>
public static class Common {
	private static Dictionary<string, Object> resourceCache = new Dictionary<string, Object>();

	/// <summary>The player's profile.</summary>
	public static UserInfo mainUserInfo;
	/// <summary>The rival's: the computer's, or the second local player's.</summary>
	public static UserInfo rivalUserInfo;

	/// <summary>What the game scene plays, chosen in the lobby.</summary>
	public static StageData nowStageData;
	public static SingleModeData singleModeData;

	/// <summary>The game scene's manager, set when it wakes.</summary>
	public static InGameManager InGameManager;
	/// <summary>The stage's object, which popups shown where a target was hit are attached to.</summary>
	public static GameObject AttachTargetObject;

	/// <summary>The cash price of a stage's first, second and later continues.</summary>
	public static int[] stageContinueCashValue = { 10, 20, 30 };
	/// <summary>The bullets a continue gives.</summary>
	public static int stageContinueAddBullet = 3;
	/// <summary>The multiplayer score a win gives, in each mode from Multi_1.</summary>
	public static int[] multiPrize = { 10, 20, 30, 40, 50 };

	/// <summary>The chance, in percent, that a bonus target appears on a turn, and that it is a cash one.</summary>
	public static float appearBonusTargetPer = 30f;
	public static float appearCashTargetPer = 20f;

	/// <summary>The zoom shown, in meters, for a scope zoom of 0, and the sight camera's field of view then.</summary>
	public static float defaultZoomUIMeter = 100f;
	public static float defaultZoomValue = 40f;
	/// <summary>The meters a bullet drifts for each meter flown in a 1 m/s wind.</summary>
	public static float windPowerAdjustValue = 0.01f;

	/// <summary>
	/// Loads an asset from Resources as the type of the file. With isCache the asset is kept, and later
	/// loads of the same path get it, until ResourceUnload releases it.
	/// </summary>
	public static Object ResourceLoad(string path, FileType fileType = FileType.prefab, bool isCache = false)
	{
		Object resource;
		if (resourceCache.TryGetValue(path, out resource)) {
			return resource;
		}

		resource = Resources.Load(path, (FileType.json == fileType) ? typeof(TextAsset) : typeof(GameObject));
		if (null == resource) {
			Debug.Log("Not found resource. : " + path);
		} else if (isCache) {
			resourceCache[path] = resource;
		}
		return resource;
	}

	public static void ResourceUnload(string path)
	{
		resourceCache.Remove(path);
	}

	/// <summary>
	/// The device language as the language code the ad and cross-promotion pages take.
	/// </summary>
	public static string GetDeviceLangByAds()
	{
		switch (Application.systemLanguage) {
		case SystemLanguage.Korean:
			return "ko";
		case SystemLanguage.Japanese:
			return "ja";
		default:
			return "en";
		}
	}
}
