/*
 * Opens the equipment screen from a running game and works its tabs, selection, buying, repair,
 * auto repair and help items. Open plays a stage and waits 3 s of engine time, then presses the
 * change-item button and finds the new screen. The item grid fills a frame later, so Icons and
 * Icon step one frame before they read it. Grid icons are named by item index. The constructor
 * puts every test on stage index 1, after the base constructor has made a fresh user.
 */
using System.Linq;
using Assets.Scripts.UI.Component;
using UnityEngine;
using Xunit;

public class EquipmentTests : SceneTest
{
	EquipmentViewContainer equipment;

	public EquipmentTests()
	{
		// This runs after GameTest's constructor, so it edits the fresh UserInfo that Play will
		// use.
		Common.mainUserInfo.currentStageIndex = 1;
	}

	void Open(GamePlayMode mode = GamePlayMode.Single_Stage)
	{
		Play(mode);
		EngineLoop.Run(3f);
		game.OnChangeItemButton();
		EngineLoop.Frame();
		// The screen is looked up after the frame in which OnChangeItemButton created it.
		equipment = Object.FindObjectOfType<EquipmentViewContainer>();
	}

	string[] Icons()
	{
		EngineLoop.Frame();
		return equipment.itemIconGrid.GetChildList().Select(icon => icon.name).ToArray();
	}

	GameObject Icon(string index)
	{
		EngineLoop.Frame();
		return equipment.itemIconGrid.transform.Find(index).gameObject;
	}

	/// <summary>The tab buttons are named by their tab's number.</summary>
	void Tab(int mainTab, int subTab = 0)
	{
		// The main tab is chosen first, then the sub tab within it.
		equipment.OnSelectedMainTab(equipment.mainButtons[mainTab]);
		equipment.OnSelectedSubTab(equipment.subButtons[subTab]);
	}

	static string Label(Component parent, string path)
	{
		return parent.transform.Find(path).GetComponent<UILabel>().text;
	}

	[Fact]
	public void TabsListTheirItemsBySubTabWithTheEquippedOneSelected()
	{
		Open();
		// The first tab lists item 1, and sub tabs 1 and 2 list items 2 and 0.
		Assert.Equal(new[] { "1" }, Icons());
		Tab(0, 1);
		Assert.Equal(new[] { "2" }, Icons());
		Tab(0, 2);
		Assert.Equal(new[] { "0" }, Icons());
		// Item 0 is the equipped one: it is selected, with its selected line and equip mark.
		Assert.Equal("0", equipment.nowSelectedItem.name);
		Assert.True(equipment.nowSelectedItem.transform.Find("SelectedLine").gameObject.activeSelf);
		Assert.True(equipment.nowSelectedItem.GetComponent<ItemIconContainer>().equipMark.activeSelf);
		Tab(2, 0);
		Assert.Equal(new[] { "1" }, Icons());
		// An empty tab also hides the default buy button.
		Tab(1, 2);
		Assert.Empty(Icons());
		Assert.False(equipment.defaultBuyButton.gameObject.activeSelf);
	}

	[Fact]
	public void SelectingShowsTheItemItsAbilitiesAgainstTheEquippedOneAndItsBuyOrUseButton()
	{
		Open();
		Assert.Equal("Hunter", equipment.itemBigName.text);
		// Hunter is compared with the equipped rifle: +10% power, shown as a 10% rise with no drop
		// label.
		Assert.Equal("+10%", Label(equipment.abilityPowerMark.transform, "Value"));
		Assert.Equal("10%", Label(equipment.abilityPowerMark.transform, "UPDiffLabel"));
		Assert.False(equipment.abilityPowerMark.transform.Find("DownDiffLabel").gameObject.activeSelf);
		Assert.True(equipment.rifleBuyButton.gameObject.activeSelf);
		Assert.Equal("1,000", Label(equipment.rifleBuyButton, "ItemValueLabel"));
		Assert.Equal("coin", equipment.rifleBuyButton.transform.Find("ItemValueLabel/Icon").GetComponent<UISprite>().spriteName);

		Tab(0, 1);
		Assert.Equal("Marksman", equipment.itemBigName.text);
		// An item above the user's level shows its required level and a disabled buy button, on
		// the rifle tab and on the second main tab alike.
		Assert.Equal("LV.3", Label(equipment.rifleBuyButton, "LimitedLabel"));
		Assert.False(equipment.rifleBuyButton.isEnabled);
		Tab(1, 1);
		Assert.Equal("LV.3", Label(equipment.defaultBuyButton, "LimitedLabel"));
		Assert.False(equipment.defaultBuyButton.isEnabled);

		Tab(0, 2);
		// The equipped item shows a disabled use button labelled EQUIPPED.
		Assert.True(equipment.rifleUseButton.gameObject.activeSelf);
		Assert.False(equipment.rifleUseButton.isEnabled);
		Assert.Equal("EQUIPPED", equipment.rifleUseButton.GetComponentInChildren<UILabel>().text);
	}

