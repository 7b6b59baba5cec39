/*
 * Plays single stages through the SceneTest helpers Play, Shoot, ShootAt and WaitForControl.
 * EngineLoop.Run advances engine time so that results, timers, scene loads and ads can happen. The
 * tests then check the result screens, the user's saved progress and the scene in use. Common's
 * target chances are static and the base constructor does not reset them, so a test that changes
 * them puts them back.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StageTests : SceneTest
{
	[Fact]
	public void StagePlaysToSuccessWithAGoldMedalItsGoldTheExperienceBarALevelUpAndTheNextStage()
	{
		Play(GamePlayMode.Single_Stage);
		// After one shot the score is 12 and two bullets remain, so this stage gives three.
		Shoot(12);
		Assert.Equal("12", game.stageInfoTop.scoreLabel.text);
		Assert.Equal("2", game.stageInfoTop.remainBulletLabel.text);
		Shoot(12);
		Shoot(12);
		// Five seconds let the success screen show its labels and buttons.
		EngineLoop.Run(5f);
		Transform result = game.stageSuccessResultGroup.transform;
		Assert.True(result.gameObject.activeSelf);
		// Three shots of 12 make 36, which earns the gold medal and its 300 gold prize. The fresh
		// user starts at 0 gold.
		Assert.Equal("36", result.Find("ScoreLabel").GetComponent<UILabel>().text);
		Assert.Equal("GoldMedal", result.Find("MedalSprite").GetComponent<UISprite>().spriteName);
		Assert.Equal("300", result.Find("PrizeLabel").GetComponent<UILabel>().text);
		// The stage's experience raises the user to level 2. The bar shows 20 of level 2's 200,
		// and the stage index moves on to 1.
		Assert.Equal("20/200", result.Find("UserInfoGroup/Progress Bar/ProgressLabel").GetComponent<UILabel>().text);
		Assert.True(result.Find("Buttons").gameObject.activeSelf);
		UserInfo user = Common.mainUserInfo;
		Assert.Equal(300, (int)user.gold);
		Assert.Equal(2, user.level);
		Assert.Equal(1, (int)user.currentStageIndex);
		Assert.Equal(MedalType.GoldMedal, user.currentMedalTypes[0]);
		// Clearing the stage also opens a dialog announcing the newly opened mode.
		Assert.Equal("Single mode is open.", DialogText());
	}
}

public class StageRuleTests : SceneTest
{
	public StageRuleTests()
	{
		// Every rule test plays stage index 1 unless it sets its own.
		Common.mainUserInfo.currentStageIndex = 1;
	}

	Transform Fail(string path)
	{
		return game.stageFailResultGroup.transform.Find(path);
	}

	[Theory]
	[InlineData(10, 10, 1, "SilverMedal", 200)]
	[InlineData(5, 5, 1, "BronzeMedal", 100)]
	public void TheScoreGivesTheMedalAndItsGold(int first, int second, int third, string medal, int gold)
	{
		Play(GamePlayMode.Single_Stage);
		Shoot(first);
		Shoot(second);
		Shoot(third);
		EngineLoop.Run(3f);
		Assert.Equal(medal, game.stageSuccessResultGroup.transform.Find("MedalSprite").GetComponent<UISprite>().spriteName);
		Assert.Equal(gold, (int)Common.mainUserInfo.gold);
	}

	[Fact]
	public void FailedStageContinuesWithCashOrAVideoAndOffersTheShopWithoutEnoughCash()
	{
		Play(GamePlayMode.Single_Stage);
		// A total of 1 fails the stage, and the first continue costs 10 cash.
		Shoot(0);
		Shoot(0);
		Shoot(1);
		EngineLoop.Run(1f);
		Assert.True(game.stageFailResultGroup.activeSelf);
		Assert.Equal("10", Fail("ContinueButtonGroups/ContinueButtonUseCash/CashLabel").GetComponent<UILabel>().text);

		// The fresh user has too little cash, so OK opens the charge shop on its _Dia tab.
		game.OnStageContinueUseCash();
		Assert.Equal("Not enough cash.\nGo to the shop?", DialogText());
		Dialog().OnOK();
		EngineLoop.Run(1.6f);
		ChargeShopContainer shop = Object.FindObjectOfType<ChargeShopContainer>();
		Assert.True(shop.mainButtons[(int)ShopData.ChargeType._Dia].transform.Find("SelectedBG").gameObject.activeSelf);
		shop.OnClose();

		Common.mainUserInfo.cash = 25;
		game.OnStageContinueUseCash();
		Assert.Equal("Continue for 10 cash?", DialogText());
		Dialog().OnOK();
		// 25 minus 10 leaves 15. The continue hides the fail screen and refills the three bullets.
		Assert.Equal(15, (int)Common.mainUserInfo.cash);
		Assert.False(game.stageFailResultGroup.activeSelf);
		Assert.Equal(3, game.mainPlayer.equipGunController.remainBulletCount);
		Shoot(1);
		Shoot(1);
		Shoot(1);
		EngineLoop.Run(1f);
		Assert.True(game.stageFailResultGroup.activeSelf);
		// The next continue costs 20 instead of 10.
		Assert.Equal("20", Fail("ContinueButtonGroups/ContinueButtonUseCash/CashLabel").GetComponent<UILabel>().text);

		// Continuing by video needs no cash. After 1 s the fail screen and loading panel are gone,
		// with bullets refilled.
		game.OnStageContinueUseAD();
		EngineLoop.Run(1f);
		Assert.False(game.stageFailResultGroup.activeSelf);
		Assert.False(game.loadingTopPanel.activeSelf);
		Assert.Equal(3, game.mainPlayer.equipGunController.remainBulletCount);
	}

	[Fact]
	public void RestartPlaysTheStageAgainAndTheNextStageOnAnotherMapLoadsItsScene()
	{
		Common.mainUserInfo.currentStageIndex = 2;
		Play(GamePlayMode.Single_Stage);
		Shoot(12);
		Shoot(12);
		Shoot(12);
		EngineLoop.Run(3f);
		// The next stage here stays in the same scene, so the manager is the same object and stage
		// data index 1 loads with 5 bullets.
		game.OnNextStage();
		EngineLoop.Run(4f);
		Assert.Same(game, Common.InGameManager);
		Assert.Equal(1, (int)Common.nowStageData.index);
		Assert.Equal("5", game.stageInfoTop.remainBulletLabel.text);

		game.stageController.currentScore = 15;
		// A forced end with score 15 ends the stage well enough for OnNextStage. That stage is on
		// another map, so its scene loads and a new manager replaces the old one.
		game.OnForceEndProcess();
		EngineLoop.Run(3f);
		game.OnNextStage();
		EngineLoop.Run(1f);
		Assert.NotSame(game, Common.InGameManager);
		Assert.Equal("3_InGame_Desert", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		// The test follows the new manager from here on.
		game = Common.InGameManager;
		EngineLoop.Run(4f);
		Assert.Equal(2, (int)game.stageController.stageData.index);

		// A forced end with no score fails the stage.
		game.OnForceEndProcess();
		EngineLoop.Run(1f);
		Assert.True(game.stageFailResultGroup.activeSelf);
		StageControllerBase failed = game.stageController;
		// Restart destroys the failed stage controller and builds a fresh one with 5 bullets and
		// player control.
		game.OnRestart();
		EngineLoop.Run(4f);
		Assert.True(null == failed);
		Assert.False(game.stageFailResultGroup.activeSelf);
		Assert.Equal(5, game.mainPlayer.equipGunController.remainBulletCount);
		Assert.True(game.mainPlayer.isPlayerControl);
	}

	[Fact]
	public void ExitDialogPausesTheGameAndLeavingShowsTheDueInterstitialThenTheLobby()
	{
		Common.mainUserInfo.currentStageIndex = 5;
		Play(GamePlayMode.Single_Stage);
		EngineLoop.Run(3f);
		game.OnExitButton();
		Assert.Equal("Leave the game and go back to the lobby?", DialogText());
		// The exit dialog pauses the game at time scale 0, and cancelling resumes it.
		Assert.Equal(0f, Time.timeScale);
		Dialog().OnCancel();
		Assert.Equal(1f, Time.timeScale);
		Assert.True(game.mainPlayer.isPlayerControl);

		// With the count at 3, leaving shows the interstitial that is due, which resets the count
		// before the lobby scene loads.
		GameManager.Instance.showedInterstitialAdCount = 3;
		game.OnExitButton();
		Dialog().OnOK();
		Assert.True(game.loadingTopPanel.activeSelf);
		EngineLoop.Run(1f);
		Assert.Equal(0, GameManager.Instance.showedInterstitialAdCount);
		Assert.True(null == game);
		Assert.Equal("1_Lobby", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.NotNull(Object.FindObjectOfType<MainLobbyController>());
		// The lobby's cross banner has picked a banner.
		Assert.StartsWith("cross_banner_icon_", Object.FindObjectOfType<CrossMainBannerController>().icon.spriteName);
	}

	[Fact]
	public void WindCarriesTheShotUnlessTheNoWindItemCalmsItAndTheItemIsOfferedForSaleWhenNoneIsLeft()
	{
		Common.mainUserInfo.noWindItemCount = 1;
		Play(GamePlayMode.Single_Stage);
		WaitForControl();
		// Wind stronger than 1 carries an aimed shot off the centre, so it scores under 10.
		Assert.True(game.windVector.magnitude > 1f);
		ShootAt(game.stageController.targetBoard.position, null, false);
		Assert.InRange(game.stageController.currentScore, 0, 9);

		WaitForControl();
		// The item calms the wind and spends the only item, which leaves the button at 0 and
		// disabled.
		game.OnUseNoWindItem();
		Assert.Equal(Vector3.zero, game.windVector);
		Assert.Equal(0, (int)Common.mainUserInfo.noWindItemCount);
		Assert.Equal("0", game.disableWindUseItemButton.transform.Find("Value").GetComponent<UILabel>().text);
		Assert.False(game.disableWindUseItemButton.GetComponent<UIButton>().isEnabled);
		int before = game.stageController.currentScore;
		ShootAt(game.stageController.targetBoard.position, null, false);
		// Without wind the same aimed shot scores the full 12.
		Assert.Equal(before + 12, game.stageController.currentScore);

		// With no items left, the game asks to buy one and takes away control. OK opens the
		// equipment screen on its help item tab, and closing that screen gives control back.
		game.OnUseNoWindItem();
		Assert.Equal("You have no no-wind items left. Buy some?", DialogText());
		Assert.False(game.mainPlayer.isPlayerControl);
		Dialog().OnOK();
		EquipmentViewContainer equipment = Object.FindObjectOfType<EquipmentViewContainer>();
		Assert.Equal(Assets.Scripts.UI.MainMenuTab.HelpItem, equipment.currentMainTab);
		equipment.OnClose();
		Assert.True(game.mainPlayer.isPlayerControl);
	}

	[Fact]
	public void ScopeTimeRunsDownWithAWarningAndTheScopeDropsWhenItRunsOut()
	{
		Play(GamePlayMode.Single_Stage);
		WaitForControl();
		// Holding fire keeps the scope up. A fill of 0.6 after 2 s fits about five seconds of
		// scope time (1 - 2/5 = 0.6), with the warning appearing between 2 and 3.5 s.
		Program.Tap("InGameControllerContainer/fireButton OnPress true");
		EngineLoop.Run(2f);
		Assert.Equal(0.6f, game.remainScopeTimeGameZoomUI.fillAmount, 1);
		Assert.False(game.warringAlertUI.gameObject.activeSelf);
		EngineLoop.Run(1.5f);
		Assert.True(game.warringAlertUI.gameObject.activeSelf);
		EngineLoop.Run(1.6f);
		// By 5.1 s the scope has dropped. Releasing fire then spends no bullet, so all 3 remain.
		Assert.False(game.remainScopeTimeGameZoomUI.gameObject.activeSelf);
		Program.Tap("InGameControllerContainer/fireButton OnPress false");
		Assert.Equal(3, game.mainPlayer.equipGunController.remainBulletCount);
	}

	[Fact]
	public void BonusTargetThatAppearsIsHitFirstWhenTheShotPassesThroughIt()
	{
		// These chances make a bonus target appear after each shot and no cash target. The finally
		// block restores the static values for later tests.
		Common.appearBonusTargetPer = 100f;
		Common.appearCashTargetPer = 0f;
		try
		{
			Play(GamePlayMode.Single_Stage);
			Shoot(10);
			WaitForControl();
			Transform bonus = game.stageController.transform.Find("ParachuteBoxCoinTarget(Clone)");
			// The bonus sits nearer than the board, so a shot through it hits it first. It pays
			// 100 gold, adds no score and is destroyed.
			Assert.True(bonus.position.z < game.stageController.targetBoard.position.z);
			ShootAt(bonus.position);
			Assert.Equal(100, (int)Common.mainUserInfo.gold);
			Assert.Equal(10, game.stageController.currentScore);
			Assert.True(null == bonus);
		}
		finally
		{
			Common.appearBonusTargetPer = 30f;
			Common.appearCashTargetPer = 20f;
		}
	}

	[Fact]
	public void ZoomItemBringsTheStageCloserForOneTurnThenPutsItAllBack()
	{
		Play(GamePlayMode.Single_Stage);
		EngineLoop.Run(3f);
		Transform board = game.stageController.targetBoard;
		Transform wall = game.stageController.transform.Find("MeterSign/End Wall");
		float boardZ = board.position.z, wallZ = wall.position.z;
		game.OnUseZoomItem();
		// The zoom item moves the board to a third of its distance plus 3.33 and spends one item.
		Assert.Equal(boardZ / 3f + 3.33f, board.position.z, 3);
		Assert.Equal(1, (int)Common.mainUserInfo.zoomItemCount);
		Shoot(10);
		// After one shot, the board and the end wall are back where they were.
		Assert.Equal(boardZ, board.position.z, 3);
		Assert.Equal(wallZ, wall.position.z, 3);
	}

	[Fact]
	public void WornRifleGetsItsNoticeAtTheStartOrIsRepairedThereWithAutoRepair()
	{
		UserInfo user = Common.mainUserInfo;
		// A worn-out equipped rifle gets the repair notice and alert when the stage starts.
		user.riffleDurability[1] = 0;
		user.currentRiffleIndex = 1;
		Play(GamePlayMode.Single_Stage);
		EngineLoop.Run(1f);
		Assert.Equal("Your rifle is worn out. Repair it.", game.rifleRepairNoticeLabel.text);
		Assert.True(game.rifleRepairNoticeLabel.gameObject.activeSelf);
		Assert.True(game.weaponRepairAlert.activeSelf);

		user = Common.mainUserInfo;
		// With auto repair on, the start repairs the rifle for 500 gold: 600 becomes 100,
		// durability becomes 100, and the alert is off.
		user.isAutoRepair = true;
		user.gold = 600;
		Play(GamePlayMode.Single_Stage);
		EngineLoop.Run(1f);
		Assert.Equal("Rifle repaired for 500 gold.", game.rifleRepairCompleteNoticeLabel.text);
		Assert.Equal(100, (int)Common.mainUserInfo.riffleDurability[1]);
		Assert.Equal(100, (int)Common.mainUserInfo.gold);
		Assert.False(game.weaponRepairAlert.activeSelf);
	}

	[Fact]
	public void BackKeyClosesTheTopmostDialogOrScreenFirst()
	{
		Play(GamePlayMode.Single_Stage);
		EngineLoop.Run(3f);
		game.OnChangeItemButton();
		EngineLoop.Frame();
		EquipmentViewContainer equipment = Object.FindObjectOfType<EquipmentViewContainer>();
		equipment.OnOpenAbilityInfoPopup();
		PopupDialogController.Create("Title", "Text", PopupType.MB_OK);
		// Each back key closes only the topmost layer: the dialog, then the ability popup, then
		// the equipment screen, which gives control back.
		Program.Tap("key Escape");
		Assert.Null(Dialog());
		Assert.True(equipment.abilityHelpInfoPopup.activeSelf);
		Program.Tap("key Escape");
		Assert.False(equipment.abilityHelpInfoPopup.activeSelf);
		Program.Tap("key Escape");
		Assert.True(null == equipment);
		Assert.True(game.mainPlayer.isPlayerControl);
		// With nothing open, back asks to leave the game. Back again closes that dialog and
		// restores time scale 1.
		Program.Tap("key Escape");
		Assert.Equal("Leave the game and go back to the lobby?", DialogText());
		Program.Tap("key Escape");
		Assert.Null(Dialog());
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void TimeLimitedStageEndsWhenItsTimeRunsOut()
	{
		Common.mainUserInfo.currentStageIndex = 2;
		Play(GamePlayMode.Single_Stage, 1);
		EngineLoop.Run(3f);
		// This stage is timed, so its timer shows. Running out of time fails the stage, with the
		// timer at zero.
		Assert.True(game.inGameTimmerObject.activeSelf);
		EngineLoop.Run(30f);
		Assert.Equal(StageEndState.Fail, game.stageController.stageEndState);
		Assert.Equal("00.00", game.remainTimeLabel.text);
		Assert.True(game.stageFailResultGroup.activeSelf);
	}

	[Fact]
	public void DebugButtonsTuneTheirValues()
	{
		Play(GamePlayMode.Single_Stage);
		EngineLoop.Run(0.1f);
		// The debug handlers read the step direction from the passed object's name, + or -.
		GameObject more = new GameObject("+"), less = new GameObject("-");
		// One zoom step up gives zoom 2.2, a 320m label and a 37.8 field of view.
		game.OnChangeZoom(more);
		Assert.Equal(2.2f, Common.mainUserInfo.GetEquipScopeData().zoom, 4);
		Assert.Equal("320m", game.zoomValueLabel.text);
		Assert.Equal(37.8f, game.mainPlayer.equipGunController.sightCamera.fieldOfView, 4);
		game.OnBulletFlySpeedZoom(more);
		Assert.Equal("50%", game.bulletSpeedValueLabel.text);
		game.OnDecWindPower(more);
		Assert.Equal("1%", game.decWindPowerLabel.text);
		game.OnWindMin(less);
		Assert.Equal("0.9", game.windMinValueLabel.text);
		game.OnAttachWind(more);
		// One wind step up shows 0.011, and one step down leaves the stored value at 0.01.
		Assert.Equal("0.011", game.attachWindLabel.text);
		game.OnAttachWind(less);
		Assert.Equal(0.01f, Common.windPowerAdjustValue, 6);
	}
}
