namespace Assets.Scripts.UI.Arguments
{
	/// <summary>
	/// The kinds of item with a model in the equipment screen besides the rifle; the names are those of the
	/// model points' animation states.
	/// </summary>
	public enum ItemType {
		Bullet,
		Sights,
		Gear
	}

	/// <summary>
	/// The currency a rifle repair is paid in; Size for none.
	/// </summary>
	public enum BuyType {
		Gold,
		Dia,
		Size
	}

	/// <summary>
	/// The help items, by the prefab name of their data row.
	/// </summary>
	public enum HelpItemType {
		DiableWind,
		Zoom
	}
}
