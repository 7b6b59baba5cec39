/*
 * Shows a charge shop whose tabs each pick a ShopData.ChargeType, and lists the matching visible
 * entries from the game database as child items in a grid. SetShopData stores the caller's close
 * listener and starts billing setup in a coroutine. When setup is done, _SetShopData selects the
 * tab, shows the balances and builds the list. A chosen item reaches OnPurchase. Gold packs are
 * exchanged for cash on the spot, while diamond packs go through the in-app billing manager. The
 * billing manager's success, failure and cancel callbacks share purchaseShopData and the loading
 * panel.
 */
using UnityEngine;
using System.Collections;
using Assets.Scripts.Util;

public class ChargeShopContainer : MonoBehaviour {
	/// <summary>
	/// 보유하고 있는 항목 컨테이너	.
	/// </summary>
	public UIGrid itemGrid;

	/// <summary>
	/// The scroll view.
	/// </summary>
	public UIScrollView scrollView;

	/// <summary>
	/// 보유 골드량 라벨.
	/// </summary>
	public UILabel goldLabel;
	
	/// <summary>
	/// 보유 캐시량 라벨	.
	/// </summary>
	public UILabel cashLabel;

	/// <summary>
	/// 메인 버튼들.
	/// </summary>
	public GameObject[] mainButtons;

	/// <summary>
	/// 로딩 Panel.
	/// </summary>
	public GameObject loadingTopPanel;
	
	/// <summary>
	/// 구매창 활성화시 확인 판넬	.
	/// </summary>
	public ChargeItemContainer chargeItemContainer;

	/// <summary>
	/// 차지 타입 선택.
	/// </summary>
	private ShopData.ChargeType chargeType;

	/// <summary>
	/// Shop이 종료시 호출되어질 개체.
	/// </summary>
	public GameObject eventListenerObject;
	
	/// <summary>
	/// 함수 이름.
	/// </summary>
	public string listenerFuncName;

	/// <summary>
	/// 구매하려는 Shop 정보.
	/// </summary>
	public ShopData purchaseShopData = null;

	/// <summary>
	/// Shop 종료시 Destroy 여부.
	/// </summary>
	public bool objDestroy = false;

	/// <summary>
	/// Holds the shop body. SetShopData hides it until billing setup finishes, and then
	/// _SetShopData shows it again.
	/// </summary>
	public GameObject mainObject;

	void Awake () {
	}
	
	public void SetShopData(ShopData.ChargeType chargeType, GameObject eventListenerObject = null, string listenerFuncName = "", bool objDestroy = false) {
		this.chargeType = chargeType;
		this.eventListenerObject = eventListenerObject;
		this.listenerFuncName = listenerFuncName;
		this.objDestroy = objDestroy;

		mainObject.SetActive (false);

		// The object is activated before StartCoroutine because Unity can't start a coroutine on
		// an inactive GameObject.
		if(!this.gameObject.activeInHierarchy) {
			this.gameObject.SetActive(true);
		}

		StartCoroutine(StartBillingInitialize(chargeType, eventListenerObject, listenerFuncName, objDestroy));
	}

	IEnumerator StartBillingInitialize(ShopData.ChargeType chargeType, GameObject eventListenerObject = null, string listenerFuncName = "", bool objDestroy = false) {
		// Only an opening that finds billing uninitialized pays for setup. The loading panel
		// covers a fixed 0.5 s wait, the init call and a further 1 s, so about 1.5 s in all. Later
		// openings go straight to _SetShopData.
		if(!GameManager.Instance.isBillingInitialize) {
			loadingTopPanel.SetActive(true);
			yield return new WaitForSeconds(0.5f);
			GameManager.Instance.OnBillingInitialize();
			yield return new WaitForSeconds(1);
			loadingTopPanel.SetActive(false);
		}

		_SetShopData (chargeType, eventListenerObject, listenerFuncName, objDestroy);
	}

