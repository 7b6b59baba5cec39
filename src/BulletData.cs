using CodeStage.AntiCheat.ObscuredTypes;

public class BulletData : ItemData {
	/// <summary>The part of the wind the bullet is spared, 0 to 1.</summary>
	public ObscuredFloat decreaseWind;
	public ObscuredFloat power;
	/// <summary>How many bullets a purchase gives.</summary>
	public int count;
}
