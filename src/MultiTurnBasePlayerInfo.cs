using UnityEngine;

/// <summary>
/// A player's part of the two-player top bar: the set's score, a trophy for each set, the shoot-off distance
/// and the emoticon sent.
/// </summary>
public class MultiTurnBasePlayerInfo : MonoBehaviour {
	public const float EmoticonShowTime = 3f;

	public UILabel scoreLabel;
	public UILabel shootOffLabel;
	public UISprite[] winTrophies;
	public UISprite emoticon;

	private int setCount;
	private float emoticonHideTime;

	public void Initialize()
	{
		setCount = 0;
		scoreLabel.text = "0";
		shootOffLabel.text = "-";
		foreach (UISprite trophy in winTrophies) {
			trophy.spriteName = "trophy_empty";
		}
		emoticon.gameObject.SetActive(false);
	}

	/// <summary>
	/// The next set's trophy, won or lost.
	/// </summary>
	public void SetWinTrophy(bool isWin)
	{
		winTrophies[setCount].spriteName = isWin ? "trophy_win" : "trophy_lose";
		setCount++;
	}

	public void SetEmoticon(int emoticonIndex)
	{
		emoticon.spriteName = "emoticon_" + emoticonIndex;
		emoticon.gameObject.SetActive(true);
		emoticonHideTime = Time.time + EmoticonShowTime;
	}

	void Update () {
		if (emoticon.gameObject.activeSelf && emoticonHideTime <= Time.time) {
			emoticon.gameObject.SetActive(false);
		}
	}
}
