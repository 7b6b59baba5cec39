using UnityEngine;

/// <summary>
/// A test that plays the game scene as the program starts it, with the profile the test set up.
/// </summary>
public abstract class SceneTest : GameTest
{
	protected InGameManager game;

	protected void Play(GamePlayMode mode, int index = 0)
	{
		Common.mainUserInfo.SaveData();
		GameDataBase.GetInstance().Initialize();
		Program.Start(mode, index);
		game = Common.InGameManager;
	}

	/// <summary>
	/// Waits for the player in control (or for that player), aims at a point of that ring (0 for a miss) and
	/// fires with the controls.
	/// </summary>
	protected void Shoot(int score, PlayerManager shooter = null)
	{
		WaitForControl(shooter);
		float radius = 0 == score ? 2f : StageControllerBase.RingRadius(score) - 0.025f;
		ShootAt(game.stageController.targetBoard.position + new Vector3(radius, 0f, 0f), shooter);
	}

	protected void WaitForControl(PlayerManager shooter = null)
	{
		for (int i = 0; i < 1200 && !(null == shooter ? game.mainPlayer.isPlayerControl || game.rivalPlayer.isPlayerControl : shooter.isPlayerControl); i++)
			EngineLoop.Frame();
	}

	/// <summary>Aims the player in control at the point, allowing for the wind (or not), and fires.</summary>
	protected void ShootAt(Vector3 point, PlayerManager shooter = null, bool isAllowingForWind = true)
	{
		PlayerManager player = shooter ?? (game.mainPlayer.isPlayerControl ? game.mainPlayer : game.rivalPlayer);
		Vector3 aim = BulletController.AimAt(player.userInfo, player.transform.position, point, isAllowingForWind ? game.windVector : Vector3.zero);
		Vector3 now = player.transform.localRotation.eulerAngles;
		Program.Tap("InGameControllerContainer/fireButton OnPress true");
		Program.Tap(string.Format(System.Globalization.CultureInfo.InvariantCulture, "InGameControllerContainer/contButton OnDrag {0},{1}",
			(aim.y - now.y) / PlayerManager.AimSpeed, (now.x - aim.x) / PlayerManager.AimSpeed));
		Program.Tap("InGameControllerContainer/fireButton OnPress false");
		EngineLoop.Run(2.6f);
	}
}
