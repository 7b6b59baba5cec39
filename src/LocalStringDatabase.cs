/*
 * Loads a per-language string table from the JSON resource Data/localString and answers lookups by
 * key, in its own table separate from StringDatabase's. Initialize must run first; until then both
 * getters treat every key as missing.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocalStringDatabase : MonoBehaviour
{
    /// <summary>
    /// Replaced, not merged, by each Initialize call.
    /// </summary>
    private static Dictionary<string, string> languages;

    public static string NOT_FOUND_STRING
    {
        get
        {
            return "[STRING]";
        }
    }

    public static bool Initialize(LanguageType langType)
    {
        languages = new Dictionary<string, string>();

        TextAsset asset = Common.ResourceLoad("Data/localString", FileType.json, true) as TextAsset;
        LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(asset.text);
        jsonData = jsonData["locallanguageData"];
        Debug.Log(string.Format("Start LanguageData. Total Count [{0}] (Data/locallanguageData)", jsonData.Count));

        for (int i = 0; i < jsonData.Count; i++)
        {
            try
            {
                // Reads the column named after the requested language. If that read throws, for
                // example because the column is absent, the English column is used instead. A
                // repeated StrKey overwrites the earlier row.
                languages[(string)jsonData[i]["StrKey"]] = (string)jsonData[i][langType.ToString()];
            }
            catch (System.Exception)
            {
                languages[(string)jsonData[i]["StrKey"]] = (string)jsonData[i][LanguageType.English.ToString()];
            }
        }
        Debug.Log(string.Format("Complete LanguageData. Total Count [{0}] (Data/locallanguageData).", jsonData.Count));
        return true;
    }
    public static string GetString(string strKey)
    {
        string retStr = NOT_FOUND_STRING;
        if (languages != null && languages.ContainsKey(strKey))
        {
            retStr = languages[strKey];
        }
        // Turns the two-character sequence backslash-n from the data into a real newline.
        return retStr.Replace("\\n", "\n");
    }

    public static string GetStringOrOrgString(string strKey)
    {
        string retStr = NOT_FOUND_STRING;
        if (languages != null && languages.ContainsKey(strKey))
        {
            retStr = languages[strKey];
        }
        // A missing key returns the key itself, so untranslated text shows up as its key.
        if (retStr == NOT_FOUND_STRING)
        {
            return strKey;
        }
        return retStr.Replace("\\n", "\n");
    }
}
