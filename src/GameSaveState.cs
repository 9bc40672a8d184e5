/*
 * Static save state shared by the whole game: Awake loads settings, unlocks, lobby progress and
 * objective flags from P31Prefs into static fields, and the static methods change those fields and
 * write the matching keys back. Other code reads the fields directly, so they hold only defaults
 * until an instance of this component has run Awake. Level and checkpoint writes reach storage
 * only while inStoryMode is true, and ResetLevelCheckpoint reloads the stored pair.
 */
using UnityEngine;

public class GameSaveState : MonoBehaviour
{
	public static int beatenMirrorLevel;

	public static int beatenBoilerLevel;

	public static int fightingLobbyMinions;

	public static int beatLobbyMinions;

	public static int watchedJortsBroCutscene;

	public static int watchedFatBroCutscene;

	public static float grenadeColor;

	public static int invertToggle;

	public static bool displayFps = true;

	public static int unlockedGrenadeTrail;

	public static int unlockedShotgun;

	public static int unlockedUzi;

	public static int lastLevel = -1;

	public static int lastCheckpoint = -1;

	public static float lookSensitivity = 0.5f;

	public static float musicVolume = 1f;

	public static float sfxVolume = 1f;

	public static int autoLockToggle = 1;

	public static bool oilRigAvailable = true;

	public static bool isLiteVersion;

	public static int objectiveInfiltrate = 2;

	public static int objectiveInvestigate = 2;

	public static int objectiveGather = 2;

	public static int objectiveControl = 1;

	public static int objectiveEscape;

	public static int objectiveOpenedFolder;

	public static bool inStoryMode = true;

	public static int returnFromSelectedLevel = -1;

	public static int levelsUnlocked = -1;

	public static bool finishedTutorialLevel;

	public static bool returnFromBeatOfficeTwo;

	public static int surplusPoints;

	public static bool usedMachineGunThisLevel;

	private void Awake()
	{
		// -1 is Unity's SleepTimeout.NeverSleep, so the device screen does not dim while the game
		// runs.
		Screen.sleepTimeout = -1;
		ChievoManager.WakeTheFuckup();
		UpgradeManager.Initialize();
		lastLevel = P31Prefs.GetInt("LastLevel", -1);
		lastCheckpoint = P31Prefs.GetInt("LastCheckpoint", -1);
		lookSensitivity = P31Prefs.GetFloat("LookSensitivity", 0.35f);
		musicVolume = P31Prefs.GetFloat("MusicVolume", 1f);
		// The stored SFX volume also becomes the global AudioListener volume, so every sound
		// source is scaled by it.
		sfxVolume = (AudioListener.volume = P31Prefs.GetFloat("SfxVolume", 1f));
		autoLockToggle = P31Prefs.GetInt("AutoLockToggle", 1);
		invertToggle = P31Prefs.GetInt("InvertToggle", 0);
		unlockedGrenadeTrail = P31Prefs.GetInt("UnlockedGrenadeTrail", 0);
		grenadeColor = P31Prefs.GetFloat("GrenadeColor", 0f);
		unlockedShotgun = P31Prefs.GetInt("UnlockedShotgun", 0);
		unlockedUzi = P31Prefs.GetInt("UnlockedUzi", 0);
		beatenBoilerLevel = P31Prefs.GetInt("BeatenBoilerLevel", 0);
		beatenMirrorLevel = P31Prefs.GetInt("BeatenMirrorLevel", 0);
		fightingLobbyMinions = P31Prefs.GetInt("FightingLobbyMinions", 0);
		beatLobbyMinions = P31Prefs.GetInt("BeatLobbyMinions", 0);
		objectiveInfiltrate = P31Prefs.GetInt("ObjectiveInfiltrate", 2);
		objectiveInvestigate = P31Prefs.GetInt("ObjectiveInvestigate", 2);
		objectiveGather = P31Prefs.GetInt("ObjectiveGather", 2);
		objectiveControl = P31Prefs.GetInt("ObjectiveControl", 2);
		objectiveEscape = P31Prefs.GetInt("ObjectiveEscape", 2);
		objectiveOpenedFolder = P31Prefs.GetInt("ObjectiveOpenedFolder", 0);
		// The flag is stored as an int: only 1 counts as true, and any other stored value reads as
		// false.
		finishedTutorialLevel = ((P31Prefs.GetInt("FinishedTutorialLevel", 0) == 1) ? true : false);
		levelsUnlocked = P31Prefs.GetInt("LevelsUnlocked", -1);
		Debug.Log("evels unlocked: " + levelsUnlocked);
		surplusPoints = P31Prefs.GetInt("SurplusPoints", 0);
		Controller.Init();
	}

