using Assets.Scripts.Util;
using UnityEngine;

/// <summary>
/// The single modes' top bar: the score, with the best score (single mode) or the bullets left (mini).
/// </summary>
public class SingleModeTopInfoContainer : MonoBehaviour {
	public UILabel scoreLabel;
	public UILabel bestScoreLabel;
	public UILabel remainBulletLabel;

	public void Initialize(int bestScore)
	{
		scoreLabel.text = "0";
		bestScoreLabel.text = bestScore.FormatComma();
		bestScoreLabel.gameObject.SetActive(true);
		remainBulletLabel.gameObject.SetActive(false);
	}

	public void InitializeMini(int limitBullet)
	{
		scoreLabel.text = "0";
		remainBulletLabel.text = limitBullet.ToString();
		remainBulletLabel.gameObject.SetActive(true);
		bestScoreLabel.gameObject.SetActive(false);
	}

	public void AddScore(int totalScore)
	{
		scoreLabel.text = totalScore.FormatComma();
	}
}
