// Replacement for the Prime31 Game Center plug-in: a sign-in service that stays signed out, records the scores and achievements reported to it and shows nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum GameCenterLeaderboardTimeScope
{
	AllTime
}

public static class GameCenterBinding
{
	// What the game reported, in order, for the host to read: (leaderboard id, score) and (achievement id, percent complete).
	public static readonly List<KeyValuePair<string, long>> reportedScores = new List<KeyValuePair<string, long>>();
	public static readonly List<KeyValuePair<string, float>> reportedAchievements = new List<KeyValuePair<string, float>>();

	public static bool isGameCenterAvailable()
	{
		return true;
	}

	// No player signs in here, so the local player stays unauthenticated.
	public static void authenticateLocalPlayer()
	{
	}

	public static string playerAlias()
	{
		return "";
	}

	public static void reportScore(long score, string leaderboardId)
	{
		reportedScores.Add(new KeyValuePair<string, long>(leaderboardId, score));
	}

	public static void reportAchievement(string identifier, float percentComplete)
	{
		reportedAchievements.Add(new KeyValuePair<string, float>(identifier, percentComplete));
	}

	public static void showAchievements()
	{
		Debug.Log("Game Center: show achievements");
	}

	public static void showLeaderboardWithTimeScopeAndCategory(GameCenterLeaderboardTimeScope timeScope, string category)
	{
		Debug.Log("Game Center: show leaderboard " + category + " (" + timeScope + ")");
	}

	public static bool isTwitterAvailable()
	{
		return false;
	}

	public static void tweetHighScore(string message)
	{
		Debug.Log("Game Center: tweet " + message);
	}
}

// One leaderboard row.
public class GameCenterScore
{
	public string alias;
	public DateTime date;
	public int value;

	// Reads "alias", "value" and "date" (seconds since 1970, UTC) from the table.
	public GameCenterScore(Hashtable ht)
	{
		alias = ht["alias"] as string;
		if (ht["value"] != null)
			value = Convert.ToInt32(ht["value"]);
		if (ht["date"] != null)
			date = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(Convert.ToDouble(ht["date"]));
	}
}