	[Fact]
	public void BuyingWithEnoughTakesThePriceAndASecondTapOnAnUnownedItemAsksToBuyIt()
	{
		Common.mainUserInfo.gold = 1200;
		Common.mainUserInfo.cash = 12;
		Common.mainUserInfo.level = 3;
		Open();
		// Hunter is already selected, so selecting its icon again asks to buy it.
		equipment.OnSelectedItem(Icon("1"));
		Assert.Equal("Buy Hunter?", DialogText());
		Dialog().OnOK();
		// 1200 gold minus the 1000 price leaves 200, and the bought rifle starts at 100
		// durability.
		Assert.Equal(200, (int)Common.mainUserInfo.gold);
		Assert.Equal(100, (int)Common.mainUserInfo.riffleDurability[1]);
		Assert.Equal("The item is yours.", DialogText());
		Assert.True(Icon("1").GetComponent<ItemIconContainer>().haveMark.activeSelf);
		Assert.True(equipment.rifleUseButton.gameObject.activeSelf);
		Dialog().OnOK();

		Tab(1, 1);
		equipment.OnBuyItem();
		Dialog().OnOK();
		// 12 cash minus 10 leaves 2. The 10 bullets bought show as x10.
		Assert.Equal(2, (int)Common.mainUserInfo.cash);
		Assert.Equal(10, Common.mainUserInfo.bulletCount[2]);
		Assert.Equal("x10", equipment.bulletRemainCountLabel.text);
	}

	[Fact]
	public void BuyingWithoutEnoughOffersTheChargeShopOnTheCurrencyItNeeds()
	{
		// Level 3 clears the level limit, so only the missing currency stops the purchase.
		Common.mainUserInfo.level = 3;
		Open();
		equipment.OnBuyItem();
		Assert.Equal("Not enough gold.\nGo to the shop?", DialogText());
		Dialog().OnOK();
		// After 1.6 s the charge shop is open on its gold tab (index 0).
		EngineLoop.Run(1.6f);
		ChargeShopContainer shop = Object.FindObjectOfType<ChargeShopContainer>();
		Assert.True(shop.mainButtons[0].transform.Find("SelectedBG").gameObject.activeSelf);
		shop.OnClose();

		Tab(3, 1);
		equipment.OnBuyItem();
		Assert.Equal("Not enough cash.\nGo to the shop?", DialogText());
		Dialog().OnOK();
		EngineLoop.Run(0.1f);
		// The cash shortage opens the shop on tab 1 instead.
		Assert.True(Object.FindObjectOfType<ChargeShopContainer>().mainButtons[1].transform.Find("SelectedBG").gameObject.activeSelf);
	}

	[Fact]
	public void EquippingMakesTheItemCurrentAndShowsAnEquippedBulletsCountInTheGame()
	{
		Common.mainUserInfo.bulletCount[1] = 20;
		Open();
		Tab(1, 2);
		equipment.OnSelectedItem(Icon("1"));
		// Equipping sets the current bullet index. The game's bullet group then shows the 20 owned
		// bullets and their name.
		equipment.SetEquipItem();
		Assert.Equal(1, (int)Common.mainUserInfo.currentBulletIndex);
		Assert.True(game.bulletRemainCountGroup.activeSelf);
		Assert.Equal("x20", Label(game.bulletRemainCountGroup.transform, "BulletRemainCountLabel"));
		Assert.Equal("Heavy Bullet", Label(game.bulletRemainCountGroup.transform, "BulletNameLabel"));
		// The newly equipped item's use button is disabled.
		Assert.False(equipment.defaultUseButton.isEnabled);
	}

