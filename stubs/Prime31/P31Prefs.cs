// Replacement for the Prime31 iCloud plug-in: P31Prefs, the same key/value store as the engine's PlayerPrefs (same keys); iCloud is not available.
using UnityEngine;

public static class P31Prefs
{
	public static bool iCloudAvailable
	{
		get { return false; }
	}

	public static int GetInt(string key, int defaultValue)
	{
		return PlayerPrefs.GetInt(key, defaultValue);
	}

	public static void SetInt(string key, int val)
	{
		PlayerPrefs.SetInt(key, val);
	}

	public static float GetFloat(string key, float defaultValue)
	{
		return PlayerPrefs.GetFloat(key, defaultValue);
	}

	public static void SetFloat(string key, float val)
	{
		PlayerPrefs.SetFloat(key, val);
	}

	// Writes the store out; the local save always succeeds.
	public static bool synchronize()
	{
		PlayerPrefs.Save();
		return true;
	}
}
