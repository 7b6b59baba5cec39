using CodeStage.AntiCheat.ObscuredTypes;

public class StageData {
	public ObscuredInt index;
	public string stageName;
	public string stagePrefName;
	public int distStart;
	public int distEnd;
	public int cradleIndex;
	public string mapSceneName;
	public int rewardGold0;
	public int rewardGold1;
	public int rewardGold2;
	public ObscuredInt rewardExp;
	/// <summary>The scores of the bronze, silver and gold medals.</summary>
	public int score0;
	public int score1;
	public int score2;
	public ObscuredInt limitBullet;
	/// <summary>Seconds; 0 for no time limit.</summary>
	public ObscuredInt limitTime;
	public ObscuredBool isRushMode;
	public float windMin;
	public float windMax;
}