	/// <summary>
	/// Shop Data 초기화.
	/// </summary>
	private void _SetShopData(ShopData.ChargeType chargeType, GameObject eventListenerObject = null, string listenerFuncName = "", bool objDestroy = false) {

		VelrovoIABManager.Instance.CheckRecoveryPurchase();		// 구매후 개발자 크래시시 구매 복원

		if(!mainObject.activeInHierarchy) {
			mainObject.SetActive(true);
		}
		
		// Every tab is reset to unselected first, and then the button at index (int)chargeType is
		// highlighted. This means mainButtons must be ordered like the ChargeType enum.
		foreach(GameObject tab in mainButtons) {
			tab.transform.FindChild("SelectedBG").gameObject.SetActive(false);
			tab.transform.FindChild("UnSelectedBG").gameObject.SetActive(true);
		}
		mainButtons[(int)chargeType].transform.FindChild("SelectedBG").gameObject.SetActive(true);
		mainButtons[(int)chargeType].transform.FindChild("UnSelectedBG").gameObject.SetActive(false);

		// 보유 골드량 표시.
		goldLabel.text = FMUtil.FormatComma((int)Common.mainUserInfo.gold);
		// Balances are cast to int before comma formatting.
		cashLabel.text = FMUtil.FormatComma((int)Common.mainUserInfo.cash);

		SetItems ();
	}
	
	/// <summary>
	/// 선택된 메인 Tab.
	/// </summary>
	/// <param name="selectedTab">Selected tab.</param>
	public void OnSelectedMainTab(GameObject selectedTab) {
		// The tab GameObject's name is parsed as a ChargeType member name, so tab objects must be
		// named after the members, such as _Dia or _Gold.
		chargeType = EnumUtil<ShopData.ChargeType>.Parse(selectedTab.name);

		foreach(GameObject tab in mainButtons) {
			tab.transform.FindChild("SelectedBG").gameObject.SetActive(false);
			tab.transform.FindChild("UnSelectedBG").gameObject.SetActive(true);
		}
		mainButtons[(int)chargeType].transform.FindChild("SelectedBG").gameObject.SetActive(true);
		mainButtons[(int)chargeType].transform.FindChild("UnSelectedBG").gameObject.SetActive(false);

		SetItems ();
	}
	
	public void OnClose() {
		// The shop is hidden before the listener is told, and it is destroyed afterward only when
		// SetShopData asked for it.
		this.gameObject.SetActive(false);

		// The listener is messaged only when both an object and a non-empty method name were
		// given. A missing receiver method is ignored.
		if(eventListenerObject != null && listenerFuncName != string.Empty) {
			eventListenerObject.SendMessage(listenerFuncName, SendMessageOptions.DontRequireReceiver);
		}

		if(objDestroy) {
			Destroy(this.gameObject);
		}
	}
	
	/// <summary>
	/// Gets the items.
	/// </summary>
	public void SetItems() {		
		DestroyItems();

		// Only entries whose type matches the current tab and whose isShow is set get an item.
		// Each item is handed this object and the name OnPurchase as its callback target.
		for(int iz = 0; iz < GameDataBase.GetInstance().shopDatase.Count; iz++) {
			if(chargeType != GameDataBase.GetInstance().shopDatase[iz].type || !GameDataBase.GetInstance().shopDatase[iz].isShow)
				continue;

			GameObject chargeItemPrefab = Common.ResourceLoad("Prefabs/UI/ChargeItemContainer") as GameObject;
			ChargeItemContainer itemContainer = NGUITools.AddChild(itemGrid.gameObject, chargeItemPrefab).GetComponent<ChargeItemContainer>();
			itemContainer.SetItem(GameDataBase.GetInstance().shopDatase[iz], this.gameObject, "OnPurchase");
		}

		// repositionNow makes the grid lay out its new children, and the scroll view returns to
		// its start.
		itemGrid.repositionNow = true;
		scrollView.ResetPosition();
	}
	
	/// <summary>
	/// Destroys the items.
	/// </summary>
	public void DestroyItems() {
		// The child count is read once, before removal starts. The cached child list is cleared
		// afterward.
		int count = itemGrid.GetChildList().Count;
		for(int iz = 0; iz < count; iz++) {
			GameObject obj = itemGrid.GetChild(iz).gameObject;
			
			itemGrid.RemoveChild(obj.transform);
			Destroy(obj);
		}

		itemGrid.GetChildList().Clear();

		itemGrid.repositionNow = true;
		scrollView.ResetPosition();
	}

	/// <summary>
	/// The chosen entry is stored first, so that the billing callbacks below can read it later.
	/// </summary>
	public void OnPurchase(ShopData shopData) {
		purchaseShopData = shopData;

		if (purchaseShopData == null)
			return;

		// Purchases are refused in every play mode from Multi_1 through Multi_5 inclusive, and
		// only a message dialog is shown.
		if(GameManager.Instance.gamePlayMode >= GamePlayMode.Multi_1 && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_5) {
			// 메세지 다이얼로그.
			PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("UI_MultiplayingItemCanNotBuyDesc"), PopupType.MB_OK, null, "OnConfirm", "OnCancel", "");
			return;
		}
		
