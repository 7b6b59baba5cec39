using UnityEngine;

/// <summary>
/// The game's persistent state: made on first use and kept across scenes.
/// </summary>
public class GameManager : SA.Common.Pattern.Singleton<GameManager> {
	public LanguageType defalutLanguage = LanguageType.English;
}
