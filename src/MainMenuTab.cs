namespace Assets.Scripts.UI
{
	/// <summary>
	/// The equipment screen's main tabs, in the order of its tab buttons.
	/// </summary>
	public enum MainMenuTab {
		Rifle,
		Bullet,
		Sights,
		Gear,
		HelpItem
	}

	/// <summary>
	/// The equipment screen's sub tabs: items sold for gold, items sold for dia, items owned.
	/// </summary>
	public enum SubMenuTab {
		Standard,
		Premium,
		Owned
	}
}
