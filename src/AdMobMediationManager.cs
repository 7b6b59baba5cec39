/*
 * Runs banner, interstitial and rewarded-video ads through the Google Mobile Ads API, with one
 * persistent component reached through Instance. Banners and interstitials each have two ad units:
 * an Adx unit is tried first, and a load failure there falls back to the plain AdMob unit. Both
 * interstitial units share the isLoadedInterstitial and isInterstitialLoading flags, so only one
 * interstitial is loaded or loading at a time. A show call mutes the game's audio and stores the
 * caller's callback, and a close path restores the audio, runs the callback once and loads the
 * next ad. Initialize must run before any rewarded-video call, because it fetches the rewarded
 * singleton and sets the wait limit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using UnityEngine;

public class AdMobMediationManager : MonoBehaviour
{
    /// <summary>
    /// Result passed to a rewarded-video caller: LoadFail after the wait for a loaded video times
    /// out, Rewarded when the reward event fires, and Closed when the video closes before any
    /// reward was reported.
    /// </summary>
    public enum AdsResult
    {
        LoadFail,
        Rewarded,
        Closed
    }

    /// <summary>
    /// Cached singleton, filled lazily by Instance.
    /// </summary>
    private static AdMobMediationManager _instance;

    private int stansAssetBannerId;
    private bool isShowStansAssetBanner = false;

    /// <summary>
    /// timer counts seconds while StartShowAd waits for a video, and waitingTime is its limit in
    /// seconds; Initialize sets the limit to 5, and before that it is the int default of 0, so a
    /// wait would time out on its first frame.
    /// </summary>
    float timer;
    int waitingTime;

    /// <summary>
    /// Stops a second Initialize call from repeating the rewarded event subscriptions, which would
    /// run each handler twice per event.
    /// </summary>
    private bool isInitialized = false;
    /// <summary>
    /// Callbacks of the current show request. closeCallback is shared by both interstitial paths
    /// and the rewarded path, so a new show request replaces any earlier, pending one.
    /// </summary>
    private System.Action<AdsResult, string> resultCallback;
    private System.Action closeCallback;
    /// <summary>
    /// True from a show call until its close path runs; the close handlers return early when it is
    /// false, so the close work runs only once per show.
    /// </summary>
    public bool isPlayInterstitial;

    /// <summary>
    /// Loaded and in-flight flags shared by both interstitial units; each Load method returns early
    /// while either is true.
    /// </summary>
    public bool isLoadedInterstitial;
    public bool isInterstitialLoading;

    /// <summary>
    /// Audio state captured before an interstitial so the close coroutine knows whether to turn
    /// music and effects back on.
    /// </summary>
    public bool IsPlayingBGM = false;
    public bool IsPlayingSFX = false;

    #region AD VARIABLE

    private BannerView _SmallBannerView_Adx;
    private BannerView _SmallBannerView;
    private NativeExpressAdView _MiddleBannerView;
    public InterstitialAd _Interstitial_Adx;
    public InterstitialAd _Interstitial;
    private RewardBasedVideoAd _RewardBasedVideo;

    string bannerId = string.Empty;
    string videoAdLoadFailMsg = string.Empty;
    string _strAdSmallBannerUnitID_Adx = string.Empty;
    string _strAdSmallBannerUnitID = string.Empty;
    string _strAdMiddleBannerUnitID = string.Empty;
    string _strAdInterstitialUnitID_Adx = string.Empty;
    string _strAdInterstitialUnitID = string.Empty;
    string _strAdRewardedUnitID = string.Empty;

    #endregion

    /// <summary>
    /// Returns the scene's existing component or, if none exists, creates one on a new GameObject
    /// that survives scene loads.
    /// </summary>
    public static AdMobMediationManager Instance
    {
        get
        {
            if (null == _instance)
            {
                // A component already in the scene is reused, so placing one in a scene does not
                // produce a second manager.
                _instance = FindObjectOfType<AdMobMediationManager>();
                if (!_instance)
                {
                    GameObject go = new GameObject("AdMobMediationManager");
                    _instance = go.AddComponent(typeof(AdMobMediationManager)) as AdMobMediationManager;
                    DontDestroyOnLoad(go);
                }
            }

            return _instance;
        }
    }

    /// <summary>
    /// Sets the wait limit, does one-time setup and then requests a rewarded video; the limit reset
    /// and the request run on every call, not just the first.
    /// </summary>
    public void Initialize()
    {
        timer = 0.0f;
        waitingTime = 5;

        if (!isInitialized)
        {
            Debug.Log("INITIALIZING AD SYSTEM");
            this.isInitialized = true;

            // Needed even after Instance, because an instance found in the scene was not marked to
            // survive scene loads there.
            DontDestroyOnLoad(this.gameObject);

            #region AD_UNIT_ID
            _strAdSmallBannerUnitID_Adx = "<ADX_BANNER_AD_UNIT_ID>";
            _strAdSmallBannerUnitID = "<ADMOB_BANNER_AD_UNIT_ID>";
            _strAdMiddleBannerUnitID = string.Empty;
            _strAdInterstitialUnitID_Adx = "<ADX_INTERSTITIAL_AD_UNIT_ID>";
            _strAdInterstitialUnitID = "<ADMOB_INTERSTITIAL_AD_UNIT_ID>";
            _strAdRewardedUnitID = "<ADMOB_REWARDED_AD_UNIT_ID>";
            #endregion

            // rv
            _RewardBasedVideo = RewardBasedVideoAd.Instance;
            // The rewarded object is one shared instance, so these handlers stay subscribed for
            // the app's lifetime; that is why the isInitialized guard matters.
            _RewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
            _RewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
            _RewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
            _RewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
            _RewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
            _RewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
            _RewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
        }

        // Outside the guard, so calling Initialize again also requests a new rewarded video.
        LoadRewarded();
    }

    /// <summary>
    /// Builds a request with no targeting options; every banner and interstitial load uses it.
    /// </summary>
    private AdRequest CreateAdRequest()
    {
        return new AdRequest.Builder()
        .Build();
    }

    #region BANNER

    /// <summary>
    /// Requests the Adx top banner, sized 320x50. Does nothing when the device reports no network.
    /// If this unit fails, HandleAdFailedToLoadAdx destroys it and loads the AdMob banner in its
    /// place.
    /// </summary>
    public void LoadBannerAdx()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
            return;

        // Create a 320x50 banner at the top of the screen.
        _SmallBannerView_Adx = new BannerView(_strAdSmallBannerUnitID_Adx, AdSize.Banner, AdPosition.Top);

        // Register for ad events.
        _SmallBannerView_Adx.OnAdLoaded += HandleAdLoadedAdx;
        _SmallBannerView_Adx.OnAdFailedToLoad += HandleAdFailedToLoadAdx;
        _SmallBannerView_Adx.OnAdOpening += HandleAdOpenedAdx;
        _SmallBannerView_Adx.OnAdClosed += HandleAdClosedAdx;
        _SmallBannerView_Adx.OnAdLeavingApplication += HandleAdLeftApplicationAdx;

        // Handlers are attached before LoadAd so a load or failure event is not missed.
        _SmallBannerView_Adx.LoadAd(this.CreateAdRequest());
        // Load a banner ad.

        Debug.Log("Request Small Banner.");
    }

    /// <summary>
    /// Requests the AdMob top banner, used directly or as the fallback for the Adx one; its failure
    /// handler only logs, so there is no further fallback.
    /// </summary>
    public void LoadBanner()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
            return;

        // Create a 320x50 banner at the top of the screen.
        _SmallBannerView = new BannerView(_strAdSmallBannerUnitID, AdSize.Banner, AdPosition.Top);

        // Register for ad events.
        _SmallBannerView.OnAdLoaded += HandleAdLoaded;
        _SmallBannerView.OnAdFailedToLoad += HandleAdFailedToLoad;
        _SmallBannerView.OnAdOpening += HandleAdOpened;
        _SmallBannerView.OnAdClosed += HandleAdClosed;
        _SmallBannerView.OnAdLeavingApplication += HandleAdLeftApplication;

        _SmallBannerView.LoadAd(this.CreateAdRequest());
        // Load a banner ad.

        Debug.Log("Request Small Banner.");
    }

    /// <summary>
    /// Hides whichever banner views exist but keeps them, unlike DestroyBanner.
    /// </summary>
    public void HideBanner()
    {
        if (_SmallBannerView_Adx != null)
            _SmallBannerView_Adx.Hide();
        if (_SmallBannerView != null)
            _SmallBannerView.Hide();
        if (_MiddleBannerView != null)
            _MiddleBannerView.Hide();
        Debug.Log("Hide Banner.");
    }

    /// <summary>
    /// Also destroys the second-source interstitial, so a banner teardown discards any loaded ad
    /// from that source and lets a new one load.
    /// </summary>
    public void DestroyBanner()
    {
        if (_SmallBannerView_Adx != null)
            _SmallBannerView_Adx.Destroy();
        if (_SmallBannerView != null)
            _SmallBannerView.Destroy();
        if (_MiddleBannerView != null)
            _MiddleBannerView.Destroy();
        // The flag is cleared only when this interstitial holds a loaded ad, so the next Load call
        // is not blocked by an ad that is about to be destroyed.
        if (_Interstitial != null)
        {
            if (_Interstitial.IsLoaded())
                isLoadedInterstitial = false;
            _Interstitial.Destroy();
        }
        Debug.Log("Destroy Banner.");
    }

    #endregion

    #region INTERSTITIAL

    /// <summary>
    /// Loads the Adx interstitial. On failure, HandleInterstitialFailedToLoadAdx switches to the
    /// AdMob unit.
    /// </summary>
    public void LoadInterstitialAdx()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
            return;

        // Because the flags are shared, a ready or pending AdMob interstitial also blocks this
        // load.
        if (isLoadedInterstitial || isInterstitialLoading)
            return;

        isLoadedInterstitial = false;
        isInterstitialLoading = true;

        // Any earlier Adx ad is destroyed before a new object replaces the reference, so only one
        // Adx interstitial exists at a time.
        if (_Interstitial_Adx != null)
            _Interstitial_Adx.Destroy();
        _Interstitial_Adx = new InterstitialAd(_strAdInterstitialUnitID_Adx);

        // Called when an ad request has successfully loaded.
        this._Interstitial_Adx.OnAdLoaded += HandleInterstitialLoadedAdx;
        // Called when an ad request failed to load.
        this._Interstitial_Adx.OnAdFailedToLoad += HandleInterstitialFailedToLoadAdx;

        // Load an interstitial ad.
        this._Interstitial_Adx.LoadAd(CreateAdRequest());

        Debug.Log("Request Interstitial Adx.");
    }

    /// <summary>
    /// Shows the Adx interstitial, or takes the close path at once if nothing can be shown, so
    /// closeCallback is always scheduled to run either way.
    /// </summary>
    public void ShowInterstitialAdx(Action closeCallback)
    {
        isPlayInterstitial = true;
        this.closeCallback = closeCallback;

        // The close handler is attached here, not at load time, and removed again in
        // OnCloseInterstitialAdx, so each show gets exactly one subscription.
        if (_Interstitial_Adx != null)
            _Interstitial_Adx.OnAdClosed += OnCloseInterstitialAdx;

        // The counter on GameManager is reset even when no ad is actually shown.
        GameManager.Instance.showedInterstitialAdCount = 0;
        IsPlayingBGM = SoundManager.Instance.IsPlayBGM();
        // Effects state comes from the saved setting (default true), while music state comes from
        // what SoundManager is playing right now.
        IsPlayingSFX = Prefs.GetBoolean(PrefsKeys.SettingSFX, true);

        if (IsPlayingBGM)
            SoundManager.Instance.SetEnableBGM(false);

        if (IsPlayingSFX)
            SoundManager.Instance.SetEnableSFX(false);

        // Any one of these sends the call to the immediate close path: the shared flag not set, no
        // network, no ad object, or the SDK reporting nothing loaded.
        if (!isLoadedInterstitial || (Application.internetReachability == NetworkReachability.NotReachable) || (null == _Interstitial_Adx) || (!_Interstitial_Adx.IsLoaded()))
        {
            OnCloseInterstitialAdx();
        }
        else
        {
            _Interstitial_Adx.Show();
        }
    }

    /// <summary>
    /// Runs both from the SDK close event and directly from ShowInterstitialAdx, so its parameters
    /// are optional.
    /// </summary>
    public void OnCloseInterstitialAdx(object sender = null, EventArgs args = null)
    {
        // Returns early if this show was already closed, so the callback and reload are not
        // repeated.
        if (!isPlayInterstitial)
            return;

        Debug.Log("OnCloseInterstitialAdx");
        isPlayInterstitial = false;
        // The ad just shown or skipped cannot be shown again, so the shared flag is cleared to
        // allow a new load.
        isLoadedInterstitial = false;

        if (_Interstitial_Adx != null)
            _Interstitial_Adx.OnAdClosed -= OnCloseInterstitialAdx;

        // The audio restore and callback are delayed to a coroutine on this component.
        StartCoroutine(CloseInterstitialAdx());
    }

    /// <summary>
    /// After a 0.5-second pause, turns audio back on, runs the stored callback once and starts the
    /// next Adx load.
    /// </summary>
    public IEnumerator CloseInterstitialAdx()
    {
        Debug.Log("CloseInterstitialAdx");

        yield return new WaitForSeconds(0.5f);

        // Music and effects are restored only if they were on before the ad, and only as far as
        // the saved settings allow. If the player turned a setting off meanwhile, it stays off.
        if (IsPlayingBGM)
            SoundManager.Instance.SetEnableBGM(Prefs.GetBoolean(PrefsKeys.SettingBGM, true));
        if (IsPlayingSFX)
            SoundManager.Instance.SetEnableSFX(Prefs.GetBoolean(PrefsKeys.SettingSFX, true));

        IsPlayingBGM = false;
        IsPlayingSFX = false;

        if (closeCallback != null)
        {
            closeCallback();
            // Cleared after the call so a later close cannot run the same callback again.
            closeCallback = null;
        }

        // Reloading starts with the Adx unit, so its fallback chain runs again.
        LoadInterstitialAdx();
    }

    /// <summary>
    /// Loads the AdMob interstitial, used directly or as the fallback after an Adx failure. If it
    /// fails too, its handler only clears the flags and does not retry.
    /// </summary>
    public void LoadInterstitial()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
            return;

        if (isLoadedInterstitial || isInterstitialLoading)
            return;

        isLoadedInterstitial = false;
        isInterstitialLoading = true;

        if (_Interstitial != null)
            _Interstitial.Destroy();
        _Interstitial = new InterstitialAd(_strAdInterstitialUnitID);

        // Called when an ad request has successfully loaded.
        this._Interstitial.OnAdLoaded += HandleInterstitialLoaded;
        // Called when an ad request failed to load.
        this._Interstitial.OnAdFailedToLoad += HandleInterstitialFailedToLoad;

        // Load an interstitial ad.
        this._Interstitial.LoadAd(CreateAdRequest());

        Debug.Log("Request Interstitial.");
    }

    /// <summary>
    /// Same flow as ShowInterstitialAdx, but for the AdMob interstitial and its own close handler.
    /// </summary>
    public void ShowInterstitial(Action closeCallback)
    {
        isPlayInterstitial = true;
        this.closeCallback = closeCallback;

        if (_Interstitial != null)
            _Interstitial.OnAdClosed += OnCloseInterstitial;

        GameManager.Instance.showedInterstitialAdCount = 0;
        IsPlayingBGM = SoundManager.Instance.IsPlayBGM();
        IsPlayingSFX = Prefs.GetBoolean(PrefsKeys.SettingSFX, true);

        if (IsPlayingBGM)
            SoundManager.Instance.SetEnableBGM(false);

        if (IsPlayingSFX)
            SoundManager.Instance.SetEnableSFX(false);

        // Same fallback rule as the Adx show: if nothing can be shown, the close path runs at once
        // and still runs the callback.
        if (!isLoadedInterstitial || (Application.internetReachability == NetworkReachability.NotReachable) || (null == _Interstitial) || (!_Interstitial.IsLoaded()))
        {
            OnCloseInterstitial();
        }
        else
        {
            _Interstitial.Show();
        }
    }

    /// <summary>
    /// AdMob counterpart of OnCloseInterstitialAdx, with the same once-per-show guard.
    /// </summary>
    public void OnCloseInterstitial(object sender = null, EventArgs args = null)
    {
        if (!isPlayInterstitial)
            return;

        Debug.Log("OnCloseInterstitial");
        isPlayInterstitial = false;
        isLoadedInterstitial = false;

        if (_Interstitial != null)
            _Interstitial.OnAdClosed -= OnCloseInterstitial;

        StartCoroutine(CloseInterstitial());
    }

    /// <summary>
    /// Same restore-and-callback sequence as CloseInterstitialAdx.
    /// </summary>
    public IEnumerator CloseInterstitial()
    {
        Debug.Log("CloseInterstitial");

        yield return new WaitForSeconds(0.5f);

        if (IsPlayingBGM)
            SoundManager.Instance.SetEnableBGM(Prefs.GetBoolean(PrefsKeys.SettingBGM, true));
        if (IsPlayingSFX)
            SoundManager.Instance.SetEnableSFX(Prefs.GetBoolean(PrefsKeys.SettingSFX, true));


        IsPlayingBGM = false;
        IsPlayingSFX = false;

        if (closeCallback != null)
        {
            closeCallback();
            closeCallback = null;
        }

        // The next load goes to the Adx unit, not this one, so the AdMob unit is used again only
        // after an Adx failure.
        LoadInterstitialAdx();
    }

    #endregion

    #region MIDDLE BANNER

    /// <summary>
    /// Requests a 320x150 native express ad at the top. Unlike the other loaders, it does not check
    /// for a network connection first.
    /// </summary>
    public void RequestMiddleBanner()
    {
        _MiddleBannerView = new NativeExpressAdView(_strAdMiddleBannerUnitID, new AdSize(320, 150), AdPosition.Top);

        // Register for ad events.
        _MiddleBannerView.OnAdLoaded += HandleNativeExpressAdLoaded;
        _MiddleBannerView.OnAdFailedToLoad += HandleNativeExpressAdFailedToLoad;
        _MiddleBannerView.OnAdOpening += HandleNativeExpressAdOpened;
        _MiddleBannerView.OnAdClosed += HandleNativeExpressAdClosed;
        _MiddleBannerView.OnAdLeavingApplication += HandleNativeExpressAdLeftApplication;

        _MiddleBannerView.LoadAd(this.CreateAdRequest());
        // Load a banner ad.

        Debug.Log("Request Middle Banner.");
    }

    #endregion

    #region VIDEO ADS
    /// <summary>
    /// Asks the shared rewarded object for a video. Does nothing when the device is offline. The
    /// handlers set up in Initialize report the result.
    /// </summary>
    public void LoadRewarded()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
            return;

        AdRequest request = new AdRequest.Builder().Build();

        _RewardBasedVideo.LoadAd(request, _strAdRewardedUnitID);

        Debug.Log("REQUEST REWARDED!");
    }

    /// <summary>
    /// Stores both callbacks and starts polling for a loaded video. When offline, only
    /// closeCallback runs and resultCallback is never called.
    /// </summary>
    public void ShowRewardBasedVideo(System.Action<AdsResult, string> resultCallback, System.Action closeCallback)
    {
        if (UnityEngine.Application.internetReachability == NetworkReachability.NotReachable)
        {
            closeCallback();
            return;
        }

        this.resultCallback = resultCallback;
        this.closeCallback = closeCallback;

        // Run as a coroutine so the wait for a video spreads across frames instead of blocking
        // one.
        StartCoroutine(StartShowAd());
    }

    /// <summary>
    /// Checks once per frame whether a video is loaded, giving up after waitingTime seconds, then
    /// either shows it or reports failure and requests a reload.
    /// </summary>
    public IEnumerator StartShowAd()
    {
        timer = 0.0f;
        while (!_RewardBasedVideo.IsLoaded())
        {
            // timer is a field, reset when each wait starts and on timeout.
            timer += Time.deltaTime;

            // With the limit of 5, at 60 frames per second (deltaTime about 0.0167) the loop gives
            // up after roughly 300 frames.
            if (timer > waitingTime)
            {
                OnVideoAdFailedToLoad();
                timer = 0.0f;
                break;
            }

            yield return new WaitForEndOfFrame();
        }

        // Checked again after the loop, because the loop ends both when a video loads and when the
        // wait times out.
        if (_RewardBasedVideo.IsLoaded())
        {
            _RewardBasedVideo.Show();
            Debug.Log("Reward based video ad is ready.");
        }
        else
        {
            // After a timeout, OnVideoAdFailedToLoad has already cleared resultCallback, so this
            // does not report the failure a second time.
            if (resultCallback != null)
            {
                OnVideoAdFailedToLoad();
            }
            LoadRewarded();
            Debug.Log("Reward based video ad is not ready yet Reload Start");
        }
    }

    /// <summary>
    /// Reports LoadFail through resultCallback, then drops both callbacks so later video events do
    /// not report to this caller. Expects resultCallback to be set.
    /// </summary>
    public void OnVideoAdFailedToLoad()
    {
        resultCallback(AdsResult.LoadFail, string.Empty);
        resultCallback = null;
        closeCallback = null;
    }

    #endregion

    #region ADX

    /// <summary>
    /// Handles the UM_AdManager banner-failure event: drops this handler so it runs once per
    /// subscription, then replaces the banners with the AdMob one.
    /// </summary>
    public void HandleBannerFailedToLoadAdx()
    {
        UM_AdManager.OnBannerFailedToLoad -= HandleBannerFailedToLoadAdx;

        DestroyBanner();
        LoadBanner();

        Debug.Log("Banner Failed To Load Adx");
        ISN_Logger.Log("Banner Failed To Load Adx", LogType.Log);
    }

    public void HandleAdLoadedAdx(object sender, EventArgs args)
    {
        Debug.Log("HandleAdLoaded event received Adx : " + args);
    }

    /// <summary>
    /// Adx banner failure: the existing banner views (and the AdMob interstitial, through
    /// DestroyBanner) are torn down, then the AdMob banner is requested.
    /// </summary>
    public void HandleAdFailedToLoadAdx(object sender, AdFailedToLoadEventArgs args)
    {
        if (_SmallBannerView_Adx != null)
        {
            DestroyBanner();
        }

        LoadBanner();
        Debug.Log("HandleFailedToReceiveAd event received with message Adx : " + args.Message);
    }

    public void HandleAdOpenedAdx(object sender, EventArgs args)
    {
        Debug.Log("HandleAdOpened event received Adx : " + args);
    }

    public void HandleAdClosedAdx(object sender, EventArgs args)
    {
        Debug.Log("HandleAdClosed event received Adx");
    }

    public void HandleAdLeftApplicationAdx(object sender, EventArgs args)
    {
        Debug.Log("HandleAdLeftApplication event received Adx");
    }

    #endregion

    #region ADMOB

    /// <summary>
    /// Same one-shot unsubscribe as the Adx version, but it only tears the banners down and does
    /// not load a replacement.
    /// </summary>
    public void HandleBannerFailedToLoad()
    {

        UM_AdManager.OnBannerFailedToLoad -= HandleBannerFailedToLoad;
        DestroyBanner();

        Debug.Log("Banner Failed To Load");
        ISN_Logger.Log("Banner Failed To Load", LogType.Log);
    }

    public void HandleAdLoaded(object sender, EventArgs args)
    {
        Debug.Log("HandleAdLoaded event received : " + args);
    }

    public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("HandleFailedToReceiveAd event received with message: " + args.Message);
    }

    public void HandleAdOpened(object sender, EventArgs args)
    {
        Debug.Log("HandleAdOpened event received : " + args);
    }

    public void HandleAdClosed(object sender, EventArgs args)
    {
        Debug.Log("HandleAdClosed event received");
    }

    public void HandleAdLeftApplication(object sender, EventArgs args)
    {
        Debug.Log("HandleAdLeftApplication event received");
    }

    #endregion

    #region INTERSTITIAL CALLBACK

    //ADX
    public void HandleInterstitialLoadedAdx(object sender, EventArgs args)
    {
        // Marks the shared slot as ready; the Show methods check this flag before showing.
        isLoadedInterstitial = true;
        isInterstitialLoading = false;

        // The load handlers are removed once they fire, because each new load attaches fresh ones
        // to a new object.
        _Interstitial_Adx.OnAdLoaded -= HandleInterstitialLoadedAdx;
        _Interstitial_Adx.OnAdFailedToLoad -= HandleInterstitialFailedToLoadAdx;

        Debug.Log("HandleInterstitialLoaded event received Adx : " + args);
    }

    /// <summary>
    /// Adx failure: clears the shared flags, drops the failed object and starts the AdMob load.
    /// </summary>
    public void HandleInterstitialFailedToLoadAdx(object sender, AdFailedToLoadEventArgs args)
    {
        isLoadedInterstitial = false;
        // isInterstitialLoading must be false before LoadInterstitial below, or its guard would
        // return without loading.
        isInterstitialLoading = false;

        _Interstitial_Adx.OnAdLoaded -= HandleInterstitialLoadedAdx;
        _Interstitial_Adx.OnAdFailedToLoad -= HandleInterstitialFailedToLoadAdx;

        // With the reference null, ShowInterstitialAdx takes its immediate close path until a new
        // Adx load succeeds.
        _Interstitial_Adx = null;

        LoadInterstitial();
        Debug.Log("HandleInterstitialFailedToLoad event received with message Adx : " + args.Message);
    }

    public void HandleInterstitialOpenedAdx(object sender, EventArgs args)
    {
        Debug.Log("HandleInterstitialOpened event received Adx : " + args);
    }

    public void HandleInterstitialClosedAdx(object sender, EventArgs args)
    {
        Debug.Log("HandleInterstitialClosed event received Adx");
    }

    public void HandleInterstitialLeftApplicationAdx(object sender, EventArgs args)
    {
        Debug.Log("HandleInterstitialLeftApplication event received Adx");
    }

    //ADMOB
    public void HandleInterstitialLoaded(object sender, EventArgs args)
    {
        // AdMob counterpart of HandleInterstitialLoadedAdx: marks the shared slot ready and
        // removes the load handlers.
        isLoadedInterstitial = true;
        isInterstitialLoading = false;

        _Interstitial.OnAdLoaded -= HandleInterstitialLoaded;
        _Interstitial.OnAdFailedToLoad -= HandleInterstitialFailedToLoad;

        Debug.Log("HandleInterstitialLoaded event received : " + args);
    }

    /// <summary>
    /// Clears the shared flags so the next Load call can run, but starts no new load here.
    /// </summary>
    public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        isLoadedInterstitial = false;
        isInterstitialLoading = false;

        _Interstitial.OnAdLoaded -= HandleInterstitialLoaded;
        _Interstitial.OnAdFailedToLoad -= HandleInterstitialFailedToLoad;

        Debug.Log("HandleInterstitialFailedToLoad event received with message: " + args.Message);
    }

    public void HandleInterstitialOpened(object sender, EventArgs args)
    {
        Debug.Log("HandleInterstitialOpened event received : " + args);
    }

    public void HandleInterstitialClosed(object sender, EventArgs args)
    {
        Debug.Log("HandleInterstitialClosed event received");
    }

    public void HandleInterstitialLeftApplication(object sender, EventArgs args)
    {
        Debug.Log("HandleInterstitialLeftApplication event received");
    }

    #endregion

    #region BANNER

    /// <summary>
    /// Handlers for the native express view; they only log.
    /// </summary>
    public void HandleNativeExpressAdLoaded(object sender, EventArgs args)
    {
        Debug.Log("HandleNativeExpressAdAdLoaded event received");
    }

    public void HandleNativeExpressAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("HandleNativeExpressAdFailedToReceiveAd event received with message: " + args.Message);
    }

    public void HandleNativeExpressAdOpened(object sender, EventArgs args)
    {
        Debug.Log("HandleNativeExpressAdAdOpened event received");
    }

    public void HandleNativeExpressAdClosed(object sender, EventArgs args)
    {
        Debug.Log("HandleNativeExpressAdAdClosed event received");
    }

    public void HandleNativeExpressAdLeftApplication(object sender, EventArgs args)
    {
        Debug.Log("HandleNativeExpressAdAdLeftApplication event received");
    }


    #endregion

    #region VIDEO CALLBACK

    /// <summary>
    /// Loaded and failed events only log. StartShowAd finds out whether a video is ready by polling
    /// IsLoaded instead of waiting for these events.
    /// </summary>
    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        Debug.Log("HandleRewardBasedVideoLoaded event received " + args);
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("HandleRewardBasedVideoFailedToLoad event received with message: " + args.Message);
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        Debug.Log("HandleRewardBasedVideoOpened event received");
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        Debug.Log("HandleRewardBasedVideoStarted event received");
    }

    /// <summary>
    /// Reports Closed only if no reward was reported first, since the rewarded handler clears
    /// resultCallback. A reload is scheduled either way.
    /// </summary>
    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        Debug.Log("HandleRewardBasedVideoClosed event received");

        if (resultCallback != null)
        {
            resultCallback(AdsResult.Closed, null);
            resultCallback = null;
            closeCallback = null;
        }

        StartCoroutine(RewardedDone());
    }

    /// <summary>
    /// Requests the next rewarded video after a one-second pause.
    /// </summary>
    private IEnumerator RewardedDone()
    {
        yield return new WaitForSeconds(1.0f);
        LoadRewarded();
    }

    /// <summary>
    /// Reports Rewarded to a waiting caller and clears both callbacks, so the close event that
    /// follows reports nothing more for this show.
    /// </summary>
    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        string type = args.Type;
        double amount = args.Amount;

        if (resultCallback != null)
        {
            resultCallback(AdsResult.Rewarded, null);
            resultCallback = null;
            closeCallback = null;

            // Scheduled only when a caller was waiting; the close handler schedules its own reload
            // as well.
            StartCoroutine(RewardedDone());
        }
        
        Debug.Log("HandleRewardBasedVideoRewarded event received for " + amount.ToString() + " " + type);
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        Debug.Log("HandleRewardBasedVideoLeftApplication event received");
    }

    #endregion
}
