/// <summary>
/// An item used in the game. prefName is its HelpItemType name.
/// </summary>
public class HelpItemData : ItemData {
	/// <summary>How many a purchase gives.</summary>
	public int count;
}
