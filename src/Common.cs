using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Values and helpers shared across scenes.
/// </summary>
public static class Common {
	private static Dictionary<string, Object> resourceCache = new Dictionary<string, Object>();

	/// <summary>The player's profile.</summary>
	public static UserInfo mainUserInfo;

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
