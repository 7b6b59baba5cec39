using System.Collections;
using UnityEngine;

/// <summary>
/// The computer rival of a multiplayer game played without a network room. When the rival has the control,
/// it aims for a ring and fires by itself: one better than the player's last score, if it can.
/// </summary>
public class MultiAIManager : SA.Common.Pattern.Singleton<MultiAIManager> {
	public const float ThinkTime = 1.5f;

	public bool isMultiAIStart;
	/// <summary>The player's last score; -1 after the rival's own shot.</summary>
	public int myBeforeScore = -1;

	private bool isAiming;

	void Update () {
		if (isMultiAIStart && !isAiming && null != Common.InGameManager && Common.InGameManager.rivalPlayer.isPlayerControl) {
			StartCoroutine(PlayTurn(Common.InGameManager.rivalPlayer));
		}
	}

	/// <summary>
	/// The ring the rival aims for next.
	/// </summary>
	public int GetTargetNo()
	{
		return (0 < myBeforeScore) ? Mathf.Clamp(myBeforeScore + 1, 1, 10) : Random.Range(6, 11);
	}

	private IEnumerator PlayTurn(PlayerManager rival)
	{
		isAiming = true;
		yield return new WaitForSeconds(ThinkTime);
		if (rival.isPlayerControl) {
			// A point in the middle of the ring's band, on a random side of the centre.
			float radius = StageControllerBase.RingRadius(GetTargetNo()) - 0.025f;
			float angle = Random.Range(0f, 6.2832f);
			Vector3 point = Common.InGameManager.stageController.targetBoard.position + new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0f) * radius;
			rival.transform.localRotation = Quaternion.Euler(BulletController.AimAt(rival.userInfo, rival.transform.position, point, Common.InGameManager.windVector));
			rival.OnShoot();
		}
		isAiming = false;
	}
}
