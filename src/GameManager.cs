/// <summary>
/// The game's persistent state: made on first use and kept across scenes. Making it starts the ad system.
/// </summary>
public class GameManager : SA.Common.Pattern.Singleton<GameManager> {
	public GamePlayMode gamePlayMode;
	public LanguageType defalutLanguage = LanguageType.English;
	/// <summary>Games played since the last interstitial.</summary>
	public int showedInterstitialAdCount;
	/// <summary>The gold a multiplayer game costs to enter, and the gold its win gives; set in the lobby.</summary>
	public int multiStartNeedPrice;
	public int multiWinPrice;

	public bool isBillingInitialize;
	/// <summary>Set while a store purchase is under way, when the app may be paused.</summary>
	public bool isPurchasing;

	void Awake () {
		AdMobMediationManager.Instance.Initialize();
	}

	/// <summary>
	/// Connects the device's store.
	/// </summary>
	public void OnBillingInitialize()
	{
		BillingStore.Connect(isConnected => isBillingInitialize = isConnected);
	}
}
