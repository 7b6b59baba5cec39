/*
 * Keeps the game's localized strings from the languageData array of Data/data and serves lookups
 * by key. Either Initialize overload rebuilds the table in the language given by
 * GameManager.Instance.defalutLanguage. The overload taking JsonData reuses a tree that
 * GameDataBase has already parsed. Until one of them runs, lookups behave as if every key were
 * missing.
 */
using System.Collections.Generic;
using UnityEngine;

public class StringDatabase : MonoBehaviour {
	private static Dictionary<string, string> languages;

	public static string NOT_FOUND_STRING
	{
		get
		{
			return "[STRING]";
		}
	}

	/// <summary>
	/// Loads and parses Data/data itself through Common.ResourceLoad, then fills the table the same
	/// way as the other overload.
	/// </summary>
	public static bool Initialize()
	{
		languages = new Dictionary<string, string>();

		TextAsset asset = Common.ResourceLoad("Data/data", FileType.json, true) as TextAsset;
		LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(asset.text);
        jsonData = jsonData["languageData"];
        Debug.Log(string.Format("Start LanguageData. Total Count [{0}] (Data/LanguageData)", jsonData.Count));

		for (int i = 0; i < jsonData.Count; i++) {
			try {
				// If reading the chosen language column fails, for example because the column is
				// absent, that row alone falls back to the English column. A later row with the
				// same StrKey overwrites the earlier one.
				languages[(string)jsonData[i]["StrKey"]] = (string)jsonData[i][GameManager.Instance.defalutLanguage.ToString()];
			} catch (System.Exception) {
				languages[(string)jsonData[i]["StrKey"]] = (string)jsonData[i][LanguageType.English.ToString()];
			}
		}
		Debug.Log(string.Format("Complete LanguageData. Total Count [{0}] (Data/LanguageData).", jsonData.Count));
		return true;
    }

    /// <summary>
    /// Expects the document root and descends into languageData itself.
    /// </summary>
    public static bool Initialize(LitJson.JsonData data)
    {
        languages = new Dictionary<string, string>();

        data = data["languageData"];
        Debug.Log(string.Format("Start LanguageData. Total Count [{0}] (Data/LanguageData)", data.Count));

        for (int i = 0; i < data.Count; i++)
        {
            try
            {
                languages[(string)data[i]["StrKey"]] = (string)data[i][GameManager.Instance.defalutLanguage.ToString()];
            }
            catch (System.Exception)
            {
                languages[(string)data[i]["StrKey"]] = (string)data[i][LanguageType.English.ToString()];
            }
        }
        Debug.Log(string.Format("Complete LanguageData. Total Count [{0}] (Data/LanguageData).", data.Count));
        return true;
    }

    public static string GetString(string strKey)
	{
		// A missing key and a table that was never initialized both produce the [STRING]
		// placeholder.
		string retStr = NOT_FOUND_STRING;
		if (languages != null && languages.ContainsKey(strKey))
		{
			retStr = languages[strKey];
		}
		// Turns escaped backslash-n sequences from the data into real line breaks.
		return retStr.Replace ("\\n", "\n");
	}

	public static string GetStringOrOrgString(string strKey)
	{
		string retStr = NOT_FOUND_STRING;
		if (languages != null && languages.ContainsKey(strKey))
		{
			retStr = languages[strKey];
		}
		// This check runs before the newline conversion, so a missing key is returned exactly as
		// passed in.
		if (retStr == NOT_FOUND_STRING)
		{
			return strKey;
		}
		return retStr.Replace ("\\n", "\n");
	}
}
