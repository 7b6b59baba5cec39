/// <summary>
/// The play mode the game scene runs. The multiplayer modes are Multi_1 to Multi_5 in a row: the code tests
/// the range and indexes the prizes with (mode - Multi_1).
/// </summary>
public enum GamePlayMode {
	Single_Stage,
	Single_Mode,
	Single_Mini,
	Multi_1,
	Multi_2,
	Multi_3,
	Multi_4,
	Multi_5,
	OfflineBattle,
	Ladder_1
}
