using System.Collections;
using UnityEngine;

/// <summary>
/// The end of a two-player game: who won, and each set's winner. InGameManager shows its close button.
/// </summary>
public class MultiResultController : MonoBehaviour {
	public GameObject CloseButton;
	public UILabel resultLabel;
	public UILabel[] setResultLabels;

	void Awake () {
		CloseButton.SetActive(false);
	}

	public IEnumerator ShowResult(bool isMyWin, int[] turnWinInfo, bool isRivalDisconnected)
	{
		resultLabel.text = (isMyWin ? "WIN" : "LOSE") + (isRivalDisconnected ? "\nThe rival left." : string.Empty);
		yield return ShowSets(turnWinInfo, "WIN", "LOSE");
	}

	public IEnumerator ShowResultOfflineBattle(bool isMyWin, int[] turnWinInfo)
	{
		resultLabel.text = isMyWin ? "PLAYER1 WIN" : "PLAYER2 WIN";
		yield return ShowSets(turnWinInfo, "PLAYER1", "PLAYER2");
	}

	/// <summary>
	/// Each set's winner in turn (0 the player, 1 the rival, 2 a draw; -1 not played).
	/// </summary>
	private IEnumerator ShowSets(int[] turnWinInfo, string myName, string rivalName)
	{
		for (int i = 0; i < turnWinInfo.Length; i++) {
			string[] names = { myName, rivalName, "DRAW" };
			setResultLabels[i].text = (0 <= turnWinInfo[i]) ? names[turnWinInfo[i]] : "-";
			yield return new WaitForSeconds(0.3f);
		}
	}
}
