// Stand-ins for Unity's services: Debug (prints to standard output), Application (OpenURL prints the address;
// the network and the device language are settable values), Resources (reads Resources/ beside the program),
// TextAsset, PlayerPrefs (in memory), Input (the host presses keys) and LayerMask.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public enum LogType
	{
		Error,
		Assert,
		Warning,
		Log,
		Exception
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public enum SystemLanguage
	{
		English,
		Japanese,
		Korean,
		Unknown
	}

	public enum KeyCode
	{
		Escape = 27
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		/// <summary>Printed and recorded in EngineLoop.errors.</summary>
		public static void LogError(object message)
		{
			Console.WriteLine("Error: " + message);
			EngineLoop.errors.Add(Convert.ToString(message));
		}

		public static void LogException(Exception exception)
		{
			Console.WriteLine("Exception: " + exception);
			EngineLoop.errors.Add(exception.ToString());
		}
	}

	public static class Application
	{
		public static NetworkReachability internetReachability;

		/// <summary>This machine's language, where it is one the stand-in knows.</summary>
		public static SystemLanguage systemLanguage;

		static Application()
		{
			Reset();
		}

		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL: " + url);
		}

		internal static void Reset()
		{
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
			{
			case "en": systemLanguage = SystemLanguage.English; break;
			case "ja": systemLanguage = SystemLanguage.Japanese; break;
			case "ko": systemLanguage = SystemLanguage.Korean; break;
			default: systemLanguage = SystemLanguage.Unknown; break;
			}
		}
	}

	public class TextAsset : Object
	{
		public TextAsset(string text)
		{
			this.text = text;
		}

		public string text { get; private set; }
	}

	public static class Resources
	{
		/// <summary>A TextAsset when Resources/(path).json or .txt exists, else a blank prefab named after the last part of the path.</summary>
		public static Object Load(string path)
		{
			string name = Path.GetFileName(path);
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			foreach (string extension in new[] { ".json", ".txt" })
			{
				if (File.Exists(file + extension))
				{
					TextAsset asset = new TextAsset(File.ReadAllText(file + extension));
					asset.name = name;
					return asset;
				}
			}
			GameObject prefab = new GameObject(name);
			prefab.isAsset = true;
			return prefab;
		}

		/// <summary>The asset at that path when it is of that type, else null. Any path gives a blank clip.</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset = typeof(AudioClip) == systemTypeInstance ? new AudioClip() : Load(path);
			asset.name = Path.GetFileName(path);
			return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}
	}

	/// <summary>Kept in memory for the run.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }

		public static int GetInt(string key, int defaultValue = 0)
		{
			object value;
			return values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			object value;
			return values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
		}

		public static void DeleteAll()
		{
			values.Clear();
		}
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();

		public static bool GetKeyDown(KeyCode key)
		{
			return pressed.Contains(key);
		}

		/// <summary>Not part of Unity's API: the key is down during the next frame.</summary>
		public static void PressKey(KeyCode key)
		{
			pressed.Add(key);
		}

		internal static void EndFrame()
		{
			pressed.Clear();
		}
	}

	public static class LayerMask
	{
		static readonly Dictionary<string, int> layers = new Dictionary<string, int> { { "Default", 0 }, { "UI", 5 } };

		/// <summary>A number per name: the built-in ones, then the user layers from 8 in the order asked.</summary>
		public static int NameToLayer(string layerName)
		{
			int layer;
			if (!layers.TryGetValue(layerName, out layer))
				layers[layerName] = layer = 8 + layers.Count - 2;
			return layer;
		}
	}
}
