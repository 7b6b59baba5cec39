/*
 * Plays each game mode through the shared scene harness and checks what the player sees and earns
 * when a round ends. Each test starts a mode with Play, fires with Shoot, and advances game time
 * with EngineLoop.Run until the round or turn resolves. Turn state is read from the NetworkManager
 * singleton. Gold lives in the static Common.mainUserInfo, so it carries over between two games in
 * one test.
 */
using UnityEngine;
using Xunit;

public class ModeTests : SceneTest
{
	public ModeTests()
	{
		// xUnit builds a new instance for each test, so every test starts on stage index 1 before
		// its first Play.
		Common.mainUserInfo.currentStageIndex = 1;
	}

	static string Label(GameObject parent, string path)
	{
		// Transform.Find returns null for a missing path, so a wrong path fails with a
		// NullReferenceException rather than an assertion message.
		return parent.transform.Find(path).GetComponent<UILabel>().text;
	}

	[Fact]
	public void SingleModeShowsTheRunningScoreAndEndsWithTheBestScoreAndItsPrize()
	{
		Play(GamePlayMode.Single_Mode);
		Shoot(12);
		Shoot(10);
		Assert.Equal("22", game.singleModeInfoTop.scoreLabel.text);
		// Sixty seconds of game time is enough for the single mode to end by itself and show its
		// result group.
		EngineLoop.Run(60f);
		Assert.True(game.rushResultGroup.activeSelf);
		Assert.Equal("22", Label(game.rushResultGroup, "ScoreLabel"));
		Assert.Equal("22", Label(game.rushResultGroup, "BestScore"));
		Assert.True(game.rushResultGroup.transform.Find("NewRecordMark").gameObject.activeSelf);
		// The prize is ten gold per point, so 22 points pays 220.
		Assert.Equal("220", Label(game.rushResultGroup, "PrizeLabel"));
		Assert.Equal(220, (int)Common.mainUserInfo.gold);

		UM_GameServiceManager.Instance.Connect();
		Play(GamePlayMode.Single_Mode);
		Shoot(5);
		EngineLoop.Run(60f);
		// The second game scores only 5, so the best score stays 22 with no record mark, the
		// connected game service still holds 22, and gold rises by 50 to 270.
		Assert.Equal("22", Label(game.rushResultGroup, "BestScore"));
		Assert.False(game.rushResultGroup.transform.Find("NewRecordMark").gameObject.activeSelf);
		Assert.Equal(22, UM_GameServiceManager.Instance.scores["Single_Mode"]);
		Assert.Equal(270, (int)Common.mainUserInfo.gold);
	}

	[Fact]
	public void MiniModeShowsTheBulletsLeftAndHasNoBestScore()
	{
		Play(GamePlayMode.Single_Mini);
		Shoot(10);
		// One shot leaves 4 bullets, so the mini mode starts with 5.
		Assert.Equal("4", game.singleModeInfoTop.remainBulletLabel.text);
		Assert.False(game.singleModeInfoTop.bestScoreLabel.gameObject.activeSelf);
		for (int i = 0; i < 4; i++)
			Shoot(1);
		// The last bullet ends the round within a second: 10 + 4 = 14 points, paying 140 gold.
		EngineLoop.Run(1f);
		Assert.True(game.rushResultGroup.activeSelf);
		Assert.Equal("14", Label(game.rushResultGroup, "ScoreLabel"));
		Assert.False(game.rushResultGroup.transform.Find("BestScore").gameObject.activeSelf);
		Assert.Equal(140, (int)Common.mainUserInfo.gold);
	}

	[Fact]
	public void MultiplayerAgainstTheComputerTakesTheFeeAlternatesTurnsAndTwoSetsWinThePrize()
	{
		Common.mainUserInfo.gold = 500;
		string printed = Printed(() => { Play(GamePlayMode.Multi_1); EngineLoop.Run(1f); });
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(printed, "LoadingComplete"));
		// Entering against the computer costs 100 of the 500 gold.
		Assert.Equal(400, (int)Common.mainUserInfo.gold);
		Shoot(12, game.mainPlayer);
		Assert.False(NetworkManager.Instance.isMyTurn);
		Assert.True(game.playerTurnGroup.activeSelf);
		Assert.Equal("PLAYER2", game.playerTurnGroup.GetComponent<UILabel>().text);
		Assert.Equal("SET 1 - SHOT 1", Label(game.playerTurnGroup, "TurnLabel"));
		Assert.Equal("12", game.multiTunbaseInfoTop.playerInfos[0].scoreLabel.text);
		// Each set takes two shots per player, so four 12s win both of the first two sets for
		// index 0 and leave the third entry at -1. Winning adds 200 gold to the 400 left.
		for (int i = 0; i < 3; i++)
			Shoot(12, game.mainPlayer);
		EngineLoop.Run(12f);
		Assert.Equal(new[] { 0, 0, -1 }, NetworkManager.Instance.turnWinInfo);
		Assert.True(NetworkManager.Instance.isMyWin);
		Assert.Equal(600, (int)Common.mainUserInfo.gold);
		Assert.Equal(10, Common.mainUserInfo.multiScore);
		MultiResultController result = game.multiResultContainer.GetComponent<MultiResultController>();
		Assert.Equal("WIN", result.resultLabel.text);
		Assert.Equal("WIN", result.setResultLabels[1].text);
		Assert.True(result.CloseButton.activeSelf);

