/*
 * Opens the charge shop from a lobby controller and checks its tabs, rows and purchases against
 * the billing store and the profile. OpenShop presses the lobby's charge button with a GameObject
 * named after the tab, then waits 1.6 seconds for the store connection. Rows reads the item grid's
 * child names in order, and Buy presses the buy button of a row found by name.
 * BillingStore.nextPurchaseResult sets how the store answers a cash purchase.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests : GameTest
{
	readonly MainLobbyController lobby;

	public ShopTests()
	{
		lobby = new GameObject("Lobby").AddComponent<MainLobbyController>();
	}

	ChargeShopContainer OpenShop(string tab)
	{
		lobby.OnChargeButton(new GameObject(tab));
		// Last picks the newest shop, since opening again adds another under the same panel.
		ChargeShopContainer shop = lobby.centerPopupPanel.GetComponentsInChildren<ChargeShopContainer>().Last();
		EngineLoop.Run(1.6f);
		return shop;
	}

	static string[] Rows(ChargeShopContainer shop)
	{
		return shop.itemGrid.GetChildList().Select(row => row.name).ToArray();
	}

	static void Buy(ChargeShopContainer shop, string row)
	{
		shop.itemGrid.transform.Find(row).GetComponent<ChargeItemContainer>().OnBuyButton();
	}

	[Fact]
	public void OpeningTheShopConnectsTheStoreOnceSelectsTheTabAndListsItsShownRows()
	{
		lobby.OnChargeButton(new GameObject("_Dia"));
		ChargeShopContainer shop = Object.FindObjectOfType<ChargeShopContainer>();
		Assert.True(shop.loadingTopPanel.activeSelf);
		// The loading panel covers the shop until the store connects. A second opening does not
		// connect again.
		Assert.Contains("Billing store connected.", Printed(() => EngineLoop.Run(1.6f)));
		Assert.False(shop.loadingTopPanel.activeSelf);
		Assert.True(GameManager.Instance.isBillingInitialize);
		Assert.True(shop.mainButtons[1].transform.Find("SelectedBG").gameObject.activeSelf);
		Assert.False(shop.mainButtons[0].transform.Find("SelectedBG").gameObject.activeSelf);
		Assert.Equal(new[] { "2" }, Rows(shop));
		Assert.Equal("$0.99", shop.itemGrid.transform.Find("2").GetComponent<ChargeItemContainer>().priceLabel.text);

		shop.OnSelectedMainTab(new GameObject("_Gold"));
		EngineLoop.Frame();
		Assert.Equal(new[] { "0", "1" }, Rows(shop));

		Assert.DoesNotContain("Billing store connected.", Printed(() => lobby.OnChargeButton(new GameObject("_Gold"))));
		Assert.Equal(new[] { "0", "1" }, Rows(lobby.centerPopupPanel.GetComponentsInChildren<ChargeShopContainer>().Last()));
	}

	[Fact]
	public void BuyingGoldTakesItsPriceInCashAndGivesItsValueAndBonusThenTheCloudSaveWhenSignedIn()
	{
		Common.mainUserInfo.cash = 25;
		ChargeShopContainer shop = OpenShop("_Gold");
		// Row 0 takes 10 of the 25 cash and gives 1,100 gold, and both the lobby's and the shop's
		// labels refresh.
		Buy(shop, "0");
		Assert.Equal(15, (int)Common.mainUserInfo.cash);
		Assert.Equal(1100, (int)Common.mainUserInfo.gold);
		Assert.Equal("The purchase is complete.", DialogText());
		Assert.Equal("1,100", lobby.goldLabel.text);
		Assert.Equal("1,100", shop.goldLabel.text);

		Dialog().OnOK();
		UM_GameServiceManager.Instance.Connect();
		Buy(shop, "0");
		Assert.Equal(2200, (int)Common.mainUserInfo.gold);
		Assert.True(UM_GameServiceManager.Instance.savedGames.ContainsKey("UserInfo"));
		Assert.False(shop.loadingTopPanel.activeSelf);
		Assert.Equal("The purchase is complete. \nSaved to the cloud.", DialogText());
	}

	[Fact]
	public void BuyingCashIsRefusedByTheUnpaidStoreAndGivesOnlyWhenPaid()
	{
		ChargeShopContainer shop = OpenShop("_Dia");
		// With no result set the store refuses the purchase. Only Paid grants the 50 cash and
		// leaves no unfinished purchase.
		Buy(shop, "2");
		Assert.Equal("The purchase failed.", DialogText());
		Assert.Equal(0, (int)Common.mainUserInfo.cash);
		Assert.False(GameManager.Instance.isPurchasing);

		Dialog().OnOK();
		BillingStore.nextPurchaseResult = PurchaseResult.Cancelled;
		Buy(shop, "2");
		Assert.Equal("The purchase was cancelled.", DialogText());
		Assert.Equal(0, (int)Common.mainUserInfo.cash);

		BillingStore.nextPurchaseResult = PurchaseResult.Paid;
		Buy(shop, "2");
		Assert.Equal(50, (int)Common.mainUserInfo.cash);
		Assert.Equal("50", lobby.cashLabel.text);
		Assert.Empty(BillingStore.GetUnfinishedPurchases());
	}

	[Fact]
	public void APaidPurchaseNeverFinishedIsGivenWhenTheShopOpens()
	{
		// Paying directly through the store, outside the shop, leaves an unfinished purchase that
		// opening the shop then grants.
		BillingStore.Connect(connected => { });
		BillingStore.nextPurchaseResult = PurchaseResult.Paid;
		BillingStore.Purchase("cash_50", result => { });
		OpenShop("_Gold");
		Assert.Equal(50, (int)Common.mainUserInfo.cash);
		Assert.Empty(BillingStore.GetUnfinishedPurchases());
	}

	[Fact]
	public void ClosingTellsTheListenerAndDestroysTheShop()
	{
		ChargeShopContainer shop = OpenShop("_Gold");
		Common.mainUserInfo.gold = 777;
		// OnClose refreshes the lobby's gold at once, but Unity destroys the shop only at the end
		// of the frame. After that, Unity's overloaded == reports it as null, which Assert.Null
		// would not detect.
		shop.OnClose();
		Assert.Equal("777", lobby.goldLabel.text);
		EngineLoop.Frame();
		Assert.True(null == shop);
	}

	[Fact]
	public void NothingIsBoughtInAMultiplayerMode()
	{
		Common.mainUserInfo.cash = 25;
		// In a multiplayer mode the purchase is refused before any cash or gold changes.
		GameManager.Instance.gamePlayMode = GamePlayMode.Multi_2;
		Buy(OpenShop("_Gold"), "0");
		Assert.Equal("Items can't be bought during a multiplayer game.", DialogText());
		Assert.Equal(25, (int)Common.mainUserInfo.cash);
		Assert.Equal(0, (int)Common.mainUserInfo.gold);
	}
}
