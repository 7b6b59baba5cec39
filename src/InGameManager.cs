/*
 * Runs one in-game session in every play mode: single stage, the single score modes, offline
 * two-player battle, and networked or AI multiplayer. Awake and Initialize wire the network
 * handlers, hide the panels, instantiate the stage prefab and prepare the players. SetGameState
 * then drives a flow of states (Initilaize, Start, Wait or Network_Wait, FlyBullet, ReachedBullet,
 * End or Network_End). Each state moves on by starting the next one as a new coroutine.
 * ReachedBullet receives each finished shot's score and bullet object, scores it and advances the
 * flow, while Update watches the back key, the zoom gauge and the stage countdown. Shared state
 * lives in the Common, GameManager and NetworkManager singletons: stage data, user info, scores,
 * turn count and whose turn it is.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using Assets.Scripts.Util;
using SA.Common.Pattern;

/// <summary>
/// Awake registers this object as Common.InGameManager, so other components reach the session
/// through that static. Several popups and containers call its public methods by name through their
/// listener strings.
/// </summary>
public class InGameManager : MonoBehaviour
{
	public UIRoot uiRoot;
	public GameObject magzineInfoUI;
	public UIButton contButton;
	public UIButton zoomButton;
	public UIButton fireButton;
	public GameObject inGameTimmerObject;
	public UILabel remainTimeLabel;
	public GameObject startGroup;
	public GameObject stageSuccessResultGroup;
	public GameObject stageFailResultGroup;
	public GameObject rushResultGroup;
	public GameObject levelupGroup;
	public GameObject exitButton;
	public GameObject loadingTopPanel;

	public UISprite remainScopeTimeGameOutUI;
	public UISprite remainScopeTimeGameZoomUI;
	public UISprite warringAlertUI;

	public GameObject windContainer;
	/// <summary>
	/// Wind applied to the coming shot. OnChangeWind sets it, and it is zeroed by the no-wind item
	/// or when the stage's windMaxValue is 0. It is built from a Vector2, so z stays 0.
	/// </summary>
	public Vector3 windVector = Vector3.zero;

	/// <summary>
	/// Handle of the running stageController.LogicUpdate coroutine. Every path that starts a new
	/// one stops this one first, so only one logic loop runs on a stage at a time.
	/// </summary>
	private Coroutine stageControlLogicUpdate;

	public GameObject comboGroups;

	public GameObject loadingPanel;

	public GameObject playerTurnGroup;

	/// <summary>
	/// Set by OnDisconnectRival. Once it is true, ReachedBullet ignores further hits, and the
	/// result screen is told that the rival left.
	/// </summary>
	public bool isRivalDisConnected = false;

	public GameObject setWinnerGroup;
	public GameObject[] player_WinEffectObject;
	public GameObject confettiEffect;

    public GameObject multiTurnTimeOut;

	public GameObject multiResultContainer;

    public bool isUsedContinue = false;

    public GameObject readyLabel;
    public GameObject goLabel;

    /// <summary>
    /// Prefab name of the stage loaded by the last Restart. The next Restart uses it to unload that
    /// resource when it loads a different stage.
    /// </summary>
    public string beforeStagePrefName;

    public StageInfoTopInfoContainer	stageInfoTop;
    public SingleModeTopInfoContainer 	singleModeInfoTop;
	public MultiTurnBaseTopInfoContaier multiTunbaseInfoTop;

    public StageControllerBase stageController;
	public GameObject uiPopupCenterPanel;

	public UIGrid leftButtonsGrid;
	public GameObject changeWeaponButton;
    public GameObject disableWindUseItemButton;
    public GameObject zoomUseItemButton;
    public GameObject noWindItemEffect;
    public GameObject zoomItemEffect;
    public GameObject bulletController;

	public UILabel zoomValueLabel;
	public UILabel reloadSpeedValueLabel;
	public UILabel bulletSpeedValueLabel;
	public UILabel windMinValueLabel;
	public UILabel windMaxValueLabel;
	public UILabel decWindPowerLabel;
	public UILabel attachWindLabel;

	public GameObject debugButtonGroups;
	public UITextList debugView;

	/// <summary>
	/// True from a zoom item use until the next StageObjectResetPosition. That method needs it to
	/// undo the z compression exactly once.
	/// </summary>
	private bool isUsedZoomItemInTurn = false;
	private bool isUsedNoWindItemInTurn = false;

	public GameObject tutorial_1_EquipRifle_Desc;
	public GameObject tutorial_2_Aim_Desc;
	public GameObject tutorial_3_Shot_Desc;

	/// <summary>
	/// Last state passed to SetGameState. Several SetGameState coroutines can be alive at once, so
	/// this holds the state that started most recently. ReachedBullet's End check and the guards in
	/// the ReachedBullet method read it.
	/// </summary>
	public InGameFlowState gameFlowState = InGameFlowState.Initilaize;


    /// <summary>
    /// Set when the two-player Start branch has sent its loading-complete packet. Update only
    /// reacts to the rival's loading-complete after this is true.
    /// </summary>
    public bool isInitialize = false;
    public PlayerManager mainPlayer;
    public PlayerManager rivalPlayer;
    /// <summary>
    /// In OfflineBattle, Initialize puts this object into rivalPlayer, so the second local player
    /// runs through every rivalPlayer code path.
    /// </summary>
    public PlayerManager offlineBattlePlayer2;


    /// <summary>
    /// Wind strength range, copied from the stage data in the Initilaize state and adjustable by
    /// the debug buttons. A windMaxValue of 0 turns wind off in OnChangeWind.
    /// </summary>
    public float windMaxValue;
    public float windMinValue;

    /// <summary>
    /// Seconds the emoticon picker stays open before FixedUpdate closes it.
    /// </summary>
    private int emoticonWaitingTime = 5;
    public GameObject emoticonButton;
    public GameObject emoticonGroups;

    /// <summary>
    /// Bonus targets spawned this round. The Start state resets it, and the Wait state spawns no
    /// more once it reaches 3.
    /// </summary>
    private int appearBonusCount = 0;
    /// <summary>
    /// The live bonus target, if any. Unity's overloaded null test turns true once the spawned
    /// object has been destroyed, which lets the Wait state drop another one.
    /// </summary>
    private GameObject bonusTargetObject;

    public UILabel rifleRepairNoticeLabel;
    public UILabel rifleRepairCompleteNoticeLabel;
    public UILabel changeDefaltBulletNoticeLabel;

    public GameObject bulletRemainCountGroup;

    public GameObject rivalTurnAlertUI;

    public GameObject UnlockNewItem;

	public GameObject weaponRepairAlert;

	public UIAnchor topAnchor;
	public UIAnchor topLeftAnchor;
	public UIAnchor topRightAnchor;



	/// <summary>
	/// Guards OnApplicationPause, so a multiplayer pause leaves the room and shows the disconnect
	/// dialog only once.
	/// </summary>
	private bool isMultiPauseLeaveRoom = false;

	/// <summary>
	/// True while a round is in progress. The End state clears it and bails out when it is already
	/// false, so rewards are granted once. OnExitButton and the back key will not open the exit
	/// dialog without it.
	/// </summary>
	private bool isGamePlaying = false;

	/// <summary>
	/// Wind for the current two-player turn. The shooter generates it locally (this side also
	/// generates it for the AI's turn), or it is filled from the rival's StartWait packet.
	/// Network_Wait applies it after the turn banner.
	/// </summary>
	private Vector3 netRivalWind = Vector3.zero;

	/// <summary>
	/// Repair prices read in the Initilaize state from the durability before autoRifleRepair runs.
	/// RifleRepairCompleteNotice shows them and then clears them.
	/// </summary>
	private int rifleRepairDiaPrice = 0;
	private int rifleRepairGoldPrice = 0;

	/// <summary>
	/// Consecutive shots scoring 10 or more, capped at 5. It picks the voice_high_N clip in
	/// ReachedBullet.
	/// </summary>
	private int soundComboCount = 0;
	/// <summary>
	/// Index into Common.stageContinueCashValue for the next continue's price. The Initilaize state
	/// resets it to 0 and ContinueStage advances it.
	/// </summary>
	private int stageContinueCount = 0;

	/// <summary>
	/// On devices flagged isiPhoneXDevice, the UI root fits width instead of height. The three top
	/// anchors drop 100 pixels and the zoom gauge is scaled up 1.2 times. All other devices fit
	/// height.
	/// </summary>
	void Awake()
	{
		Common.InGameManager = this;
		if (PlatformToolsManager.Instance.isiPhoneXDevice) {
			uiRoot.fitWidth = true;
			uiRoot.fitHeight = false;
			topAnchor.pixelOffset = new Vector2 (0, -100);
			topLeftAnchor.pixelOffset = new Vector2 (0, -100);
			topRightAnchor.pixelOffset = new Vector2 (0, -100);
			remainScopeTimeGameZoomUI.transform.localScale = new Vector3 (1.2f, 1.2f, 1.2f);
		} else {
			uiRoot.fitWidth = false;
			uiRoot.fitHeight = true;
		}
		// The item buttons check isGameStart and stay inert until the Start state sets it.
		isGameStart = false;
		// Initialize has no yield until its last statement, so its whole body runs inside this
		// call. The stage and players therefore exist before Start launches the state machine.
		StartCoroutine(Initialize());
	}

	/// <summary>
	/// Wires the network callbacks and hides every in-game panel. It instantiates the stage prefab
	/// for Common.nowStageData, then initialises the players for the mode. When the stage prefab
	/// cannot be created, it logs an error and stops.
	/// </summary>
	IEnumerator Initialize()
	{
		isGoMainLobby = false;

		isChangeDefaltBullet = false;

		isMultiPauseLeaveRoom = false;

		NetworkManager.Instance.OnDisconnectedRival = OnDisconnectedRival;
		NetworkManager.Instance.OnDisconnected = OnDisconnected;

		// Packet handlers are registered only for real networked matches in the Multi_1 to Multi_5
		// range. An AI match in that range runs the same states but receives no packets.
		if (GamePlayMode.Multi_1 <= GameManager.Instance.gamePlayMode && 
			GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_5 && !MultiAIManager.Instance.isMultiAIStart) 
		{
			NetworkManager.Instance.SetEventRecvFunction (PacketHeader.StartWait, OnRecvStartWait);

			NetworkManager.Instance.SetEventRecvFunction (PacketHeader.EquipWeapon, OnRecvEquipWeapon);
			NetworkManager.Instance.SetEventRecvFunction (PacketHeader.EquipWeaponCancel, OnRecvEquipWeaponCancel);

			NetworkManager.Instance.SetEventRecvFunction (PacketHeader.MoveAim, OnRecvMoveAim);

			NetworkManager.Instance.SetEventRecvFunction (PacketHeader.ShootBullet, OnRecvShootBullet);
			NetworkManager.Instance.SetEventRecvFunction (PacketHeader.ChangeWeapon, OnRecvChangeWeapon);
			NetworkManager.Instance.SetEventRecvFunction (PacketHeader.EmoticonChat, OnRecvEmoticonChat);

			NetworkManager.Instance.SetEventRecvFunction (PacketHeader.TurnTimeOut, OnTurnTimeOut);
		}


		// The emoticon button shows for the whole Multi range, AI matches included. The picker
		// itself always starts closed.
		if (GamePlayMode.Multi_1 <= GameManager.Instance.gamePlayMode && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_5) 
		{
			emoticonButton.SetActive (true);
			emoticonGroups.SetActive (false);
		} else
		{
			emoticonButton.SetActive (false);
			emoticonGroups.SetActive (false);

		}

		// An empty stage table means the game data has not been loaded yet. Prefs, the database
		// and a fresh user are loaded here, so the rest of the method has data to read.
		if(GameDataBase.GetInstance().stageDatase.Count <= 0)
		{
			Prefs.Initialize();
			GameDataBase.GetInstance().LoadData();
			Common.mainUserInfo = new UserInfo();
			Common.mainUserInfo.LoadData ();
			Common.mainUserInfo.currentStageIndex = 300;
		}

		// With no stage chosen, the stage already placed in the scene is used. Its object name is
		// matched against each stagePrefName, the mode is forced to Single_Stage and both item
		// counts are set to 99. If no entry matches, nowStageData stays null and the later reads
		// of it throw.
		if(Common.nowStageData == null)
		{
			stageController = FindObjectOfType<StageControllerBase>();

            int stageIndex = int.Parse(stageController.gameObject.name.Replace("Stage_",string.Empty));
            GameManager.Instance.gamePlayMode = GamePlayMode.Single_Stage;


            for(int iIndex = 0;iIndex < GameDataBase.GetInstance().stageDatase.Count;iIndex++)
			{
				StageData tempStageData = GameDataBase.GetInstance().stageDatase[iIndex];

				if(tempStageData.stagePrefName == stageController.name)
				{
					Common.nowStageData = GameDataBase.GetInstance().stageDatase[iIndex];

					break;
				}
			}

            Common.mainUserInfo.currentStageIndex = 300;
            Common.mainUserInfo.zoomItemCount = 99;
            Common.mainUserInfo.noWindItemCount = 99;
        }

		stageInfoTop.gameObject.SetActive(false);
        singleModeInfoTop.gameObject.SetActive(false);
		multiTunbaseInfoTop.gameObject.SetActive(false);

		// The info bar calls OnMultiTurnTimeOut by this name on this object when a turn timer runs
		// out. Renaming that method breaks turn timeouts.
		multiTunbaseInfoTop.eventListener = this.gameObject;
		multiTunbaseInfoTop.eventListenerFunction = "OnMultiTurnTimeOut";

		inGameTimmerObject.SetActive(false);
		changeWeaponButton.SetActive(false);
		disableWindUseItemButton.SetActive(false);
		zoomUseItemButton.SetActive(false);

		bulletRemainCountGroup.gameObject.SetActive(false);

		rifleRepairNoticeLabel.gameObject.SetActive(false);

		rifleRepairCompleteNoticeLabel.gameObject.SetActive(false);

		weaponRepairAlert.SetActive(false);

		comboGroups.SetActive(false);
		exitButton.SetActive(false);
		stageSuccessResultGroup.SetActive(false);
        stageFailResultGroup.SetActive(false);
        rushResultGroup.SetActive(false);
        startGroup.SetActive(false);
		windContainer.SetActive(false);

		remainScopeTimeGameZoomUI.gameObject.SetActive(false);
		warringAlertUI.gameObject.SetActive(false);

		levelupGroup.SetActive(false);

		loadingTopPanel.SetActive(false);

		// The stage is a prefab loaded by name from Prefabs/StageLevelData and instantiated at the
		// scene root. A placeholder stage found in the scene is destroyed only after this load
		// succeeds.
		GameObject stageLevelDataSource = Instantiate(Common.ResourceLoad("Prefabs/StageLevelData/" + Common.nowStageData.stagePrefName, FileType.prefab, false)) as GameObject;

		if(null == stageLevelDataSource)
		{
			Debug.LogError("Not found stage level data.");
			yield break;
		}

		if(null != stageController)
		{
			Destroy(stageController.gameObject);
		}

        stageController = stageLevelDataSource.GetComponent<StageControllerBase>();
        stageController.stageData = Common.nowStageData;

		// With saved stage index 0 in Single_Stage, the stage's TutorialPointSphere child starts
		// hidden.
		if(0 == Common.mainUserInfo.currentStageIndex && null != stageController.transform.FindChild("TutorialPointSphere") && GamePlayMode.Single_Stage == GameManager.Instance.gamePlayMode)
		{
			stageController.transform.FindChild("TutorialPointSphere").gameObject.SetActive(false);
		}


        if (null != Common.mainUserInfo)
        {
            mainPlayer.userInfo = Common.mainUserInfo;
        }

        mainPlayer.Initialize();

        if (GamePlayMode.Single_Stage == GameManager.Instance.gamePlayMode || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini)
        {
            mainPlayer.gameObject.SetActive(true);
            rivalPlayer.gameObject.SetActive(false);
        }
        else
        {
            // OfflineBattle swaps in the second local player before it is initialised with
            // Common.rivalUserInfo. In both two-player kinds, NetworkManager.isFirstPlayer decides
            // which of the two bodies starts active.
            if (GamePlayMode.OfflineBattle == GameManager.Instance.gamePlayMode)
            {
                rivalPlayer = offlineBattlePlayer2;
            }

            rivalPlayer.userInfo = Common.rivalUserInfo;
            rivalPlayer.Initialize();

            mainPlayer.gameObject.SetActive(NetworkManager.Instance.isFirstPlayer);
            rivalPlayer.gameObject.SetActive(!NetworkManager.Instance.isFirstPlayer);
        }


		// Runs in every mode, so the turn timer is primed for whichever side shoots first.
		multiTunbaseInfoTop.ResetTimer (NetworkManager.Instance.isFirstPlayer);

        tutorial_1_EquipRifle_Desc.SetActive(false);
        tutorial_2_Aim_Desc.SetActive(false);
        tutorial_3_Shot_Desc.SetActive(false);

		// Preloads the equipped rifle's shot sound so it is ready before the first shot.
		SoundManager.Instance.PreloadSFX (Common.mainUserInfo.GetEquipRifleData().shotSoundName);

        rifleRepairDiaPrice = 0;
        rifleRepairGoldPrice = 0;

        emoticonTimer = 0f;
        emoticonWaitingTime = 5;

        yield return null;
    }

	/// <summary>
	/// Unloads the prefabs of the four equipped parts by their database prefab names. It then
	/// destroys the stage instance, which is a separate root object rather than a child of this
	/// one.
	/// </summary>
	void OnDestroy()
	{
		// Resource Release.
		Common.ResourceUnload("Prefabs/Rifle/" + GameDataBase.GetInstance().GetRifleData((int)Common.mainUserInfo.currentRiffleIndex).prefName);
		Common.ResourceUnload("Prefabs/Scope/" + GameDataBase.GetInstance().GetScopeData((int)Common.mainUserInfo.currentScopeIndex).prefName);
		Common.ResourceUnload("Prefabs/Bullet/" + GameDataBase.GetInstance().GetBulletData((int)Common.mainUserInfo.currentBulletIndex).prefName);
		Common.ResourceUnload("Prefabs/Arm/" + GameDataBase.GetInstance().GetArmData((int)Common.mainUserInfo.currentArmIndex).prefName);

		if(null != stageController)
		{
			Destroy(stageController.gameObject);
		}
	}

	// Use this for initialization
	void Start ()
	{
        AdMobMediationManager.Instance.DestroyBanner();
        AdMobMediationManager.Instance.LoadInterstitialAdx();
        // The fire button uses a press listener instead of a click. Both press and release reach
        // mainPlayer.OnContiShoot with the pressed state.
        UIEventListener.Get(fireButton.gameObject).onPress = OnContiShoot;

    	// The state machine starts here, after Awake's Initialize has already placed the stage and
    	// players.
    	StartCoroutine(SetGameState(InGameFlowState.Initilaize));
	}

	/// <summary>
	/// Leaves the match before going to the lobby. Multi matches, real or AI, clear the AI flag and
	/// leave the room. Modes at or past Ladder_1 reset battle info. Every mode then goes through
	/// OnMoveLobby and its ad check.
	/// </summary>
	public void OnResultConfirm()
	{
        if (GamePlayMode.Multi_1 <= GameManager.Instance.gamePlayMode && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_5)
        {
			MultiAIManager.Instance.isMultiAIStart = false;

			NetworkManager.Instance.LeaveRoom ();
        } else if (GamePlayMode.Ladder_1 <= GameManager.Instance.gamePlayMode)
        {
            NetworkManager.Instance.ResetBattleInfo();
        }

		OnMoveLobby ();
	}

	public void OnResultConfirmSingleMode()
	{
		OnMoveLobby ();
	}

	/// <summary>
	/// The price is the cash table entry at stageContinueCount. With too little cash, the dialog
	/// offers the charge shop through OnMoveCharge. Otherwise a confirm dialog calls
	/// StageContinueUseCashStartSave by name.
	/// </summary>
	public void OnStageContinueUseCash()
    {
        if (Common.stageContinueCashValue[stageContinueCount] > Common.mainUserInfo.cash)
        {
            PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("UI_NotEnoughCashDesc"), PopupType.MB_OKCancle, this.gameObject, "OnMoveCharge");
            return;
        }

        PopupDialogController.Create(StringDatabase.GetString("UI_StageContinueUseCashTitle"), string.Format(StringDatabase.GetString("UI_StageContinueUseCashDesc"), Common.stageContinueCashValue[stageContinueCount]), PopupType.MB_OKCancle, this.gameObject, "StageContinueUseCashStartSave");
    }

    public void StageContinueUseCashStartSave()
    {
        // Cash is deducted before the save, so the cloud copy already includes the spend.
        // ContinueStage then runs after the save callback, or at once when the game service is not
        // connected.
        Common.mainUserInfo.SetUserCash( Common.stageContinueCashValue[stageContinueCount] * -1, "StageContinue_" + Common.nowStageData.index);
        ExtraSDKManager.Instance.Retention(GameManager.Instance.gamePlayMode.ToString(), "Continue");

        if (UM_GameServiceManager.Instance.ConnectionSate == UM_ConnectionState.CONNECTED)
        {
            loadingTopPanel.SetActive(true);
            GameCloudSaveManager.Instance.SaveToCloud(this.gameObject, "StageContinueUseCashEndSave", true);
        } else
        {
            ContinueStage();
        }
    }

    /// <summary>
    /// Callback named in SaveToCloud. The result text is not inspected, and the stage continues
    /// either way.
    /// </summary>
    public void StageContinueUseCashEndSave(string endCloudSaveResultDesc)
    {
        loadingTopPanel.SetActive(false);
        ContinueStage();
    }

    /// <summary>
    /// The loading panel blocks the back key while the rewarded video plays. Every callback path
    /// hides it again.
    /// </summary>
    public void OnStageContinueUseAD()
    {
		loadingTopPanel.SetActive (true);

        AdMobMediationManager.Instance.ShowRewardBasedVideo(OnAdCallback, OnAdCancelCallback);
    }

    /// <summary>
    /// Only a Rewarded result grants the continue. Closed just removes the overlay, and any other
    /// result also shows a failure popup.
    /// </summary>
    public void OnAdCallback(AdMobMediationManager.AdsResult adResult, string msg)
    {
        if (adResult == AdMobMediationManager.AdsResult.Rewarded)
        {
			StartCoroutine (AdContinueStage ());
        }
        else if (adResult == AdMobMediationManager.AdsResult.Closed)
        {
            loadingTopPanel.SetActive(false);
        }
        else
        {
            loadingTopPanel.SetActive(false);
            PopupDialogController.Create(StringDatabase.GetString("UI_VideoAdFailTitle"), StringDatabase.GetString("UI_VideoAdFailDesc"), PopupType.MB_OK);
        }
    }

	/// <summary>
	/// WaitForSeconds uses scaled time, so this half-second wait stalls while Time.timeScale is 0.
	/// </summary>
	public IEnumerator AdContinueStage()
    {
		yield return new WaitForSeconds (0.5f);
		loadingTopPanel.SetActive (false);
		ContinueStage();
    }

    public void OnAdCancelCallback()
    {
        loadingTopPanel.SetActive(false);
    }

	/// <summary>
	/// Opens the leave-game dialog and freezes play: player control off, turn timer paused,
	/// Time.timeScale 0 and all moving targets stopped. It does nothing while its dialog is already
	/// open, when no round is in progress, or once the lobby move has begun.
	/// </summary>
	public void OnExitButton()
	{
        if (null != exitDialogObject)
            return;
        if (false == isGamePlaying)
            return;

        if (isGoMainLobby)
            return;

		mainPlayer.isPlayerControl = false;
		// The dialog object is kept so this method and Update can tell an exit dialog is already
		// open. OnExitButtonCancel clears it.
		exitDialogObject = PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleExit"), StringDatabase.GetString("UI_EndGameGoToLobby"), PopupType.MB_OKCancle, this.gameObject, "OnExitButtonConfirm", "OnExitButtonCancel");

		multiTunbaseInfoTop.PauseTimer ();

		Time.timeScale = 0f;
		stageController.AllStopMoveTarget(true);
	}

	/// <summary>
	/// Cancel runs first to restore Time.timeScale and the timers. The 0.1 second wait in
	/// OnShowInterstitial uses scaled time and would never end at a time scale of 0.
	/// </summary>
	public void OnExitButtonConfirm()
    {
        OnExitButtonCancel();
		OnResultConfirm ();
	}

    /// <summary>
    /// Decides whether an interstitial plays before Restart. It always plays in Single_Mode and
    /// Single_Mini. In Single_Stage it plays after a failed round once the review popup has been
    /// shown. Otherwise it plays only when the ad counter has reached the database threshold and
    /// the review popup has been shown. The audio listener is muted before an ad, and Restart turns
    /// it back on.
    /// </summary>
    public void OnRestart()
    {
        if (GamePlayMode.Single_Stage == GameManager.Instance.gamePlayMode && stageController.stageEndState == StageEndState.Fail && Prefs.GetInt(PrefsKeys.ReviewPopupShowCount, 0) > 0)
        {
            loadingTopPanel.SetActive(true);
            if (mainPlayer.audioListener.activeInHierarchy)
                mainPlayer.audioListener.SetActive(false);
            // The Adx interstitial is used when one exists, otherwise the plain one. Either call
            // runs Restart as its completion callback.
            if (AdMobMediationManager.Instance._Interstitial_Adx != null)
                AdMobMediationManager.Instance.ShowInterstitialAdx(Restart);
            else
                AdMobMediationManager.Instance.ShowInterstitial(Restart);
        }
		else if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini)
		{
			loadingTopPanel.SetActive(true);
			if (mainPlayer.audioListener.activeInHierarchy)
				mainPlayer.audioListener.SetActive(false);
			if (AdMobMediationManager.Instance._Interstitial_Adx != null)
				AdMobMediationManager.Instance.ShowInterstitialAdx(Restart);
			else
				AdMobMediationManager.Instance.ShowInterstitial(Restart);
		}
        else if (GameManager.Instance.showedInterstitialAdCount >= GameDataBase.GetInstance().interstitialAdGameCount)
        {
            if (Prefs.GetInt(PrefsKeys.ReviewPopupShowCount, 0) > 0)
            {
                loadingTopPanel.SetActive(true);
                if (mainPlayer.audioListener.activeInHierarchy)
                    mainPlayer.audioListener.SetActive(false);
                if (AdMobMediationManager.Instance._Interstitial_Adx != null)
                    AdMobMediationManager.Instance.ShowInterstitialAdx(Restart);
                else
                    AdMobMediationManager.Instance.ShowInterstitial(Restart);
            }
            else
            {Restart();}
        }
        else
        {
            Restart();
        }

        Debug.Log("OnRestart");

    }

    /// <summary>
    /// Rebuilds the current stage from its prefab and sends the flow back to Initilaize. NextStage
    /// also uses it within one map scene, after pointing Common.nowStageData at the following
    /// stage.
    /// </summary>
    public void Restart()
    {
        Debug.Log("Restart");

        // Turns the listener back on only when the sound setting is on, undoing the mute applied
        // before an ad.
        if (Prefs.GetBoolean(PrefsKeys.SettingSFX, true) && mainPlayer.audioListener.activeInHierarchy == false)
            mainPlayer.audioListener.SetActive(true);
		if (loadingTopPanel.activeInHierarchy)
			loadingTopPanel.SetActive (false);

		// Unloads the previous stage's prefab resource when its name does not contain the new
		// stage's name.
		if (false == beforeStagePrefName.Contains(Common.nowStageData.stagePrefName)) {
			Common.ResourceUnload("Prefabs/StageLevelData/" + beforeStagePrefName);
		}
		GameObject stageLevelDataSource = Instantiate(Common.ResourceLoad("Prefabs/StageLevelData/" + Common.nowStageData.stagePrefName,FileType.prefab,true)) as GameObject;

		if (null == stageLevelDataSource)
		{
			Debug.LogError("Not found stage level data.");
			return;
		}

		// The old stage is destroyed only after the new prefab has been instantiated, so a failed
		// load leaves the current stage in place.
		Destroy(stageController.gameObject);

		stageController = stageLevelDataSource.GetComponent<StageControllerBase>();

        stageController.isTimeOut = false;

        stageController.stageEndState = StageEndState.NotYet;
        stageController.stageData = Common.nowStageData;

        // Stops the old logic loop. The Start state starts a fresh one on the new stage.
        if (null != stageControlLogicUpdate)
        {
            StopCoroutine(stageControlLogicUpdate);
        }

        rushResultGroup.SetActive(false);
        stageSuccessResultGroup.SetActive(false);
        stageFailResultGroup.SetActive(false);

        // Tilts the player by a random angle between -1 and 1 degrees on each axis, then places it
        // at its wait position.
        mainPlayer.transform.rotation = Quaternion.Euler(new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)));
        mainPlayer.SetWaitPosition();

        StartCoroutine(SetGameState(InGameFlowState.Initilaize));


        // Recorded after the load, so the next Restart can unload this prefab if the stage
        // changes.
        beforeStagePrefName = Common.nowStageData.stagePrefName;


    }


    /// <summary>
    /// An interstitial plays before NextStage only when the ad counter has reached the database
    /// threshold and the review popup has already been shown. Otherwise NextStage runs directly.
    /// </summary>
    public void OnNextStage()
    {
        if (GameManager.Instance.showedInterstitialAdCount >= GameDataBase.GetInstance().interstitialAdGameCount)
        {
            if (Prefs.GetInt(PrefsKeys.ReviewPopupShowCount, 0) > 0)
            {
                loadingTopPanel.SetActive(true);
                if (mainPlayer.audioListener.activeInHierarchy)
                    mainPlayer.audioListener.SetActive(false);
                if (AdMobMediationManager.Instance._Interstitial_Adx != null)
                    AdMobMediationManager.Instance.ShowInterstitialAdx(NextStage);
                else
                    AdMobMediationManager.Instance.ShowInterstitial(NextStage);
            }
            else
            {
                NextStage();
            }
        }
        else
        {
            NextStage();
        }

        Debug.Log("OnNextStage");
    }

    public void NextStage()
    {
        Debug.Log("NextStage");

        if (Prefs.GetBoolean(PrefsKeys.SettingSFX, true) && mainPlayer.audioListener.activeInHierarchy == false)
            mainPlayer.audioListener.SetActive(true);
        if (loadingTopPanel.activeInHierarchy)
            loadingTopPanel.SetActive(false);
        // Takes the entry after the current one by its position in stageDatase, so a stage's index
        // must equal its list position.
        StageData stageData = GameDataBase.GetInstance().stageDatase[Common.nowStageData.index + 1];

        // A stage on another map scene needs a scene load. A stage on the same map only swaps the
        // prefab through Restart.
        if (stageData.mapSceneName != Common.nowStageData.mapSceneName)
        {
            StartCoroutine(ChangeScene(stageData));
        }
        else
        {
            Common.nowStageData = stageData;

            Restart();
        }
    }

    /// <summary>
    /// Loads the next stage's map scene with activation held back. An async load stops at 0.9
    /// progress while activation is off. nowStageData is switched just before activation, so the
    /// next scene's manager reads the new stage.
    /// </summary>
    IEnumerator ChangeScene(StageData stageData)
    {
        loadingTopPanel.SetActive(true);

        AsyncOperation asyncSceneOper = SceneManager.LoadSceneAsync(stageData.mapSceneName, LoadSceneMode.Single);

        asyncSceneOper.allowSceneActivation = false;

        while (!asyncSceneOper.isDone)
        {
            if (asyncSceneOper.progress >= 0.9f)
            {
                Common.nowStageData = stageData;

                asyncSceneOper.allowSceneActivation = true;

                SoundManager.Instance.StopBGM();
                break;
            }
            yield return null;
        }
        // The scene change destroys this manager, and the new scene's manager starts the stage.
        yield return asyncSceneOper;


        loadingTopPanel.SetActive(false);

        Restart();

    }

	public void OnExitButtonCancel()
	{
		mainPlayer.isPlayerControl = true;

		multiTunbaseInfoTop.StartTimer ();

		Time.timeScale = 1f;
		stageController.AllStopMoveTarget (false);
		exitDialogObject = null;
	}

    /// <summary>
    /// Resumes a failed stage on a fresh copy of its prefab. It keeps the score and step, refills
    /// the timer and bullets, and returns to the Wait state.
    /// </summary>
    public void ContinueStage()
    {
        // The price index climbs with each continue but stops at the table's last entry. With
        // three prices, continues cost entries 0, 1, 2, 2 and so on.
        if(stageContinueCount < Common.stageContinueCashValue.Length - 1)
            stageContinueCount++;

        isGamePlaying = true;

        // A continue also counts toward the interstitial threshold.
        GameManager.Instance.showedInterstitialAdCount++;
        GameObject stageLevelDataSource = Instantiate(Common.ResourceLoad("Prefabs/StageLevelData/" + Common.nowStageData.stagePrefName, FileType.prefab, true)) as GameObject;

        if (null == stageLevelDataSource)
        {
            Debug.LogError("Not found stage level data.");
            return;
        }

		// The new stage instance inherits the score and progress step of the one it replaces.
		stageLevelDataSource.GetComponent<StageControllerBase>().currentScore = stageController.currentScore;
		stageLevelDataSource.GetComponent<StageControllerBase>().currentStep = stageController.currentStep;

		Destroy(stageController.gameObject);


        stageController = stageLevelDataSource.GetComponent<StageControllerBase>();

		if (null != stageControlLogicUpdate)
		{
			StopCoroutine(stageControlLogicUpdate);
		}
		
		stageControlLogicUpdate = StartCoroutine(stageController.LogicUpdate());

        isUsedContinue = true;

        stageController.isTimeOut = false;

        stageController.stageEndState = StageEndState.NotYet;
        stageController.stageData = Common.nowStageData;

        // A stage with a time limit gets its full limit back. Stages with limitTime 0 are left
        // untimed.
        if ((int)Common.nowStageData.limitTime != 0)
        {
            stageController.remainTime = (int)Common.nowStageData.limitTime;
        }

        // The magazine is set to Common.stageContinueAddBullet rather than topped up, and the info
        // bar is refreshed to match.
        mainPlayer.equipGunController.remainBulletCount = Common.stageContinueAddBullet;
        stageInfoTop.remainBulletLabel.text = mainPlayer.equipGunController.remainBulletCount.ToString();

        stageFailResultGroup.SetActive(false);



        StartCoroutine(SetGameState(InGameFlowState.Wait));
    }

	/// <summary>
	/// Marks the lobby move so the exit button and back key stop reacting, then shows the loading
	/// panel. An interstitial plays when the ad counter has reached its threshold and either the
	/// review popup was shown or the saved stage index is above 4. It always plays in Single_Mini,
	/// Single_Mode and OfflineBattle.
	/// </summary>
	public void OnMoveLobby()
	{
		isGoMainLobby = true;
        loadingTopPanel.SetActive(true);
        bool isInterstitial = false;

        if (GameManager.Instance.showedInterstitialAdCount >= GameDataBase.GetInstance().interstitialAdGameCount)
        {
            if (Prefs.GetInt(PrefsKeys.ReviewPopupShowCount, 0) > 0 || (int)Common.mainUserInfo.currentStageIndex > 4)
                isInterstitial = true;
        }

        if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode || GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
        {
            isInterstitial = true;
        }

        if (isInterstitial)
        {
            if (mainPlayer.audioListener.activeInHierarchy)
                mainPlayer.audioListener.SetActive(false);
            StartCoroutine(OnShowInterstitial());
        }
        else
            GoMoveLobby();

        Debug.Log("OnMoveLobby");
    }

    /// <summary>
    /// The 0.1 second delay uses scaled time, which is why OnExitButtonConfirm restores
    /// Time.timeScale before this path runs.
    /// </summary>
    private IEnumerator OnShowInterstitial()
    {
        yield return new WaitForSeconds(0.1f);
        if (AdMobMediationManager.Instance._Interstitial_Adx != null)
            AdMobMediationManager.Instance.ShowInterstitialAdx(GoMoveLobby);
        else
            AdMobMediationManager.Instance.ShowInterstitial(GoMoveLobby);
    }

    public void GoMoveLobby()
    {
        StartCoroutine(MoveLobby());
    }

    /// <summary>
    /// Loads the lobby scene with activation held back until progress reads 0.9, then lets it
    /// activate. This manager goes away with the old scene.
    /// </summary>
    IEnumerator MoveLobby()
    {
        AsyncOperation asyncSceneOper = SceneManager.LoadSceneAsync("1_Lobby", LoadSceneMode.Single);

        asyncSceneOper.allowSceneActivation = false;

        while (!asyncSceneOper.isDone)
        {
            if (asyncSceneOper.progress == 0.9f)
            {
                asyncSceneOper.allowSceneActivation = true;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Shows the combo badge with the given count and replays its tween from the start.
    /// </summary>
    public void RefreshComboCount(int comboCount, bool isReset = false)
	{
		comboGroups.SetActive (true);
		comboGroups.GetComponentInChildren<UILabel> ().text = comboCount.ToString ();
		comboGroups.ResetForwardTweener (true);
	}

	public void DisComboCount()
	{
		comboGroups.SetActive (false);
	}

	/// <summary>
	/// Routes points to the right score holder. Single_Stage adds to the stage and passes the delta
	/// to its info bar. The score modes pass the new total. Two-player modes add to whoever shoots
	/// this turn; for example, with myScore 12 on my turn, AddScore(8) makes it 20 and my side
	/// shows 20.
	/// </summary>
	public void AddScore(int addScore)
	{
		if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage)
		{
			stageController.currentScore += addScore;
			stageInfoTop.AddScore (addScore);
		}
		else if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini)
        {
            stageController.currentScore += addScore;
            singleModeInfoTop.AddScore(stageController.currentScore);
        }
        else
		{
			int score = 0;
			if (NetworkManager.Instance.isMyTurn)
			{
				// The compound assignment yields the updated total, which is what ResetScore
				// displays. AddScore(0) therefore just redraws the current shooter's score.
				score = NetworkManager.Instance.myScore += addScore;
			} else
			{
				score = NetworkManager.Instance.rivalScore += addScore;
			}
			multiTunbaseInfoTop.ResetScore (NetworkManager.Instance.isMyTurn, score);
		}
	}

	/// <summary>
	/// Set by the Start state once a round is playable. OnUseNoWindItem and OnUseZoomItem do
	/// nothing before then.
	/// </summary>
	public bool isGameStart;

	/// <summary>
	/// Set once a lobby move begins, so OnExitButton and the back key ignore further input.
	/// Initialize and the Initilaize state clear it.
	/// </summary>
	private bool isGoMainLobby;

	/// <summary>
	/// The open exit dialog, if any. It prevents a second one from opening.
	/// </summary>
	private GameObject exitDialogObject;


	/// <summary>
	/// Writes each item count into both its button's label and the BG shadow label underneath, so
	/// the two always match.
	/// </summary>
	public void ResetItemButtonsInfo()
	{
		disableWindUseItemButton.transform.FindChild("Value").GetComponent<UILabel> ().text =
			Common.mainUserInfo.noWindItemCount.ToString ();
		disableWindUseItemButton.transform.FindChild("Value/BG").GetComponent<UILabel> ().text =
			Common.mainUserInfo.noWindItemCount.ToString ();
		zoomUseItemButton.transform.FindChild("Value").GetComponent<UILabel> ().text =
			Common.mainUserInfo.zoomItemCount.ToString ();
		zoomUseItemButton.transform.FindChild("Value/BG").GetComponent<UILabel> ().text =
			Common.mainUserInfo.zoomItemCount.ToString ();
	}

	/// <summary>
	/// Enters a flow state and runs its work. States chain by starting a fresh SetGameState
	/// coroutine instead of returning. StartCoroutine runs that new coroutine up to its first yield
	/// immediately, so code after such a call runs only after the next state has begun, and
	/// gameFlowState may already hold it.
	/// </summary>
	public IEnumerator SetGameState(InGameFlowState state)
    {
		gameFlowState = state;
        
		switch (gameFlowState)
		{
        // Resets the per-round counters and applies auto repair. It charges any multiplayer entry
        // fee, sets up the info bar for the mode and copies the wind range from the stage data
        // before chaining to Start.
        case InGameFlowState.Initilaize:
            isGameStart = false;
            isGoMainLobby = false;
            soundComboCount = 0;
            stageContinueCount = 0;
            isGamePlaying = true;

            // Repair prices are read only when auto repair is on, from the durability before
            // autoRifleRepair runs. Its result decides which repair notice plays below.
            bool isRifleRepaired = false;
            RifleData repairRifleData = GameDataBase.GetInstance().GetRifleData((int)Common.mainUserInfo.currentRiffleIndex);
            if(Common.mainUserInfo.isAutoRepair)
            {
                rifleRepairDiaPrice = repairRifleData.GetRepairPriceDia((int)Common.mainUserInfo.riffleDurability[(int)Common.mainUserInfo.currentRiffleIndex]);
                rifleRepairGoldPrice = repairRifleData.GetRepairPriceGold((int)Common.mainUserInfo.riffleDurability[(int)Common.mainUserInfo.currentRiffleIndex]);
                isRifleRepaired = Common.mainUserInfo.autoRifleRepair();
            }

            CheckWeaponRepairAlert();
            // Every round started through this state counts toward the interstitial threshold
            // checked by OnRestart, OnNextStage and OnMoveLobby.
            GameManager.Instance.showedInterstitialAdCount += 1;
            comboGroups.SetActive(false);
            exitButton.SetActive(false);
            inGameTimmerObject.SetActive(false);

			// All three controls start disabled. The Start state re-enables contButton together
			// with player control.
			contButton.isEnabled = zoomButton.isEnabled  = fireButton.isEnabled = false;

			stageController.Initialize ();

            if (GamePlayMode.Single_Stage == GameManager.Instance.gamePlayMode)
            {
                stageInfoTop.Initialize(string.Format(StringDatabase.GetString("UI_GetPoint"), Common.nowStageData.score0), (int)Common.nowStageData.limitBullet);
                stageInfoTop.gameObject.SetActive(true);
            }
            else if(GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode)
            {
                singleModeInfoTop.Initialize((int)Common.mainUserInfo.singleModeBestScore[(int)Common.singleModeData.index]);
                singleModeInfoTop.gameObject.SetActive(true);
            }
            else if(GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini)
            {
                singleModeInfoTop.InitializeMini((int)Common.nowStageData.limitBullet);
                singleModeInfoTop.gameObject.SetActive(true);
            }
			else if(GamePlayMode.Multi_1 <= GameManager.Instance.gamePlayMode && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_5)
			{
				multiTunbaseInfoTop.Initialize ();
				multiTunbaseInfoTop.gameObject.SetActive (true);
				// The entry fee is charged, saved to the cloud without a callback, then set to 0,
				// so later passes through this state do not charge it again.
				if (GameManager.Instance.multiStartNeedPrice > 0)
				{
					Common.mainUserInfo.SetUserGold (GameManager.Instance.multiStartNeedPrice * -1, GameManager.Instance.gamePlayMode.ToString());
					StartMultiResultCloudSave (false);
					GameManager.Instance.multiStartNeedPrice = 0;
				}
			} else if(GamePlayMode.OfflineBattle == GameManager.Instance.gamePlayMode)
			{
				multiTunbaseInfoTop.Initialize ();
				multiTunbaseInfoTop.gameObject.SetActive (true);
			}


			Common.InGameManager.magzineInfoUI.ResetForwardTweener(true);
			mainPlayer.isPlayerControl = false;
			remainTimeLabel.text = stageController.remainTime.ToString("00.00");

			windMaxValue = Common.nowStageData.windMax;
            windMinValue = Common.nowStageData.windMin;

            // For single modes, Start runs until its first wait and then control returns here. The
            // two-player branch of Start has no yield, so it finishes, including the
            // loading-complete packet and possibly the start of Network_Wait, before the rest of
            // this case runs.
            StartCoroutine(SetGameState(InGameFlowState.Start));

            InitializeDebugInfo();

			if(GamePlayMode.Multi_1 <= GameManager.Instance.gamePlayMode && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_5 && !NetworkManager.Instance.isConnected && MultiAIManager.Instance.isMultiAIStart && !isInitialize)
			{
				StartCoroutine(SetGameState(InGameFlowState.Start));
			}

            // The repair-needed notice plays when no repair happened, the rifle's saved durability
            // is 0 and its table durability is not -1. A completed auto repair plays the
            // completion notice instead.
            if (!isRifleRepaired && 0 == Common.mainUserInfo.riffleDurability[(int)Common.mainUserInfo.currentRiffleIndex] && -1 != GameDataBase.GetInstance().GetRifleData((int)Common.mainUserInfo.currentRiffleIndex).durability)
            {
                StartCoroutine(RifleRepairNotice());
            }
            else if(isRifleRepaired)
            {
                StartCoroutine(RifleRepairCompleteNotice());
            }

            ResetItemButtonsInfo();

            // The distance sign root is found as MeterSign or MeterSign (1). Every child except
            // End Wall must have an integer name, read as a distance, or int.Parse throws. Signs
            // between distStart and distEnd inclusive turn red; with 30 and 50, signs 30, 40 and
            // 50 are tinted.
            Transform rootTrans = stageController.gameObject.transform.FindChild("MeterSign");
			if (null == rootTrans)
			{
				rootTrans = stageController.gameObject.transform.FindChild("MeterSign (1)");
			}
            foreach (Transform targetObject in rootTrans)
            {
				if (targetObject.name.Contains ("End Wall"))
				{
					continue;
				}
                if (Common.nowStageData.distStart <= int.Parse(targetObject.name) && int.Parse(targetObject.name) <= Common.nowStageData.distEnd)
                {
                    targetObject.GetComponent<MeshRenderer>().material.SetColor ("_Color", Color.red);
                    targetObject.GetComponent<MeshRenderer>().material.SetColor("_EmissionColor", UIHelper.ColorPercentFromBinary(36, 0, 0, 255));
                }
            }

            ExtraSDKManager.Instance.Retention(GameManager.Instance.gamePlayMode.ToString(), "Start");
			break;
		// Places both players at their wait positions and runs the mode's intro. Single_Stage
		// shows the stage number banner and the player intro, the score modes show a ready and go
		// sequence, and two-player modes go straight to turn setup. Each branch restarts
		// stageController.LogicUpdate.
		case InGameFlowState.Start:
			rivalPlayer.SetWaitPosition();
            mainPlayer.SetWaitPosition();


			if(GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage)
			{
                SoundManager.Instance.PlaySFX ("std_ingame_stagestart");
                mainPlayer.ResetPlayer( (int)Common.nowStageData.limitBullet);

                UIHelper.ResetForwardTweener(startGroup, true);
                
                startGroup.SetActive (true);
				// The banner shows the stage number 1-based, so index 0 reads 1.
				startGroup.GetComponentInChildren<UILabel> ().text = ((int)Common.nowStageData.index + 1).ToString();


                // Waits for the player's intro to finish, rolls a fresh wind, then holds 1.4
                // seconds before control opens.
                yield return StartCoroutine(mainPlayer.StartDirection());
                OnChangeWind (Vector3.zero);
                yield return new WaitForSeconds(1.4f);

                // With saved stage index 0 in Single_Stage, the tutorial_1_EquipRifle_Desc hint
                // appears. The exit, weapon and item buttons are hidden further down.
                if ((int)Common.mainUserInfo.currentStageIndex == 0 && GamePlayMode.Single_Stage == GameManager.Instance.gamePlayMode)
                    tutorial_1_EquipRifle_Desc.SetActive(true);

                StartCoroutine (stageController.ReadyGame());

				contButton.isEnabled = mainPlayer.isPlayerControl = true;

				if (null != stageControlLogicUpdate)
				{
					StopCoroutine(stageControlLogicUpdate);
				}

				stageControlLogicUpdate = StartCoroutine(stageController.LogicUpdate());

                startGroup.SetActive(false);

                // The exit button appears only without a network connection, and is hidden again
                // in AI matches.
                if (false == NetworkManager.Instance.isConnected)
                    exitButton.SetActive(true);
				
				if(MultiAIManager.Instance.isMultiAIStart)
				{
					exitButton.SetActive(false);
				}

                if ((int)Common.nowStageData.limitTime > 0)
                    inGameTimmerObject.SetActive(true);

                if ((int)Common.mainUserInfo.currentStageIndex == 0 && GamePlayMode.Single_Stage == GameManager.Instance.gamePlayMode)
                {
                    exitButton.SetActive(false);
                    changeWeaponButton.SetActive(false);
                    disableWindUseItemButton.gameObject.SetActive(false);
                    zoomUseItemButton.gameObject.SetActive(false);
                }
			} else if(GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini)
            {
                SoundManager.Instance.PlaySFX ("std_ingame_stagestart");
                mainPlayer.ResetPlayer( (int)Common.nowStageData.limitBullet);
				// Unlike Single_Stage, the player intro runs alongside the ready label, and the
				// fixed 1.7 second wait is what gates control.
				StartCoroutine(mainPlayer.StartDirection ());
                readyLabel.SetActive(true);
                readyLabel.ResetTweener();
                yield return new WaitForSeconds(1.7f);
                goLabel.SetActive(true);
                goLabel.ResetTweener();
                // The go label's AudoDelayDeactive component is reset each round, so it can run
                // again.
                goLabel.GetComponent<AudoDelayDeactive>().Reset();
                contButton.isEnabled = mainPlayer.isPlayerControl = true;

                OnChangeWind(Vector3.zero);

                StartCoroutine(stageController.ReadyGame());

                if (null != stageControlLogicUpdate)
                {
                    StopCoroutine(stageControlLogicUpdate);
                }

                stageControlLogicUpdate = StartCoroutine(stageController.LogicUpdate());

                if (false == NetworkManager.Instance.isConnected)
                    exitButton.SetActive(true);

                if(MultiAIManager.Instance.isMultiAIStart)
				{
					exitButton.SetActive(false);
				}

                if ((int)Common.nowStageData.limitTime > 0)
                    inGameTimmerObject.SetActive(true);
            }else{
				SoundManager.Instance.PlaySFX ("std_ingame_stagestart");
                mainPlayer.ResetPlayer( (int)Common.nowStageData.limitBullet);
                rivalPlayer.ResetPlayer( (int)Common.nowStageData.limitBullet);

                StartCoroutine(stageController.ReadyGame());

				if(null != stageControlLogicUpdate)
				{
					StopCoroutine(stageControlLogicUpdate);
				}

				stageControlLogicUpdate = StartCoroutine(stageController.LogicUpdate());

				// The first player opens the match. The turn then alternates in the ReachedBullet
				// state.
				if(NetworkManager.Instance.isFirstPlayer)
				{
					NetworkManager.Instance.isMyTurn = true;
				}else
				{
					NetworkManager.Instance.isMyTurn = false;
				}

                // Marks this side ready and tells the rival. When the rival's loading-complete
                // arrives, Update starts Network_Wait on the side whose turn it is.
                isInitialize = true;
                NetworkManager.Instance.SendLoadingComplete();

				if(GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
				{
					exitButton.SetActive (true);
				}

				// AI matches and OfflineBattle have no rival packet to wait for, so they enter
				// Network_Wait straight away.
				if(GamePlayMode.Multi_1 <= GameManager.Instance.gamePlayMode && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_5 && !NetworkManager.Instance.isConnected && MultiAIManager.Instance.isMultiAIStart)
				{
                    StartCoroutine(SetGameState(InGameFlowState.Network_Wait));
                }

                if (GamePlayMode.OfflineBattle == GameManager.Instance.gamePlayMode)
                {
                    StartCoroutine(SetGameState(InGameFlowState.Network_Wait));
                }
            }

            // Bonus targets can appear again from zero, and the item buttons start responding from
            // here.
            appearBonusCount = 0;
            isGameStart = true;

			break;
		// Begins a two-player turn. It undoes the zoom item, toggles the target guards and settles
		// the wind. After each completed set it shows the set winner and may end the match or
		// start the shoot-off. It then shows the turn banner, applies the wind and hands control
		// to the right player.
		case InGameFlowState.Network_Wait:
            rivalTurnAlertUI.SetActive(false);

            if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
            {
                exitButton.SetActive(true);
            }

            StageObjectResetPosition();

            // The My target's BlockGuard is on during the rival's turn, and the Rival target's
            // during mine.
            stageController.gameObject.transform.FindChild("NormalCircleTarget_My/BlockGuard").gameObject.SetActive(!NetworkManager.Instance.isMyTurn);
            stageController.gameObject.transform.FindChild("NormalCircleTarget_Rival/BlockGuard").gameObject.SetActive(NetworkManager.Instance.isMyTurn);
            // Only the shooter generates and sends the wind. The other side fills netRivalWind in
            // OnRecvStartWait, which also starts its own Network_Wait. In AI matches this side
            // also generates the wind for the AI's turn.
            if (NetworkManager.Instance.isMyTurn)
            {
                netRivalWind = CreateWindVector(windMinValue, windMaxValue);
                SendStartWait(netRivalWind);
            }

			if(NetworkManager.Instance.isMyTurn == false && MultiAIManager.Instance.isMultiAIStart)
			{
				netRivalWind = CreateWindVector(windMinValue, windMaxValue);
			}

			// The wind panel stays hidden during the turn banner and returns when the banner ends.
			windContainer.SetActive(false);
            rivalPlayer.SetWaitPosition();
            mainPlayer.SetWaitPosition();

            // Only the shooter's body is active during a turn.
            mainPlayer.gameObject.SetActive(NetworkManager.Instance.isMyTurn);
            rivalPlayer.gameObject.SetActive(!NetworkManager.Instance.isMyTurn);


            // turnCount rises by 0.5 per shot, so it is whole once both players have shot. It is 0
            // only before the first shot, which skips the re-aim and the set check.
            if (0 != NetworkManager.Instance.turnCount)
            {
                // Resets the local player's rotation and adds a random tilt of up to 2 degrees on
                // pitch and yaw.
                mainPlayer.transform.localRotation = Quaternion.identity;
                mainPlayer.transform.Rotate(Random.Range(-2f, 2f), Random.Range(-2f, 2f), 0);
                mainPlayer.SetWaitPosition();

                if (GamePlayMode.Multi_1 <= GameManager.Instance.gamePlayMode && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_5 || GameManager.Instance.gamePlayMode <= GamePlayMode.Ladder_1)
                {
                    // A set lasts two whole turns. When turnCount is a multiple of 2 outside a
                    // shoot-off, the set is decided. isMyWinPlayer is 0 for me, 1 for the rival
                    // and 2 for a tie, and it indexes player_WinEffectObject and the info bar's
                    // player slots.
                    if (0 == (NetworkManager.Instance.turnCount % 2f)
                        && false == NetworkManager.Instance.isDeathMatch)
                    {
                        int isMyWinPlayer = (NetworkManager.Instance.myScore > NetworkManager.Instance.rivalScore) ? 0 : 1;

                        if (NetworkManager.Instance.myScore == NetworkManager.Instance.rivalScore)
                            isMyWinPlayer = 2;

                        foreach (GameObject targetObject in player_WinEffectObject)
                        {
                            targetObject.SetActive(false);
                        }

                        player_WinEffectObject[isMyWinPlayer].SetActive(true);

               

                        // Set numbers are shown 1-based.
                        setWinnerGroup.transform.FindChild("TurnLabel").GetComponent<UILabel>().text = string.Format(StringDatabase.GetString("UI_MultiBattleSet"), (NetworkManager.Instance.setTurn + 1).ToString());

						setWinnerGroup.transform.FindChild("Player1Name").GetComponent<UILabel>().text = NetworkManager.Instance.myPlayer != null ? NetworkManager.Instance.myPlayer.DisplayName : "PLAYER1";
                        setWinnerGroup.transform.FindChild("Player2Name").GetComponent<UILabel>().text = NetworkManager.Instance.rivalPlayer != null ? NetworkManager.Instance.rivalPlayer.DisplayName : "PLAYER2";

                        setWinnerGroup.transform.FindChild("Player1ScoreLabel").GetComponent<UILabel>().text = NetworkManager.Instance.myScore.ToString();
                        setWinnerGroup.transform.FindChild("Player2ScoreLabel").GetComponent<UILabel>().text = NetworkManager.Instance.rivalScore.ToString();



                        UIHelper.ResetForwardTweener(setWinnerGroup, true);
                        setWinnerGroup.SetActive(true);

                        SoundManager.Instance.PlaySFX("std_clearstage");
                        // Confetti plays only when the local player wins the set.
                        confettiEffect.SetActive(0 == isMyWinPlayer);

						yield return new WaitForSeconds(1.0f);


                        // A tied set marks both players with a trophy.
                        if (isMyWinPlayer == 2)
                        {
                            multiTunbaseInfoTop.playerInfos[0].SetWinTrophy(true);
                            multiTunbaseInfoTop.playerInfos[1].SetWinTrophy(true);
                        }

                        else
                        {
                            multiTunbaseInfoTop.playerInfos[isMyWinPlayer].SetWinTrophy(true);
                            multiTunbaseInfoTop.playerInfos[(isMyWinPlayer + 1) % 2].SetWinTrophy(false);
                        }

						SoundManager.Instance.PlaySFX("std_ingame_ui_impact", 0.5f);


						yield return new WaitForSeconds(1.5f);

                        setWinnerGroup.SetActive(false);
                        // Both score holders and both info bar sides restart at 0 for the next
                        // set.
                        NetworkManager.Instance.ResetScore();
                        // Records the set result before setTurn advances, so turnWinInfo holds one
                        // entry per finished set.
                        NetworkManager.Instance.turnWinInfo[NetworkManager.Instance.setTurn] = isMyWinPlayer;

                        multiTunbaseInfoTop.ResetScore(false, 0);
                        multiTunbaseInfoTop.ResetScore(true, 0);

                        NetworkManager.Instance.setTurn += 1;

                        int mainPlayerWinCount = 0;
                        int rivalPlayerWinCount = 0;

                        // Counts set wins over the first three entries. The match ends when either
                        // side has two wins, or once three sets are done and the counts differ.
                        // For example, results 0, 2, 1 give 1 to 1 after three sets and lead to
                        // the shoot-off.
                        for (int iIndex = 0; iIndex < 3; iIndex++)
                        {
                            if (0 == NetworkManager.Instance.turnWinInfo[iIndex])
                                mainPlayerWinCount++;

                            else if (1 == NetworkManager.Instance.turnWinInfo[iIndex])
                                rivalPlayerWinCount++;
                        }


                        if (mainPlayerWinCount >= 2 || rivalPlayerWinCount >= 2 ||
							(NetworkManager.Instance.setTurn >= 3 && mainPlayerWinCount != rivalPlayerWinCount))
                        {
                            if (mainPlayerWinCount > rivalPlayerWinCount)
                            {
                                NetworkManager.Instance.isMyWin = true;

                            }
                            else
                            {
                                NetworkManager.Instance.isMyWin = false;
                            }


							StartCoroutine(SetGameState(InGameFlowState.Network_End));
							// Leaves the switch and skips the rest of the turn setup, since
							// Network_End now runs the flow.
							break;
                        }
                    }
                }
            }

            // After three sets without a winner, the next whole turn starts the shoot-off: both
            // shoot-off displays reset and a notice shows for 4 seconds. During a shoot-off, each
            // whole turn compares the two distances and the smaller one wins. A miss stored as
            // float.MaxValue loses to any hit, and equal distances play another round.
            if (NetworkManager.Instance.setTurn >= 3 && (NetworkManager.Instance.turnCount % 1) == 0)
            {
                if (false == NetworkManager.Instance.isDeathMatch)
                {
                    NetworkManager.Instance.isDeathMatch = true;
                    multiTunbaseInfoTop.ResetShootOffValue(true);
                    multiTunbaseInfoTop.ResetShootOffValue(false);
                    Instantiate(Common.ResourceLoad("Prefabs/UI/ShootOffNoticePopup",FileType.prefab,true), Vector3.zero, Quaternion.identity,uiPopupCenterPanel.transform);
                    yield return new WaitForSeconds(4);
                }
                else if (NetworkManager.Instance.isDeathMatch && NetworkManager.Instance.mainPlayerDMDist != NetworkManager.Instance.rivalPlayerDMDist)
                {
                    NetworkManager.Instance.isMyWin = NetworkManager.Instance.mainPlayerDMDist < NetworkManager.Instance.rivalPlayerDMDist;
                    StartCoroutine(SetGameState(InGameFlowState.Network_End));
                    break;
                }
            }


            // Restarts the turn timer on the shooter's side.
            multiTunbaseInfoTop.ResetTimer(NetworkManager.Instance.isMyTurn);

            if (NetworkManager.Instance.isMyTurn)
            {
				playerTurnGroup.GetComponent<UILabel>().text = NetworkManager.Instance.myPlayer != null ? NetworkManager.Instance.myPlayer.DisplayName : "PLAYER1";
                // The banner is tinted by shooter, one color for the local player and another for
                // the rival.
                playerTurnGroup.GetComponentInChildren<UISprite>().color = UIHelper.ColorPercentFromBinary(0, 223, 255, 210);
            }
            else
            {
				playerTurnGroup.GetComponent<UILabel>().text = NetworkManager.Instance.rivalPlayer != null ? NetworkManager.Instance.rivalPlayer.DisplayName : "PLAYER2";
                playerTurnGroup.GetComponentInChildren<UISprite>().color = UIHelper.ColorPercentFromBinary(255, 0, 80, 210);
            }

            if (GamePlayMode.OfflineBattle == GameManager.Instance.gamePlayMode)
            {
                multiTunbaseInfoTop.offlineBattleSetLabel.text = string.Format(StringDatabase.GetString("UI_MultiBattleSet"), (NetworkManager.Instance.setTurn + 1).ToString());
            }
            else
            {
                multiTunbaseInfoTop.setLabel.text = string.Format(StringDatabase.GetString("UI_MultiBattleSet"), (NetworkManager.Instance.setTurn + 1).ToString());
            }
            

            if (false == NetworkManager.Instance.isDeathMatch)
            {
                // Shows the set and the turn within it. With setTurn 1 and turnCount 3, the label
                // reads set 2, turn 2, since 3 - 1*2 + 1 = 2.
                playerTurnGroup.transform.FindChild("TurnLabel").GetComponent<UILabel>().text =
                    string.Format(StringDatabase.GetString("UI_MultiBattleNowSet"), (NetworkManager.Instance.setTurn + 1).ToString(), ((int)NetworkManager.Instance.turnCount - (NetworkManager.Instance.setTurn * 2) + 1).ToString());
            }
            else
            {
                playerTurnGroup.transform.FindChild("TurnLabel").GetComponent<UILabel>().text = "SHOOTOFF";
            }

            playerTurnGroup.SetActive(true);
            UIHelper.ResetForwardTweener(playerTurnGroup, true);

            // The banner holds for 2.5 seconds before wind and control are released.
            yield return new WaitForSeconds(2.5f);
            playerTurnGroup.SetActive(false);

            // Both clients apply the same netRivalWind, since the shooter sends the value it uses.
            OnChangeWind (netRivalWind);
            windContainer.SetActive(true);

            stageController.AllStopMoveTarget(false);

            // Removes the previous shot's bullet, which ReachedBullet kept.
            if (null != bulletController)
            {
                Destroy(bulletController);
            }
            // AI matches and OfflineBattle give control to mainPlayer on whole turn counts and to
            // rivalPlayer on half counts. In networked play only the local player can be enabled,
            // and only on this side's turn.
            if (GamePlayMode.Multi_1 <= GameManager.Instance.gamePlayMode && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_5 && false == NetworkManager.Instance.isConnected && MultiAIManager.Instance.isMultiAIStart)
            {
				if((NetworkManager.Instance.turnCount % 1) == 0)
				{
					mainPlayer.isPlayerControl = true;
						rivalPlayer.isPlayerControl = false;
				}else
				{
					mainPlayer.isPlayerControl = false;
					rivalPlayer.isPlayerControl = true;
				}
            } else if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
            {
                if ((NetworkManager.Instance.turnCount % 1) == 0)
                {
                    mainPlayer.isPlayerControl = true;
                    rivalPlayer.isPlayerControl = false;
                }
                else
                {
                    mainPlayer.isPlayerControl = false;
                    rivalPlayer.isPlayerControl = true;
                }
            } else
            {
                if (NetworkManager.Instance.isMyTurn)
                {
                    mainPlayer.isPlayerControl = true;
                    rivalPlayer.isPlayerControl = false;

                    contButton.isEnabled = false;
                } else
                {
                    mainPlayer.isPlayerControl = false;
                    rivalPlayer.isPlayerControl = false;

                    contButton.isEnabled = false;
                }
            }

            // OfflineBattle runs without the turn timer and without the rival-turn alert.
            if (GameManager.Instance.gamePlayMode != GamePlayMode.OfflineBattle)
            {
                multiTunbaseInfoTop.StartTimer();
                rivalTurnAlertUI.SetActive(!NetworkManager.Instance.isMyTurn);
            }

			break;
		// Treats a timed-out turn as a shot that scored nothing. A shoot-off records
		// float.MaxValue for the shooter, and AddScore(0) redraws the scoreboard. The timeout
		// banner stays up while the ReachedBullet state holds and passes the turn.
		case InGameFlowState.Network_TurnTimeOut:
			warringAlertUI.gameObject.SetActive (false);
			remainScopeTimeGameZoomUI.gameObject.SetActive (false);

			if(NetworkManager.Instance.isDeathMatch)
			{
				multiTunbaseInfoTop.SetShootOffValue(NetworkManager.Instance.isMyTurn, float.MaxValue);
			}
			AddScore (0);
			multiTurnTimeOut.ResetForwardTweener (true);
			multiTurnTimeOut.SetActive (true);
			// Yields until the ReachedBullet state has finished its 2 second hold and turn switch,
			// so the banner covers that whole time.
			yield return StartCoroutine(SetGameState (InGameFlowState.ReachedBullet));
			multiTurnTimeOut.SetActive (false);
			break;
		// Pause between single-mode shots. It undoes the zoom item and ends the round if the stage
		// reports its end; otherwise it re-aims the player, rolls a new wind and returns control.
		// Target motion then restarts, the last bullet is removed and a bonus target may drop.
		case InGameFlowState.Wait:
			StageObjectResetPosition ();

            if (null != stageController && stageController.gameObject.activeInHierarchy && stageController.CheckEndGame(false))
			{
                
                StartCoroutine(SetGameState(InGameFlowState.End));
			}else
			{
                // Resets the rotation and adds a random tilt of up to 2 degrees on pitch and yaw.
                mainPlayer.transform.localRotation = Quaternion.identity;
                mainPlayer.transform.Rotate(Random.Range(-2f, 2f), Random.Range(-2f, 2f), 0);
                OnChangeWind (Vector3.zero);
				mainPlayer.isPlayerControl = true;
			}

            mainPlayer.SetWaitPosition();

            stageController.AllStopMoveTarget(false);

			if(null != bulletController)
			{
				Destroy(bulletController);
			}

            // A bonus target drops only when none is alive, fewer than 3 have appeared this round,
            // and a roll under Common.appearBonusTargetPer percent succeeds. A second roll against
            // appearCashTargetPer chooses the cash box over the coin box.
            if(null == bonusTargetObject && appearBonusCount < 3 && Random.Range(0f, 100f) < Common.appearBonusTargetPer)
            {
                string appearTarget = ((Random.Range(0f, 100f) < Common.appearCashTargetPer) ? "/ParachuteBoxCashTarget" : "/ParachuteBoxCoinTarget");

                // Drops land within 3 units either side of centre, 20 to 30 units down range.
                Vector3 appearPosition = new Vector3(Random.Range(-3f, 3f), 0, Random.Range(20f, 30f));

                Transform endwallTrans = stageController.gameObject.transform.FindChild("MeterSign/End Wall");
                if (null == endwallTrans)
                {
                    endwallTrans = stageController.gameObject.transform.FindChild("MeterSign (1)/End Wall");
                }

                if (null != endwallTrans)
                {
                    // Keeps the drop in front of the end wall. The wall's near face is its z minus
                    // half its z scale, and a drop beyond it moves 1 unit in front. For a wall at
                    // z 25 with z scale 2, the limit is 24, so a drop rolled at z 27 lands at 23.
                    float endWallLimitZ = endwallTrans.position.z - (endwallTrans.GetComponent<BoxCollider>().transform.localScale.z / 2);

                    if (endWallLimitZ < appearPosition.z)
                    {
                        appearPosition.z = endWallLimitZ - 1f;
                    }
                }

                bonusTargetObject = Instantiate(Common.ResourceLoad("Prefabs/Target" + appearTarget, FileType.prefab, true), appearPosition, Quaternion.identity, stageController.gameObject.transform) as GameObject;
                appearBonusCount += 1;
            }
            
        break;
		// While the bullet flies, the warning sounds stop and the exit button hides. The
		// multiplayer turn timer pauses, every player loses control, the bullet labels update and
		// target motion stops.
		case InGameFlowState.FlyBullet:
			SetTimeTickSound(false);
			SetHeartBeatSound(false);
			exitButton.SetActive(false);
			if(GamePlayMode.Multi_1 <= GameManager.Instance.gamePlayMode && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_5)
			{
				multiTunbaseInfoTop.PauseTimer();

                mainPlayer.isPlayerControl = false;
                rivalPlayer.isPlayerControl = false;
			}

            if(GamePlayMode.OfflineBattle == GameManager.Instance.gamePlayMode)
            {
                mainPlayer.isPlayerControl = false;
                rivalPlayer.isPlayerControl = false;
            }

            remainScopeTimeGameZoomUI.gameObject.SetActive(false);
			warringAlertUI.gameObject.SetActive(false);
			Common.InGameManager.magzineInfoUI.ResetForwardTweener(true);

			stageInfoTop.remainBulletLabel.text = mainPlayer.equipGunController.remainBulletCount.ToString();

            if(GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini)
            {
                singleModeInfoTop.remainBulletLabel.text = mainPlayer.equipGunController.remainBulletCount.ToString();
            }

            mainPlayer.isPlayerControl = false;
            stageController.AllStopMoveTarget(true);
			break;
		// Holds 2 seconds after impact, then moves on. Single modes go back to Wait. Two-player
		// modes pass the turn and add half a turn; in networked play only the side whose turn it
		// now is starts Network_Wait, and the other side waits for its StartWait packet.
		case InGameFlowState.ReachedBullet:

			yield return new WaitForSeconds(2.0f);

            if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini)
            {
                StartCoroutine(SetGameState(InGameFlowState.Wait));
                // Wait may have just started End, which hides the exit button, so it is shown only
                // when the flow has not reached End.
                if(InGameFlowState.End != gameFlowState)
                    exitButton.SetActive(true);
            }else{
				// Flips the turn and adds half a turn, so two shots make one whole turn.
				NetworkManager.Instance.isMyTurn = !NetworkManager.Instance.isMyTurn;
				NetworkManager.Instance.turnCount += 0.5f;

				if(GamePlayMode.Multi_1 <= GameManager.Instance.gamePlayMode && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_5 && !NetworkManager.Instance.isConnected && MultiAIManager.Instance.isMultiAIStart)
				{
                    StartCoroutine(SetGameState(InGameFlowState.Network_Wait));
                }
                else if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
                {
                    StartCoroutine(SetGameState(InGameFlowState.Network_Wait));
                }
                else if (NetworkManager.Instance.isMyTurn)
				{
                    StartCoroutine(SetGameState(InGameFlowState.Network_Wait));
                }
			}

            // A pending isChangeDefaltBullet flag plays its notice once here and is then cleared.
            if(isChangeDefaltBullet)
            {
                StartCoroutine(ChangeDefaltBulletNotice());
                isChangeDefaltBullet = false;
            }
            
			break;
		// Ends a two-player match: closes any equipment view and shows the result screen. Outside
		// OfflineBattle, a win pays Common.multiPrize indexed by mode minus Multi_1, so Multi_3
		// takes entry 2, plus any one-time multiWinPrice. A cloud save follows. The close button
		// appears 1 second after the result sequence.
		case InGameFlowState.Network_End:
            
            isGamePlaying = false;
			SetTimeTickSound(false);
			SetHeartBeatSound(false);

            EquipmentViewContainer equipmentViewContainer = FindObjectOfType<EquipmentViewContainer>();
            if(null != equipmentViewContainer)
            {
                equipmentViewContainer.OnClose();
            }

			mainPlayer.isPlayerControl = false;
			multiResultContainer.SetActive (true);
			if(GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
			{
				// OfflineBattle plays its own result sequence and grants no rewards.
				yield return StartCoroutine (multiResultContainer.GetComponent<MultiResultController> ().ShowResultOfflineBattle (NetworkManager.Instance.isMyWin, NetworkManager.Instance.turnWinInfo));
			}
			else
			{
				if (NetworkManager.Instance.isMyWin)
				{
					Common.mainUserInfo.SetMultiScore (Common.multiPrize [(int)GameManager.Instance.gamePlayMode - (int)GamePlayMode.Multi_1]);
					if (GameManager.Instance.multiWinPrice > 0)
					{
						Common.mainUserInfo.SetUserGold (GameManager.Instance.multiWinPrice, GameManager.Instance.gamePlayMode.ToString());
						// The win bonus is cleared once paid, so it cannot be paid twice.
						GameManager.Instance.multiWinPrice = 0;
					}
					SocialManager.Instance.UpdateLeaderBoard (GamePlayMode.Multi_1);
				}
				yield return StartCoroutine (multiResultContainer.GetComponent<MultiResultController> ().ShowResult (NetworkManager.Instance.isMyWin, NetworkManager.Instance.turnWinInfo, isRivalDisConnected));

				yield return new WaitForSeconds (0.5f);
				// The result save starts half a second after the result sequence, and its callback
				// pops up the save message.
				StartMultiResultCloudSave (true);
			}
			yield return new WaitForSeconds (1.0f);
			multiResultContainer.GetComponent<MultiResultController> ().CloseButton.SetActive (true);
			break;
		// Ends a single-player round, once only thanks to the isGamePlaying guard. The score modes
		// pay gold and track the best score. A Single_Stage success awards a medal, gold and
		// experience with an animated bar, and a failure shows the continue offer.
		case InGameFlowState.End:
            if (false == isGamePlaying)
            {
                yield break;
            }
            isGamePlaying = false;    
			SetTimeTickSound(false);
			SetHeartBeatSound(false);
			remainScopeTimeGameZoomUI.gameObject.SetActive(false);
			exitButton.SetActive(false);
			// All controls are disabled before any result panel appears.
			contButton.isEnabled = zoomButton.isEnabled = fireButton.isEnabled = false;
			mainPlayer.isPlayerControl = false;

            bool isReviewPopup = false;

            EquipmentViewContainer equipmentViewContainer2 = FindObjectOfType<EquipmentViewContainer>();
            if (null != equipmentViewContainer2)
            {
                equipmentViewContainer2.OnClose();
            }

            if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini)
            {
                SoundManager.Instance.PlaySFX("std_clearstage");
                
                // The score modes pay 10 gold per point, so a score of 37 pays 370; a score of 0
                // or less pays nothing.
                int singleModeRewardPrice = 0;
                if(0 < stageController.currentScore)
                {
                    singleModeRewardPrice = stageController.currentScore * 10;
                }

                rushResultGroup.SetActive(true);

                // The Buttons group stays hidden until the rewards are saved. Update's back key
                // only closes a result screen once its Buttons group is visible.
                rushResultGroup.transform.FindChild("Buttons").gameObject.SetActive(false);

                rushResultGroup.transform.FindChild("ScoreLabel").GetComponent<UILabel>().text = FMUtil.FormatComma(stageController.currentScore);

                if(GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini)
                {
                    rushResultGroup.transform.FindChild("BestScore").gameObject.SetActive(false);
                    rushResultGroup.transform.FindChild("NewRecordMark").gameObject.SetActive(false);
                }else
                {
                    rushResultGroup.transform.FindChild("BestScore").gameObject.SetActive(true);
                    rushResultGroup.transform.FindChild("BestScore").GetComponent<UILabel>().text = Common.mainUserInfo.singleModeBestScore[(int)Common.singleModeData.index].ToString("#,###");

                    // A new record is set when the score beats the stored best or no best is
                    // stored yet (0). Single_Mini keeps no best score.
                    if (((int)Common.mainUserInfo.singleModeBestScore[(int)Common.singleModeData.index] < stageController.currentScore) || (0 == (int)Common.mainUserInfo.singleModeBestScore[(int)Common.singleModeData.index]))
                    {
                        
                        rushResultGroup.transform.FindChild("NewRecordMark").gameObject.SetActive(true);

						Common.mainUserInfo.singleModeBestScore[(int)Common.singleModeData.index] = stageController.currentScore;
                        rushResultGroup.transform.FindChild("BestScore").GetComponent<UILabel>().text = Common.mainUserInfo.singleModeBestScore[(int)Common.singleModeData.index].ToString("#,###");
                    }else
                    {
                        rushResultGroup.transform.FindChild("NewRecordMark").gameObject.SetActive(false);    
                    }

                    SocialManager.Instance.UpdateLeaderBoard(GamePlayMode.Single_Mode);
                }
                rushResultGroup.transform.FindChild("PrizeLabel").GetComponent<UILabel>().text = FMUtil.FormatComma(singleModeRewardPrice);
                
                Common.mainUserInfo.SetUserGold(singleModeRewardPrice, GameManager.Instance.gamePlayMode.ToString());
                Common.mainUserInfo.SaveData ();
                    
                rushResultGroup.transform.FindChild("Buttons").gameObject.SetActive(true);
            }
			else if(StageEndState.Success == stageController.stageEndState)
			{
				bool isGetRewardEXP = false;
				int beforeLevel = Common.mainUserInfo.level;

				float beforeExp = GameDataBase.GetInstance().DisplayExp(Common.mainUserInfo.level, Common.mainUserInfo.expValue);

                UnlockNewItem.SetActive(false);

				// The buttons stay hidden through the whole reward sequence and appear at the end
				// of this branch.
				stageSuccessResultGroup.transform.FindChild("Buttons").gameObject.SetActive(false);
				// Clearing the furthest stage reached unlocks the next index and is the only case
				// that grants experience. Replays of earlier stages give gold only.
				if ((int)Common.mainUserInfo.currentStageIndex == (int)Common.nowStageData.index)
				{
					Common.mainUserInfo.currentStageIndex = Common.nowStageData.index + 1;
					isGetRewardEXP = true;
                }

     
				MedalType resultMedalType = MedalType.Size;

				// Medal thresholds are checked from the top. With score0 100, score1 200 and
				// score2 300, a score of 250 earns silver and 90 earns none (MedalType.Size).
				if (stageController.currentScore >= Common.nowStageData.score2)
				{
					resultMedalType = MedalType.GoldMedal;
				} else if (stageController.currentScore >= Common.nowStageData.score1)
				{
					resultMedalType = MedalType.SilverMedal;
				} else if (stageController.currentScore >= Common.nowStageData.score0)
				{
					resultMedalType = MedalType.BronzeMedal;
				} else
				{
					resultMedalType = MedalType.Size;
				}


                // Gold depends on the medal earned this time. The stored medal is replaced when it
                // is Size or compares lower than the new one.
                int rewardGold = GetRewardGold(Common.mainUserInfo.currentMedalTypes[Common.nowStageData.index], resultMedalType);
                if (Common.mainUserInfo.currentMedalTypes[Common.nowStageData.index] < resultMedalType || Common.mainUserInfo.currentMedalTypes[Common.nowStageData.index] == MedalType.Size)
				{
					Common.mainUserInfo.currentMedalTypes[Common.nowStageData.index] = resultMedalType;
				}


                Common.mainUserInfo.SetUserGold(rewardGold, GameManager.Instance.gamePlayMode.ToString());

                SoundManager.Instance.PlaySFX("std_clearstage");
				stageSuccessResultGroup.transform.FindChild("ScoreLabel").GetComponent<UILabel>().text = stageController.currentScore.ToString();
							stageSuccessResultGroup.transform.FindChild("MedalSprite").GetComponent<UISprite>().spriteName = resultMedalType.ToString();
				stageSuccessResultGroup.transform.FindChild("PrizeLabel").GetComponent<UILabel>().text = rewardGold.ToString();
                stageSuccessResultGroup.transform.FindChild("MedalSprite/WinRay").gameObject.SetActive(MedalType.GoldMedal == resultMedalType);

				stageSuccessResultGroup.SetActive(true);

				// The experience panel shows only when experience is awarded. At max level it
				// reads MAX and the animation is skipped.
				if (isGetRewardEXP == false)
				{
					stageSuccessResultGroup.transform.FindChild("UserInfoGroup").gameObject.SetActive(false);

				} else
				{
					stageSuccessResultGroup.transform.FindChild("UserInfoGroup/Value").GetComponent<UILabel>().text = Common.mainUserInfo.level.ToString();

                    if (GameDataBase.GetInstance().IsMaxLevel(Common.mainUserInfo.level))
                    {
                        stageSuccessResultGroup.transform.FindChild("UserInfoGroup/Progress Bar/ProgressLabel").GetComponent<UILabel>().text = "MAX";
                        stageSuccessResultGroup.transform.FindChild("UserInfoGroup/Progress Bar").GetComponent<UISlider>().value = 1f;
                        isGetRewardEXP = false;
                    }
                    else
                    {
                        float nowNum = GameDataBase.GetInstance().DisplayExp(Common.mainUserInfo.level, Common.mainUserInfo.expValue);
                        float maxNum = GameDataBase.GetInstance().DisplayNextExp(Common.mainUserInfo.level);

                        stageSuccessResultGroup.transform.FindChild("UserInfoGroup/Progress Bar/ProgressLabel").GetComponent<UILabel>().text = string.Format("{0}/{1}", nowNum, maxNum);
                        stageSuccessResultGroup.transform.FindChild("UserInfoGroup/Progress Bar").GetComponent<UISlider>().value = nowNum / maxNum;
                    }
                    
					stageSuccessResultGroup.transform.FindChild("UserInfoGroup").gameObject.SetActive(true);
				}

				if (MedalType.GoldMedal == resultMedalType)
				{
					SoundManager.Instance.PlaySFX("std_ingame_goldmedal");

					stageSuccessResultGroup.transform.FindChild("MedalSprite").gameObject.ResetForwardTweener(true);

					yield return new WaitForSeconds(1.8f);
				}

				// Animates the experience bar at 20 * (rewardExp / 10), that is 2 * rewardExp
				// points per second, so the reward fills in about half a second; rewardExp 50 runs
				// at 100 per second. Each time the shown experience reaches the level's
				// requirement, the level-up banner shows for 2 seconds. The loop ends once the
				// animated amount reaches rewardExp.
				float currentRewardEXP = 0;

				while (isGetRewardEXP)
				{
					float timer = 20f * ((int)Common.nowStageData.rewardExp / 10f);

					beforeExp += (Time.deltaTime * timer);
					currentRewardEXP += (Time.deltaTime * timer);

					SoundManager.Instance.PlaySFX("sys_gageprogress");

					stageSuccessResultGroup.transform.FindChild("UserInfoGroup/Value").GetComponent<UILabel>().text = beforeLevel.ToString();
					stageSuccessResultGroup.transform.FindChild("UserInfoGroup/Progress Bar").GetComponent<UISlider>().value = beforeExp / GameDataBase.GetInstance().DisplayNextExp(beforeLevel);
					stageSuccessResultGroup.transform.FindChild("UserInfoGroup/Progress Bar/ProgressLabel").GetComponent<UILabel>().text = beforeExp.ToString("#,##0") + " / " + GameDataBase.GetInstance().DisplayNextExp(beforeLevel).ToString("#,##0");

					if (beforeExp >= GameDataBase.GetInstance().DisplayNextExp(beforeLevel))
					{
                        SoundManager.Instance.PlaySFX("std_levelup");
                        levelupGroup.transform.FindChild("LevelLabel").GetComponent<UILabel>().text = (Common.mainUserInfo.level + 1).ToString();
						stageSuccessResultGroup.transform.FindChild("UserInfoGroup/Progress Bar/ProgressLabel").GetComponent<UILabel>().text = GameDataBase.GetInstance().DisplayNextExp(beforeLevel).ToString("#,##0") + " / " + GameDataBase.GetInstance().DisplayNextExp(beforeLevel).ToString("#,##0");

						levelupGroup.ResetForwardTweener (true);
						levelupGroup.SetActive (true);

						yield return new WaitForSeconds(2f);
						levelupGroup.SetActive (false);

						// On a level-up the display restarts at 0 for the next level. The exact
						// value is redrawn from saved data after the loop.
						beforeExp = 0;

						beforeLevel += 1;
					}

                    // Once the reward is used up, the bar shows the final value computed from
                    // expValue plus rewardExp, or MAX at the top level.
                    if (currentRewardEXP >= (int)Common.nowStageData.rewardExp)
                    {
                        if (GameDataBase.GetInstance().IsMaxLevel(beforeLevel))
                        {
                            stageSuccessResultGroup.transform.FindChild("UserInfoGroup/Progress Bar/ProgressLabel").GetComponent<UILabel>().text = "MAX";
                            stageSuccessResultGroup.transform.FindChild("UserInfoGroup/Progress Bar").GetComponent<UISlider>().value = 1f;
                        }
                        else
                        {
                            float nowNum = GameDataBase.GetInstance().DisplayExp(beforeLevel, Common.mainUserInfo.expValue + (int)Common.nowStageData.rewardExp);
                            float maxNum = GameDataBase.GetInstance().DisplayNextExp(beforeLevel);

                            stageSuccessResultGroup.transform.FindChild("UserInfoGroup/Progress Bar/ProgressLabel").GetComponent<UILabel>().text = string.Format("{0}/{1}", nowNum, maxNum);
                            stageSuccessResultGroup.transform.FindChild("UserInfoGroup/Progress Bar").GetComponent<UISlider>().value = nowNum / maxNum;
                        }
                        break;
                    }

                    yield return null;


                }

				bool isOpenMenu = false;
				bool isLevelup = false;
				if (isGetRewardEXP)
				{
					// The bar above is display only. The experience is granted here, and the
					// return value says whether the level changed.
					isLevelup = Common.mainUserInfo.SetUserExpIsLevelUp ((int)Common.nowStageData.rewardExp);
				}

				Common.mainUserInfo.SaveData();

                // Redraws the bar from the saved level and experience, so it matches the real
                // state after the animation.
                if (GameDataBase.GetInstance().IsMaxLevel(Common.mainUserInfo.level))
                {
                    stageSuccessResultGroup.transform.FindChild("UserInfoGroup/Progress Bar/ProgressLabel").GetComponent<UILabel>().text = "MAX";
                    stageSuccessResultGroup.transform.FindChild("UserInfoGroup/Progress Bar").GetComponent<UISlider>().value = 1f;
                }
                else
                {
                    float nowNum = GameDataBase.GetInstance().DisplayExp(Common.mainUserInfo.level, Common.mainUserInfo.expValue);
                    float maxNum = GameDataBase.GetInstance().DisplayNextExp(Common.mainUserInfo.level);

                    stageSuccessResultGroup.transform.FindChild("UserInfoGroup/Progress Bar/ProgressLabel").GetComponent<UILabel>().text = string.Format("{0}/{1}", nowNum, maxNum);
                    stageSuccessResultGroup.transform.FindChild("UserInfoGroup/Progress Bar").GetComponent<UISlider>().value = nowNum / maxNum;
                }


                // A level-up may open a menu or unlock an item. An opened menu suppresses the
                // review prompt below.
                if (isLevelup)
				{
					isOpenMenu = MoveOpenMenuManager.Instance.CheckOpenMenu();
					if (MoveOpenMenuManager.Instance.CheckOpenItem())
					{
						UnlockNewItem.SetActive(true);
						FMUtil.ResetTweener(UnlockNewItem);
					}
				}
				SocialManager.Instance.UpdateLeaderBoard(GamePlayMode.Single_Stage);


				// On the last stage, the next-stage button is hidden and the grid re-laid out, so
				// NextStage is never reached from here with no following entry.
				if ((int)Common.nowStageData.index + 1 >= GameDataBase.GetInstance().stageDatase.Count)
				{
					stageSuccessResultGroup.transform.Find("Buttons/NextStageButton").gameObject.SetActive(false);
					stageSuccessResultGroup.transform.Find("Buttons").GetComponent<UIGrid>().repositionNow = true;
				}


                SocialManager.Instance.UpdateAchievementDatas();

                // The review prompt appears only when no menu opened, it has never been shown and
                // the saved stage index is above 4. Its show count is incremented after the
                // branches.
                if (false == isOpenMenu && Prefs.GetInt(PrefsKeys.ReviewPopupShowCount, 0) <= 0 && (int)Common.mainUserInfo.currentStageIndex > 4)
                {
                    yield return new WaitForSeconds(1f);

                    isReviewPopup = true;

                    PopupDialogController.Create(StringDatabase.GetString("UI_ReviewTitle"), StringDatabase.GetString("UI_ReviewDesc"), PopupType.MB_OKCancle, this.gameObject, "OnReviewWrite");
                }

                stageSuccessResultGroup.transform.FindChild("Buttons").gameObject.SetActive(true);
			} else
			{
				SoundManager.Instance.PlaySFX("std_failstage");
				stageFailResultGroup.SetActive(true);

                // The continue price shown is the one OnStageContinueUseCash will charge at the
                // current stageContinueCount.
                stageFailResultGroup.transform.FindChild("ContinueButtonGroups/ContinueButtonUseCash/CashLabel").GetComponent<UILabel>().text = FMUtil.FormatComma(Common.stageContinueCashValue[stageContinueCount]);
				stageFailResultGroup.transform.FindChild("BulletGroups/ContinueAddBulletLabel").GetComponent<UILabel>().text = Common.stageContinueAddBullet.ToString();
				stageFailResultGroup.transform.FindChild("ContinueDescLabel").GetComponent<UILabel>().text = string.Format(StringDatabase.GetString("UI_GameContinueDesc"), Common.stageContinueAddBullet);
                stageFailResultGroup.transform.FindChild("Buttons").gameObject.SetActive(true);
            }

            if (isReviewPopup)
            {
                Prefs.SetInt(PrefsKeys.ReviewPopupShowCount, Prefs.GetInt(PrefsKeys.ReviewPopupShowCount, 0) + 1);
            }
            
            break;
        }


		yield return null;
	}

    public void OnUnLockNewItemMoveMenu()
    {
        OnNewItemOpenButton();
    }

    /// <summary>
    /// Returns the stage's gold for the medal earned now: rewardGold0, 1 or 2 for bronze, silver
    /// and gold, and rewardGold0 for anything else, including no medal.
    /// </summary>
    private int GetRewardGold(MedalType beforeMedal, MedalType nowMedal)
    {
        switch (nowMedal)
        {
            case MedalType.BronzeMedal:
                return Common.nowStageData.rewardGold0;
            case MedalType.SilverMedal:
                return Common.nowStageData.rewardGold1;
            case MedalType.GoldMedal:
                return Common.nowStageData.rewardGold2;
            default:
                return Common.nowStageData.rewardGold0;
        }
    }

	/// <summary>
	/// Handles each finished shot, given its score, an optional bonus amount and the bullet object.
	/// On this side's turn it forwards the shot to the rival, then starts the ReachedBullet state.
	/// It then records a shoot-off distance, or shows popups, pays bonus currency, plays a voice
	/// clip and adds the score. Calls after the match ends or the rival leaves are ignored.
	/// </summary>
	public void ReachedBullet(int addScore, GameObject bulletController, int addScoreBonus = 0)
	{
		if (InGameFlowState.End == gameFlowState || InGameFlowState.Network_End == gameFlowState ||
			true == isRivalDisConnected)
			return;

		if(NetworkManager.Instance.isMyTurn)
		{
			// Sends the final aim rotation and hit point, so the rival's client can replay the
			// shot through OnRecvShootBullet.
			SendShootBullet(mainPlayer.shootLastHitRotation, bulletController.GetComponent<BulletController>().lastHitPosition);
		}

		StartCoroutine(SetGameState(InGameFlowState.ReachedBullet));

        if (NetworkManager.Instance.isDeathMatch)
        {
            GameObject beforeHitObject = bulletController.GetComponent<BulletController>().beforeHitObject;
            if (0 < addScore && null != beforeHitObject)
            {
                // The shoot-off distance runs from the target's child named 12 to the hit point,
                // scaled by 30 and truncated to two decimals. A raw distance of 0.1234 gives
                // 3.702, then 370 / 100 = 3.70. A miss, or a hit with no hit object, stores
                // float.MaxValue.
                float distance = Vector3.Distance(beforeHitObject.transform.parent.FindChild("12").transform.position,
                    bulletController.GetComponent<BulletController>().hittedPosition) * 30;
                distance = ((int)(distance * 100)) / 100f;
                GameObject resultObject = Instantiate(Common.ResourceLoad("Prefabs/UI/ShootOffPointPopup", FileType.prefab, true), Vector3.zero, Quaternion.identity, uiPopupCenterPanel.transform) as GameObject;

                UILabel scoreLabelText = resultObject.transform.FindChild("ScoreLabel").gameObject.GetComponent<UILabel>();
                UILabel scoreLabelTextBG = resultObject.transform.FindChild("ScoreLabel/ScoreLabelBG").gameObject.GetComponent<UILabel>();
                scoreLabelText.text =  distance.ToString("0.##");
                scoreLabelTextBG.text = distance.ToString("0.##");

                multiTunbaseInfoTop.SetShootOffValue(NetworkManager.Instance.isMyTurn, distance);

                if (NetworkManager.Instance.isMyTurn)
                {
                    NetworkManager.Instance.mainPlayerDMDist = distance;
                }
                else
                {
                    NetworkManager.Instance.rivalPlayerDMDist = distance;
                }
            }
            else
            {
                Instantiate(Common.ResourceLoad("Prefabs/UI/MissShotPopup",FileType.prefab,true), Vector3.zero, Quaternion.identity,uiPopupCenterPanel.transform);
                SoundManager.Instance.PlaySFX("voice_missshot");

                if (NetworkManager.Instance.isMyTurn)
                {
                    NetworkManager.Instance.mainPlayerDMDist = float.MaxValue;
                }
                else
                {
                    NetworkManager.Instance.rivalPlayerDMDist = float.MaxValue;
                }

                multiTunbaseInfoTop.SetShootOffValue(NetworkManager.Instance.isMyTurn, float.MaxValue);
            }
        }
        else
        {
            bool isBonusPopup = false;

			if(0 < addScoreBonus || 0 < addScore)
			{
                GameObject beforeHitObject = bulletController.GetComponent<BulletController>().beforeHitObject;

                if (0 < addScoreBonus)
                {
                    

                    if (null != beforeHitObject)
                    {
                        // Bonus amounts are paid straight into gold or cash, chosen by the hit
                        // object's layer, BonusGold or BonusCash. A hit on any other layer shows
                        // no bonus popup and pays nothing.
                        if (LayerMask.NameToLayer("BonusGold") == beforeHitObject.layer || LayerMask.NameToLayer("BonusCash") == beforeHitObject.layer)
                        {
                            GameObject bonusResultObject = Instantiate(Common.ResourceLoad("Prefabs/UI/BonusPopup",FileType.prefab,true), Vector3.zero, Quaternion.identity,uiPopupCenterPanel.transform) as GameObject;

                            UILabel bonusScoreLabelText = bonusResultObject.transform.FindChild("ValueLabel").gameObject.GetComponent<UILabel>();
                            UILabel bonusScoreLabelTextBG = bonusResultObject.transform.FindChild("ValueLabelBG").gameObject.GetComponent<UILabel>();

                            // Both labels get the same text with thousands separators, so 1500
                            // shows as + 1,500.
                            bonusScoreLabelText.text = bonusScoreLabelTextBG.text =  "+ " + addScoreBonus.ToString("#,###");

                            bonusResultObject.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = (LayerMask.NameToLayer("BonusGold") == beforeHitObject.layer) ? "coin" : "cash";

                            if (LayerMask.NameToLayer("BonusGold") == beforeHitObject.layer)
                            {
                                Common.mainUserInfo.gold += addScoreBonus;
                            }
                            else
                            {
                                Common.mainUserInfo.cash += addScoreBonus;
                            }


                            isBonusPopup = true;
                        }
                    }
                }


				if(0 < addScore)
				{
					GameObject scoreResultObject = Instantiate(Common.ResourceLoad("Prefabs/UI/ScorePointPopup",FileType.prefab,true), Vector3.zero, Quaternion.identity,uiPopupCenterPanel.transform) as GameObject;
					
					UILabel scoreLabelText = scoreResultObject.transform.FindChild("ScoreLabel").gameObject.GetComponent<UILabel>();
					// When a bonus popup is also showing, the score popup's tween runs from x 1000
					// to -1000 at y -180 instead of its prefab path.
					if(isBonusPopup)
					{
						scoreResultObject.GetComponent<TweenPosition>().from = new Vector3 (1000, -180, 0);
						scoreResultObject.GetComponent<TweenPosition>().to = new Vector3 (-1000, -180, 0);
					}

					UILabel scoreLabelTextBG = scoreResultObject.transform.FindChild("ScoreLabel/ScoreLabelBG").gameObject.GetComponent<UILabel>();

					scoreLabelText.text = scoreLabelTextBG.text = addScore.ToString();
                
                    if (GamePlayMode.Multi_1 <= GameManager.Instance.gamePlayMode && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_5 && false == NetworkManager.Instance.isConnected && MultiAIManager.Instance.isMultiAIStart)
                    {
						// In AI matches, the AI answers half of its own scoring shots with an
						// emoticon.
						if(!NetworkManager.Instance.isMyTurn)
						{
							int rand = Random.Range(0,2);
							if(rand == 1)
								StartCoroutine(SetAIEmoticon(addScore));
						}

                    }
				}
			}
			else
			{
                UnityEngine.Object.Instantiate(Common.ResourceLoad("Prefabs/UI/MissShotPopup",FileType.prefab,true), UnityEngine.Vector3.zero, Quaternion.identity, uiPopupCenterPanel.transform);
				// The first-miss achievement counts only this player's shots. In Multi matches it
				// waits for this side's turn, and every other mode counts any miss.
				if (false == Common.mainUserInfo.firstMissShot)
				{
					if (GamePlayMode.Multi_1 <= GameManager.Instance.gamePlayMode && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_5)
					{
						if (NetworkManager.Instance.isMyTurn)
						{
							Common.mainUserInfo.firstMissShot = true;
							SocialManager.Instance.UpdateAchievementDatas();
						}
					}
					else
						if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode || GamePlayMode.Single_Stage == GameManager.Instance.gamePlayMode ||
							GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini || GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
					{
                        Common.mainUserInfo.firstMissShot = true;
						SocialManager.Instance.UpdateAchievementDatas();
					}
				}
			}


			string voiceSoundName = string.Empty;

			// Picks the voice clip. A bonus comes first, then voice_1 to voice_9 for scores 1 to
			// 9, and voice_high_N above 9, where N is the combo before this shot; anything else
			// gets voice_missshot. For example, the second 10 in a row plays voice_high_1 and
			// raises the combo to 2.
			if(isBonusPopup)
				voiceSoundName = "voice_bonus";
			else if(0 < addScore && addScore <= 9)
				voiceSoundName = "voice_" + addScore.ToString();
			else if(9 < addScore)
				voiceSoundName = "voice_high_" + soundComboCount.ToString();
			else
				voiceSoundName = "voice_missshot";

            // A score of exactly 12 also shows the headshot popup just above the bullet.
            if (12 == addScore)
            {
                Instantiate(Common.ResourceLoad("Prefabs/UI/HeadShotPopup", FileType.prefab, true), bulletController.transform.position + new Vector3(0, 0.15f, 0), Quaternion.identity, Common.AttachTargetObject.transform);
                SoundManager.Instance.PlaySFX("std_headshot");
            }
            
			if(0 < voiceSoundName.Length)
			{
				SoundManager.Instance.PlaySFX(voiceSoundName, 0.5f);
			}

			// Scores of 10 or more extend the combo, capped at 5. Anything lower resets it to 0.
			if(10 <= addScore)
			{
				soundComboCount++;
				if(5 < soundComboCount)
					soundComboCount = 5;
			}
			else
			{
				soundComboCount = 0;
			}

			if (0 < addScore)
			{
				AddScore(addScore);
			}

			// The first-point achievement needs 10 or more without a bonus, and like the miss one
			// it counts only this player's shots in Multi matches.
			if(10 <= addScore && Common.mainUserInfo.firstStagePoint <= 0 && false == isBonusPopup)
			{
				if (GamePlayMode.Multi_1 <= GameManager.Instance.gamePlayMode && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_5)
				{
					if (NetworkManager.Instance.isMyTurn)
					{
						Common.mainUserInfo.firstStagePoint = addScore;
						SocialManager.Instance.UpdateAchievementDatas();
					}
				}
				else
					if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage ||
						GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini || GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
				{
					Common.mainUserInfo.firstStagePoint = addScore;
					SocialManager.Instance.UpdateAchievementDatas();
				}
			}
		}


		// Tells the AI the local player's last score, or -1 after the AI's own turn.
		if (true == MultiAIManager.Instance.isMultiAIStart)
		{
			if(NetworkManager.Instance.isMyTurn)
				MultiAIManager.Instance.myBeforeScore = addScore;
			else
				MultiAIManager.Instance.myBeforeScore = -1;
		}

        // Kept so the next Wait or Network_Wait can destroy the finished bullet.
        this.bulletController = bulletController;
	}

	private bool isHeartBeatSound = false;

	/// <summary>
	/// Starts the looping heartbeat only when it is not already on, so repeated calls from Update
	/// don't stack loops. Turning it off always issues a stop.
	/// </summary>
	void SetHeartBeatSound(bool isOn)
	{
		if(isOn == true && isHeartBeatSound)
			return;
		
		if(isOn)
		{
			SoundManager.Instance.PlaySFX("ingame_heartbeat",0.0f,true);
		}else
		{
			SoundManager.Instance.StopSFX("ingame_heartbeat");
		}
		
		isHeartBeatSound = isOn;
	}

	private bool isTimeTickSound = false;

	/// <summary>
	/// Same guard for the looping countdown tick: it starts once, and off always stops it.
	/// </summary>
	void SetTimeTickSound(bool isOn)
	{
		if(isOn && isTimeTickSound)
			return;
		
		if(isOn)
		{
			SoundManager.Instance.PlaySFX("std_ingame_timecount",0.0f,true);
		}else
		{
			SoundManager.Instance.StopSFX("std_ingame_timecount");
		}
		
		isTimeTickSound = isOn;
	}

	/// <summary>
	/// Runs every frame. It handles the back key and reacts to the rival's loading-complete. For
	/// the local shooter, it then updates the zoom gauge and warnings and the stage countdown and
	/// its timeout. It also hides the item buttons during a networked rival turn and ends a single
	/// round once no target remains.
	/// </summary>
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
            // The back key is ignored while either loading panel or an interstitial is showing.
            if (loadingTopPanel.activeInHierarchy || loadingPanel.activeInHierarchy || AdMobMediationManager.Instance.isPlayInterstitial)
                return;

            PopupDialogController popup = FindObjectOfType<PopupDialogController>();
            EquipmentViewContainer equipmentViewContainer = FindObjectOfType<EquipmentViewContainer>();
            ChargeShopContainer chargeShopContainer = FindObjectOfType<ChargeShopContainer>();

            // Closes the topmost layer first: a popup, the charge shop, the equipment view's
            // ability help, the equipment view, the multiplayer result, and only then the
            // single-mode result screens or the exit dialog.
            if (null != popup)
            {
                popup.AndroidBackKey();
            }
            else if (null != chargeShopContainer)
            {
                SoundManager.Instance.PlaySFX("sys_back_button");
                chargeShopContainer.OnClose();
            }
            else if (null != equipmentViewContainer && equipmentViewContainer.abilityHelpInfoPopup.activeInHierarchy)
            {
                SoundManager.Instance.PlaySFX("sys_back_button");
                equipmentViewContainer.OnCloseAbilityInfoPopup();
            }
            else if (null != equipmentViewContainer)
            {
                SoundManager.Instance.PlaySFX("sys_back_button");

                equipmentViewContainer.OnClose();
            }
            else if (GamePlayMode.Multi_1 <= GameManager.Instance.gamePlayMode && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_5 && multiResultContainer.GetComponent<MultiResultController>().CloseButton.activeInHierarchy)
            {
                SoundManager.Instance.PlaySFX("sys_back_button");

                OnResultConfirm();
            }
            else if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode || GamePlayMode.Single_Stage == GameManager.Instance.gamePlayMode ||
                         GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini || GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
            {
                if (isGoMainLobby)
                    return;

                if (rushResultGroup.transform.FindChild("Buttons").gameObject.activeInHierarchy ||
                    stageSuccessResultGroup.transform.FindChild("Buttons").gameObject.activeInHierarchy ||
                    stageFailResultGroup.transform.FindChild("Buttons").gameObject.activeInHierarchy)
                {
                    OnExitButtonConfirm();
                    SoundManager.Instance.PlaySFX("sys_back_button");
                }
                else if (null == exitDialogObject && isGamePlaying)
                {
                    SoundManager.Instance.PlaySFX("sys_back_button");

                    OnExitButton();
                }
            }   
        }        

		// The rival's loading-complete flag is consumed once this side is ready. The side holding
		// the first turn starts Network_Wait, which generates and sends the wind.
		if (NetworkManager.Instance.isRivalLoadingComplete && isInitialize)
		{

            if (NetworkManager.Instance.isMyTurn)
            {
                StartCoroutine(SetGameState(InGameFlowState.Network_Wait));
            }

            NetworkManager.Instance.isRivalLoadingComplete = false;
		}

		// During the rival's turn in a Multi match, nothing below runs, so the local gauges and
		// countdown are left as they were.
		if(GamePlayMode.Multi_1 <= GameManager.Instance.gamePlayMode && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_5 && false == NetworkManager.Instance.isMyTurn)
		{
			return;
		}

        // The zoom gauge is skipped at saved stage index 0, except in Single_Mini and
        // OfflineBattle. It shows the shooter's remaining share of zoom time. Above 0.5 it is cyan
        // with the tweens off. At or below 0.5 it turns orange once and starts the warning tweens
        // and the heartbeat. Below 0.3, with the tweens running, it turns red. With 2 of 5 seconds
        // left the fill is 0.4, the orange case.
        if ((int)Common.mainUserInfo.currentStageIndex != 0 || GamePlayMode.Single_Mini == GameManager.Instance.gamePlayMode || GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
        {
			if (GamePlayMode.OfflineBattle == GameManager.Instance.gamePlayMode && false == NetworkManager.Instance.isMyTurn)
			{
				remainScopeTimeGameZoomUI.fillAmount = rivalPlayer.remainZoomTime / rivalPlayer.zoomTime;
			}
			else
			{
				remainScopeTimeGameZoomUI.fillAmount = mainPlayer.remainZoomTime / mainPlayer.zoomTime;
			}
            if (0.5f < remainScopeTimeGameZoomUI.fillAmount)
            {
                remainScopeTimeGameZoomUI.color = Color.cyan;
                warringAlertUI.GetComponent<TweenAlpha>().enabled = remainScopeTimeGameZoomUI.GetComponent<TweenAlpha>().enabled = false;
            }
			else if (0.5f >= remainScopeTimeGameZoomUI.fillAmount && false == remainScopeTimeGameZoomUI.GetComponent<TweenAlpha>().enabled)
			{
				remainScopeTimeGameZoomUI.color = warringAlertUI.color = UIHelper.ColorPercentFromBinary(255, 175, 0, 255);

				warringAlertUI.gameObject.ResetForwardTweener (true);
				remainScopeTimeGameZoomUI.gameObject.ResetForwardTweener (true);
				warringAlertUI.gameObject.SetActive (true);

                // The heartbeat starts only while the round is still undecided.
                if(StageEndState.NotYet == stageController.stageEndState)
				    SetHeartBeatSound(true);
			}else if (0.3f > remainScopeTimeGameZoomUI.fillAmount && remainScopeTimeGameZoomUI.GetComponent<TweenAlpha>().enabled == true)
			{	
				remainScopeTimeGameZoomUI.color = warringAlertUI.color = Color.red;
			}
        }else
        {
            remainScopeTimeGameZoomUI.gameObject.SetActive(false);
        }

		// Below the stage's warning time, the countdown turns red, and the tick loop starts while
		// time remains and the round is undecided.
		if (stageController.remainTime < stageController.waringRemainTime)
		{
			if(0 < stageController.remainTime && StageEndState.NotYet == stageController.stageEndState)
				SetTimeTickSound(true);
			remainTimeLabel.color = Color.red;
            remainTimeLabel.effectColor = UIHelper.ColorPercentFromBinary(255, 0, 0, 20);
        }
		else
		{
			remainTimeLabel.color = Color.white;
            remainTimeLabel.effectColor = UIHelper.ColorPercentFromBinary(0, 255, 244, 20);
        }


        if(stageController.remainTime > 0)
        {
			remainTimeLabel.text = stageController.remainTime.ToString("00.00");
		}else
        {
			remainTimeLabel.text = "00.00";

            // At zero, a timed-out round that is still undecided ends. Non-rush stages first force
            // CheckEndGame(true); rush stages go straight to End.
            if (InGameFlowState.End != gameFlowState && StageEndState.NotYet == stageController.stageEndState && stageController.isTimeOut)
            {
                if (false == (bool)stageController.stageData.isRushMode)
                    stageController.CheckEndGame(true);

                StartCoroutine(SetGameState(InGameFlowState.End));
			}
		}
		if(NetworkManager.Instance.isConnected)
		{
			if(!NetworkManager.Instance.isMyTurn)
			{
				disableWindUseItemButton.gameObject.SetActive(false);
				zoomUseItemButton.gameObject.SetActive(false);
			}
		}

		// Repositions the left button grid every frame, so it follows buttons being shown or
		// hidden.
		leftButtonsGrid.repositionNow = true;


        // When the stage asks for a no-target check, a single round with bullets left ends as soon
        // as CheckEndGame(false) reports the end.
        if(stageController.isCheckNoTarget)
        {
            if (GamePlayMode.Single_Stage == GameManager.Instance.gamePlayMode || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini)
            {
                if(StageEndState.NotYet == stageController.stageEndState && 0 < mainPlayer.equipGunController.remainBulletCount && stageController.CheckEndGame(false))
                {
                    StartCoroutine(SetGameState(InGameFlowState.End));
                }
            }
        }
        

	}

	/// <summary>
	/// Time of the last MoveAim packet, used by the 0.25 second throttle in SendMoveAim.
	/// </summary>
	private float lastSendMoveAimTime = 0f;


	//===========Item============

	public void OnUseNoWindItem()
	{
        // Uses one no-wind item when any are left. It clears the wind for this shot, saves the new
        // count and disables the button until StageObjectResetPosition re-enables it. With none
        // left, control and the stage timer stop and a purchase dialog opens;
        // OnViewBuyHelpItemCancel or the equipment view's close callback resumes play.
        if (false == isGameStart)
            return;
		if(0 < Common.mainUserInfo.noWindItemCount)
		{
            noWindItemEffect.ResetForwardTweener(true);
            noWindItemEffect.SetActive(true);

			windVector = Vector3.zero;
			windContainer.SetActive(false);
			Common.mainUserInfo.noWindItemCount--;
			Common.mainUserInfo.SaveData();
			ResetItemButtonsInfo ();
			disableWindUseItemButton.GetComponent<UIButton> ().isEnabled = false;
			SoundManager.Instance.PlaySFX ("std_ingame_windbreak");
		} else
		{
			mainPlayer.isPlayerControl = false;
			// isRemainTimeStop holds the stage countdown while the purchase dialog is open.
			stageController.isRemainTimeStop = true;
			PopupDialogController.Create (StringDatabase.GetString ("UI_WindCancelItemBuy"), StringDatabase.GetString ("UI_WindCancelItemBuyDesc"), PopupType.MB_OKCancle, this.gameObject, "OnViewBuyHelpItem", "OnViewBuyHelpItemCancel");
		}
    }

    /// <summary>
    /// Uses one zoom item when any are left. Every distance sign except End Wall, and every other
    /// direct child of the stage, has its z mapped to z / 3 + 3.33, pulling them closer; a target
    /// at z 30 moves to 13.33. StageObjectResetPosition reverses this at the next Wait or
    /// Network_Wait. With none left, it opens the same purchase flow as the wind item.
    /// </summary>
    public void OnUseZoomItem()
    {
        if (false == isGameStart)
            return;
        if (0 < Common.mainUserInfo.zoomItemCount)
        {
            zoomItemEffect.ResetForwardTweener(true);
                
            zoomItemEffect.SetActive(true);

			Common.mainUserInfo.zoomItemCount--;
			Common.mainUserInfo.SaveData();
			ResetItemButtonsInfo ();



			Transform rootTrans = stageController.gameObject.transform.FindChild("MeterSign");
			if (null == rootTrans)
			{
				rootTrans = stageController.gameObject.transform.FindChild("MeterSign (1)");
			}
			
			foreach (Transform targetObject in rootTrans)
			{
				if (targetObject.name.Contains ("End Wall"))
				{
					continue;
				}
				
				Vector3 pos = targetObject.transform.position;
				pos.z = (pos.z / 3f) + 3.33f;
				targetObject.transform.position = pos;
			}

			// The second pass moves the other direct children of the stage but leaves the sign
			// roots themselves in place.
			foreach (Transform targetObject in stageController.gameObject.transform)
			{
				if (targetObject.name.Contains ("MeterSign") || targetObject.name.Contains ("MeterSign (1)"))
				{
					continue;
				}
				Vector3 pos = targetObject.transform.position;
				pos.z = (pos.z / 3f) + 3.33f;
				targetObject.transform.position = pos;
			}

			// The target boards' movement paths are recomputed from their new positions.
			stageController.ResetTargetBoardMovePosition();
			isUsedZoomItemInTurn  = true;
			zoomUseItemButton.GetComponent<UIButton> ().isEnabled = false;
			SoundManager.Instance.PlaySFX ("std_ingame_windbreak");
		} else
		{
			mainPlayer.isPlayerControl = false;
			stageController.isRemainTimeStop = true;
			PopupDialogController.Create (StringDatabase.GetString ("UI_ZoomItemBuy"), StringDatabase.GetString ("UI_ZoomItemBuyDesc"), PopupType.MB_OKCancle, this.gameObject, "OnViewBuyHelpItem", "OnViewBuyHelpItemCancel");
		}
    }


	/// <summary>
	/// Undoes the zoom item with z = (z - 3.33) * 3, the inverse of the forward mapping, so 13.33
	/// returns to 30. The isUsedZoomItemInTurn flag makes this run once per use. Both item buttons
	/// are re-enabled for the new shot either way.
	/// </summary>
	public void StageObjectResetPosition()
	{
		if(isUsedZoomItemInTurn)
		{
			Transform rootTrans = stageController.gameObject.transform.FindChild("MeterSign");
			if (null == rootTrans)
			{
				rootTrans = stageController.gameObject.transform.FindChild("MeterSign (1)");
			}
			
			foreach (Transform targetObject in rootTrans)
			{
				if (targetObject.name.Contains ("End Wall"))
				{
					continue;
				}
				
				Vector3 pos = targetObject.transform.position;
				pos.z = (pos.z - 3.33f) * 3f;
				targetObject.transform.position = pos;
			}

			foreach (Transform targetObject in stageController.gameObject.transform)
			{
				if (targetObject.name.Contains ("MeterSign"))
				{
					continue;
				}
				Vector3 pos = targetObject.transform.position;
				pos.z = (pos.z - 3.33f) * 3f;
				targetObject.transform.position = pos;
			}

			stageController.ResetTargetBoardMovePosition();
			isUsedZoomItemInTurn  = false;
		}
		isUsedZoomItemInTurn  = false;
		isUsedNoWindItemInTurn = false;
		disableWindUseItemButton.GetComponent<UIButton> ().isEnabled = true;
		zoomUseItemButton.GetComponent<UIButton> ().isEnabled = true;
	}

	//===================
	public void OnShoot()
	{
        mainPlayer.OnShoot();
    }


	public void OnZoomScope()
	{
        
	}

    void OnContiShoot(GameObject sender, bool state)
    {
        mainPlayer.OnContiShoot(state);
    }



    /// <summary>
    /// Applies the wind for the next shot. When windMaxValue is 0 there is no wind, and the ambient
    /// particles lose their sideways drift. Otherwise makeWind is used as given, or a random wind
    /// is rolled when it is Vector3.zero. The arrow, strength label and particle velocity all
    /// follow the result.
    /// </summary>
    public void OnChangeWind(Vector3 makeWind)
    {
        GameObject envParticle = null;

        if (0 == windMaxValue)
        {
            envParticle = GameObject.Find("EnvParticle");
            if (null != envParticle)
            {
                ParticleSystem.VelocityOverLifetimeModule velocityOverLifetimeModule = envParticle.GetComponent<ParticleSystem>().velocityOverLifetime;
                velocityOverLifetimeModule.x = velocityOverLifetimeModule.y = 0f;
            }
            windVector = Vector3.zero;
            windContainer.SetActive(false);
        }
        else
        {
            windContainer.SetActive(true);


            if (Vector3.zero == makeWind)
            {
                windVector = CreateWindVector(windMinValue, windMaxValue);
            }
            else
            {
                windVector = makeWind;
            }


            float inverseAngle = GetAngleFromVector(windVector);

 			// The arrow's z rotation is the angle from GetAngleFromVector, and the label shows the
 			// magnitude to one decimal.
 			windContainer.transform.FindChild("WindDirArrow").transform.rotation = Quaternion.Euler(new Vector3(0, 0, inverseAngle));
            windContainer.transform.FindChild("WindPowerLabel").GetComponent<UILabel>().text = (windVector.magnitude).ToString("0.#");
            envParticle = GameObject.Find("EnvParticle");
            if (null != envParticle)
            {
                ParticleSystem.VelocityOverLifetimeModule velocityOverLifetimeModule = envParticle.GetComponent<ParticleSystem>().velocityOverLifetime;
                velocityOverLifetimeModule.x = windVector.x;
                velocityOverLifetimeModule.y = windVector.y;
            }

            windContainer.ResetForwardTweener(true);
        }
    }
    /// <summary>
    /// Rolls a wind direction and strength. Because m_Y is drawn below m_X, the direction lies
    /// within 45 degrees of the horizontal axis before random signs are applied. It is then
    /// normalised and scaled by a strength in [min, max]. For example, 0.8 and 0.6 with both signs
    /// positive and strength 3 give (2.4, 1.8).
    /// </summary>
    private Vector2 CreateWindVector(float min, float max)
    {
        float m_X = Random.Range(0f, 1f);
        float m_Y = Random.Range(0f, m_X);

        m_X *= (Random.Range(0f, 1f) > 0.5f) ? -1f : 1f;
        m_Y *= (Random.Range(0f, 1f) > 0.5f) ? -1f : 1f;

        Vector2 result = new Vector2(m_X, m_Y);
        result.Normalize();

        result *= Random.Range(min, max);

		Debug.Log("WindDirection : " + result);
        return result;
    }

	/// <summary>
	/// Returns the direction's angle in degrees from +x, in the range 0 to 360. The arccosine of
	/// the normalised x gives 0 to 180, and a negative y mirrors it, so (0, -1) gives 360 - 90 =
	/// 270.
	/// </summary>
	private float GetAngleFromVector(Vector2 windVector)
	{
		float resAngle = 0f;
		
		windVector.Normalize();
		resAngle = Mathf.Acos(windVector.x);
		resAngle *= Mathf.Rad2Deg;
		
		if (windVector.y < 0)
		{
			resAngle = 360 - resAngle;
		}
		Debug.Log ("Wind Angle : " + resAngle);
		return resAngle;
	}

	/// <summary>
	/// Opens the equipment view on its helper item tab. Closing it runs OnCloseChangeItem, which
	/// restores control and refreshes the counts.
	/// </summary>
	public void OnViewBuyHelpItem()
	{
		GameObject objs = Instantiate (Common.ResourceLoad ("Prefabs/UI/EquipmentViewContainer", FileType.prefab, true), Vector3.zero, Quaternion.identity, uiPopupCenterPanel.transform) as GameObject;
		objs.transform.localScale = new Vector3 (0.935f, 0.935f, 1.0f);
		objs.transform.localPosition = Vector3.zero;
		objs.GetComponent<EquipmentViewContainer> ().closeButton.SetActive (true);
		objs.GetComponent<EquipmentViewContainer> ().OnSelectedMainTab (new GameObject ("HelpItem"));
		objs.GetComponent<EquipmentViewContainer> ().UpdateUserCoin ();
		objs.GetComponent<EquipmentViewContainer> ().closeEventListener = this.gameObject;
		objs.GetComponent<EquipmentViewContainer> ().closeEventListenerFuntion = "OnCloseChangeItem";
	}

	/// <summary>
	/// Declining the purchase returns control and restarts the stage countdown.
	/// </summary>
	public void OnViewBuyHelpItemCancel()
	{
		mainPlayer.isPlayerControl = true;
		stageController.isRemainTimeStop = false;
	}

    /// <summary>
    /// Opens the equipment view mid-round. It holds the stage countdown and takes control from the
    /// current shooter; OnCloseChangeItem undoes both.
    /// </summary>
    public void OnChangeItemButton()
    {
        GameObject objs = Instantiate(Common.ResourceLoad("Prefabs/UI/EquipmentViewContainer",FileType.prefab,true), Vector3.zero, Quaternion.identity,uiPopupCenterPanel.transform) as GameObject;
		objs.transform.localScale = new Vector3 (0.935f, 0.935f, 1.0f);
        objs.transform.localPosition = Vector3.zero;
        objs.GetComponent<EquipmentViewContainer>().closeButton.SetActive(true);
        objs.GetComponent<EquipmentViewContainer>().ResetMenu();
        objs.GetComponent<EquipmentViewContainer>().UpdateUserCoin();
		objs.GetComponent<EquipmentViewContainer>().closeEventListener = this.gameObject;
		objs.GetComponent<EquipmentViewContainer>().closeEventListenerFuntion = "OnCloseChangeItem";
		// During the second player's OfflineBattle turn, control is taken from that body instead
		// of mainPlayer.
		if(GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle && false == NetworkManager.Instance.isMyTurn)
		{
			rivalPlayer.isPlayerControl = false;
		}
		else
		{
			mainPlayer.isPlayerControl = false;
		}
        stageController.isRemainTimeStop = true;
    }

    /// <summary>
    /// Returns control to the current shooter and reloads equipped items on the affected players.
    /// It refreshes the item counts, and in networked play sends the new loadout so the rival's
    /// copy matches.
    /// </summary>
    public void OnCloseChangeItem()
    {


		if(GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
		{
			if(false == NetworkManager.Instance.isMyTurn)
			{
				rivalPlayer.isPlayerControl = true;
			}else
			{
				mainPlayer.isPlayerControl = true;
			}
			rivalPlayer.ResetPlayerItem();
			mainPlayer.ResetPlayerItem();
		}else
		{    
			mainPlayer.ResetPlayerItem();
			mainPlayer.isPlayerControl = true;
		}
        


        stageController.isRemainTimeStop = false;

        disableWindUseItemButton.transform.FindChild("Value").GetComponent<UILabel>().text = Common.mainUserInfo.noWindItemCount.ToString();
        disableWindUseItemButton.transform.FindChild("Value/BG").GetComponent<UILabel>().text = Common.mainUserInfo.noWindItemCount.ToString();
        zoomUseItemButton.transform.FindChild("Value").GetComponent<UILabel>().text = Common.mainUserInfo.zoomItemCount.ToString();
        zoomUseItemButton.transform.FindChild("Value/BG").GetComponent<UILabel>().text = Common.mainUserInfo.zoomItemCount.ToString();

		if(NetworkManager.Instance.isConnected)
		{
			SendChangeWeapon();
		}

        CheckWeaponRepairAlert();
    }

    /// <summary>
    /// Opens the same equipment view from the unlock notice. Its close only reloads items, labels
    /// and the repair alert.
    /// </summary>
    public void OnNewItemOpenButton()
    {
        GameObject objs = Instantiate(Common.ResourceLoad("Prefabs/UI/EquipmentViewContainer", FileType.prefab, true), Vector3.zero, Quaternion.identity, uiPopupCenterPanel.transform) as GameObject;
		objs.transform.localScale = new Vector3 (0.935f, 0.935f, 1.0f);
        objs.transform.localPosition = Vector3.zero;
        objs.GetComponent<EquipmentViewContainer>().closeButton.SetActive(true);
        objs.GetComponent<EquipmentViewContainer>().ResetMenu();
        objs.GetComponent<EquipmentViewContainer>().UpdateUserCoin();
        objs.GetComponent<EquipmentViewContainer>().closeEventListener = this.gameObject;
        objs.GetComponent<EquipmentViewContainer>().closeEventListenerFuntion = "OnCloseNewItemOpenButton";
    }

    public void OnCloseNewItemOpenButton()
    {

        mainPlayer.ResetPlayerItem();

        disableWindUseItemButton.transform.FindChild("Value").GetComponent<UILabel>().text = Common.mainUserInfo.noWindItemCount.ToString();
        disableWindUseItemButton.transform.FindChild("Value/BG").GetComponent<UILabel>().text = Common.mainUserInfo.noWindItemCount.ToString();
        zoomUseItemButton.transform.FindChild("Value").GetComponent<UILabel>().text = Common.mainUserInfo.zoomItemCount.ToString();
        zoomUseItemButton.transform.FindChild("Value/BG").GetComponent<UILabel>().text = Common.mainUserInfo.zoomItemCount.ToString();

        CheckWeaponRepairAlert();
    }

    /// <summary>
    /// Seconds the emoticon picker has been open, counted in FixedUpdate.
    /// </summary>
    private float emoticonTimer = 0f;

    /// <summary>
    /// Closes the emoticon picker after emoticonWaitingTime seconds. Time.deltaTime inside
    /// FixedUpdate returns the fixed step, so the count advances per physics step.
    /// </summary>
    void FixedUpdate()
    {
        if (emoticonGroups.activeInHierarchy)
        {
            emoticonTimer += Time.deltaTime;

            if (emoticonTimer > emoticonWaitingTime)
            {
                emoticonGroups.SetActive(false);
                emoticonTimer = 0f;
            }
        }
    }

    public void OnEmoticonOpen()
    {
        emoticonGroups.SetActive(!emoticonGroups.activeInHierarchy);
    }

    /// <summary>
    /// Emoticon buttons are named by their integer index. The choice is sent to the rival and shown
    /// in this player's slot 0; the rival's choices arrive in slot 1.
    /// </summary>
    public void OnSelectedEmoticon(GameObject selectedButton)
    {
        int emoticonIndex = int.Parse(selectedButton.name);
        
        SendEmoticonChat(emoticonIndex);
        
        multiTunbaseInfoTop.playerInfos[0].SetEmoticon(emoticonIndex);

        emoticonGroups.SetActive(!emoticonGroups.activeInHierarchy);
    }

	public void OnDebugButton()
	{
		debugButtonGroups.SetActive (!debugButtonGroups.activeInHierarchy);
	}

	/// <summary>
	/// Fills the debug labels. The zoom distance is defaultZoomUIMeter * (1 + zoom), so 100 with
	/// zoom 0.5 shows 150m.
	/// </summary>
	public void InitializeDebugInfo()
	{
		zoomValueLabel.text = (Common.defaultZoomUIMeter + (Common.defaultZoomUIMeter * mainPlayer.userInfo.GetEquipScopeData().zoom)).ToString ("#.##m");
		reloadSpeedValueLabel.text = mainPlayer.userInfo.GetAddReloadSpeed ().ToString ("0%");
		bulletSpeedValueLabel.text = mainPlayer.userInfo.GetAddBulletSpeed ().ToString ("0%");
		decWindPowerLabel.text = mainPlayer.userInfo.GetDecreaseWindPower ().ToString ("0%");
		windMinValueLabel.text = windMinValue.ToString ("0.0");
		windMaxValueLabel.text = windMaxValue.ToString ("0.0");
		attachWindLabel.text = Common.windPowerAdjustValue.ToString ("0.000");
	}

	/// <summary>
	/// The debug tuners edit the equipped data objects in place. They step up when the button's
	/// name contains + and down otherwise. Zoom moves by 0.2, and the sight camera's field of view
	/// becomes defaultZoomValue minus the zoom.
	/// </summary>
	public void OnChangeZoom(GameObject selectedButton)
	{
		ScopeData data = mainPlayer.userInfo.GetEquipScopeData ();
		data.zoom = data.zoom + (selectedButton.name.Contains("+") ? 0.2f : -0.2f);
		mainPlayer.equipGunController.sightCamera.fieldOfView = Common.defaultZoomValue - mainPlayer.userInfo.GetEquipScopeData ().zoom;
		zoomValueLabel.text = (Common.defaultZoomUIMeter + (Common.defaultZoomUIMeter * mainPlayer.userInfo.GetEquipScopeData().zoom)).ToString ("#.##m");
	}

	public void OnReloadSpeedZoom(GameObject selectedButton)
	{
		RifleData data = mainPlayer.userInfo.GetEquipRifleData ();
		// Reload speed moves by 0.05 per press, and the label shows the derived bonus as a
		// percentage.
		data.reloadSpeed = data.reloadSpeed + (selectedButton.name.Contains("+") ? 0.05f : -0.05f);
		reloadSpeedValueLabel.text = mainPlayer.userInfo.GetAddReloadSpeed().ToString ("0%");
	}

	public void OnBulletFlySpeedZoom(GameObject selectedButton)
	{
		RifleData data = mainPlayer.userInfo.GetEquipRifleData ();
		// Rifle power moves by 0.5 per press, and the label shows the resulting bullet speed
		// bonus.
		data.power = data.power + (selectedButton.name.Contains("+") ? 0.5f : -0.5f);
		bulletSpeedValueLabel.text = mainPlayer.userInfo.GetAddBulletSpeed().ToString ("0%");
	}

	public void OnDecWindPower(GameObject selectedButton)
	{
		BulletData data = mainPlayer.userInfo.GetEquipBulletData ();
		// The bullet's wind reduction moves by 0.01 per press.
		data.decreaseWind = data.decreaseWind + (selectedButton.name.Contains("+") ? 0.01f : -0.01f);
		decWindPowerLabel.text = mainPlayer.userInfo.GetDecreaseWindPower ().ToString ("0%");
	}

	public void OnWindMin(GameObject selectedButton)
	{
		// The wind range bounds move by 0.1 and take effect at the next wind roll.
		windMinValue = windMinValue + (selectedButton.name.Contains("+") ? 0.1f : -0.1f);
		windMinValueLabel.text = windMinValue.ToString ("0.0");
	}

	public void OnWindMax(GameObject selectedButton)
	{
		windMaxValue = windMaxValue + (selectedButton.name.Contains("+") ? 0.1f : -0.1f);
		windMaxValueLabel.text = windMaxValue.ToString ("0.0");
	}

	public void OnAttachWind(GameObject selectedButton)
	{
		// The global wind adjustment moves by 0.001 per press.
		Common.windPowerAdjustValue = Common.windPowerAdjustValue + (selectedButton.name.Contains("+") ? 0.001f : -0.001f);
		attachWindLabel.text = Common.windPowerAdjustValue.ToString ("0.000");
	}

    /// <summary>
    /// /////////////////////Multi////////////////////////////
    /// </summary>

    //-----------------------인게임 멀티 로직 -------------

    public void OnDisconnectRival()
    {
        // Dialog callback after a rival disconnect. It sets the flag so later hits are ignored,
        // then jumps to the match end.
        isRivalDisConnected = true;
        StartCoroutine(SetGameState(InGameFlowState.Network_End));
    }

    /// <summary>
    /// Called by name from the info bar's turn timer, and only the shooter acts. It drops control
    /// and any drag, and records a shoot-off miss. It then sends a TurnTimeOut packet and enters
    /// Network_TurnTimeOut; the rival does the same through OnTurnTimeOut.
    /// </summary>
    public void OnMultiTurnTimeOut()
    {
        if (NetworkManager.Instance.isMyTurn)
        {
            mainPlayer.isPlayerControl = mainPlayer.isTouchDragStart = false;

            if (NetworkManager.Instance.isDeathMatch)
            {
                NetworkManager.Instance.mainPlayerDMDist = float.MaxValue;
            }

            Packet_TurnTimeOut packet = new Packet_TurnTimeOut();
            packet.header = PacketHeader.TurnTimeOut.ToString();
            NetworkManager.Instance.SendPacket(packet);
            StartCoroutine(SetGameState(InGameFlowState.Network_TurnTimeOut));
        }
    }

	/// <summary>
	/// Forces the stage's end check, then ends the round.
	/// </summary>
	public void OnForceEndProcess()
	{
        stageController.CheckEndGame(true);
		StartCoroutine(SetGameState(InGameFlowState.End));
	}

    /// <summary>
    /// ////////////////////recv Event Callback Start////////////////////////
    /// </summary>
    public void OnDisconnectedRival()
    {
        // Ignored in AI matches. While the match is still running and no result is showing, the
        // local player is declared the winner, and the dialog's OK runs OnDisconnectRival.
        if (MultiAIManager.Instance.isMultiAIStart)
        {
            return;
        }
        if (gameFlowState != InGameFlowState.Network_End && false == multiResultContainer.activeInHierarchy)
        {
            NetworkManager.Instance.isMyWin = true;

            PopupDialogController.Create(StringDatabase.GetString("SYSTEM_MSG_Error"), StringDatabase.GetString("SYSTEM_MSG_DisconnectedRival"), PopupType.MB_OK, this.gameObject, "OnDisconnectRival");
        }
    }



    public void OnDisconnected()
    {
        // A lost connection shows an error whose OK leaves the game through OnExitButtonConfirm.
        PopupDialogController.Create(StringDatabase.GetString("SYSTEM_MSG_Error"), StringDatabase.GetString("SYSTEM_MSG_ConnectionClosed"), PopupType.MB_OK, this.gameObject, "OnExitButtonConfirm");
    }



    /// <summary>
    /// Wind components travel as strings in the JSON packet and are parsed back with float.Parse on
    /// receipt.
    /// </summary>
    public void SendStartWait(Vector3 windDirection)
    {
        Packet_StartWait packet = new Packet_StartWait();
        packet.header = PacketHeader.StartWait.ToString();
        packet.windX = windDirection.x.ToString();
        packet.windY = windDirection.y.ToString();
        packet.windZ = windDirection.z.ToString();
        NetworkManager.Instance.SendPacket(packet);
    }
    /// <summary>
    /// Receives the rival's wind for the coming turn. This side then starts its own Network_Wait,
    /// which shows the banner and applies netRivalWind.
    /// </summary>
    public void OnRecvStartWait(string recvPacketStr)
    {
        Packet_StartWait packet = LitJson.JsonMapper.ToObject<Packet_StartWait>(recvPacketStr);
        netRivalWind.x = float.Parse(packet.windX);
        netRivalWind.y = float.Parse(packet.windY);
        netRivalWind.z = float.Parse(packet.windZ);
        StartCoroutine(SetGameState(InGameFlowState.Network_Wait));
    }

    public void SendEquipWeapon()
    {
        Packet_EquipWeapon packet = new Packet_EquipWeapon();
        packet.header = PacketHeader.EquipWeapon.ToString();
        NetworkManager.Instance.SendPacket(packet);
    }

    public void OnRecvEquipWeapon(string recvPacketStr)
    {
        Packet_EquipWeapon packet = LitJson.JsonMapper.ToObject<Packet_EquipWeapon>(recvPacketStr);
        StartCoroutine(rivalPlayer.ForceEquipWeaponDirection());
    }

    public void SendEquipWeaponCancel()
    {
        Packet_EquipWeaponCancel packet = new Packet_EquipWeaponCancel();
        packet.header = PacketHeader.EquipWeaponCancel.ToString();
        NetworkManager.Instance.SendPacket(packet);
    }

    public void OnRecvEquipWeaponCancel(string recvPacketStr)
    {
        Packet_EquipWeaponCancel packet = LitJson.JsonMapper.ToObject<Packet_EquipWeaponCancel>(recvPacketStr);
        rivalPlayer.ForceEquipWeaponCancelDirection();
    }

    /// <summary>
    /// Sends at most one aim update per 0.25 seconds. With the last send at 10.0, a call at 10.2 is
    /// dropped and one at 10.3 goes out.
    /// </summary>
    public void SendMoveAim(Vector3 rotValue)
    {
        if (lastSendMoveAimTime + 0.25f >= Time.time)
            return;
        Packet_MoveAim packet = new Packet_MoveAim();
        packet.header = PacketHeader.MoveAim.ToString();
        packet.rotX = rotValue.x.ToString();
        packet.rotY = rotValue.y.ToString();
        packet.rotZ = rotValue.z.ToString();
        NetworkManager.Instance.SendPacket(packet);
        lastSendMoveAimTime = Time.time;
    }

    public void OnRecvMoveAim(string recvPacketStr)
    {
        Packet_MoveAim packet = LitJson.JsonMapper.ToObject<Packet_MoveAim>(recvPacketStr);
        Vector3 rotValue = new Vector3();
        rotValue.x = float.Parse(packet.rotX);
        rotValue.y = float.Parse(packet.rotY);
        rotValue.z = float.Parse(packet.rotZ);
        rivalPlayer.ForcePlayerRotation(rotValue);
    }

    public void SendShootBullet(Vector3 rotValue, Vector3 hitPosition)
    {
        Packet_ShootBullet packet = new Packet_ShootBullet();
        packet.header = PacketHeader.ShootBullet.ToString();
        packet.rotX = rotValue.x.ToString();
        packet.rotY = rotValue.y.ToString();
        packet.rotZ = rotValue.z.ToString();
        packet.hitX = hitPosition.x.ToString();
        packet.hitY = hitPosition.y.ToString();
        packet.hitZ = hitPosition.z.ToString();
        NetworkManager.Instance.SendPacket(packet);
    }

    /// <summary>
    /// Replays the rival's shot from its final rotation and hit point.
    /// </summary>
    public void OnRecvShootBullet(string recvPacketStr)
    {
        Packet_ShootBullet packet = LitJson.JsonMapper.ToObject<Packet_ShootBullet>(recvPacketStr);
        Vector3 rotValue = new Vector3();
        rotValue.x = float.Parse(packet.rotX);
        rotValue.y = float.Parse(packet.rotY);
        rotValue.z = float.Parse(packet.rotZ);
        Vector3 hitPosition = new Vector3();
        hitPosition.x = float.Parse(packet.hitX);
        hitPosition.y = float.Parse(packet.hitY);
        hitPosition.z = float.Parse(packet.hitZ);
        rivalPlayer.ForceShoot(rotValue, hitPosition);
    }

    public void SendChangeWeapon()
    {
        Packet_ChangeWeapon packet = new Packet_ChangeWeapon();
        packet.header = PacketHeader.ChangeWeapon.ToString();
        packet.bulletIndex = (int)Common.mainUserInfo.currentBulletIndex;
        packet.rifleIndex = (int)Common.mainUserInfo.currentRiffleIndex;
        packet.scopeIndex = (int)Common.mainUserInfo.currentScopeIndex;
        packet.armIndex = (int)Common.mainUserInfo.currentArmIndex;
        NetworkManager.Instance.SendPacket(packet);
    }

    /// <summary>
    /// Copies the rival's new loadout into Common.rivalUserInfo and rebuilds the rival's items from
    /// it.
    /// </summary>
    public void OnRecvChangeWeapon(string recvPacketStr)
    {
        Packet_ChangeWeapon packet = LitJson.JsonMapper.ToObject<Packet_ChangeWeapon>(recvPacketStr);
        Common.rivalUserInfo.currentRiffleIndex = packet.rifleIndex;
        Common.rivalUserInfo.currentBulletIndex = packet.bulletIndex;
        Common.rivalUserInfo.currentScopeIndex = packet.scopeIndex;
        Common.rivalUserInfo.currentArmIndex = packet.armIndex;

        rivalPlayer.ResetPlayerItem();
    }

    /// <summary>
    /// The rival's turn timed out. In a shoot-off their distance becomes float.MaxValue, which
    /// counts as a miss.
    /// </summary>
    public void OnTurnTimeOut(string recvPacketStr)
    {
        if (NetworkManager.Instance.isDeathMatch)
        {
            NetworkManager.Instance.rivalPlayerDMDist = float.MaxValue;
        }
        StartCoroutine(SetGameState(InGameFlowState.Network_TurnTimeOut));
    }

    public void SendEmoticonChat(int emoticonIndex)
    {
        Packet_EmoticonChat packet = new Packet_EmoticonChat();
        packet.header = PacketHeader.EmoticonChat.ToString();
        packet.emoticonIndex = emoticonIndex;
        NetworkManager.Instance.SendPacket(packet);
    }

    public void OnRecvEmoticonChat(string recvPacketStr)
    {
        Packet_EmoticonChat packet = LitJson.JsonMapper.ToObject<Packet_EmoticonChat>(recvPacketStr);

        multiTunbaseInfoTop.playerInfos[1].SetEmoticon(packet.emoticonIndex);
    }

	/// <summary>
	/// ////////멀티 관련 끝 //////////////////////
	/// </summary>


    public void RefreshBulletRemainCount()
    {
        // The counter shows only for a bullet index above 0 that still has stock. The count gets a
        // literal x prefix, so 12 shows as x12, and the sprite and name come from the bullet
        // table.
        if (0 < Common.mainUserInfo.currentBulletIndex && 0 < Common.mainUserInfo.bulletCount[(int)Common.mainUserInfo.currentBulletIndex])
        {
            bulletRemainCountGroup.gameObject.SetActive(true);
            bulletRemainCountGroup.transform.FindChild("BulletRemainCountLabel").GetComponent<UILabel>().text = Common.mainUserInfo.bulletCount[(int)Common.mainUserInfo.currentBulletIndex].ToString("x#");
            bulletRemainCountGroup.transform.FindChild("BulletSprite").GetComponent<UISprite>().spriteName = GameDataBase.GetInstance().bulletDatase[(int)Common.mainUserInfo.currentBulletIndex].prefName;
            bulletRemainCountGroup.transform.FindChild("BulletNameLabel").GetComponent<UILabel>().text = StringDatabase.GetString("BULLET_" + GameDataBase.GetInstance().bulletDatase[(int)Common.mainUserInfo.currentBulletIndex].index);
        }
        else
        {
            bulletRemainCountGroup.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Each notice shows for 5 seconds and then hides.
    /// </summary>
    IEnumerator RifleRepairNotice()
    {
        rifleRepairNoticeLabel.text = StringDatabase.GetString("UI_RepairRifleNoticeDesc");
        UIHelper.ResetForwardTweener(rifleRepairNoticeLabel.gameObject, true);
        rifleRepairNoticeLabel.gameObject.SetActive(true);
        yield return new WaitForSeconds(5.0f);
        rifleRepairNoticeLabel.gameObject.SetActive(false);
    }

    /// <summary>
    /// A diamond price takes precedence over gold in the text. Both prices are cleared afterwards,
    /// and with neither set the label is empty.
    /// </summary>
    IEnumerator RifleRepairCompleteNotice()
    {
        string desc = string.Empty;

		if(rifleRepairDiaPrice > 0)
        {
            desc = string.Format(StringDatabase.GetString("UI_RifleRepairCompleteDiaNoticeDesc"), FMUtil.FormatComma(rifleRepairDiaPrice));
        }
		else if(rifleRepairGoldPrice > 0)
        {
			desc = string.Format(StringDatabase.GetString("UI_RifleRepairCompleteGoldNoticeDesc"), FMUtil.FormatComma(rifleRepairGoldPrice));
        }

		rifleRepairDiaPrice = 0;
		rifleRepairGoldPrice = 0;

        rifleRepairCompleteNoticeLabel.text = desc;
        UIHelper.ResetForwardTweener(rifleRepairCompleteNoticeLabel.gameObject, true);
        rifleRepairCompleteNoticeLabel.gameObject.SetActive(true);
        yield return new WaitForSeconds(5.0f);
        rifleRepairCompleteNoticeLabel.gameObject.SetActive(false);
    }


    public bool isChangeDefaltBullet = false;

    IEnumerator ChangeDefaltBulletNotice()
    {
        changeDefaltBulletNoticeLabel.text = StringDatabase.GetString("UI_ChangeDefaltBulletNoticeDesc");
        UIHelper.ResetForwardTweener(changeDefaltBulletNoticeLabel.gameObject, true);
        changeDefaltBulletNoticeLabel.gameObject.SetActive(true);
        yield return new WaitForSeconds(5.0f);
        changeDefaltBulletNoticeLabel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Skipped during a purchase. Pausing a Multi match leaves the room once and, unless results
    /// are already showing, runs the disconnect dialog. Pausing a single mode opens the exit
    /// dialog, hides the zoom gauge and returns the player to its wait position.
    /// </summary>
    private void OnApplicationPause(bool isPause)
    {
		if (GameManager.Instance.isPurchasing)
			return;
		
        if ((isMultiPauseLeaveRoom == false && isPause != false) && (GamePlayMode.Multi_1 <= GameManager.Instance.gamePlayMode && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_5))
        {
            isMultiPauseLeaveRoom = true;

            NetworkManager.Instance.LeaveRoom();
            
            if(false == multiResultContainer.activeInHierarchy)
            {
                OnDisconnected();
            }
        }
        else if(isPause)
        {
            if(GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini)
            {
                OnExitButton();
                remainScopeTimeGameZoomUI.gameObject.SetActive(false);
                mainPlayer.SetWaitPosition();
            }
        }

    }

	/// <summary>
	/// Opens the charge shop on its diamond tab and takes control from the player.
	/// </summary>
	public void OnMoveCharge()
	{
		GameObject objs = Instantiate(Common.ResourceLoad("Prefabs/UI/ChargeShopContainer",FileType.prefab,true), Vector3.zero, Quaternion.identity,uiPopupCenterPanel.transform) as GameObject;
		objs.transform.localScale = new Vector3(0.935f, 0.935f, 1.0f);
		objs.transform.localPosition = Vector3.zero;
		objs.GetComponent<ChargeShopContainer>().SetShopData(ShopData.ChargeType._Dia);
		mainPlayer.isPlayerControl = false;
	}

	//==== SNS 연동 ===

	public void OnReviewWrite()
	{
		Application.OpenURL(GameDataBase.GetInstance().marketUrl);
	}

    /// <summary>
    /// Runs only while the game service is connected. A result save shows the loading panel and
    /// reports back through EndMultiResultCloudSave; any other save runs without a callback.
    /// </summary>
    public void StartMultiResultCloudSave(bool isResult)
    {
        if (UM_GameServiceManager.Instance.ConnectionSate != UM_ConnectionState.CONNECTED)
        {
            return;
        }

        if(isResult)
        {
            loadingTopPanel.SetActive(isResult);
            GameCloudSaveManager.Instance.SaveToCloud(this.gameObject, "EndMultiResultCloudSave", true);
        }else
        {
            GameCloudSaveManager.Instance.SaveToCloud(null, string.Empty, true);
        }
    }

    public void EndMultiResultCloudSave(string endCloudSaveResultDesc)
    {
        loadingTopPanel.SetActive(false);

        PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), endCloudSaveResultDesc, PopupType.MB_OK);
    }

	/// <summary>
	/// Shows the repair alert only for a rifle whose table durability is above 0 and whose saved
	/// durability has reached 0 or less. It hides the alert when the table durability is 0 or less,
	/// or the saved durability is positive. Each branch acts only when the alert's current state
	/// differs.
	/// </summary>
	public void CheckWeaponRepairAlert()
	{
		RifleData rifleData = GameDataBase.GetInstance().GetRifleData((int)Common.mainUserInfo.currentRiffleIndex);
        if(0 >= (int)rifleData.durability && weaponRepairAlert.activeInHierarchy)
        {
            Common.InGameManager.weaponRepairAlert.SetActive(false);
            return;
        }

        if (0 < (int)rifleData.durability && 0 < (int)Common.mainUserInfo.riffleDurability[(int)Common.mainUserInfo.currentRiffleIndex] && weaponRepairAlert.activeInHierarchy)
        {
            Common.InGameManager.weaponRepairAlert.SetActive(false);
            return;
        }

        if (0 < (int)rifleData.durability && 0 >= (int)Common.mainUserInfo.riffleDurability[(int)Common.mainUserInfo.currentRiffleIndex] && false == weaponRepairAlert.activeInHierarchy)
        {
            Common.InGameManager.weaponRepairAlert.SetActive(true);
            return;
        }
    }




	/// <summary>
	/// After 2 seconds, shows an AI emoticon in the rival's slot: index 4 or 5 for scores under 10,
	/// otherwise 1 or 3, picked at random.
	/// </summary>
	private IEnumerator SetAIEmoticon(int point)
	{
		int beforeTargeNo = MultiAIManager.Instance.GetTargetNo();
		
        {
			int rand = Random.Range(0,2);
			
			int emoticonIndex = 1;
			if(point < 10)
				emoticonIndex = (rand == 0)? 4 : 5;
			else
				emoticonIndex = (rand == 0)? 1 : 3;
			yield return new WaitForSeconds(2);         
			multiTunbaseInfoTop.playerInfos[1].SetEmoticon(emoticonIndex);
        }   
		
		
    }



}
