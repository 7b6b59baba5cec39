// Stand-in for Stan's Assets' Ultimate Mobile game service (sign-in, saved games, leaderboards and
// achievements), which can't be reached here. It is not connected unless a test's own call connects it;
// saved games, scores and achievements are only recorded and printed.
using System.Collections.Generic;
using UnityEngine;

public enum UM_ConnectionState
{
	DISCONNECTED,
	CONNECTED
}

public class UM_GameServiceManager : SA.Common.Pattern.Singleton<UM_GameServiceManager>
{
	UM_ConnectionState state = UM_ConnectionState.DISCONNECTED;

	public readonly Dictionary<string, string> savedGames = new Dictionary<string, string>();
	public readonly Dictionary<string, long> scores = new Dictionary<string, long>();
	public readonly List<string> achievements = new List<string>();

	public UM_ConnectionState ConnectionSate
	{
		get { return state; }
	}

	/// <summary>Not called by the game: a test's own sign-in.</summary>
	public void Connect()
	{
		state = UM_ConnectionState.CONNECTED;
	}

	/// <summary>True when the game was saved, which needs a connection.</summary>
	public bool SaveGame(string saveName, string data)
	{
		if (UM_ConnectionState.CONNECTED != state)
			return false;
		savedGames[saveName] = data;
		Debug.Log("Saved game " + saveName + " (" + data.Length + " characters)");
		return true;
	}

	public void SubmitScore(string leaderboardId, long score)
	{
		scores[leaderboardId] = score;
		Debug.Log("Leaderboard " + leaderboardId + ": " + score);
	}

	public void UnlockAchievement(string achievementId)
	{
		if (!achievements.Contains(achievementId))
			achievements.Add(achievementId);
		Debug.Log("Achievement " + achievementId);
	}
}
