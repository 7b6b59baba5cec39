using CodeStage.AntiCheat.ObscuredTypes;

public class LevelData {
	public ObscuredInt level;
	/// <summary>The total experience that reaches this level.</summary>
	public int exp;
}