		if(purchaseShopData.type == ShopData.ChargeType._Dia) {
			// isPurchasing stays true until a billing callback or EndCloudSave clears it.
			GameManager.Instance.isPurchasing = true;
			StartPurchase();
		}
		else if(purchaseShopData.type == ShopData.ChargeType._Gold) {			// 골드 구매의 경우만 처리

			// Gold is bought with cash locally. For example, an entry with price 100 and
			// totalValue 5000 takes 100 cash and adds 5000 gold. When the game service is
			// connected, the result is saved to the cloud under the loading panel and EndCloudSave
			// reports success. Otherwise success is shown at once.
			Common.mainUserInfo.SetUserCash(-(int)purchaseShopData.price, "ChargeShopGold");
			Common.mainUserInfo.SetUserGold((int)purchaseShopData.totalValue, "ChargeShopGold");
			
			if(SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.ConnectionSate == UM_ConnectionState.CONNECTED) {
				loadingTopPanel.SetActive(true);
				GameCloudSaveManager.Instance.SaveToCloud(this.gameObject, "EndCloudSave");
			}
			else {
				PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("UI_BuyDialogSuccess"), PopupType.MB_OK, null, "OnConfirm", "OnCancel", "");
			}
			
			// 보상 처리 후 메인의 보유 재화량을 업데이트 한다.
			MainLobbyController._instance.UpdateUserInfo();
			UpdateUserCoin();

			purchaseShopData = null;
		}
	}

	public void StartPurchase() {
		loadingTopPanel.SetActive(true);
		// The loading panel stays up until one of the three callbacks, or EndCloudSave, hides it.
		VelrovoIABManager.Instance.OnBuyItem(purchaseShopData, SuccessPurchase, FailPurchase, CancelPurchase);
	}

	public void SuccessPurchase() {
		// Diamond packs credit totalValue as cash. When connected, the cloud save runs and
		// EndCloudSave finishes the flow with the panel still up. Offline, the flag and panel are
		// cleared here and success is shown directly.
		if(SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.ConnectionSate == UM_ConnectionState.CONNECTED) {
			Common.mainUserInfo.SetUserCash((int)purchaseShopData.totalValue, "ChargeShopCash");
			
			GameCloudSaveManager.Instance.SaveToCloud(this.gameObject, "EndCloudSave");
			purchaseShopData = null;
		}
		else {
			GameManager.Instance.isPurchasing = false;
			loadingTopPanel.SetActive(false);
			Common.mainUserInfo.SetUserCash((int)purchaseShopData.totalValue, "ChargeShopCash");

			PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("UI_BuyDialogSuccess"), PopupType.MB_OK, null, "OnConfirm", "OnCancel", "");
			MainLobbyController._instance.UpdateUserInfo();
			UpdateUserCoin();
		}
	}

	public void FailPurchase() {
		GameManager.Instance.isPurchasing = false;
		loadingTopPanel.SetActive(false);
		PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("UI_PurchaseFail"), PopupType.MB_OK, null, "OnConfirm", "OnCancel", "");
		purchaseShopData = null;
	}

	public void CancelPurchase() {
		GameManager.Instance.isPurchasing = false;
		loadingTopPanel.SetActive(false);
		PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("UI_PurchaseCancel"), PopupType.MB_OK, null, "OnConfirm", "OnCancel", "");
		purchaseShopData = null;
	}

	/// <summary>
	/// Receives the cloud save's result text and appends it on a new line to the success message.
	/// Both the gold path and the diamond path end here.
	/// </summary>
	public void EndCloudSave(string endCloudSaveResultDesc) {
		GameManager.Instance.isPurchasing = false;
		loadingTopPanel.SetActive(false);
		PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("UI_BuyDialogSuccess") + " \n" + endCloudSaveResultDesc, PopupType.MB_OK, null, "OnConfirm", "OnCancel", "");
		MainLobbyController._instance.UpdateUserInfo();
		UpdateUserCoin();
	}

	public void UpdateUserCoin() {
		cashLabel.text = FMUtil.FormatComma((int)Common.mainUserInfo.cash);
		goldLabel.text = FMUtil.FormatComma((int)Common.mainUserInfo.gold);
	}
}
