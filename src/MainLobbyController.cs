using Assets.Scripts.Util;
using UnityEngine;

/// <summary>
/// The lobby scene: the player's gold and cash, the loading panel and the charge shop. It starts the
/// cross-promotion banner.
/// </summary>
public class MainLobbyController : MonoBehaviour {
	public static MainLobbyController _instance;

	public UILabel goldLabel;
	public UILabel cashLabel;
	public GameObject loadingPanel;
	public GameObject centerPopupPanel;

	void Awake () {
		_instance = this;
		loadingPanel.SetActive(false);
	}

	void Start () {
		UpdateUserInfo();
		StartCoroutine(GetComponentInChildren<CrossMainBannerController>().UpdateCrossMainBannerRandom());
	}

	public void UpdateUserInfo()
	{
		goldLabel.text = FMUtil.FormatComma((int)Common.mainUserInfo.gold);
		cashLabel.text = FMUtil.FormatComma((int)Common.mainUserInfo.cash);
	}

	/// <summary>
	/// Shows the loading panel, or hides it when it is shown, so calls come in pairs.
	/// </summary>
	public void SetLoading()
	{
		loadingPanel.SetActive(!loadingPanel.activeSelf);
	}

	/// <summary>
	/// Opens the charge shop on the tab the tapped object is named after.
	/// </summary>
	public void OnChargeButton(GameObject tab)
	{
		GameObject chargeShopUI = Instantiate(Common.ResourceLoad("Prefabs/UI/ChargeShopContainer", FileType.prefab, true),
			Vector3.zero, Quaternion.identity, centerPopupPanel.transform) as GameObject;
		chargeShopUI.GetComponent<ChargeShopContainer>().SetShopData(EnumUtil<ShopData.ChargeType>.Parse(tab.name), gameObject, "UpdateUserInfo", true);
	}
}
