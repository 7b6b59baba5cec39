using Assets.Scripts.Util;
using UnityEngine;

/// <summary>
/// A row of the charge shop: what it gives, its bonus and its price (dia for gold, the store's price for
/// dia). Its buy button sends the listener's method with the row. Its object is named by the row's index.
/// </summary>
public class ChargeItemContainer : MonoBehaviour {
	public UILabel valueLabel;
	public UILabel bonusLabel;
	public UILabel priceLabel;

	private ShopData shopData;
	private GameObject listener;
	private string listenerFuncName;

	public void SetItem(ShopData data, GameObject listener, string funcName)
	{
		shopData = data;
		this.listener = listener;
		listenerFuncName = funcName;

		gameObject.name = data.index.ToString();
		valueLabel.text = data.value.FormatComma();
		bonusLabel.text = "+" + data.bonus.FormatComma();
		bonusLabel.gameObject.SetActive(0 < data.bonus);
		priceLabel.text = (ShopData.ChargeType._Gold == data.type) ? ((int)data.price).FormatComma() : data.localPrice;
	}

	public void OnBuyButton()
	{
		listener.SendMessage(listenerFuncName, shopData);
	}
}