	[Fact]
	public void RepairTakesThePriceAndRestoresTheDurabilityAndARifleThatNeverWearsIsFree()
	{
		UserInfo user = Common.mainUserInfo;
		user.riffleDurability[1] = 40;
		user.gold = 1000;
		Open();
		// At 40% durability the repair costs 300, so 1000 gold leaves 700 and durability returns
		// to 100.
		Assert.Equal("300", Label(equipment.repairButton, "Value"));
		Assert.Equal("40%", Label(equipment.repairButton, "DurabilityLabel"));
		equipment.OnRifleRepair();
		Assert.Equal("Repair the rifle?", DialogText());
		Dialog().OnOK();
		Assert.Equal(700, (int)Common.mainUserInfo.gold);
		Assert.Equal(100, (int)Common.mainUserInfo.riffleDurability[1]);
		Assert.Equal("The rifle is repaired.", DialogText());

		Tab(0, 2);
		equipment.OnSelectedItem(Icon("0"));
		// Item 0 shows FREE, and both repair buttons are disabled.
		Assert.Equal("FREE", Label(equipment.repairButton, "FreeValue"));
		Assert.False(equipment.repairButton.isEnabled);
		Assert.False(equipment.autoRepairButton.isEnabled);
	}

	[Fact]
	public void AutoRepairTogglesAndIsSaved()
	{
		Common.mainUserInfo.riffleDurability[1] = 80;
		Open();
		equipment.OnAutoRepair();
		// With auto repair on, the manual repair button is disabled.
		Assert.True(equipment.autoRepairCheckBoxUp.activeSelf);
		Assert.False(equipment.repairButton.isEnabled);
		// A new UserInfo loading the saved data proves that the toggle was written out, not just
		// set in memory.
		UserInfo saved = new UserInfo();
		saved.LoadData();
		Assert.True(saved.isAutoRepair);
		equipment.OnAutoRepair();
		Assert.False(Common.mainUserInfo.isAutoRepair);
		Assert.False(equipment.autoRepairCheckBoxUp.activeSelf);
	}

	[Fact]
	public void HelpItemsListWithTheirCountAndCanBeBought()
	{
		Common.mainUserInfo.gold = 600;
		Open();
		// Here OnSelectedMainTab is handed a new object named HelpItem.
		equipment.OnSelectedMainTab(new GameObject("HelpItem"));
		EngineLoop.Frame();
		// Two help items are listed. The first starts with the 2 no-wind items from
		// noWindItemInit.
		Assert.Equal(new[] { "0", "1" }, equipment.helpItemGrid.GetChildList().Select(icon => icon.name).ToArray());
		Assert.Equal("Stops the wind for one shot.", equipment.helpItemDescLabel.text);
		Assert.Equal("2", equipment.HelpItemRemainCountLabel.text);
		Assert.Equal("500", Label(equipment.helpItemBuyButton, "ItemValueLabel"));
		equipment.OnSelectedHelpItem(equipment.nowSelectedItem);
		Assert.Equal("Buy No Wind?", DialogText());
		Dialog().OnOK();
		// 600 gold minus the 500 price leaves 100. The count goes from 2 to 5, so one purchase
		// adds 3.
		Assert.Equal(100, (int)Common.mainUserInfo.gold);
		Assert.Equal("5", equipment.HelpItemRemainCountLabel.text);
		// This closes the purchase result dialog.
		Dialog().OnOK();

		// The zoom item is for level 2: a second tap does not buy it.
		GameObject zoom = equipment.helpItemGrid.transform.Find("1").gameObject;
		equipment.OnSelectedHelpItem(zoom);
		equipment.OnSelectedHelpItem(zoom);
		Assert.Null(Dialog());
	}

	[Fact]
	public void AbilityPopupOpensAndClosesAndClosingTheScreenTellsTheGame()
	{
		Open();
		equipment.OnOpenAbilityInfoPopup();
		Assert.True(equipment.abilityHelpInfoPopup.activeSelf);
		equipment.OnCloseAbilityInfoPopup();
		Assert.False(equipment.abilityHelpInfoPopup.activeSelf);
		// While the screen is open the player has no control, and OnClose gives it back.
		Assert.False(game.mainPlayer.isPlayerControl);
		equipment.OnClose();
		Assert.True(game.mainPlayer.isPlayerControl);
		EngineLoop.Frame();
		// The screen is destroyed a frame after closing, and the engine's null comparison sees
		// this.
		Assert.True(null == equipment);
	}

	[Fact]
	public void NothingIsBoughtInAMultiplayerGame()
	{
		Common.mainUserInfo.gold = 1200;
		Open(GamePlayMode.Multi_1);
		equipment.OnBuyItem();
		Assert.Equal("Items can't be bought during a multiplayer game.", DialogText());
		// No purchase happens: durability stays at -1 and only the notice dialog opens.
		Assert.Equal(-1, (int)Common.mainUserInfo.riffleDurability[1]);
	}
}
