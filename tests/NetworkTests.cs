/*
 * Runs Multi_1 as a network room game and checks both the packets it sends and the handling of
 * packets it receives. The constructor sets the static room flag before Play, which keeps the
 * computer player off, and captures the first second's output. Dispose clears that flag so later
 * tests start outside a room. Deliver passes a JSON packet to the service as if from the rival,
 * then advances three seconds so its handler runs.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// A multiplayer game in a network room, which only a test's own call can join here.
/// </summary>
public class NetworkTests : SceneTest
{
	string printed;

	public NetworkTests()
	{
		Common.mainUserInfo.currentStageIndex = 1;
		MultiplayerService.isInRoom = true;
		Play(GamePlayMode.Multi_1);
		printed = Printed(() => EngineLoop.Run(1f));
	}

	public override void Dispose()
	{
		MultiplayerService.isInRoom = false;
		base.Dispose();
	}

	static string Deliver(string packet)
	{
		return Printed(() => { MultiplayerService.Deliver(packet); EngineLoop.Run(3f); });
	}

	[Fact]
	public void MyTurnsPacketsGoToTheRivalAsJson()
	{
		Assert.False(MultiAIManager.Instance.isMultiAIStart);
		Assert.Contains("Multiplayer sends {\"header\":\"LoadingComplete\"}", printed);
		// The rival's loading-complete packet is answered with a start-wait packet, after which
		// the main player has control.
		Assert.Contains("\"header\":\"StartWait\"}", Deliver("{\"header\":\"LoadingComplete\"}"));
		Assert.True(game.mainPlayer.isPlayerControl);
		printed = Printed(() => Shoot(12, game.mainPlayer));
		Assert.Contains("{\"header\":\"EquipWeapon\"}", printed);
		Assert.Contains("\"header\":\"MoveAim\"}", printed);
		Assert.Contains("\"header\":\"ShootBullet\"}", printed);
		Assert.Equal(12, NetworkManager.Instance.myScore);
		Assert.False(NetworkManager.Instance.isMyTurn);
		// The emoticon index is read from the selected GameObject's name, here 3.
		Assert.Contains("{\"emoticonIndex\":3,\"header\":\"EmoticonChat\"}", Printed(() => game.OnSelectedEmoticon(new GameObject("3"))));
		Assert.Equal("emoticon_3", game.multiTunbaseInfoTop.playerInfos[0].emoticon.spriteName);
	}

	[Fact]
	public void RivalsPacketsReachTheirHandlers()
	{
		// With isFirstPlayer false the rival moves first, so the game is restarted and the rival's
		// start-wait packet sets the wind.
		NetworkManager.Instance.isFirstPlayer = false;
		Play(GamePlayMode.Multi_1);
		EngineLoop.Run(1f);
		Deliver("{\"header\":\"StartWait\",\"windX\":\"0.5\",\"windY\":\"0\",\"windZ\":\"0\"}");
		Assert.Equal(new Vector3(0.5f, 0f, 0f), game.windVector);
		Assert.Equal("PLAYER2", game.playerTurnGroup.GetComponent<UILabel>().text);
		Deliver("{\"header\":\"ChangeWeapon\",\"bulletIndex\":1,\"rifleIndex\":2,\"scopeIndex\":1,\"armIndex\":1}");
		Assert.Equal(2, (int)Common.rivalUserInfo.currentRiffleIndex);
		Assert.Equal(36f, game.rivalPlayer.equipGunController.sightCamera.fieldOfView);
		Deliver("{\"header\":\"EmoticonChat\",\"emoticonIndex\":4}");
		Assert.Equal("emoticon_4", game.multiTunbaseInfoTop.playerInfos[1].emoticon.spriteName);

		Vector3 centre = game.stageController.targetBoard.position;
		// InvariantCulture keeps a decimal point in the coordinates whatever the machine's
		// culture, and the doubled braces are literal braces. A hit 0.15 to the side of the
		// centre, at the board's depth, scores 9 and hands the turn back.
		Deliver(string.Format(System.Globalization.CultureInfo.InvariantCulture,
			"{{\"header\":\"ShootBullet\",\"rotX\":\"0\",\"rotY\":\"0\",\"rotZ\":\"0\",\"hitX\":\"0.15\",\"hitY\":\"0\",\"hitZ\":\"{0}\"}}", centre.z));
		Assert.Equal(9, NetworkManager.Instance.rivalScore);
		Assert.True(NetworkManager.Instance.isMyTurn);
		Deliver("{\"header\":\"TurnTimeOut\"}");
		Assert.False(NetworkManager.Instance.isMyTurn);
	}

	[Fact]
	public void RivalLeavingWinsTheGameAndALostConnectionOrAPauseLeavesIt()
	{
		MultiplayerService.RivalLeft();
		Assert.Equal("Your rival has left the game.", DialogText());
		Dialog().OnOK();
		EngineLoop.Run(3f);
		Assert.Equal("WIN\nThe rival left.", game.multiResultContainer.GetComponent<MultiResultController>().resultLabel.text);

		Play(GamePlayMode.Multi_1);
		MultiplayerService.ConnectionLost();
		Assert.Equal("The connection was closed.", DialogText());
		Dialog().OnOK();
		EngineLoop.Run(1f);
		Assert.Equal("1_Lobby", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

		// The flag is set again so this game runs in a room. Pausing the application then leaves
		// it, drops the connection and shows the closed-connection dialog.
		MultiplayerService.isInRoom = true;
		Play(GamePlayMode.Multi_1);
		Assert.Contains("Multiplayer: left the room.", Printed(() => EngineLoop.SendApplicationPause(true)));
		Assert.False(NetworkManager.Instance.isConnected);
		Assert.Equal("The connection was closed.", DialogText());
	}
}
