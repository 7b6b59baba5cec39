/// <summary>
/// A single-mode row: the stage fields it has, so that the game scene plays it as Common.nowStageData.
/// </summary>
public class SingleModeData : StageData {
	public int limitStage;
}
