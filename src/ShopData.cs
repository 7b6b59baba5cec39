using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// A charge shop row: gold bought with dia, or dia bought with real money.
/// </summary>
public class ShopData {
	/// <summary>
	/// What a row sells; the shop's tabs are in this order.
	/// </summary>
	public enum ChargeType {
		_Gold,
		_Dia
	}

	public ObscuredInt index;
	public ChargeType type;
	public int value;
	public int bonus;
	/// <summary>Dia for a gold row; the store's price for a dia row.</summary>
	public ObscuredInt price;
	public string localPrice;
	public bool isShow;
	/// <summary>The store's product id.</summary>
	public ObscuredString itemId;

	/// <summary>What a purchase gives.</summary>
	public int totalValue {
		get { return value + bonus; }
	}
}
