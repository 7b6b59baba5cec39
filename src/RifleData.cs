using CodeStage.AntiCheat.ObscuredTypes;

public class RifleData : ItemData {
	public string shotSoundName;
	/// <summary>-1 for a rifle that never needs repair.</summary>
	public ObscuredInt durability;
	public ObscuredFloat power;
	public ObscuredFloat reloadSpeed;
	/// <summary>The durability a shot uses.</summary>
	public int useDurability;
	/// <summary>The price of a point of durability, in gold or in dia.</summary>
	public int repairDurabilityGold;
	public int repairDurabilityDia;

	/// <summary>
	/// The dia price of repairing from that durability to full (100).
	/// </summary>
	public int GetRepairPriceDia(int nowDurability)
	{
		return (100 - nowDurability) * repairDurabilityDia;
	}

	public int GetRepairPriceGold(int nowDurability)
	{
		return (100 - nowDurability) * repairDurabilityGold;
	}
}
