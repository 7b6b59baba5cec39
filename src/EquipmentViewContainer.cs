/*
 * Runs an equipment shop screen where the player browses rifles, bullets, scopes, gear and help
 * items, compares each one's stats with what is equipped, and buys, equips or repairs it. A tab
 * click goes through OnSelectedMainTab or OnSelectedSubTab to ResetMenu, which rebuilds the icon
 * grid with InsertSubTabIcon and then selects one icon through OnSelectedItem. That selection
 * fills the labels, buttons and 3D preview, and stores the pending purchase and repair prices in
 * fields. Confirmation popups then call BuyItem, RifleRepair or OnCharge by method name, and those
 * methods read the stored fields, so a selection must come first. Item icons carry the item index
 * as their GameObject name, and player state is read from and written to Common.mainUserInfo.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using Assets.Scripts.UI.Arguments;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Component;
using Assets.Scripts.UI.Controller;
using Assets.Scripts.Util;
using System;

public class EquipmentViewContainer : MonoBehaviour {

	/// <summary>
	/// The enum values of these two tabs are cast to int and used as indexes into mainButtons and
	/// subButtons, so the order of each button array must match its enum's order.
	/// </summary>
	public MainMenuTab currentMainTab;
	public SubMenuTab currentSubTab;
	/// <summary>
	/// Each button's name must parse as a MainMenuTab value, and each needs "SelectedBG" and
	/// "UnSelectedBG" children, which OnSelectedMainTab looks up by name.
	/// </summary>
	public GameObject[] mainButtons;
	public GameObject[] subButtons;
	public UIScrollView itemIconScrollView;
	public UILabel itemBigName;

	public UILabel bulletRemainCountLabel;

	public UILabel helpItemDescLabel;
	public UILabel HelpItemRemainCountLabel;

	public UIButton rifleUseButton;
	public UIButton rifleBuyButton;
	public UIButton defaultUseButton;
	public UIButton defaultBuyButton;
	

	public UIButton autoRepairButton;
	public UIButton repairButton;

	public UIButton helpItemBuyButton;

	public UIGrid abilityGrid;
	public UIGrid itemIconGrid;
	public UIGrid helpItemGrid;

	public GameObject abilityPowerMark;
	public GameObject abilityReloadSpeedMark;
	public GameObject abilitySubWindMark;
	public GameObject abilityZoomInMark;
	public GameObject abilityWinBonusMark;
	public GameObject abilityLoseBonusMark;
	public GameObject abilityBG;

	public GameObject autoRepairCheckBoxUp;

	public GameObject abilityHelpInfoPopup;

	/// <summary>
	/// The icon selected last, or null when the current list is empty. A second click on this same
	/// icon opens the purchase prompt, and its name is parsed as the item index by the buy, equip
	/// and repair paths.
	/// </summary>
	public GameObject nowSelectedItem;
	public Transform rifleViewModelPoint;
	public Transform bulletViewModelPoint;
	public Transform scopeViewModelPoint;
	public Transform gearViewModelPoint;
	/// <summary>
	/// Holds one preview model at a time, shared by every item type. Each new selection destroys
	/// the previous model before it spawns the next.
	/// </summary>
	public GameObject nowModelInView;

	public GameObject mainItemGroup;
	public GameObject helpItemGroup;

	public GameObject centerPopupAttachUI;
	public GameObject closeButton;

	public UILabel userCashLabel;
	public UILabel userGoldLabel;

	/// <summary>
	/// OnClose calls the method named by closeEventListenerFuntion on this object, using
	/// SendMessage.
	/// </summary>
	public GameObject closeEventListener;
	public string closeEventListenerFuntion;
	/// <summary>
	/// The price of the selected item. The selection code sets at most one of these two to a
	/// nonzero value. When both are zero, OnBuyItem looks the price up in the item database.
	/// </summary>
	private int buyItemGold;
	private int buyItemCash;

	/// <summary>
	/// A value of -1 marks a rifle with no durability, which shows as free and cannot be repaired.
	/// A value of 0 means there is nothing to pay, as for an unowned or fully repaired rifle.
	/// </summary>
	private int rifleRepairPrice;
	private RifleData repairRifleData;
	/// <summary>
	/// BuyType.Size stands for "no repair currency" here. OnRifleRepair returns early while it
	/// holds this value.
	/// </summary>
	private BuyType rifleRepairBuyType = BuyType.Size; 

	/// <summary>
	/// ResetMenu sets the counter to 0 before it inserts icons. InsertSubTabIcon counts each icon
	/// it adds and picks the object to select afterwards.
	/// </summary>
	private int subTabShowFirstItemCount;
	private GameObject subTabShowFirstItemObject;

	/// <summary>
	/// BuyItem sets this flag just before it re-selects the bought item. Without it, that
	/// re-selection would look like a second click on the same icon and could open the buy prompt
	/// again.
	/// </summary>
	private bool isBuyItem;

	private ShopData.ChargeType chargeTargetType = ShopData.ChargeType._Gold;

	// Use this for initialization
	void Awake () {
		// UpdateUserCoin writes the coin labels only while closeButton is active in the hierarchy.
		// Because closeButton is hidden first, the call below leaves the labels unchanged until
		// something shows closeButton again.
		closeButton.SetActive (false);
		UpdateUserCoin ();
    }

    void Start()
    {
		abilityHelpInfoPopup.SetActive (false);
    }
	
	/// <summary>
	/// Each time the screen is enabled it returns to the Rifle and Standard tabs with the help
	/// group hidden. This method does not rebuild the icon grid itself.
	/// </summary>
	void OnEnable(){
		abilityHelpInfoPopup.SetActive (false);
		currentMainTab = MainMenuTab.Rifle;
		currentSubTab = SubMenuTab.Standard;
		mainItemGroup.SetActive (true);
		helpItemGroup.SetActive (false);
		abilityBG.SetActive (false);
		isBuyItem = false;
	}

	public void OnOpenAbilityInfoPopup()
	{
		// The tweener is reset before activation so the open animation plays from its start on
		// every open.
		UIHelper.ResetForwardTweener(abilityHelpInfoPopup, true);
		abilityHelpInfoPopup.SetActive (true);
	}
	
	public void OnCloseAbilityInfoPopup()
	{
		abilityHelpInfoPopup.SetActive (false);
	}

	/// <summary>
	/// The clicked button's name is parsed as the tab. The button highlights are switched by index,
	/// and then either the help item list or the first sub tab is loaded.
	/// </summary>
	public void OnSelectedMainTab(GameObject selectedTab){
		MainMenuTab nextMainTab = EnumUtil<MainMenuTab>.Parse (selectedTab.name);
		currentMainTab = nextMainTab;

		foreach (var item in mainButtons) {
			item.transform.FindChild("SelectedBG").gameObject.SetActive(false);
			item.transform.FindChild("UnSelectedBG").gameObject.SetActive(true);
		}
		mainButtons[(int)nextMainTab].transform.FindChild("SelectedBG").gameObject.SetActive(true);
		mainButtons[(int)nextMainTab].transform.FindChild("UnSelectedBG").gameObject.SetActive(false);

		if (nextMainTab == MainMenuTab.HelpItem) {
			mainItemGroup.SetActive(false);
			helpItemGroup.SetActive(true);
			OnSelectedHelpItemMainTab();
		} else {
			mainItemGroup.SetActive(true);
			helpItemGroup.SetActive(false);
			// Switching to any main tab other than HelpItem always reloads subButtons[0], whatever
			// sub tab was active before. That call rebuilds the grid through ResetMenu.
			OnSelectedSubTab(subButtons [0]);
		}
	}

	public void OnSelectedSubTab(GameObject selectedTab){
		SubMenuTab currentSelectedSubMenu = EnumUtil<SubMenuTab>.Parse (selectedTab.name);
		currentSubTab = currentSelectedSubMenu;
		
		// Only SelectedBG is toggled here. Sub tab buttons have no UnSelectedBG handling, unlike
		// the main tabs.
		foreach (var item in subButtons) {
			item.transform.FindChild("SelectedBG").gameObject.SetActive(false);
		}
		subButtons[(int)currentSelectedSubMenu].transform.FindChild("SelectedBG").gameObject.SetActive(true);
		ResetMenu ();
	}

	/// <summary>
	/// Shows one item: it handles the second-click purchase, fills the stat marks and their
	/// differences against the equipped item, sets the buy, use and repair buttons, stores the
	/// prices, and swaps in the preview model.
	/// </summary>
	public void OnSelectedItem(GameObject selectedItem){
		// The stored prices are cleared so a value from the previous item cannot carry over. The
		// tab branches below set them again when the item is unowned.
		buyItemGold = 0;
		buyItemCash = 0;

		rifleRepairPrice = 0;
		rifleRepairBuyType = BuyType.Size;
		
		// The icon name must be an integer. Otherwise Int32.Parse throws a FormatException before
		// the highlight or any label changes.
		int selectedItemIndex = Int32.Parse (selectedItem.name);

		if (null != nowSelectedItem) {
			nowSelectedItem.transform.FindChild("SelectedLine").gameObject.SetActive(false);
		}
		selectedItem.transform.FindChild("SelectedLine").gameObject.SetActive(true);

		// A second click on the same icon opens the buy prompt only for an unowned, non-default
		// (index above 0) item the player's level allows. Unowned means rifle durability of -1 or
		// less, a bullet count of 0 or less, or a false scope or gear flag. Because the prices
		// were just reset to 0, OnBuyItem looks the price up itself.
		if (nowSelectedItem == selectedItem && !isBuyItem) {
			ItemIconContainer selectedItemIconInfo = selectedItem.GetComponent<ItemIconContainer> ();
			if (currentMainTab == MainMenuTab.Rifle) {
				RifleData rifle = selectedItemIconInfo.itemData as RifleData;
				if(rifle.index > 0 && Common.mainUserInfo.riffleDurability [(int)rifle.index] <= -1 && Common.mainUserInfo.level >= rifle.limitLevel )
				{
					OnBuyItem();
				}
			} else if (currentMainTab == MainMenuTab.Bullet) {
				BulletData bullet = selectedItemIconInfo.itemData as BulletData;
				if(bullet.index > 0 && Common.mainUserInfo.bulletCount [(int)bullet.index] <= 0 && bullet.limitLevel <= Common.mainUserInfo.level)
				{
					OnBuyItem();
				}
			} else if (currentMainTab == MainMenuTab.Sights) {
				ScopeData scope = selectedItemIconInfo.itemData as ScopeData;
				if(scope.index > 0 && Common.mainUserInfo.scope [(int)scope.index] == false && scope.limitLevel <= Common.mainUserInfo.level)
				{
					OnBuyItem();
				}
			} else if (currentMainTab == MainMenuTab.Gear) {
				ArmData arm = selectedItemIconInfo.itemData as ArmData;
				if(arm.index > 0 && Common.mainUserInfo.arm [(int)arm.index] == false && arm.limitLevel <= Common.mainUserInfo.level)
				{
					OnBuyItem();
				}
			}
		} else {
			// Any other click clears the flag, so it holds back only the one re-selection that
			// follows a purchase.
			isBuyItem = false;
		}

		nowSelectedItem = selectedItem;
		ItemIconContainer itemIconInfo = selectedItem.GetComponent<ItemIconContainer> ();

		//Reset Ability
		abilityPowerMark.gameObject.SetActive (false);
		abilityReloadSpeedMark.gameObject.SetActive (false);
		abilitySubWindMark.gameObject.SetActive (false);
		abilityZoomInMark.gameObject.SetActive (false);
		abilityWinBonusMark.gameObject.SetActive (false);
		abilityLoseBonusMark.gameObject.SetActive (false);
		abilityBG.SetActive (false);
		
        //Reset Bullet Remain Count
		bulletRemainCountLabel.gameObject.SetActive (false);

        //About Item Select And Make Model View

		if (currentMainTab == MainMenuTab.Rifle) {
			SoundManager.Instance.PlaySFX("std_use_rifle");

			RifleData selectedRifle = itemIconInfo.itemData as RifleData;
				
			itemBigName.text = StringDatabase.GetString("RIFLE_" + selectedRifle.index);
			if(selectedRifle.power > 0)
			{
				abilityPowerMark.SetActive(true);
				// The "+#%" format multiplies by 100 and adds a leading plus sign, so a power of
				// 0.15 shows as "+15%".
				abilityPowerMark.transform.FindChild("Value").GetComponent<UILabel>().text = selectedRifle.power.ToString("+#%");
			}
			if(selectedRifle.reloadSpeed > 0)
			{
				abilityReloadSpeedMark.SetActive(true);
				abilityReloadSpeedMark.transform.FindChild("Value").GetComponent<UILabel>().text = selectedRifle.reloadSpeed.ToString("+#%");
			}
			abilityGrid.repositionNow = true;
				
				
			// These are placeholder repair values for the case where the rifle turns out to be
			// unowned. The owned branch overwrites them.
			autoRepairButton.transform.Find("CheckBoxUpBG").gameObject.SetActive (false);
			
			repairButton.transform.FindChild("DurabilityLabel").GetComponent<UILabel>().text = "100%";
			repairButton.transform.FindChild("DurabilityLabel").GetComponent<UILabel>().color = Color.green;
			
			repairButton.transform.FindChild("Value").gameObject.SetActive(true);
			repairButton.transform.FindChild("FreeValue").gameObject.SetActive(false);
			repairButton.transform.FindChild("Value").GetComponent<UILabel>().text = "0"; 
			// The diamond repair price is checked before gold, so a rifle with both prices set is
			// repaired with Dia. A rifle with neither keeps BuyType.Size, and OnRifleRepair then
			// does nothing.
			repairRifleData = GameDataBase.GetInstance().GetRifleData(Int32.Parse(nowSelectedItem.name));
			if(repairRifleData.repairDurabilityDia > 0)
			{
				rifleRepairBuyType = BuyType.Dia;
				repairButton.transform.FindChild("Value/UpBG").GetComponent<UISprite>().spriteName = "cash";
			}
			else if(repairRifleData.repairDurabilityGold > 0)
			{
				rifleRepairBuyType = BuyType.Gold;
				repairButton.transform.FindChild("Value/UpBG").GetComponent<UISprite>().spriteName = "coin";
			}
			else
			{
				rifleRepairBuyType = BuyType.Size;
				repairButton.transform.FindChild("Value/UpBG").GetComponent<UISprite>().spriteName = "coin";
			}
			
			// The rifle counts as owned and usable when its durability is above -1 and the player
			// has reached its level limit.
			if(Common.mainUserInfo.riffleDurability[(int)selectedRifle.index] > -1
			   	&& Common.mainUserInfo.level >= selectedRifle.limitLevel)
			{
				rifleUseButton.gameObject.SetActive(true);
				rifleBuyButton.gameObject.SetActive(false);

				autoRepairButton.isEnabled = true;
				repairButton.isEnabled = !Common.mainUserInfo.isAutoRepair;
				repairButton.transform.FindChild("DurabilityLabel").GetComponent<UILabel>().text = Common.mainUserInfo.riffleDurability[(int)selectedRifle.index].ToString() + "%";
				// The durability color runs from black at 0% to green at 100%. For example, a
				// durability of 50 gives t = 0.5, which is halfway between the two colors.
				repairButton.transform.FindChild("DurabilityLabel").GetComponent<UILabel>().color = Color.Lerp(Color.black, Color.green, Common.mainUserInfo.riffleDurability[(int)selectedRifle.index]/100f);
				repairButton.transform.FindChild("Value").gameObject.SetActive(true);
				repairButton.transform.FindChild("FreeValue").gameObject.SetActive(false);
				repairButton.transform.FindChild("Value").GetComponent<UILabel>().text = "0"; 
				
				autoRepairButton.transform.Find("CheckBoxUpBG").gameObject.SetActive (Common.mainUserInfo.isAutoRepair);
				
				if(Common.mainUserInfo.currentRiffleIndex == selectedRifle.index)
				{
					rifleUseButton.isEnabled = false;
					rifleUseButton.GetComponentInChildren<UILabel>().text = StringDatabase.GetString("UI_Equipped");
				}
				else
				{
					rifleUseButton.isEnabled = true;
					rifleUseButton.GetComponentInChildren<UILabel>().text = StringDatabase.GetString("UI_Use");
				}
				
				// A database durability of -1 means the rifle never wears. A price of -1 sends the
				// code below into the free, disabled repair display.
				if (GameDataBase.GetInstance().GetRifleData(Int32.Parse(nowSelectedItem.name)).durability == -1)
				{
					rifleRepairPrice = -1;
				}
				else if(Common.mainUserInfo.riffleDurability[Int32.Parse(nowSelectedItem.name)] < 100 && rifleRepairBuyType == BuyType.Dia)
				{
					// The repair price comes from the current durability, using the currency
					// chosen above. At 100 or more, the last branch sets the price to 0.
					rifleRepairPrice = repairRifleData.GetRepairPriceDia(Common.mainUserInfo.riffleDurability[Int32.Parse(nowSelectedItem.name)]);
				} 
				else if(Common.mainUserInfo.riffleDurability[Int32.Parse(nowSelectedItem.name)] < 100
				        && rifleRepairBuyType == BuyType.Gold)
				{
					rifleRepairPrice = repairRifleData.GetRepairPriceGold(Common.mainUserInfo.riffleDurability[Int32.Parse(nowSelectedItem.name)]);
				}
				else
				{
					rifleRepairPrice = 0;
				}
			}
			else
			{
				rifleBuyButton.gameObject.SetActive(true);
				rifleUseButton.gameObject.SetActive(false);

				repairButton.isEnabled = false;
				autoRepairButton.isEnabled = false;

				rifleBuyButton.isEnabled = true;
				
				// Below the required level, the buy button shows "LV.n" and is disabled. The
				// enabled state is then set again from the same level check in the price branches
				// below.
				if(selectedRifle.limitLevel > Common.mainUserInfo.level)
				{
					rifleBuyButton.transform.FindChild("LimitedLabel").gameObject.SetActive(true);
					rifleBuyButton.transform.FindChild("LimitedLabel").GetComponent<UILabel>().text = "LV." + selectedRifle.limitLevel;
					rifleBuyButton.isEnabled = false;
				}
				else
				{
					rifleBuyButton.transform.FindChild("LimitedLabel").gameObject.SetActive(false);
				}
				
				
				// A gold price of 0 means the rifle is sold for Dia. Any nonzero gold price is
				// used even if a Dia price is also set, and the matching stored price is kept for
				// OnBuyItem.
				if(selectedRifle.gold == 0)
				{
					rifleBuyButton.transform.FindChild("ItemValueLabel").GetComponent<UILabel>().text = selectedRifle.dia.ToString("#,###");
					rifleBuyButton.transform.FindChild("ItemValueLabel/Icon").GetComponent<UISprite>().spriteName = "cash";
					buyItemGold = 0;
					buyItemCash = selectedRifle.dia;
					rifleBuyButton.isEnabled = selectedRifle.limitLevel <= Common.mainUserInfo.level;
				}
				else
				{
					rifleBuyButton.transform.FindChild("ItemValueLabel").GetComponent<UILabel>().text = selectedRifle.gold.ToString("#,###");
					rifleBuyButton.transform.FindChild("ItemValueLabel/Icon").GetComponent<UISprite>().spriteName = "coin";
					buyItemGold = selectedRifle.gold;
					buyItemCash = 0;
					rifleBuyButton.isEnabled = selectedRifle.limitLevel <= Common.mainUserInfo.level;
				}
			}

			// An unowned rifle keeps the price of 0 from the reset, so its repair button shows "0"
			// while staying disabled from the branch above.
			if(rifleRepairPrice != -1)
			{
				repairButton.transform.FindChild("Value").gameObject.SetActive(true);
				repairButton.transform.FindChild("FreeValue").gameObject.SetActive(false);
				repairButton.transform.FindChild("Value").GetComponent<UILabel>().text = rifleRepairPrice.FormatComma(); 
			}
			else
			{
				autoRepairButton.isEnabled = false;
				repairButton.isEnabled = false;
				// This branch changes the icon of defaultBuyButton, which ResetMenu hides while
				// the Rifle tab is active.
				defaultBuyButton.transform.FindChild("ItemValueLabel/Icon").GetComponent<UISprite>().spriteName = "none";
				repairButton.transform.FindChild("Value").gameObject.SetActive(false);
				repairButton.transform.FindChild("FreeValue").gameObject.SetActive(true);
				repairButton.transform.FindChild("FreeValue").GetComponent<UILabel>().text = StringDatabase.GetString("UI_Free"); 
				repairButton.transform.FindChild("DurabilityLabel").GetComponent<UILabel>().text = "100%";
				repairButton.transform.FindChild("DurabilityLabel").GetComponent<UILabel>().color = Color.green;
			}

			// The old model is destroyed, the rifle prefab is instantiated under the view point,
			// and its local transform is zeroed so the model sits exactly on the point. The
			// point's animation then restarts from time 0 on layer 0.
			if(null != nowModelInView)
			{
				Destroy(nowModelInView);
			}
			nowModelInView = Common.ResourceLoad("Prefabs/Rifle/" + (string)selectedRifle.prefName,  FileType.prefab, true) as GameObject;
			nowModelInView = UnityEngine.Object.Instantiate(nowModelInView, rifleViewModelPoint) as GameObject;
			nowModelInView.transform.localRotation = Quaternion.identity;
			nowModelInView.transform.localPosition = Vector3.zero;
			nowModelInView.transform.localScale = Vector3.one;
			rifleViewModelPoint.GetComponent<Animator>().Play("Rifle_ModelPointsAnimation", 0, 0);

			// Each difference is the equipped value minus the selected value. For example, an
			// equipped power of 0.2 and a selected power of 0.1 give 0.1, which shows "10%" on the
			// down label. This is applied even when the mark itself stays hidden.
			RifleData currentRifle = GameDataBase.GetInstance().GetRifleData((int)Common.mainUserInfo.currentRiffleIndex);
			ResetDiffDataValue(abilityPowerMark, (float)currentRifle.power - (float)selectedRifle.power);
			ResetDiffDataValue(abilityReloadSpeedMark, (float)currentRifle.reloadSpeed - (float)selectedRifle.reloadSpeed);
		} else if (currentMainTab == MainMenuTab.Bullet) {

			SoundManager.Instance.PlaySFX("std_use_bullet");

			BulletData selectedBullet = itemIconInfo.itemData as BulletData;
			BulletData currentBullet = GameDataBase.GetInstance().GetBulletData((int)Common.mainUserInfo.currentBulletIndex);
			itemBigName.text = StringDatabase.GetString("BULLET_" + selectedBullet.index);
			// Only the stats that apply to bullets are passed. The zeros keep the other marks
			// hidden, and ownership here means a bullet count above 0.
			SetModelViewInfoWithOutRifle(ItemType.Bullet, selectedBullet, Common.mainUserInfo.bulletCount [(int)selectedBullet.index] > 0, 
			                             (int)Common.mainUserInfo.currentBulletIndex == (int)selectedBullet.index,
			                             (float)selectedBullet.power, 0, (float)selectedBullet.decreaseWind, 0, 0, 0,
			                             (float)currentBullet.power, 0, (float)currentBullet.decreaseWind, 0, 0, 0);
			
			bulletRemainCountLabel.gameObject.SetActive(true);
			// Bullet index 0 is labeled free. Owned bullets show their count through the "x#"
			// format, so 12 shows as "x12", and a count of 0 hides the label.
			if((int)selectedBullet.index == 0)
			{
				bulletRemainCountLabel.text = StringDatabase.GetString("UI_Free");
			}
			else
			{
				if(Common.mainUserInfo.bulletCount [(int)selectedBullet.index] > 0)
				{
					bulletRemainCountLabel.text = Common.mainUserInfo.bulletCount [(int)selectedBullet.index].ToString("x#");
				}
				else
				{
					bulletRemainCountLabel.gameObject.SetActive(false);
				}
			}
				
		} else if (currentMainTab == MainMenuTab.Sights) {
			SoundManager.Instance.PlaySFX("std_use_scope");
			ScopeData selectedScope = itemIconInfo.itemData as ScopeData;
			ScopeData currentScope = GameDataBase.GetInstance().GetScopeData((int)Common.mainUserInfo.currentScopeIndex);
			itemBigName.text = StringDatabase.GetString("SIGHTS_" + selectedScope.index);
			// Scopes compare only zoom, and ownership comes from the player's scope flag at the
			// scope's index.
			SetModelViewInfoWithOutRifle(ItemType.Sights, selectedScope, Common.mainUserInfo.scope [(int)selectedScope.index], (int)Common.mainUserInfo.currentScopeIndex == (int)selectedScope.index,
			                             0, 0, 0, selectedScope.zoom, 0, 0,
			                             0, 0, 0, currentScope.zoom, 0, 0);

		} else if (currentMainTab == MainMenuTab.Gear) {
			SoundManager.Instance.PlaySFX("std_use_arm");
			ArmData selectedArm = itemIconInfo.itemData as ArmData;
			ArmData currentArm = GameDataBase.GetInstance().GetArmData((int)Common.mainUserInfo.currentArmIndex);
			itemBigName.text = StringDatabase.GetString("GEAR_" + selectedArm.index);
			// Gear compares only the win and lose bonuses, and ownership comes from the player's
			// arm flag at the item's index.
			SetModelViewInfoWithOutRifle(ItemType.Gear, selectedArm, Common.mainUserInfo.arm [(int)selectedArm.index], (int)Common.mainUserInfo.currentArmIndex == (int)selectedArm.index,
			                             0, 0, 0, 0, selectedArm.winBonus, selectedArm.loseBonus,
			                             0, 0, 0, 0, currentArm.winBonus, currentArm.loseBonus);

		}

		abilityBG.SetActive (abilityGrid.GetChildList ().Count != 0);
	}

	/// <summary>
	/// This is the shared display path for bullets, scopes and gear. Each stat above 0 shows its
	/// mark with the difference from the matching curr_ value, then the use or buy button and the
	/// stored price are set, and the preview model is swapped.
	/// </summary>
	public void SetModelViewInfoWithOutRifle(ItemType itemType, ItemData itemData, bool isHaveItem, bool isEquip,
	                                         float power, float reload, float subWind, float zoom, float winBonus, float loseBonus,
	                                         float curr_power, float curr_reload, float curr_subWind, float curr_zoom, float curr_winBonus, float curr_loseBonus){
		buyItemGold = 0;
		buyItemCash = 0;
		
		if(power > 0)
		{
			abilityPowerMark.SetActive(true);
			abilityPowerMark.transform.FindChild("Value").GetComponent<UILabel>().text = power.ToString("+#%");
			ResetDiffDataValue(abilityPowerMark, curr_power - power);
		}
		if(reload > 0)
		{
			abilityReloadSpeedMark.SetActive(true);
			abilityReloadSpeedMark.transform.FindChild("Value").GetComponent<UILabel>().text = reload.ToString("+#%");
			ResetDiffDataValue(abilityReloadSpeedMark, curr_reload - reload);
		}
		if(subWind > 0)
		{
			abilitySubWindMark.SetActive(true);
			abilitySubWindMark.transform.FindChild("Value").GetComponent<UILabel>().text = subWind.ToString("+#%");
			ResetDiffDataValue(abilitySubWindMark, curr_subWind - subWind);
		}
		if(zoom > 0)
		{
			abilityZoomInMark.SetActive(true);
			abilityZoomInMark.transform.FindChild("Value").GetComponent<UILabel>().text = zoom.ToString("+#%");
			ResetDiffDataValue(abilityZoomInMark, curr_zoom - zoom);
		}
		if(winBonus > 0)
		{
			abilityWinBonusMark.SetActive(true);
			abilityWinBonusMark.transform.FindChild("Value").GetComponent<UILabel>().text = winBonus.ToString("+#%");
			ResetDiffDataValue(abilityWinBonusMark, curr_winBonus - winBonus);
		}
		if(loseBonus > 0)
		{
			abilityLoseBonusMark.SetActive(true);
			abilityLoseBonusMark.transform.FindChild("Value").GetComponent<UILabel>().text = loseBonus.ToString("+#%");
			ResetDiffDataValue(abilityLoseBonusMark, curr_loseBonus - loseBonus);
		}
		abilityGrid.repositionNow = true;
		
		// An item that is owned and allowed by the player's level gets the use button, which is
		// disabled and labeled as equipped if it is the current item. Everything else gets the buy
		// button.
		if(isHaveItem && Common.mainUserInfo.level >= itemData.limitLevel)
		{
			defaultBuyButton.gameObject.SetActive(false);
			defaultUseButton.gameObject.SetActive(true);
			if(isEquip)
			{
				defaultUseButton.isEnabled = false;
				defaultUseButton.GetComponentInChildren<UILabel>().text = StringDatabase.GetString("UI_Equipped");
			}
			else
			{
				defaultUseButton.isEnabled = true;
				defaultUseButton.GetComponentInChildren<UILabel>().text = StringDatabase.GetString("UI_Use");
			}
		}
		else
		{
			defaultBuyButton.gameObject.SetActive(true);
			defaultUseButton.gameObject.SetActive(false);
			if(itemData.limitLevel > Common.mainUserInfo.level )
			{
				defaultBuyButton.transform.FindChild("LimitedLabel").gameObject.SetActive(true);
				defaultBuyButton.transform.FindChild("LimitedLabel").GetComponent<UILabel>().text = "LV." + itemData.limitLevel;
				defaultBuyButton.isEnabled = false;
			}
			else
			{
				defaultBuyButton.transform.FindChild("LimitedLabel").gameObject.SetActive(false);
			}
			
			// As with rifles, a gold price of 0 means the item is priced in Dia. Otherwise gold is
			// used and stored for OnBuyItem.
			if(itemData.gold == 0)
			{
				defaultBuyButton.transform.FindChild("ItemValueLabel").GetComponent<UILabel>().text = itemData.dia.ToString("#,###");
				defaultBuyButton.transform.FindChild("ItemValueLabel/Icon").GetComponent<UISprite>().spriteName = "cash";
				buyItemGold = 0;
				buyItemCash = itemData.dia;
				defaultBuyButton.isEnabled = itemData.limitLevel <= Common.mainUserInfo.level;
			}
			else
			{
				defaultBuyButton.transform.FindChild("ItemValueLabel").GetComponent<UILabel>().text = itemData.gold.ToString("#,###");
				defaultBuyButton.transform.FindChild("ItemValueLabel/Icon").GetComponent<UISprite>().spriteName = "coin";
				buyItemGold = itemData.gold;
				buyItemCash = 0;
				defaultBuyButton.isEnabled = itemData.limitLevel <= Common.mainUserInfo.level;
			}
		}

		// The prefab folder and the view point both follow the item type. An ItemType outside
		// these three leaves the previous model in place.
		if(itemType == ItemType.Bullet) {
			ResetViewModel(itemType, "Prefabs/Bullet/" + (string)itemData.prefName, bulletViewModelPoint);			
		} else if(itemType== ItemType.Sights) {
			ResetViewModel(itemType, "Prefabs/Scope/" + (string)itemData.prefName, scopeViewModelPoint);
		} else if(itemType == ItemType.Gear) {
			ResetViewModel(itemType, "Prefabs/Arm/" + (string)itemData.prefName, gearViewModelPoint);
		} 
	}


	/// <summary>
	/// A positive difference means the selected item is lower than the equipped one, so the down
	/// label is shown. For example, -0.05 shows "5%" on the up label, and 0 hides both labels.
	/// </summary>
	private void ResetDiffDataValue(GameObject markObject, float diffValue)
	{
		if(null == markObject)
		{
			return;
		}
		
		if(diffValue > 0)
		{
			markObject.transform.FindChild("DownDiffLabel").gameObject.SetActive(true);
			markObject.transform.FindChild("UPDiffLabel").gameObject.SetActive(false);
			markObject.transform.FindChild("DownDiffLabel").GetComponent<UILabel>().text = Mathf.Abs(diffValue).ToString("#%");
		}
		else if(diffValue < 0)
		{
			markObject.transform.FindChild("DownDiffLabel").gameObject.SetActive(false);
			markObject.transform.FindChild("UPDiffLabel").gameObject.SetActive(true);
			markObject.transform.FindChild("UPDiffLabel").GetComponent<UILabel>().text = Mathf.Abs(diffValue).ToString("#%");
		}
		else
		{
			markObject.transform.FindChild("DownDiffLabel").gameObject.SetActive(false);
			markObject.transform.FindChild("UPDiffLabel").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The model is placed like the rifle model in OnSelectedItem. The point's animation state name
	/// is built from the enum name, so ItemType.Bullet plays "Bullet_ModelPointsAnimation".
	/// </summary>
	private void ResetViewModel(ItemType itemType, string path, Transform parentPoint) {
		if(null != nowModelInView)
		{
			Destroy(nowModelInView);
		}
		
		nowModelInView = Common.ResourceLoad(path,  FileType.prefab, true) as GameObject;
		nowModelInView = UnityEngine.Object.Instantiate(nowModelInView, parentPoint) as GameObject;
		nowModelInView.transform.localRotation = Quaternion.identity;
		nowModelInView.transform.localPosition = Vector3.zero;
		nowModelInView.transform.localScale = Vector3.one;
		
		parentPoint.GetComponent<Animator>().Play(itemType.ToString() + "_ModelPointsAnimation", 0, 0);
		// Gear prefabs must carry an Animation component with a "Store" clip. Bullet prefabs must
		// contain BulletResourcePoint/windArrow, which is hidden in the preview.
		if(gearViewModelPoint == parentPoint) {
			nowModelInView.GetComponent<Animation>().Play("Store");
		}
		if(itemType == ItemType.Bullet)
		{
			nowModelInView.transform.FindChild("BulletResourcePoint").FindChild("windArrow").gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// This rebuilds the icon list for the current tab and sub tab, then selects the first inserted
	/// icon, or the equipped one if it is listed. With none listed, nothing is selected and the buy
	/// and use buttons are hidden.
	/// </summary>
	public void ResetMenu() {
		// The Rifle tab uses its own use, buy and repair buttons, and the other tabs share the
		// default pair. Visibility is set here, and OnSelectedItem later chooses between use and
		// buy.
		switch (currentMainTab) {
		case MainMenuTab.Rifle:
			defaultUseButton.gameObject.SetActive(false);
			defaultBuyButton.gameObject.SetActive(false);
			
			autoRepairButton.gameObject.SetActive(true);
			repairButton.gameObject.SetActive(true);
			rifleUseButton.gameObject.SetActive(true);
			rifleBuyButton.gameObject.SetActive(true);
			break;
		default:
			defaultUseButton.gameObject.SetActive(true);
			defaultBuyButton.gameObject.SetActive(true);
			
			autoRepairButton.gameObject.SetActive(false);
			repairButton.gameObject.SetActive(false);
			rifleUseButton.gameObject.SetActive(false);
			rifleBuyButton.gameObject.SetActive(false);
			break;
		}

		int childIconObjectCount = itemIconGrid.GetChildList().Count;
		for (int i = 0; i < childIconObjectCount; i++) {
			// Each icon is detached from the grid's list before Destroy, because Unity destroys
			// the object only at the end of the frame and the grid would otherwise still count it.
			GameObject destroyTarget = itemIconGrid.GetChild(i).gameObject;
			itemIconGrid.RemoveChild(destroyTarget.transform);
			UnityEngine.Object.Destroy(destroyTarget);
		}
		itemIconGrid.GetChildList ().Clear ();
		itemIconGrid.repositionNow = true;
		
		childIconObjectCount = helpItemGrid.GetChildList().Count;
		for (int i = 0; i < childIconObjectCount; i++) {
			GameObject destroyTarget = helpItemGrid.GetChild(i).gameObject;
			helpItemGrid.RemoveChild(destroyTarget.transform);
			UnityEngine.Object.Destroy(destroyTarget);
		}
		helpItemGrid.GetChildList ().Clear ();
		helpItemGrid.repositionNow = true;
		subTabShowFirstItemCount = 0;

		if (currentMainTab == MainMenuTab.Rifle) {
			Dictionary<int, RifleData>  rifleDatase = GameDataBase.GetInstance().rifleDatase;
			// Each database entry is passed to the filter together with whether it is equipped and
			// whether it is owned. The entry keys are used as indexes into the player's ownership
			// arrays.
			foreach(var item in rifleDatase) {
				InsertSubTabIcon(item.Value, (int)Common.mainUserInfo.currentRiffleIndex == item.Key, 
				           (int)Common.mainUserInfo.riffleDurability[item.Key] != -1 );
			}
		} else if (currentMainTab == MainMenuTab.Bullet) {
			  Dictionary<int, BulletData> bulletDatase = GameDataBase.GetInstance().bulletDatase;
			  foreach(var item in bulletDatase) {
					InsertSubTabIcon(item.Value, (int)Common.mainUserInfo.currentBulletIndex == item.Key,  
					           Common.mainUserInfo.bulletCount [item.Key] > 0);
			  }  
		} else if (currentMainTab == MainMenuTab.Sights) {
			Dictionary<int, ScopeData> scopeDatase = GameDataBase.GetInstance().scopeDatase;
	        foreach(var item in scopeDatase) {
					InsertSubTabIcon(item.Value, (int)Common.mainUserInfo.currentScopeIndex == item.Key, 
					           Common.mainUserInfo.scope [item.Key]);
			   }
		} else if (currentMainTab == MainMenuTab.Gear) {
			Dictionary<int, ArmData> armDatase = GameDataBase.GetInstance().armDatase;
			foreach(var item in armDatase) {
				InsertSubTabIcon(item.Value, (int)Common.mainUserInfo.currentArmIndex == item.Key, 
				           Common.mainUserInfo.arm [item.Key]);
			}
		} 

		itemIconGrid.repositionNow = true;
		// ResetPosition scrolls the list back to its start for the new content.
		itemIconScrollView.ResetPosition ();
		// An empty filter (such as Owned with nothing owned) leaves subTabShowFirstItemObject
		// pointing at the previous list's icon, so nothing is selected then.
		if (0 == subTabShowFirstItemCount) {
			nowSelectedItem = null;
			defaultUseButton.gameObject.SetActive(false);
			defaultBuyButton.gameObject.SetActive(false);
			autoRepairButton.gameObject.SetActive(false);
			repairButton.gameObject.SetActive(false);
			rifleUseButton.gameObject.SetActive(false);
			rifleBuyButton.gameObject.SetActive(false);
			return;
		}
		// The newly created icon never equals nowSelectedItem, so this selection only shows the
		// item and never opens the purchase prompt.
		OnSelectedItem (subTabShowFirstItemObject);
	}
	
	/// <summary>
	/// Standard lists items with a nonzero gold price, Premium lists items with a nonzero Dia
	/// price, and Owned lists items the player has. Any other sub tab lists everything. An item
	/// priced in both currencies appears under both Standard and Premium.
	/// </summary>
	private void InsertSubTabIcon(ItemData itemData, bool isEquip, bool isHave){

		if(currentSubTab == SubMenuTab.Standard && itemData.gold == 0) {
			return;
		} 
		if(currentSubTab == SubMenuTab.Premium && itemData.dia == 0) {
			return;
		}
		
		if(currentSubTab == SubMenuTab.Owned && false == isHave) {
			return;
		}

		GameObject itemIconResource = Common.ResourceLoad("Prefabs/UI/ItemIconContainer", FileType.prefab, true) as GameObject;
		ItemIconContainer insertIconInstance = NGUITools.AddChild(itemIconGrid.gameObject, itemIconResource).GetComponent<ItemIconContainer>();
		insertIconInstance.SetItemIcon(itemData, isHave, isEquip);

		// The click handler is wired by method name, and the icon is passed as its argument, so a
		// click arrives in OnSelectedItem with that icon.
		UIHelper.AddOnClickEventForNGUI(this, insertIconInstance.gameObject.GetComponent<UIButton>(), "OnSelectedItem", insertIconInstance.gameObject, null);

		// The first inserted icon is chosen unless an equipped one follows. The equipped icon is
		// moved to the first sibling slot and chosen instead, so for icons A, B (equipped) and C,
		// B is selected and the grid shows B, A, C after repositioning.
		if(subTabShowFirstItemCount == 0) {
			subTabShowFirstItemObject = insertIconInstance.gameObject;
		} 
		if(isEquip) {
			insertIconInstance.transform.SetAsFirstSibling();
			subTabShowFirstItemObject = insertIconInstance.gameObject;
			
		}
		subTabShowFirstItemCount++;
	}
	
	/// <summary>
	/// Equips the selected item by the index parsed from its name. ResetMenu then rebuilds the
	/// list, so the newly equipped icon moves to the front and is selected.
	/// </summary>
	public void SetEquipItem(){
		Common.mainUserInfo.SetEquipItem (currentMainTab, Int32.Parse (nowSelectedItem.name));

		// The in-game bullet counter is refreshed only when an InGameControllerContainer object
		// exists in the scene and the Bullet tab is open.
		if(null != GameObject.Find("InGameControllerContainer") && currentMainTab == MainMenuTab.Bullet) {
			Common.InGameManager.RefreshBulletRemainCount();
		}

		ResetMenu ();
	}
	
	public void OnBuyItem(){
		// Purchases are refused in every mode from Multi_1 through Multi_5, a range that
		// depends on the enum order.
		if(GameManager.Instance.gamePlayMode >= GamePlayMode.Multi_1 
		   && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_5) {
			PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"),
			                             StringDatabase.GetString("UI_MultiplayingItemCanNotBuyDesc"),
			                             PopupType.MB_OK,
			                             null, "OnConfirm", "OnCancel", string.Empty, false);
			return;
		}
	
		// Both prices are zero when this is reached from the second-click path in OnSelectedItem,
		// which cleared them, or for an item that the display code left unpriced. The price is
		// then read from the database, gold first and then Dia. An unknown tab stops here.
		if(buyItemGold == 0 && buyItemCash == 0) {
		   if(currentMainTab == MainMenuTab.Rifle) {
				RifleData rifle = GameDataBase.GetInstance().GetRifleData(Int32.Parse(nowSelectedItem.name));
				if (rifle.gold > 0) {
						buyItemGold = rifle.gold;
				} else if(rifle.dia > 0) {
						buyItemCash = rifle.dia;
				}
		   } else if (currentMainTab == MainMenuTab.Bullet) {
				BulletData bullet = GameDataBase.GetInstance().GetBulletData(Int32.Parse(nowSelectedItem.name));
				if(bullet.gold > 0) {
					buyItemGold = bullet.gold;	
				} else if(bullet.dia > 0) {
					buyItemCash = bullet.dia;	
				}
		   } else if (currentMainTab == MainMenuTab.Sights) {
				ScopeData scope = GameDataBase.GetInstance().GetScopeData(Int32.Parse(nowSelectedItem.name));
				if(scope.gold > 0) {
					buyItemGold = scope.gold;	
				} else if(scope.dia > 0) {
					buyItemCash = scope.dia;	
				}
		   } else if (currentMainTab == MainMenuTab.Gear) {
				ArmData arm = GameDataBase.GetInstance().GetArmData(Int32.Parse(nowSelectedItem.name));
				if(arm.gold > 0) {
					buyItemGold = arm.gold;	
				} else if(arm.dia > 0) {
					buyItemCash = arm.dia;	
				}
		   } else if (currentMainTab == MainMenuTab.HelpItem) {
				HelpItemData helpItem = GameDataBase.GetInstance().GetHelpItemData(Int32.Parse(nowSelectedItem.name));
				if(helpItem.gold > 0) {
					buyItemGold = helpItem.gold;	
				} else if(helpItem.dia > 0) {
					buyItemCash = helpItem.dia;	
				}
  		   } else {	
			 return;
		   }
		}
		
		
		// On a shortfall, chargeTargetType remembers which currency to open in the charge shop
		// when OnCharge runs.
		if(buyItemGold > 0 && buyItemGold > Common.mainUserInfo.gold)
		{
			chargeTargetType = ShopData.ChargeType._Gold;
			PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"),
			                             StringDatabase.GetString("UI_NotEnoughGoldDesc"),
			                             PopupType.MB_OKCancle, 
			                             gameObject, "OnCharge", string.Empty , string.Empty, false);
			return;
		}
		else if(buyItemCash > 0 && buyItemCash > Common.mainUserInfo.cash)
		{
			chargeTargetType = ShopData.ChargeType._Dia;
			PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"),
			                             StringDatabase.GetString("UI_NotEnoughCashDesc"),
			                             PopupType.MB_OKCancle, 
			                             gameObject, "OnCharge", string.Empty , string.Empty, false);
			return;		
		}
		
		string itemName = string.Empty;
		// The item name is looked up under the same keys that the name labels use. Help items use
		// their data index instead of the icon name.
		if(currentMainTab == MainMenuTab.Rifle) {
			itemName = StringDatabase.GetString("RIFLE_" + Int32.Parse(nowSelectedItem.name));
			}
		else if (currentMainTab == MainMenuTab.Bullet) {
			itemName = StringDatabase.GetString("BULLET_" + Int32.Parse(nowSelectedItem.name));
		}  else if (currentMainTab == MainMenuTab.Sights) {
			itemName = StringDatabase.GetString("SIGHTS_" + Int32.Parse(nowSelectedItem.name));
		}  else if (currentMainTab == MainMenuTab.Gear) {
			itemName = StringDatabase.GetString("GEAR_" + Int32.Parse(nowSelectedItem.name));
		} else if (currentMainTab == MainMenuTab.HelpItem) {
			itemName = StringDatabase.GetString("HELP_" + 
			                           nowSelectedItem.GetComponent<HelpItemContainer>().helpItemData.index);
		}
		
		// Choosing OK calls BuyItem on this GameObject, and that purchase uses the tab and
		// selected icon as they stand at that moment.
		PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), 
		                             string.Format (StringDatabase.GetString("UI_BuyItemDesc"), itemName), PopupType.MB_OKCancle, 
		                             gameObject, "BuyItem", "OnCancel", string.Empty, false);
	}
	
	/// <summary>
	/// Completes a purchase confirmed in OnBuyItem. It updates player data and lobby info,
	/// re-displays the item, then saves to the cloud or shows a completion popup.
	/// </summary>
	public void BuyItem() {
		// This is set before the re-selection below, which passes the same icon and would
		// otherwise take the second-click purchase path. That path clears the flag again.
		isBuyItem = true;
		if (currentMainTab == MainMenuTab.HelpItem) {
			Common.mainUserInfo.BuyItem(currentMainTab, (int)nowSelectedItem.GetComponent<HelpItemContainer>().helpItemData.index);
			MainLobbyController._instance.UpdateUserInfo();
		 	OnSelectedHelpItem(nowSelectedItem);
		} else {
			Common.mainUserInfo.BuyItem(currentMainTab, Int32.Parse(nowSelectedItem.name));
			MainLobbyController._instance.UpdateUserInfo();

			OnSelectedItem(nowSelectedItem);
			// The icon is refreshed after the display update so its owned or equipped look matches
			// the new player data.
			nowSelectedItem.GetComponent<ItemIconContainer>().ResetItemIcon(currentMainTab, Int32.Parse(nowSelectedItem.name));
		}
		
		// When the game service is connected, SetLoading shows the loading indicator and the save
		// later calls EndCloudSave, whose own SetLoading call turns the indicator back. Otherwise
		// the completion popup is shown at once.
		if (UM_GameServiceManager.Instance.ConnectionSate == UM_ConnectionState.CONNECTED) {
			SetLoading();
			GameCloudSaveManager.Instance.SaveToCloud (gameObject, "EndCloudSave", true);
		} else {
			PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), 
		                             StringDatabase.GetString("UI_BuyItemCompleteDesc"), PopupType.MB_OK, 
		                             null, "OnConfirm", "OnCancel", string.Empty, false);
		}

		UpdateUserCoin();
	}
	
	/// <summary>
	/// The listener is notified without requiring a receiver, and then this whole screen object is
	/// destroyed.
	/// </summary>
	public void OnClose(){
		closeEventListener.SendMessage(closeEventListenerFuntion, SendMessageOptions.DontRequireReceiver);
		UnityEngine.Object.Destroy(gameObject);
	}
	
	public void OnRifleRepair() {

		// Repair is refused when the rifle has no repair currency or is already at 100%
		// durability. That covers unowned rifles and rifles that never wear, because the selection
		// left BuyType.Size or a price of 0 for them.
		if(rifleRepairBuyType == BuyType.Size 
		   || Common.mainUserInfo.riffleDurability [Int32.Parse (nowSelectedItem.name)] >= 100) {
			return;
		}
		
		if(rifleRepairBuyType == BuyType.Gold && rifleRepairPrice > Common.mainUserInfo.gold) {
			chargeTargetType = ShopData.ChargeType._Gold;
			PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"),
			                             StringDatabase.GetString("UI_NotEnoughGoldDesc"),
			                             PopupType.MB_OKCancle, 
			                             gameObject, "OnCharge", string.Empty , string.Empty, false);
			return;
		} else if(rifleRepairBuyType == BuyType.Dia && rifleRepairPrice > Common.mainUserInfo.cash) {
			chargeTargetType = ShopData.ChargeType._Dia;
			PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"),
			                             StringDatabase.GetString("UI_NotEnoughCashDesc"),
			                             PopupType.MB_OKCancle, 
			                             gameObject, "OnCharge", string.Empty , string.Empty, false);
			return;		
		}

		PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), 
		                             StringDatabase.GetString("UI_RifleRepairBuyDesc"), 
		                             PopupType.MB_OKCancle, gameObject, "RifleRepair", "OnCancel", string.Empty, false);
	}
	
	/// <summary>
	/// Uses the rifle data, currency and price stored by the last OnSelectedItem. Re-selecting the
	/// same owned rifle then refreshes the durability and price, and it does not open a buy prompt,
	/// because the second-click purchase check needs a durability of -1 or less.
	/// </summary>
	public void RifleRepair () {
		Common.mainUserInfo.rifleRepair(repairRifleData, rifleRepairBuyType, rifleRepairPrice);
		OnSelectedItem (nowSelectedItem);
		MainLobbyController._instance.UpdateUserInfo();
		
		PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), 
		                             StringDatabase.GetString("UI_RifleRepairBuyCompleteDesc"), 
		                             PopupType.MB_OK, 
		                             null, "OnConfirm", "OnCancel", string.Empty, false);
		UpdateUserCoin();
	}
	
	/// <summary>
	/// Toggles auto repair, saves it, and re-selects the rifle. That re-selection sets
	/// repairButton.isEnabled to the inverse of the flag and redraws the checkbox.
	/// </summary>
	public void OnAutoRepair() {
		if(Common.mainUserInfo.isAutoRepair) {
			Common.mainUserInfo.isAutoRepair = false;
			autoRepairCheckBoxUp.SetActive(false);
		} else {
			Common.mainUserInfo.isAutoRepair = true;
			autoRepairCheckBoxUp.SetActive(true);
		}
		Common.mainUserInfo.SaveData();
		OnSelectedItem (nowSelectedItem);
	}
	
	public void UpdateUserCoin() {
		if (closeButton.activeInHierarchy) {
			// Both values are cast to int before comma formatting.
			userCashLabel.text = FMUtil.FormatComma((int)Common.mainUserInfo.cash);
			userGoldLabel.text = FMUtil.FormatComma((int)Common.mainUserInfo.gold);
		}
	}
	
	/// <summary>
	/// Rebuilds the help item list, with one container for each entry from index 0 to Count - 1,
	/// and selects the entry at index 0. An empty list hides the description, the remaining count
	/// and the buy button.
	/// </summary>
	public void OnSelectedHelpItemMainTab() {
		int childIconObjectCount = helpItemGrid.GetChildList().Count;
		for (int i = 0; i < childIconObjectCount; i++) {
			GameObject destroyTarget = helpItemGrid.GetChild(i).gameObject;
			helpItemGrid.RemoveChild(destroyTarget.transform);
			UnityEngine.Object.Destroy(destroyTarget);
		}
		
		helpItemGrid.GetChildList ().Clear ();
		helpItemGrid.repositionNow = true;

		GameObject minLevelHelpItemSelect = null;
		for (int i = 0; i < GameDataBase.GetInstance().helpItemDatase.Count; i++) {
			GameObject helpItemResource = Common.ResourceLoad("Prefabs/UI/HelpItemContainer", FileType.prefab, true) as GameObject;
			HelpItemContainer insertHelpItem = NGUITools.AddChild(helpItemGrid.gameObject, helpItemResource).GetComponent<HelpItemContainer>();
			insertHelpItem.SetHelpItemData(GameDataBase.GetInstance().helpItemDatase[i]);
			if(i == 0) {
				minLevelHelpItemSelect = insertHelpItem.gameObject;
			}
			UIHelper.AddOnClickEventForNGUI(this, insertHelpItem.gameObject.GetComponent<UIButton>(), "OnSelectedHelpItem", insertHelpItem.gameObject, null);
		}
		
		helpItemGrid.repositionNow = true;
		
		if(minLevelHelpItemSelect != null) {
			OnSelectedHelpItem (minLevelHelpItemSelect);
		} else {
			helpItemDescLabel.gameObject.SetActive(false);
			HelpItemRemainCountLabel.gameObject.SetActive(false);
			helpItemBuyButton.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Shows a help item. A second click on it opens the buy prompt whenever the level allows, with
	/// no ownership check, since help items are bought by count.
	/// </summary>
	public void OnSelectedHelpItem(GameObject selectedItem) {
		if (null != nowSelectedItem) {
			nowSelectedItem.transform.FindChild("SelectedLine").gameObject.SetActive(false);
		}
		
		selectedItem.transform.FindChild("SelectedLine").gameObject.SetActive(true);

		if (nowSelectedItem == selectedItem && !isBuyItem && selectedItem.GetComponent<HelpItemContainer>().helpItemData.limitLevel <= Common.mainUserInfo.level) {
		OnBuyItem();
		} else {
			isBuyItem = false;
		}
		
		nowSelectedItem = selectedItem;

		HelpItemContainer helpItemContainer = selectedItem.GetComponent<HelpItemContainer>();
		helpItemDescLabel.text = 
			StringDatabase.GetString("HELP_DESC_" + 
			                         helpItemContainer.helpItemData.index);
		
		HelpItemRemainCountLabel.gameObject.SetActive(true);
		// The container's prefName is parsed as a HelpItemType. Only DiableWind and Zoom have a
		// remaining count shown, and any other type hides the label.
		switch (EnumUtil<HelpItemType>.Parse((string)helpItemContainer.helpItemData.prefName)) {
			case HelpItemType.DiableWind:
			{
				HelpItemRemainCountLabel.text = 
					((int)Common.mainUserInfo.noWindItemCount).FormatComma();
			}
			break;
			case HelpItemType.Zoom:
			{
				HelpItemRemainCountLabel.text = 
					((int)Common.mainUserInfo.zoomItemCount).FormatComma();
			}
			break;
			default:
				HelpItemRemainCountLabel.gameObject.SetActive(false);
			break;
		}

		// Below the level limit the buy button is disabled with a "LV.n" label. Otherwise the
		// price is stored as gold, or as Dia when the gold price is 0.
		if(helpItemContainer.helpItemData.limitLevel > Common.mainUserInfo.level )
		{
			helpItemBuyButton.transform.FindChild("LimitedLabel").gameObject.SetActive(true);
			helpItemBuyButton.transform.FindChild("LimitedLabel").GetComponent<UILabel>().text = "LV." + helpItemContainer.helpItemData.limitLevel;
			helpItemBuyButton.isEnabled = false;
		}
		else
		{
			helpItemBuyButton.transform.FindChild("LimitedLabel").gameObject.SetActive(false);
			if(helpItemContainer.helpItemData.gold == 0)
			{
				helpItemBuyButton.transform.FindChild("ItemValueLabel").GetComponent<UILabel>().text = ((int)helpItemContainer.helpItemData.dia).FormatComma();
				helpItemBuyButton.transform.FindChild("ItemValueLabel/Icon").GetComponent<UISprite>().spriteName = "cash";
				buyItemGold = 0;
				buyItemCash = helpItemContainer.helpItemData.dia;
				helpItemBuyButton.isEnabled = true;
			}
			else
			{
				helpItemBuyButton.transform.FindChild("ItemValueLabel").GetComponent<UILabel>().text = ((int)helpItemContainer.helpItemData.gold).FormatComma();
				helpItemBuyButton.transform.FindChild("ItemValueLabel/Icon").GetComponent<UISprite>().spriteName = "coin";
				buyItemGold = helpItemContainer.helpItemData.gold;
				buyItemCash = 0;
				helpItemBuyButton.isEnabled = true;
			}
		}
	}

	/// <summary>
	/// The clicked button's name is parsed as the ShopData.ChargeType. The charge shop opens under
	/// centerPopupAttachUI at 0.935 scale, and it calls UpdateUserCoin on this object.
	/// </summary>
	public void OnChargeButton(UIButton button) {
		GameObject chargeShopUI = UnityEngine.Object.Instantiate(
			Common.ResourceLoad("Prefabs/UI/ChargeShopContainer", FileType.prefab, true),
			Vector3.zero,
			Quaternion.identity, centerPopupAttachUI.transform) as GameObject;
		chargeShopUI.transform.localScale = new Vector3(0.935f, 0.935f, 1f);
		chargeShopUI.transform.localPosition = Vector3.zero;
		
		chargeShopUI.GetComponent<ChargeShopContainer>().SetShopData(
			EnumUtil<ShopData.ChargeType>.Parse(button.name), gameObject, "UpdateUserCoin", true);
	}
	
	/// <summary>
	/// Inside the lobby, the currency to charge is passed as the name of a new GameObject given to
	/// the lobby's handler. Elsewhere the shop opens here, as in OnChargeButton, using
	/// chargeTargetType.
	/// </summary>
	public void OnCharge() {
		if(MainLobbyController._instance != null) {
			MainLobbyController._instance.OnChargeButton(new GameObject(chargeTargetType.ToString()));
		} else {
			GameObject chargeShopUI = UnityEngine.Object.Instantiate(
				Common.ResourceLoad("Prefabs/UI/ChargeShopContainer", FileType.prefab, true),
				Vector3.zero,
				Quaternion.identity, centerPopupAttachUI.transform) as GameObject;
			chargeShopUI.transform.localScale = new Vector3(0.935f, 0.935f, 1f);
			chargeShopUI.transform.localPosition = Vector3.zero;
			
			chargeShopUI.GetComponent<ChargeShopContainer>().SetShopData(chargeTargetType, gameObject, "UpdateUserCoin", true);
		}
	}
	
	/// <summary>
	/// Inside the lobby this calls the lobby's SetLoading. Otherwise it flips the in-game loading
	/// panel, so the call before a cloud save shows it and the call in EndCloudSave hides it.
	/// </summary>
	public void SetLoading() {
		if (MainLobbyController._instance != null) {
			MainLobbyController._instance.SetLoading ();
		} else if(Common.InGameManager.loadingTopPanel.activeInHierarchy) {
			Common.InGameManager.loadingTopPanel.SetActive(false);
		} else {
			Common.InGameManager.loadingTopPanel.SetActive(true);
		}
	}
	
	/// <summary>
	/// Receives the cloud save result, undoes the loading state, and shows the purchase completion
	/// message with the result text on a new line.
	/// </summary>
	public void EndCloudSave(string endCloudSaveResultDesc) {
		SetLoading();
		PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), 
			                             StringDatabase.GetString("UI_BuyItemCompleteDesc") + " \n" + endCloudSaveResultDesc, PopupType.MB_OK, 
			                             null, "OnConfirm", "OnCancel", string.Empty, false);

	}
}
