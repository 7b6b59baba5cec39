using System.Collections.Generic;

/// <summary>
/// What the player's new level opened: a play mode's menu, which it announces, or an item.
/// </summary>
public class MoveOpenMenuManager : SA.Common.Pattern.Singleton<MoveOpenMenuManager> {
	public bool CheckOpenMenu()
	{
		foreach (MenuLimitedData menu in GameDataBase.GetInstance().menuLimitedDatase.Values) {
			if (menu.level == Common.mainUserInfo.level) {
				PopupDialogController.Create(menu.title, menu.message, PopupType.MB_OK);
				return true;
			}
		}
		return false;
	}

	public bool CheckOpenItem()
	{
		GameDataBase data = GameDataBase.GetInstance();
		List<ItemData> items = new List<ItemData>();
		items.AddRange(data.rifleDatase.Values);
		items.AddRange(data.scopeDatase.Values);
		items.AddRange(data.bulletDatase.Values);
		items.AddRange(data.armDatase.Values);
		items.AddRange(data.helpItemDatase.Values);
		return items.Exists(item => item.limitLevel == Common.mainUserInfo.level);
	}
}