	/// <summary>
	/// Only raises the unlocked level, never lowers it. With levelsUnlocked 3, UnlockLevel(2)
	/// changes nothing, while UnlockLevel(5) sets 5 and saves it.
	/// </summary>
	public static void UnlockLevel(int levelId)
	{
		Debug.Log("level unlocked " + levelsUnlocked + " level id" + levelId);
		if (levelsUnlocked < levelId)
		{
			levelsUnlocked = levelId;
			P31Prefs.SetInt("LevelsUnlocked", levelsUnlocked);
		}
	}

	/// <summary>
	/// Outside story mode the value changes only in memory, and ResetLevelCheckpoint later brings
	/// back the last story-mode value from storage.
	/// </summary>
	public static void SetLastLevel(int level)
	{
		if (inStoryMode)
		{
			P31Prefs.SetInt("LastLevel", level);
		}
		lastLevel = level;
	}

	/// <summary>
	/// Same rule as SetLastLevel: the checkpoint is persisted only in story mode.
	/// </summary>
	public static void SetLastCheckpoint(int checkpoint)
	{
		if (inStoryMode)
		{
			P31Prefs.SetInt("LastCheckpoint", checkpoint);
		}
		lastCheckpoint = checkpoint;
	}

	/// <summary>
	/// Drops any in-memory level and checkpoint that were not persisted, such as those set outside
	/// story mode, and reloads the stored values, or -1 if none.
	/// </summary>
	public static void ResetLevelCheckpoint()
	{
		lastLevel = P31Prefs.GetInt("LastLevel", -1);
		lastCheckpoint = P31Prefs.GetInt("LastCheckpoint", -1);
	}

	/// <summary>
	/// Clears all four lobby progress flags in memory and in storage, so the lobby plays again from
	/// the start.
	/// </summary>
	public static void ResetJupiterLobby()
	{
		beatenMirrorLevel = 0;
		beatenBoilerLevel = 0;
		beatLobbyMinions = 0;
		fightingLobbyMinions = 0;
		P31Prefs.SetInt("BeatenBoilerLevel", 0);
		P31Prefs.SetInt("BeatenMirrorLevel", 0);
		P31Prefs.SetInt("BeatLobbyMinions", 0);
		P31Prefs.SetInt("FightingLobbyMinions", 0);
	}

	/// <summary>
	/// Objective 0 ignores state and restarts the chain: infiltrate becomes 1, and the folder flag
	/// and the other four become 0. Ids 1 to 5 set one objective to state, and any other id does
	/// nothing.
	/// </summary>
	public static void UpdateObjective(int objective, int state)
	{
		if (objective == 0)
		{
			objectiveOpenedFolder = 0;
			P31Prefs.SetInt("ObjectiveOpenedFolder", 0);
			objectiveInfiltrate = 1;
			P31Prefs.SetInt("ObjectiveInfiltrate", 1);
			objectiveInvestigate = 0;
			P31Prefs.SetInt("ObjectiveInvestigate", 0);
			objectiveGather = 0;
			P31Prefs.SetInt("ObjectiveGather", 0);
			objectiveControl = 0;
			P31Prefs.SetInt("ObjectiveControl", 0);
			objectiveEscape = 0;
			P31Prefs.SetInt("ObjectiveEscape", 0);
		}
		if (objective == 1)
		{
			objectiveInfiltrate = state;
			P31Prefs.SetInt("ObjectiveInfiltrate", state);
		}
		if (objective == 2)
		{
			objectiveInvestigate = state;
			P31Prefs.SetInt("ObjectiveInvestigate", state);
		}
		if (objective == 3)
		{
			objectiveGather = state;
			P31Prefs.SetInt("ObjectiveGather", state);
		}
		if (objective == 4)
		{
			objectiveControl = state;
			P31Prefs.SetInt("ObjectiveControl", state);
		}
		if (objective == 5)
		{
			objectiveEscape = state;
			P31Prefs.SetInt("ObjectiveEscape", state);
		}
	}
}
