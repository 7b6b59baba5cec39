using UnityEngine;

/// <summary>
/// The stage mode's top bar: the goal, the score and the bullets left.
/// </summary>
public class StageInfoTopInfoContainer : MonoBehaviour {
	public UILabel goalLabel;
	public UILabel scoreLabel;
	public UILabel remainBulletLabel;

	private int score;

	public void Initialize(string goalText, int limitBullet)
	{
		goalLabel.text = goalText;
		remainBulletLabel.text = limitBullet.ToString();
		score = 0;
		scoreLabel.text = "0";
	}

	public void AddScore(int addScore)
	{
		score += addScore;
		scoreLabel.text = score.ToString();
	}
}
