using System.Collections;
using UnityEngine;

/// <summary>
/// A stage: its target board, placed within the stage's distances, its time limit, its score and its end.
/// The board's rings are its children named by their score, "12" the centre.
/// </summary>
public class StageControllerBase : MonoBehaviour {
	public StageData stageData;
	public Transform targetBoard;
	/// <summary>How far the board sways to each side, set on the stage's prefab; 0 keeps it still.</summary>
	public float moveRange;

	public bool isTimeOut;
	public StageEndState stageEndState;
	public int currentScore;
	public int currentStep;
	public float remainTime;
	public float waringRemainTime = 10f;
	public bool isRemainTimeStop;
	/// <summary>Set on stages whose targets can all be shot away, which end when none is left.</summary>
	public bool isCheckNoTarget;

	private bool isStopMoveTarget;
	private float moveTime;
	private Vector3 boardBasePosition;

	/// <summary>
	/// The outer radius, in meters, of the ring of that score: from 0.1 for 10 to 1 for 1, and 0.05 for the
	/// centre, 12.
	/// </summary>
	public static float RingRadius(int score)
	{
		return (12 == score) ? 0.05f : (11 - score) * 0.1f;
	}

	void Awake () {
		Common.AttachTargetObject = gameObject;
		stageData = Common.nowStageData;

		targetBoard.localPosition = new Vector3(0f, 0f, Random.Range(stageData.distStart, stageData.distEnd));
		boardBasePosition = targetBoard.localPosition;
		targetBoard.Find("12").localScale = Vector3.one * (RingRadius(12) * 2f);
		for (int score = 1; score <= 10; score++) {
			targetBoard.Find(score.ToString()).localScale = Vector3.one * (RingRadius(score) * 2f);
		}
		transform.Find("MeterSign/End Wall").localPosition = new Vector3(0f, 0f, stageData.distEnd + 10f);
	}

	public void Initialize()
	{
		stageEndState = StageEndState.NotYet;
		isTimeOut = false;
		currentScore = 0;
		currentStep = 0;
		remainTime = (int)stageData.limitTime;
		isRemainTimeStop = false;
		AllStopMoveTarget(true);
	}

	/// <summary>
	/// The targets start moving once the player is ready.
	/// </summary>
	public IEnumerator ReadyGame()
	{
		yield return null;
		AllStopMoveTarget(false);
	}

	/// <summary>
	/// Runs the time limit and the moving targets until the stage ends. The bonus boxes dropped on the stage
	/// are given the layer of their kind, gold or cash, as the bullet and the score count them by it.
	/// </summary>
	public IEnumerator LogicUpdate()
	{
		while (StageEndState.NotYet == stageEndState) {
			if (0 < (int)stageData.limitTime && !isRemainTimeStop && !isTimeOut) {
				remainTime -= Time.deltaTime;
				if (0f >= remainTime) {
					remainTime = 0f;
					isTimeOut = true;
				}
			}

			if (!isStopMoveTarget) {
				moveTime += Time.deltaTime;
				targetBoard.localPosition = boardBasePosition + new Vector3(Mathf.Sin(moveTime) * moveRange, 0f, 0f);
			}

			foreach (Transform child in transform) {
				if (child.name.StartsWith("ParachuteBox") && 0 == child.gameObject.layer) {
					child.gameObject.layer = LayerMask.NameToLayer(child.name.Contains("Cash") ? "BonusCash" : "BonusGold");
				}
			}
			yield return null;
		}
	}

	public void AllStopMoveTarget(bool isStop)
	{
		isStopMoveTarget = isStop;
	}

	/// <summary>
	/// Sways the board around where it now is, after it was moved.
	/// </summary>
	public void ResetTargetBoardMovePosition()
	{
		boardBasePosition = targetBoard.localPosition;
	}

	/// <summary>
	/// Ends the stage when the bullets or the time have run out, or when forced: Success with the bronze
	/// medal's score or more, else Fail. True once the stage has ended.
	/// </summary>
	public bool CheckEndGame(bool isForce)
	{
		if (StageEndState.NotYet != stageEndState) {
			return true;
		}
		if (!isForce && !isTimeOut && 0 < Common.InGameManager.mainPlayer.equipGunController.remainBulletCount) {
			return false;
		}
		stageEndState = (stageData.score0 <= currentScore) ? StageEndState.Success : StageEndState.Fail;
		return true;
	}
}
