using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// What every item row has. Index 0 of each kind is the free default item; a gold price of 0 means the
/// item is sold for dia.
/// </summary>
public class ItemData {
	public ObscuredInt index;
	public string name;
	public ObscuredString prefName;
	public ObscuredInt gold;
	public ObscuredInt dia;
	public int limitLevel;
}
