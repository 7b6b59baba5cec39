using System;

/// <summary>
/// The game's in-app purchases through the device's store.
/// </summary>
public class VelrovoIABManager : SA.Common.Pattern.Singleton<VelrovoIABManager> {
	/// <summary>
	/// Buys the row's product: onSuccess when the store was paid (the purchase is then finished), onCancel
	/// when the player cancelled, else onFail.
	/// </summary>
	public void OnBuyItem(ShopData shopData, Action onSuccess, Action onFail, Action onCancel)
	{
		string productId = shopData.itemId;
		BillingStore.Purchase(productId, result => {
			if (PurchaseResult.Paid == result) {
				onSuccess();
				BillingStore.FinishPurchase(productId);
			} else if (PurchaseResult.Cancelled == result) {
				onCancel();
			} else {
				onFail();
			}
		});
	}

	/// <summary>
	/// Gives the player what a paid purchase that was never finished owes, then finishes it.
	/// </summary>
	public void CheckRecoveryPurchase()
	{
		foreach (string productId in BillingStore.GetUnfinishedPurchases()) {
			ShopData shopData = GameDataBase.GetInstance().GetShopDataByItemID(productId);
			if (null != shopData) {
				Common.mainUserInfo.SetUserCash(shopData.totalValue, "RecoveryPurchase");
			}
			BillingStore.FinishPurchase(productId);
		}
	}
}
