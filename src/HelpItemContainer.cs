using UnityEngine;

namespace Assets.Scripts.UI.Component
{
	/// <summary>
	/// A help item's icon in the equipment screen, named by the item's index.
	/// </summary>
	public class HelpItemContainer : MonoBehaviour {
		public HelpItemData helpItemData;
		public UISprite icon;

		public void SetHelpItemData(HelpItemData data)
		{
			helpItemData = data;
			gameObject.name = data.index.ToString();
			icon.spriteName = data.prefName;
		}
	}
}
