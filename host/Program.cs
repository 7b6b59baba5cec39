// The start. It does what the Unity player and the title and lobby scenes (engine assets, not written here)
// would do, and no more: it registers the scenes' set-ups, loads the game data and the player's profile,
// opens the lobby, starts the chosen mode as the lobby's start button does, then runs frames while it reads
// taps, one a line, from standard input. The exit code is 1 when an error was logged.
//
//   dotnet run --project host -- [MODE [INDEX]]
//
// A tap line is one of:
//   <object path> <Method> [argument]   the message that tapping there sends; the argument becomes the
//                                       method's parameter type (an object path or a new object's name,
//                                       bool, int, float, text, or x,y)
//   wait <seconds>      runs frames
//   key <KeyCode>       presses a key for a frame (Escape is the back key)
//   pause <true|false>  sends OnApplicationPause
//   show [<object path>]  prints the active objects with their labels, sprites, buttons and sliders
using System;
using System.Globalization;
using System.Reflection;
using System.Text;
using Assets.Scripts.Util;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	public static int Main(string[] args)
	{
		Start(args.Length > 0 ? EnumUtil<GamePlayMode>.Parse(args[0]) : GamePlayMode.Single_Stage, args.Length > 1 ? int.Parse(args[1]) : 0);
		string line;
		while (null != (line = Console.ReadLine()))
			Tap(line);
		return 0 == EngineLoop.errors.Count ? 0 : 1;
	}

	/// <summary>The title's part, then the lobby, then the lobby's start button's part.</summary>
	public static void Start(GamePlayMode mode, int index)
	{
		Prefs.Initialize();
		GameDataBase.GetInstance().LoadData();
		Common.mainUserInfo = new UserInfo();
		Common.mainUserInfo.LoadData();
		RegisterScenes();
		LoadScene("1_Lobby");
		StartGame(mode, index);
	}

	public static void RegisterScenes()
	{
		SceneManager.Register("1_Lobby", () => new GameObject("MainLobby").AddComponent<MainLobbyController>());
		GameDataBase data = GameDataBase.GetInstance();
		foreach (StageData stage in data.stageDatase.Values)
			SceneManager.Register(stage.mapSceneName, () => BuildGameScene());
		foreach (StageData stage in data.singleModeDatase.Values)
			SceneManager.Register(stage.mapSceneName, () => BuildGameScene());
		SceneManager.Register(data.singleMiniDatase.mapSceneName, () => BuildGameScene());
	}

	/// <summary>
	/// The game scene: InGameManager on the object EquipmentViewContainer looks for, with its players and
	/// top bars wired as the scene would, before it wakes.
	/// </summary>
	public static InGameManager BuildGameScene()
	{
		GameObject root = new GameObject("InGameControllerContainer");
		root.SetActive(false);
		InGameManager manager = root.AddComponent<InGameManager>();
		manager.mainPlayer = Child<PlayerManager>(root, "mainPlayer");
		manager.rivalPlayer = Child<PlayerManager>(root, "rivalPlayer");
		manager.offlineBattlePlayer2 = Child<PlayerManager>(root, "offlineBattlePlayer2");
		manager.stageInfoTop = Child<StageInfoTopInfoContainer>(root, "stageInfoTop");
		manager.singleModeInfoTop = Child<SingleModeTopInfoContainer>(root, "singleModeInfoTop");
		manager.multiTunbaseInfoTop = Child<MultiTurnBaseTopInfoContaier>(root, "multiTunbaseInfoTop");
		GameObject playerInfos = manager.multiTunbaseInfoTop.transform.Find("playerInfos").gameObject;
		manager.multiTunbaseInfoTop.playerInfos = new[] { Child<MultiTurnBasePlayerInfo>(playerInfos, "0"), Child<MultiTurnBasePlayerInfo>(playerInfos, "1") };
		// Shown only while the scene loads, and at the end of a two-player game.
		manager.loadingPanel.SetActive(false);
		manager.multiResultContainer.SetActive(false);
		root.SetActive(true);
		return manager;
	}

	static T Child<T>(GameObject parent, string name) where T : Component
	{
		GameObject child = new GameObject(name);
		child.transform.SetParent(parent.transform);
		return child.AddComponent<T>();
	}

	/// <summary>
	/// The lobby's start button: the mode and what it plays (the computer rival for a multiplayer mode when
	/// no network room was joined, as none can be here, and the second local player for an offline battle),
	/// then its map scene.
	/// </summary>
	public static void StartGame(GamePlayMode mode, int index)
	{
		GameDataBase data = GameDataBase.GetInstance();
		GameManager.Instance.gamePlayMode = mode;
		if (GamePlayMode.Single_Mode == mode)
			Common.nowStageData = Common.singleModeData = data.singleModeDatase[index];
		else if (GamePlayMode.Single_Mini == mode)
			Common.nowStageData = data.singleMiniDatase;
		else
			Common.nowStageData = data.stageDatase[index];

		if (GamePlayMode.Multi_1 <= mode && mode <= GamePlayMode.Multi_5)
		{
			MultiAIManager.Instance.isMultiAIStart = !NetworkManager.Instance.isConnected;
			GameManager.Instance.multiStartNeedPrice = 100 * (mode - GamePlayMode.Multi_1 + 1);
			GameManager.Instance.multiWinPrice = 2 * GameManager.Instance.multiStartNeedPrice;
		}
		if (GamePlayMode.Multi_1 <= mode && mode <= GamePlayMode.OfflineBattle)
		{
			NetworkManager.Instance.ResetBattleInfo();
			Common.rivalUserInfo = new UserInfo();
		}
		LoadScene(Common.nowStageData.mapSceneName);
	}

	static void LoadScene(string sceneName)
	{
		AsyncOperation loading = SceneManager.LoadSceneAsync(sceneName);
		while (!loading.isDone)
			EngineLoop.Frame();
	}

	/// <summary>Does what a tap line says; a tap takes a frame.</summary>
	public static void Tap(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (0 == words.Length)
			return;
		try
		{
			switch (words[0])
			{
			case "wait":
				EngineLoop.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
				return;
			case "key":
				Input.PressKey(EnumUtil<KeyCode>.Parse(words[1]));
				break;
			case "pause":
				EngineLoop.SendApplicationPause(bool.Parse(words[1]));
				break;
			case "show":
				foreach (GameObject root in words.Length > 1 ? new[] { GameObject.Find(words[1]) } : SceneManager.GetActiveScene().GetRootGameObjects())
					Show(root, string.Empty);
				return;
			default:
				GameObject target = GameObject.Find(words[0]);
				if (null == target)
				{
					Console.WriteLine("No active object at " + words[0]);
					return;
				}
				if (words.Length > 2)
					target.SendMessage(words[1], Argument(target, words[1], words[2]));
				else
					target.SendMessage(words[1]);
				break;
			}
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
		EngineLoop.Frame();
	}

	/// <summary>The tap's argument as the type of the receiving method's parameter.</summary>
	static object Argument(GameObject target, string methodName, string text)
	{
		foreach (Component component in target.GetComponents<MonoBehaviour>())
		{
			foreach (MethodInfo method in component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (method.Name != methodName || 1 != method.GetParameters().Length)
					continue;
				Type type = method.GetParameters()[0].ParameterType;
				if (typeof(GameObject) == type)
					return GameObject.Find(text) ?? new GameObject(text);
				if (typeof(Component).IsAssignableFrom(type))
					return GameObject.Find(text).GetComponent(type);
				if (typeof(Vector2) == type)
				{
					string[] xy = text.Split(',');
					return new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
				}
				return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
			}
		}
		return text;
	}

	static void Show(GameObject go, string indent)
	{
		if (null == go || !go.activeInHierarchy)
			return;
		StringBuilder line = new StringBuilder(indent + go.name);
		foreach (UILabel label in go.GetComponents<UILabel>())
			line.Append(" label=\"" + label.text.Replace("\n", "\\n") + "\"");
		foreach (UISprite sprite in go.GetComponents<UISprite>())
			line.Append(" sprite=" + sprite.spriteName);
		foreach (UIButton button in go.GetComponents<UIButton>())
			line.Append(button.isEnabled ? " button=enabled" : " button=disabled");
		foreach (UISlider slider in go.GetComponents<UISlider>())
			line.Append(" slider=" + slider.value.ToString("0.##", CultureInfo.InvariantCulture));
		Console.WriteLine(line);
		foreach (Transform child in go.transform)
			Show(child.gameObject, indent + "  ");
	}
}
