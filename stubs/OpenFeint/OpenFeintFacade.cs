// Replacement for the OpenFeint Android plug-in: a sign-in service that initialises, never has a user logged in, and records what is submitted.
using System.Collections.Generic;
using UnityEngine;

public class OpenFeintFacade
{
	// What the game submitted, in order, for the host to read: (leaderboard id, score) and achievement ids.
	public static readonly List<KeyValuePair<string, int>> submittedScores = new List<KeyValuePair<string, int>>();
	public static readonly List<int> unlockedAchievements = new List<int>();

	private bool initialized;

	public void Init(string appName, string productKey, string productSecret, string appId, int orientation)
	{
		initialized = true;
	}

	public bool isInitialized()
	{
		return initialized;
	}

	public bool isUserLoggedIn()
	{
		return false;
	}

	public void SubmitScore(string leaderboardId, int score)
	{
		submittedScores.Add(new KeyValuePair<string, int>(leaderboardId, score));
	}

	public void UnlockAchievement(int achievementId)
	{
		unlockedAchievements.Add(achievementId);
	}

	public void OpenDashboard()
	{
		Debug.Log("OpenFeint: open dashboard");
	}

	public void LaunchDashboardWithLeaderboardID(string leaderboardId)
	{
		Debug.Log("OpenFeint: open leaderboard " + leaderboardId);
	}

	// No user is logged in, so there are no scores to fetch.
	public AndroidJavaObject GetHighScoresFromLeaderBoardId(string leaderboardId)
	{
		return null;
	}
}
