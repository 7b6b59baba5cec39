using UnityEngine;

/// <summary>
/// The game's persistent state: made on first use and kept across scenes. Making it starts the ad system.
/// </summary>
public class GameManager : SA.Common.Pattern.Singleton<GameManager> {
	public LanguageType defalutLanguage = LanguageType.English;
	/// <summary>Games played since the last interstitial.</summary>
	public int showedInterstitialAdCount;

	void Awake () {
		AdMobMediationManager.Instance.Initialize();
	}
}
