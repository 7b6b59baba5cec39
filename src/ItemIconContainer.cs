using UnityEngine;

namespace Assets.Scripts.UI.Component
{
	/// <summary>
	/// An item's icon in the equipment screen's list, with its owned and equipped marks. Its object is named
	/// by the item's index.
	/// </summary>
	public class ItemIconContainer : MonoBehaviour {
		public ItemData itemData;
		public UISprite icon;
		public GameObject haveMark;
		public GameObject equipMark;

		public void SetItemIcon(ItemData data, bool isHave, bool isEquip)
		{
			itemData = data;
			gameObject.name = data.index.ToString();
			icon.spriteName = data.prefName;
			haveMark.SetActive(isHave);
			equipMark.SetActive(isEquip);
		}

		/// <summary>
		/// Marks the item as the player now has it.
		/// </summary>
		public void ResetItemIcon(MainMenuTab tab, int index)
		{
			UserInfo userInfo = Common.mainUserInfo;
			switch (tab) {
			case MainMenuTab.Rifle:
				SetItemIcon(itemData, -1 != (int)userInfo.riffleDurability[index], index == (int)userInfo.currentRiffleIndex);
				break;
			case MainMenuTab.Bullet:
				SetItemIcon(itemData, 0 < userInfo.bulletCount[index], index == (int)userInfo.currentBulletIndex);
				break;
			case MainMenuTab.Sights:
				SetItemIcon(itemData, userInfo.scope[index], index == (int)userInfo.currentScopeIndex);
				break;
			case MainMenuTab.Gear:
				SetItemIcon(itemData, userInfo.arm[index], index == (int)userInfo.currentArmIndex);
				break;
			}
		}
	}
}
