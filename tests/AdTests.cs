/*
 * Drives the ad manager through its public calls and checks what the game's callbacks receive.
 * ShowVideo records each reported result and counts the close callback.
 * AdNetwork.closeNextVideoEarly and AdNetwork.nextRequestFailure shape only the next video or
 * request. EngineLoop.Run advances engine time so that reloads, waiting limits and close delays
 * can happen. The GameTest base resets the engine, the ad network and the user before each test,
 * and its Dispose fails the test if an error was logged.
 */
using System.Collections.Generic;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;
using AdsResult = AdMobMediationManager.AdsResult;

public class AdTests : GameTest
{
	/// <summary>
	/// Holds every AdsResult given to the first callback, in order. xUnit makes a new instance for
	/// each test, so this list and closes start empty.
	/// </summary>
	readonly List<AdsResult> results = new List<AdsResult>();
	int closes;

	void ShowVideo()
	{
		// The message is dropped and only the result is kept. closes counts the second callback,
		// which is the close path.
		AdMobMediationManager.Instance.ShowRewardBasedVideo((result, message) => results.Add(result), () => closes++);
	}

	[Fact]
	public void RewardedVideoReportsRewardedOnceAndLoadsTheNext()
	{
		// Made on first use, the game manager has started the ad system, which has loaded a video.
		Assert.NotNull(GameManager.Instance);
		ShowVideo();
		Assert.Equal(new[] { AdsResult.Rewarded }, results);
		Assert.Equal(0, closes);
		// Showing uses up the loaded video, so nothing is loaded right after the reward.
		Assert.False(RewardBasedVideoAd.Instance.IsLoaded());
		EngineLoop.Run(1.1f);
		// After 1.1 s of engine time a new video has loaded. The unchanged result list shows the
		// reward was reported once.
		Assert.True(RewardBasedVideoAd.Instance.IsLoaded());
		Assert.Equal(new[] { AdsResult.Rewarded }, results);
	}

	[Fact]
	public void VideoClosedEarlyReportsClosedAndOfflineOnlyCloses()
	{
		AdNetwork.closeNextVideoEarly = true;
		ShowVideo();
		Assert.Equal(new[] { AdsResult.Closed }, results);

		// Offline, the second show adds no result. Across both shows the close callback has run
		// once.
		Application.internetReachability = NetworkReachability.NotReachable;
		ShowVideo();
		Assert.Equal(new[] { AdsResult.Closed }, results);
		Assert.Equal(1, closes);
	}

	[Fact]
	public void VideoThatNeverLoadsReportsLoadFailAfterTheWaitingTime()
	{
		// Only the next request fails, so the video that LoadRewarded asks for never arrives while
		// ShowVideo waits.
		AdNetwork.nextRequestFailure = "No fill";
		AdMobMediationManager.Instance.LoadRewarded();
		ShowVideo();
		EngineLoop.Run(4.9f);
		Assert.Empty(results);
		// No result by 4.9 s and LoadFail by 5.1 s puts the waiting limit between the two. By then
		// a later request has loaded a video.
		EngineLoop.Run(0.2f);
		Assert.Equal(new[] { AdsResult.LoadFail }, results);
		Assert.True(RewardBasedVideoAd.Instance.IsLoaded());
	}

	[Fact]
	public void InterstitialMutesTheSoundThatWasOnAndRestoresTheSavedSettingsAfterItCloses()
	{
		AdMobMediationManager ads = AdMobMediationManager.Instance;
		// With the count set to 3, showing the interstitial resets it to 0.
		GameManager.Instance.showedInterstitialAdCount = 3;
		ads.LoadInterstitialAdx();
		InterstitialAd shown = ads._Interstitial_Adx;
		Assert.True(shown.IsLoaded());

		ads.ShowInterstitialAdx(() => closes++);
		Assert.False(shown.IsLoaded());
		Assert.Equal(0, GameManager.Instance.showedInterstitialAdCount);
		Assert.False(SoundManager.Instance.IsPlayBGM());
		Assert.DoesNotContain("Sound plays", Printed(() => SoundManager.Instance.PlaySFX("std_clearstage")));
		// BGM is switched off in the saved prefs while the ad is up. After the close, BGM stays
		// off because the saved settings are restored, while effects play again.
		Prefs.SetInt(PrefsKeys.SettingBGM, 0);
		Assert.Equal(0, closes);

		EngineLoop.Run(0.6f);
		Assert.Equal(1, closes);
		Assert.False(SoundManager.Instance.IsPlayBGM());
		Assert.Contains("Sound plays std_clearstage", Printed(() => SoundManager.Instance.PlaySFX("std_clearstage")));
		// Closing replaces the shown ad with a newly loaded one.
		Assert.NotSame(shown, ads._Interstitial_Adx);
		Assert.True(ads._Interstitial_Adx.IsLoaded());
		// Another second of engine time brings no second close call.
		EngineLoop.Run(1f);
		Assert.Equal(1, closes);
	}

	[Fact]
	public void InterstitialThatIsNotLoadedRunsTheClosePathAtOnce()
	{
		AdMobMediationManager.Instance.ShowInterstitial(() => closes++);
		// Nothing is loaded, so no interstitial plays and the close runs after 0.6 s. An exchange
		// ad is loaded afterwards.
		Assert.False(AdMobMediationManager.Instance.isPlayInterstitial);
		EngineLoop.Run(0.6f);
		Assert.Equal(1, closes);
		Assert.True(AdMobMediationManager.Instance._Interstitial_Adx.IsLoaded());

		// Only the exchange ad is loaded: the second source's show closes at once.
		AdMobMediationManager.Instance.ShowInterstitial(() => closes++);
		EngineLoop.Run(0.6f);
		Assert.Equal(2, closes);
	}

	[Fact]
	public void ExchangeBannerAndInterstitialFallBackToTheSecondSource()
	{
		AdMobMediationManager ads = AdMobMediationManager.Instance;
		AdNetwork.nextRequestFailure = "No fill";
		// The exchange banner fails with No fill, its failure is printed, and then the second
		// source's banner reports loaded.
		string printed = Printed(ads.LoadBannerAdx);
		Assert.Contains("received with message Adx : No fill", printed);
		Assert.Contains("HandleAdLoaded event received : ", printed);

		AdNetwork.nextRequestFailure = "No fill";
		ads.LoadInterstitialAdx();
		// After the failure the exchange interstitial is null, and the second source's ad is
		// loaded and flagged.
		Assert.Null(ads._Interstitial_Adx);
		Assert.True(ads._Interstitial.IsLoaded());
		Assert.True(ads.isLoadedInterstitial);

		// Only the second source's ad is loaded: the exchange show closes at once.
		ads.ShowInterstitialAdx(() => closes++);
		// Makes the request after this close fail. The second source's ad stays loaded.
		AdNetwork.nextRequestFailure = "No fill";
		EngineLoop.Run(0.6f);
		Assert.Equal(1, closes);
		Assert.True(ads._Interstitial.IsLoaded());

		// A game scene's start destroys the banners, and that ad with them, then loads the next.
		ads.DestroyBanner();
		ads.LoadInterstitialAdx();
		Assert.True(ads._Interstitial_Adx.IsLoaded());
	}
}
