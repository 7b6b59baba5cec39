/// <summary>
/// A stage's medal, better ones greater; Size for none.
/// </summary>
public enum MedalType {
	BronzeMedal,
	SilverMedal,
	GoldMedal,
	Size
}
