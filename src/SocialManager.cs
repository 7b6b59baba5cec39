/// <summary>
/// The signed-in player's leaderboards and achievements.
/// </summary>
public class SocialManager : SA.Common.Pattern.Singleton<SocialManager> {
	/// <summary>
	/// Posts the mode's score: the stages cleared, the single mode's best, or the multiplayer score.
	/// </summary>
	public void UpdateLeaderBoard(GamePlayMode gamePlayMode)
	{
		if (UM_ConnectionState.CONNECTED != UM_GameServiceManager.Instance.ConnectionSate) {
			return;
		}
		UserInfo userInfo = Common.mainUserInfo;
		int score = userInfo.multiScore;
		if (GamePlayMode.Single_Stage == gamePlayMode) {
			score = userInfo.currentStageIndex;
		} else if (GamePlayMode.Single_Mode == gamePlayMode) {
			score = userInfo.singleModeBestScore[(int)Common.singleModeData.index];
		}
		UM_GameServiceManager.Instance.SubmitScore(gamePlayMode.ToString(), score);
	}

	/// <summary>
	/// Unlocks the achievements the profile has earned: the first miss and the first shot of 10 or more.
	/// </summary>
	public void UpdateAchievementDatas()
	{
		if (UM_ConnectionState.CONNECTED != UM_GameServiceManager.Instance.ConnectionSate) {
			return;
		}
		if (Common.mainUserInfo.firstMissShot) {
			UM_GameServiceManager.Instance.UnlockAchievement("FirstMissShot");
		}
		if (0 < Common.mainUserInfo.firstStagePoint) {
			UM_GameServiceManager.Instance.UnlockAchievement("FirstStagePoint");
		}
	}
}
