using UnityEngine;

/// <summary>
/// The two-player modes' top bar: each player's part (0 the player, 1 the rival), the set, and the turn
/// timer, which sends eventListenerFunction to eventListener when it runs out.
/// </summary>
public class MultiTurnBaseTopInfoContaier : MonoBehaviour {
	public const float TurnTime = 20f;

	public GameObject eventListener;
	public string eventListenerFunction;
	public MultiTurnBasePlayerInfo[] playerInfos;
	public UILabel setLabel;
	public UILabel offlineBattleSetLabel;
	public UILabel timerLabel;

	private float remainTurnTime;
	private bool isTimerRun;

	public void Initialize()
	{
		foreach (MultiTurnBasePlayerInfo playerInfo in playerInfos) {
			playerInfo.Initialize();
		}
		ResetTimer(true);
	}

	/// <summary>
	/// The timer back to the full turn, stopped, in the colour of whose turn it is.
	/// </summary>
	public void ResetTimer(bool isMyTurn)
	{
		isTimerRun = false;
		remainTurnTime = TurnTime;
		timerLabel.text = TurnTime.ToString("0");
		timerLabel.color = isMyTurn ? Color.white : Color.red;
	}

	public void PauseTimer()
	{
		isTimerRun = false;
	}

	public void StartTimer()
	{
		isTimerRun = true;
	}

	void Update () {
		if (!isTimerRun) {
			return;
		}
		remainTurnTime -= Time.deltaTime;
		timerLabel.text = Mathf.Max(0, (int)remainTurnTime + 1).ToString();
		if (0f >= remainTurnTime) {
			isTimerRun = false;
			timerLabel.text = "0";
			eventListener.SendMessage(eventListenerFunction, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void ResetScore(bool isMine, int score)
	{
		playerInfos[isMine ? 0 : 1].scoreLabel.text = score.ToString();
	}

	public void ResetShootOffValue(bool isMine)
	{
		playerInfos[isMine ? 0 : 1].shootOffLabel.text = "-";
	}

	/// <summary>
	/// A shoot-off shot's distance from the centre; float.MaxValue for a miss.
	/// </summary>
	public void SetShootOffValue(bool isMine, float distance)
	{
		playerInfos[isMine ? 0 : 1].shootOffLabel.text = (float.MaxValue == distance) ? "MISS" : distance.ToString("0.##") + "m";
	}
}