		game.OnResultConfirm();
		EngineLoop.Run(1f);
		Assert.False(MultiAIManager.Instance.isMultiAIStart);
		Assert.Equal("1_Lobby", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
	}

	[Theory]
	[InlineData(12, "0.75m", "2.25m", true)]
	[InlineData(0, "MISS", "2.25m", false)]
	public void LevelSetsGoToAShootOffThatTheShotNearerTheCentreWins(int shootOffScore, string shown, string rivalShown, bool isMyWin)
	{
		Play(GamePlayMode.Multi_1);
		foreach (int score in new[] { 12, 12, 1, 1, 10, 10 })
			Shoot(score, game.mainPlayer);
		string printed = Printed(() => Shoot(shootOffScore, game.mainPlayer));
		EngineLoop.Run(12f);
		Assert.Equal(new[] { 0, 1, 2 }, NetworkManager.Instance.turnWinInfo);
		Assert.True(NetworkManager.Instance.isDeathMatch);
		// The miss voice plays only for a score of 0. Each label shows the distance from the
		// centre, or MISS, and the rival's 2.25m beats a miss but loses to 0.75m.
		Assert.Equal(0 == shootOffScore, printed.Contains("voice_missshot"));
		Assert.Equal(shown, game.multiTunbaseInfoTop.playerInfos[0].shootOffLabel.text);
		Assert.Equal(rivalShown, game.multiTunbaseInfoTop.playerInfos[1].shootOffLabel.text);
		Assert.Equal(isMyWin, NetworkManager.Instance.isMyWin);
		Assert.True(game.multiResultContainer.GetComponent<MultiResultController>().CloseButton.activeSelf);
	}

	[Fact]
	public void TurnTimerRunningOutEndsTheTurnWithoutAScore()
	{
		Play(GamePlayMode.Multi_1);
		for (int i = 0; i < 600 && !game.mainPlayer.isPlayerControl; i++)
			EngineLoop.Frame();
		// With no shot, 20.1 seconds is enough for the turn timer to send its time-out packet.
		string printed = Printed(() => EngineLoop.Run(20.1f));
		Assert.Contains("{\"header\":\"TurnTimeOut\"}", printed);
		Assert.True(game.multiTurnTimeOut.activeSelf);
		EngineLoop.Run(2.5f);
		Assert.False(NetworkManager.Instance.isMyTurn);
		// A turn count of 0.5 and a score of 0 show that the timed-out half-turn counted without
		// points.
		Assert.Equal(0.5f, NetworkManager.Instance.turnCount);
		Assert.Equal(0, NetworkManager.Instance.myScore);
	}

	[Fact]
	public void OfflineBattlePlayersShareTheControlsTurnAboutAndTheResultNamesTheWinner()
	{
		Common.mainUserInfo.gold = 500;
		Play(GamePlayMode.OfflineBattle);
		Assert.Same(game.offlineBattlePlayer2, game.rivalPlayer);
		// Shoot with no shooter fires for whichever local player has control, so scores alternate.
		// Player 1 wins 12 + 12 against 1 + 1 and 10 + 10 against 5 + 5.
		foreach (int score in new[] { 12, 1, 12, 1, 10, 5, 10, 5 })
			Shoot(score);
		EngineLoop.Run(8f);
		Assert.Equal(new[] { 0, 0, -1 }, NetworkManager.Instance.turnWinInfo);
		Assert.Equal("PLAYER1 WIN", game.multiResultContainer.GetComponent<MultiResultController>().resultLabel.text);
		// Gold stays at 500 because the offline battle takes no fee and pays no prize.
		Assert.Equal(500, (int)Common.mainUserInfo.gold);
	}
}
