/*
 * Tracks achievements and player statistics in static fields, loads them from P31Prefs, writes
 * them back, and reports awards through GameCenterBinding. WakeTheFuckup loads the stored flags,
 * lifetime stats and per-level top scores. InitOnPlayerStart must cache the player's
 * WeaponManager2 before any non-grenade kill, because EnemyKilled goes through CheckWeaponChievo,
 * which asks that component for the equipped weapon. Kills first build up in temp counters;
 * SaveEnemyKills and OnCheckPointStatDump then add them to the session and lifetime totals, store
 * them and clear the counters. Most award methods check a 0/1 flag first, and the medal methods
 * score topLevelScore against the goals held by a LevelInfoGUI.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Every member is static, so the values last for the whole process and all callers share them,
/// whether or not an instance of this component exists.
/// </summary>
public class ChievoManager : MonoBehaviour {
    /// <summary>
    /// InitOnPlayerStart sets this from the object named Player, and it stays null until then.
    /// </summary>
    public static WeaponManager2 weapon;
	
	//Boss
	//Level 1
	public static int chievoBeatTheGame = 0;
	/// <summary>
	/// Achievement flags hold 0 until earned and 1 afterward. WakeTheFuckup reloads most of them
	/// from keys made of the field name with a capital first letter.
	/// </summary>
	public static int chievoBeatTheGameNoDeaths = 0;
	public static int chievoTwoBirds = 0;
	public static int chievo3sCompany = 0;
	public static int chievoHomieDont = 0;
	public static int chievoHotPotato = 0;
	public static int chievoRockBlocked = 0;
	public static int chievoFireSnuff = 0;
    public static int chievoEnemiesKilled = 0;

    public static int chievoPistolKill = 0;
    public static int chievoUziKill = 0;
    public static int chievoShotgunKill = 0;
    public static int chievoM16Kill = 0;
    public static int chievoGrenadeKill = 0;
    public static int chievoLauncherKill = 0;
	
	//Level 2
	public static int chievoBeatBrain = 0;
	public static int chievoSpeedBrain = 0;
	
	//Level 3
	public static int chievoBeatHemo = 0;
	public static int chievoHemoPipesLeft = 0;
	public static int chievoBeatAneurism = 0;

    /// <summary>
    /// Frame numbers of recent kills, which SetTwoBirds uses to count kills on the same frame. They
    /// are stored as boxed ints, so each read casts back to int.
    /// </summary>
    static ArrayList enemyDeath = new ArrayList();
    /// <summary>
    /// Threshold for BeatBrain's speed award: end minus start must be strictly below this value.
    /// </summary>
    static float brainVictoryForSpeed = 30;
    static int[] enemiesKilledRange = new int[] { 25, 50, 100, 200, 99999999 };

	//Doctor
	
    public static int chievoNeedleJunkie = 0;
	public static int chievoPillPopper = 0;
	public static int chievoHighOnLife = 0;
	
	//Boss
	//Facility
	public static int chievoFirstUpgrade = 0;
	public static int chievoFullSkill = 0;
	public static int chievoAllUpgrades = 0;

    /// <summary>
    /// WakeTheFuckup sets this to 1 when the pistol, shotgun, Uzi, M16 and grenade flags are all 1.
    /// The launcher flag is not part of that sum.
    /// </summary>
    static int allWeaponChievosUnlocked = 0;
	
	//Everyone
	public static int chievoJumpman = 0;
	public static int chievoSlowDraw = 0;
	public static int chievoQuickDraw = 0;
	public static int chievoGastricBypass = 0;
	public static int chievoTheEnd = 0;
	public static int chievoBeatBeefCake = 0; 
	
	/// <summary>
	/// Declaration order gives None &lt; Normal &lt; Hard, and UpdateHighestDifficulty relies on
	/// that order when it compares values.
	/// </summary>
	public enum Difficulty { None, Normal, Hard };
	
	//Scoreboard
	public static int chievoSilverMedals = 0;
	public static int chievoGoldMedals = 0;
	public static int chievoPlatinumMedals = 0;
	public static int chievoOneSilver = 0;
	public static int chievoAllSilver = 0;
	public static int chievoOneGold = 0;
	public static int chievoAllGold = 0;
	public static int chievoOnePlatinum = 0;
	public static int chievoAllPlatinum = 0;

    static float enemyPercentage = 0;

    /// <summary>
    /// Per-checkpoint buffers. Each kill is counted here first, and SaveEnemyKills and
    /// OnCheckPointStatDump move the counts into the session and lifetime totals and reset these to
    /// zero.
    /// </summary>
    public static int tempMinionsKilled = 0;
    public static int tempRocketMinionsKilled = 0;
    public static int tempLaserBotsKilled = 0;
    public static int tempPropsKilled = 0;
    public static int tempPistolKills = 0;
    public static int tempShotgunKills = 0;
    public static int tempUziKills = 0;
    public static int tempM16Kills = 0;
    public static int tempGrenadeKills = 0;
    public static int tempLauncherKills = 0;
	//Score
	public static int[] tempLevelScore = new int[11];
	public static int[] topLevelScore = new int[11];
	
	//Stats
	public static int highScore = 0;
	/// <summary>
	/// PostLevelScore adds every score it receives to this running total.
	/// </summary>
	public static int playthroughScore = 0;
	/// <summary>
	/// ContinueGame restores these session stats from P31Prefs, and ResetForNewGame zeroes their
	/// stored copies.
	/// </summary>
	public static int statsPlayerDeaths = 0;
	public static int statsMinionsKilled = 0;
	public static int statsRocketMinionsKilled = 0;
	public static int statsLaserBotsKilled = 0;
	
	
	public static int statsPistolKills = 0;
    public static int statsShotgunKills = 0;
    public static int statsUziKills = 0;
    public static int statsM16Kills = 0;
    public static int statsGrenadeKills = 0;
    public static int statsLauncherKills = 0;
	
	//Lifetime Stats
	public static int statsLifetimePlayerDeaths = 0;
	public static int statsLifetimeMinionsKilled = 0;
	public static int statsLifetimeRocketMinionsKilled = 0;
	public static int statsLifetimeLaserBotsKilled = 0;
	public static int statsLifetimePropsKilled = 0;
	
	public static int statsLifetimePistolKills = 0;
	public static int statsLifetimeShotgunKills = 0;
	public static int statsLifetimeUziKills = 0;
	public static int statsLifetimeM16Kills = 0;
	public static int statsLifetimeGrenadeKills = 0;
	public static int statsLifetimeLauncherKills = 0;
	
	//Highscore
	public static int statsLifetimePoints = 0;


    /// <summary>
    /// gameDifficulty is the setting for the current run, and highedDifficultyBeat only rises,
    /// through UpdateHighestDifficulty.
    /// </summary>
    public static Difficulty gameDifficulty = Difficulty.Normal;
    public static Difficulty highedDifficultyBeat = Difficulty.None;

	
	/// <summary>
	/// Loads the stored flags and stats into memory, using 0 for any key that was never saved. It
	/// has to run before the award methods, because they decide from the in-memory flags whether an
	/// award is new.
	/// </summary>
	public static void WakeTheFuckup()
	{
		//Level 1
        chievo3sCompany = P31Prefs.GetInt("Chievo3sCompany", 0);
		chievoBeatTheGame = P31Prefs.GetInt("ChievoBeatTheGame", 0);
		chievoBeatTheGameNoDeaths = P31Prefs.GetInt("ChievoBeatTheGameNoDeaths", 0);
		chievoTwoBirds = P31Prefs.GetInt("ChievoTwoBirds", 0);
		chievoHomieDont = P31Prefs.GetInt("ChievoHomieDont", 0);
		chievoHotPotato = P31Prefs.GetInt("ChievoHotPotato", 0);
		chievoRockBlocked = P31Prefs.GetInt("ChievoRockBlocked", 0);
		chievoFireSnuff = P31Prefs.GetInt("ChievoFireSnuff", 0);
		chievoEnemiesKilled = P31Prefs.GetInt("ChievoEnemiesKilled", 0);
		
		//Level 2
		chievoBeatBrain = P31Prefs.GetInt("ChievoBeatBrain", 0);
		chievoSpeedBrain = P31Prefs.GetInt("ChievoSpeedBrain", 0);
		//Level 3
		chievoHemoPipesLeft = P31Prefs.GetInt("ChievoHemoPipesLeft", 0);
		chievoBeatHemo = P31Prefs.GetInt("ChievoBeatHemo", 0);
		chievoBeatAneurism = P31Prefs.GetInt("ChievoBeatAneurism", 0);
		chievoPistolKill = P31Prefs.GetInt("ChievoPistolKill", 0);
        chievoUziKill = P31Prefs.GetInt("ChievoUziKill", 0);
        chievoShotgunKill = P31Prefs.GetInt("ChievoShotgunKill", 0);
        chievoM16Kill = P31Prefs.GetInt("ChievoM16Kill", 0);
        chievoGrenadeKill = P31Prefs.GetInt("ChievoGrenadeKill", 0);
        // Counts how many of the five weapon flags are earned. For example, pistol, shotgun and
        // Uzi earned gives 3, so allWeaponChievosUnlocked keeps its current value.
        int allWeaponsUnlocked = chievoPistolKill + chievoShotgunKill + chievoUziKill + chievoM16Kill + chievoGrenadeKill;
        if (allWeaponsUnlocked == 5)
        {
            allWeaponChievosUnlocked = 1;
        }
		//Doctor
		chievoNeedleJunkie = P31Prefs.GetInt("ChievoNeedleJunkie", 0);
		chievoPillPopper = P31Prefs.GetInt("ChievoPillPopper", 0);
		chievoHighOnLife = P31Prefs.GetInt("ChievoHighOnLife", 0);
		//Boss
		//Facility
		chievoFirstUpgrade = P31Prefs.GetInt("ChievoFirstUpgrade", 0);
		chievoFullSkill = P31Prefs.GetInt("ChievoFullSkill", 0);
		chievoAllUpgrades= P31Prefs.GetInt("ChievoAllUpgrades", 0);
		//Everyone
		chievoJumpman = P31Prefs.GetInt("ChievoJumpman", 0);
		chievoSlowDraw = P31Prefs.GetInt("ChievoSlowDraw", 0);
		// The key is spelled ChievoQuckDraw here and in QuickDraw, so the two spellings have to
		// change together.
		chievoQuickDraw = P31Prefs.GetInt("ChievoQuckDraw", 0);
		chievoGastricBypass = P31Prefs.GetInt("ChievoGastricBypass", 0);
		chievoTheEnd= P31Prefs.GetInt("ChievoTheEnd", 0);
        chievoBeatBeefCake = P31Prefs.GetInt("ChievoBeatBeefCake", 0);


        //Lifetime Stats
		statsLifetimePlayerDeaths = P31Prefs.GetInt("StatsLifetimePlayerDeaths", 0);
		statsLifetimeLaserBotsKilled = P31Prefs.GetInt("StatsLifetimeLaserBotsKilled", 0);
		statsLifetimeRocketMinionsKilled = P31Prefs.GetInt("StatsLifetimeRocketMinionsKilled", 0);
		statsLifetimeMinionsKilled = P31Prefs.GetInt("StatsLifetimeMinionsKilled", 0);
		statsLifetimePropsKilled = P31Prefs.GetInt("StatsLifetimePropsKilled", 0);
		
		statsLifetimeM16Kills = P31Prefs.GetInt("StatsLifetimeM16Kills", 0);
		statsLifetimePistolKills = P31Prefs.GetInt("StatsLifetimePistolKills", 0);
		statsLifetimeUziKills = P31Prefs.GetInt("StatsLifetimeUziKills", 0);
		statsLifetimeShotgunKills = P31Prefs.GetInt("StatsLifetimeShotgunKills", 0);
		statsLifetimeGrenadeKills = P31Prefs.GetInt("StatsLifetimeGrenadeKills", 0);
		statsLifetimeLauncherKills = P31Prefs.GetInt("StatsLifetimeLauncherKills", 0);
		statsLifetimePoints = P31Prefs.GetInt("StatsLifetimePoints", 0);
        
		//Score
		for (int i = 0; i < (GameSaveState.oilRigAvailable ? 11 : 7); i++)
		{
			topLevelScore[i] = P31Prefs.GetInt("HighScoreLevel" + i.ToString(), 0);
			Muse.Log(i.ToString() + " " + topLevelScore[i]);
			highScore += topLevelScore[i];
		}
		
		//Scroeboard
		chievoOneSilver = P31Prefs.GetInt("OneSilver", 0);
		chievoOneGold = P31Prefs.GetInt("OneGold", 0);
		chievoOnePlatinum = P31Prefs.GetInt("OnePlatinum", 0);
		chievoAllSilver = P31Prefs.GetInt("AllSilver", 0);
		chievoAllGold = P31Prefs.GetInt("AllGold", 0);
		chievoAllPlatinum = P31Prefs.GetInt("AllPlatinum", 0);

	}
	
    /// <summary>
    /// Needs the Player object to exist. If GameObject.Find finds no such object it returns null,
    /// and the GetComponent call on it throws.
    /// </summary>
    public static void InitOnPlayerStart()
    {
        weapon = GameObject.Find("Player").GetComponent<WeaponManager2>();
    }
	/// <summary>
	/// Zeroes only the stored session stats. The static fields keep their values until ContinueGame
	/// reads the zeros back.
	/// </summary>
	public static void ResetForNewGame()
	{
        P31Prefs.SetInt("StatsPlayerDeaths", 0);
        P31Prefs.SetInt("StatsMinionsKilled", 0);
        P31Prefs.SetInt("StatsRocketMinionsKilled", 0);
        P31Prefs.SetInt("StatsLaserBotsKilled", 0);

        P31Prefs.SetInt("StatsPistolKills", 0);
        P31Prefs.SetInt("StatsUziKills", 0);
        P31Prefs.SetInt("StatsShotgunKills", 0);
        P31Prefs.SetInt("StatsM16Kills", 0);
        P31Prefs.SetInt("StatsGrenadeKills", 0);
        P31Prefs.SetInt("StatsLauncherKills", 0);
	}
    /// <summary>
    /// Restores the session stats from storage, so a continued run keeps its death and kill counts.
    /// After ResetForNewGame it reads back zeros.
    /// </summary>
    public static void ContinueGame()
    {
        statsLaserBotsKilled = P31Prefs.GetInt("StatsLaserBotsKilled", 0); ;
        statsRocketMinionsKilled = P31Prefs.GetInt("StatsRocketMinionsKilled", 0); ;
        statsPlayerDeaths = P31Prefs.GetInt("StatsPlayerDeaths", 0); ;
        statsMinionsKilled = P31Prefs.GetInt("StatsMinionsKilled", 0); ;

        statsM16Kills = P31Prefs.GetInt("StatsM16Kills", 0);
        statsPistolKills = P31Prefs.GetInt("StatsPistolKills", 0);
        statsUziKills = P31Prefs.GetInt("StatsUziKills", 0);
        statsShotgunKills = P31Prefs.GetInt("StatsShotgunKills", 0);
        statsGrenadeKills = P31Prefs.GetInt("StatsGrenadeKills", 0);
        statsLauncherKills = P31Prefs.GetInt("StatsLauncherKills", 0);
    }
	
	public static void EnemyKilled(int type, bool grenade = false)
	{
		// type picks the counter: 0 for minions, 1 for rocket minions, 2 for laser bots, 3 for
		// props. Any other value counts none of them but still goes through the weapon check,
		// which can add a weapon kill.
		if (type == 0)
		{
			tempMinionsKilled++;
		}
		else if(type == 1)
		{
			tempRocketMinionsKilled++;
		}
		else if(type == 2)
		{
			tempLaserBotsKilled++;
		}
        else if (type == 3)
        {
            tempPropsKilled++;
        }
		CheckWeaponChievo(grenade);
        SetEnemyKilledChievoStatus();
    }

    /// <summary>
    /// The temp counts are added to the session and lifetime counts, then cleared, so each kill
    /// reaches each total once.
    /// </summary>
    public static void SaveEnemyKills()
    {
        // The session and lifetime totals both receive the same temp amount, and each pair is
        // stored right after it changes.
        statsMinionsKilled += tempMinionsKilled;
        statsLifetimeMinionsKilled += tempMinionsKilled;
        P31Prefs.SetInt("StatsMinionsKilled", statsMinionsKilled);
        P31Prefs.SetInt("StatsLifetimeMinionsKilled", statsLifetimeMinionsKilled);

        statsRocketMinionsKilled += tempRocketMinionsKilled;
        statsLifetimeRocketMinionsKilled += tempRocketMinionsKilled;
        P31Prefs.SetInt("StatsRocketMinionsKilled", statsRocketMinionsKilled);
        P31Prefs.SetInt("StatsLifetimeRocketMinionsKilled", statsLifetimeRocketMinionsKilled);

        statsLaserBotsKilled += tempLaserBotsKilled;
        statsLifetimeLaserBotsKilled += tempLaserBotsKilled;
        P31Prefs.SetInt("StatsLaserBotsKilled", statsLaserBotsKilled);
        P31Prefs.SetInt("StatsLifetimeLaserBotsKilled", statsLifetimeLaserBotsKilled);

        // Props have no session counter, so they go only to the lifetime total.
        statsLifetimePropsKilled += tempPropsKilled;
        P31Prefs.SetInt("StatsLifetimePropsKilled", statsLifetimePropsKilled);
        // Clearing after the additions means a second call with no new kills adds zero.
        tempMinionsKilled = tempRocketMinionsKilled = tempLaserBotsKilled = tempPropsKilled = 0;

        OnCheckPointStatDump();
    }

    /// <summary>
    /// Props are left out of this total.
    /// </summary>
    public static int GetTotalKills()
    {
        return statsLifetimeMinionsKilled + statsLifetimeRocketMinionsKilled + statsLifetimeLaserBotsKilled;
    }

    public static void SetEnemyKilledChievoStatus()
    {
        int totalkills = statsLifetimeMinionsKilled + statsLifetimeLaserBotsKilled + statsLifetimeRocketMinionsKilled;
    }
	
	public static void SetGastricBypass()
	{
		if (chievoGastricBypass == 0)
		{
			
			AndroidChievo(666666, 100.0f);
			GameCenterBinding.reportAchievement("chievoGastricBypass", 100.0f);
			Muse.LogWarning("Gastric Bypass");
			// The assignment inside the call sets the flag to 1 and passes that same 1 as the
			// stored value, so memory and storage agree.
			P31Prefs.SetInt("ChievoGastricBypass", chievoGastricBypass = 1); 
		}
	}
	
	public static void SetTheEnd()
	{
		if (chievoTheEnd == 0)
		{
			
			AndroidChievo(666666, 100.0f);
			GameCenterBinding.reportAchievement("chievoTheEnd", 100.0f);
			Muse.LogWarning("The End");
			P31Prefs.SetInt("ChievoTheEnd", chievoTheEnd = 1); 
		}
	}
	
    public static void SetBeatBeefcake()
    {
        if (chievoBeatBeefCake == 0)
        {

            AndroidChievo(666666, 100.0f);
            GameCenterBinding.reportAchievement("chievoBeatBeefCake", 100.0f);
            Muse.LogWarning("Beat beefy bro");
            P31Prefs.SetInt("ChievoBeatBeefCake", chievoBeatBeefCake = 1);
        }
    }
	public static void SetHotPotato()
	{
		if(chievoHotPotato == 0)
		{
			chievoHotPotato = 1;
			
			AndroidChievo(1309892, 100.0f);
			GameCenterBinding.reportAchievement("chievoHotPotato", 100.0f);
			Muse.LogWarning("Hot potato!");
			P31Prefs.SetInt("ChievoHotPotato", 1);
		}
	}
	
	/// <summary>
	/// Detects two or three kills on the same frame by comparing the recorded frame numbers. The
	/// list holds one run of equal frames, plus at most the newest frame that ends the run.
	/// </summary>
	public static void SetTwoBirds(int frameCount)
	{
		enemyDeath.Add(frameCount);
		
		if (enemyDeath.Count > 1)
		{			
			// Counts how many entries after the first share its frame. At the first different
			// frame the list restarts with only the current frame, but the count keeps the length
			// of the run that just ended. For example, [10,10,11] counts 2 and resets to [11].
			int thisFrame = (int)enemyDeath[0];
			int numberOfDeathsInSameFrame = 1;
			for (int i = 1; i < enemyDeath.Count; i++)
			{
				
				if ((int)enemyDeath[i] == thisFrame)
				{
					numberOfDeathsInSameFrame++;
				}
				else
				{
					enemyDeath.Clear();
					enemyDeath.Add(frameCount);
					break;
				}
			}
			
			// For example, two kills on frame 10 give [10,10] and a count of 2, and a third kill
			// on frame 10 makes the count 3. Four or more kills in one frame match neither branch.
			if (numberOfDeathsInSameFrame == 2)
			{
				if(chievoTwoBirds == 0)
				{
					chievoTwoBirds = 1;
					
					GameCenterBinding.reportAchievement("chievoTwoBirds", 100.0f);
					AndroidChievo(1309932, 100.0f);
					
					P31Prefs.SetInt("ChievoTwoBirds", 1);
					Muse.LogWarning("Two Birds, One Stone");
				}
				
			}
				
			else if(numberOfDeathsInSameFrame == 3)
			{
				if (chievo3sCompany == 0)
				{
					chievo3sCompany = 1;
					
					GameCenterBinding.reportAchievement("chievo3sCompany", 100.0f);
					AndroidChievo(1309942, 100.0f);
					P31Prefs.SetInt("Chievo3sCompany", 1);
					Muse.LogWarning("Three's Company");
				}
			}	
			}
		}
	
	/// <summary>
	/// The boss award is given unconditionally. The speed award also needs end minus start below
	/// brainVictoryForSpeed; for example, start 12.5 and end 40 give 27.5, which is under 30, so
	/// both are earned.
	/// </summary>
	public static void BeatBrain(float start, float end)
	{
		if(chievoBeatBrain == 0)
		{
			chievoBeatBrain = 1;
			
			GameCenterBinding.reportAchievement("chievoBeatBrain", 100.0f);
			P31Prefs.SetInt("ChievoBeatBrain",1);
			AndroidChievo(1309902,100.0f);
			Muse.LogWarning("Brain-dead");
		}
		
		if ((end - start) < brainVictoryForSpeed)
		{
			if (chievoSpeedBrain == 0)
			{
				chievoSpeedBrain = 1;
				GameCenterBinding.reportAchievement("chievoSpeedBrain", 100.0f);
				AndroidChievo(1309912,100.0f);
				P31Prefs.SetInt("ChievoSpeedBrain",1);
				Muse.LogWarning("Speed Racer");
			}
		}
	}

    public static void Jumpman()
    {
        if (chievoJumpman == 0)
        {
            GameCenterBinding.reportAchievement("chievoJumpman", 100.0f);
            AndroidChievo(1309972, 100.0f);
            P31Prefs.SetInt("ChievoJumpman", chievoJumpman = 1);
            Muse.LogWarning("Jumpman");
        }
    }

    public static void SlowDraw()
    {
        if (chievoSlowDraw == 0)
        {
            GameCenterBinding.reportAchievement("chievoSlowDraw", 100.0f);
            AndroidChievo(1309952, 100.0f);
            P31Prefs.SetInt("ChievoSlowDraw", chievoSlowDraw = 1);
            Muse.LogWarning("Slow Draw");
        }
    }

    public static void QuickDraw()
    {
        if (chievoQuickDraw == 0)
        {
            GameCenterBinding.reportAchievement("chievoQuickDraw", 100.0f);
            AndroidChievo(1309962, 100.0f);
            // Stored under ChievoQuckDraw, the same key WakeTheFuckup reads.
            P31Prefs.SetInt("ChievoQuckDraw", chievoQuickDraw = 1);
            Muse.LogWarning("Quick Draw");
        }
    }
	
	/// <summary>
	/// Both awards here only set and store a flag, without a Game Center report. A pipes value of 1
	/// or more also earns the pipes award, while 0 or less earns only the win.
	/// </summary>
	public static void BeatHemo(int pipes)
	{
		if(chievoBeatHemo == 0)
		{
			chievoBeatHemo = 1;
			Muse.LogWarning("Hemo defeated");
			P31Prefs.SetInt("ChievoBeatHemo", 1);
		}
		if (pipes >= 1 )
		{
			if(chievoHemoPipesLeft == 0)
			{
				chievoHemoPipesLeft = 1;
				Muse.LogWarning("Plumber friendly");
				P31Prefs.SetInt("ChievoHemoPipesLeft", 1);
			}
		}
		
		
	}
	
	public static void HomieDont()
	{
		if(chievoHomieDont == 0)
		{
			chievoHomieDont = 1;

			// The Game Center id is spelled chievoHomeyDont, unlike the stored key
			// ChievoHomieDont.
			GameCenterBinding.reportAchievement("chievoHomeyDont", 100.0f);
			AndroidChievo(1309882, 100.0f);
			P31Prefs.SetInt("ChievoHomieDont", 1);
			Muse.LogWarning("Homie dont play dat");
		}
	}
	
	public static void RockBlocked()
	{
		if(chievoRockBlocked == 0)
		{
			chievoRockBlocked = 1;

			GameCenterBinding.reportAchievement("chievoRockBlocked", 100.0f);
			AndroidChievo(1309922, 100.0f);
			P31Prefs.SetInt("ChievoRockBlocked", 1);
			Muse.LogWarning("Rock blocked, bitch");
		}
	}
	
	public static void BeatAneurism()
	{
		if(chievoBeatAneurism == 0)
		{
			chievoBeatAneurism = 1;
			P31Prefs.SetInt("ChievoBeatAneurism", 1);
			Muse.LogWarning("Wow you beat the fat man");
		}
	}
	
	/// <summary>
	/// The no-deaths award checks the session death count. PlayerDied raises that count and
	/// ContinueGame restores it, so deaths before a continue still count.
	/// </summary>
	public static void BeatTheGame()
	{
		if(chievoBeatTheGame == 0)
		{
			chievoBeatTheGame = 1;
			P31Prefs.SetInt("ChievoBeatTheGame", 1);
			Muse.LogWarning("Wow you beat the friggin game");
		}
		
		if (statsPlayerDeaths == 0 && chievoBeatTheGameNoDeaths == 0)
		{
			chievoBeatTheGameNoDeaths = 1;
			
			P31Prefs.SetInt("ChievoBeatTheGameNoDeaths", 1);
			Muse.LogWarning("Fucking A, totally badass");
		}
	}
	
	/// <summary>
	/// Both counters are stored at once rather than waiting for a checkpoint.
	/// </summary>
	public static void PlayerDied()
	{
		statsPlayerDeaths++;
		statsLifetimePlayerDeaths++;
		
		P31Prefs.SetInt("StatsPlayerDeaths", statsPlayerDeaths);
		P31Prefs.SetInt("StatsLifetimePlayerDeaths", statsLifetimePlayerDeaths);
	}
	
	/// <summary>
	/// Matches the equipped weapon name exactly, and a name no branch lists counts no kill. Grenade
	/// kills skip the weapon lookup, so they do not touch the cached WeaponManager2.
	/// </summary>
	public static void CheckWeaponChievo(bool grenade)
	{
		if (grenade == false)
		{
			// weapon must already be set by InitOnPlayerStart, or this call throws.
			string weaponEquipped = weapon.GetWeaponEquipped();
			if (weaponEquipped == "Shotgun")
			{
				if (chievoShotgunKill == 0)
				{
                    P31Prefs.SetInt("ChievoShotgunKill", chievoShotgunKill = 1);
					Muse.LogWarning("Shotty");
				} 
				tempShotgunKills++;
			}
			
			if (weaponEquipped == "Uzi")
			{
				if (chievoUziKill == 0)
				{
                    P31Prefs.SetInt("ChievoUziKill", chievoUziKill = 1);
					Muse.LogWarning("Uzi kill");
				}				
				tempUziKills++;
			}
			
			if (weaponEquipped == "Pistol")
			{
				if (chievoPistolKill == 0)
				{
                    P31Prefs.SetInt("ChievoPistolKill", chievoPistolKill = 1);
					Muse.LogWarning("Pistol Kill");
				}
				tempPistolKills++;
			}
			
			// M16 kills are matched by the weapon name Machine Gun.
			if (weaponEquipped == "Machine Gun")
			{

				if (chievoM16Kill == 0)
				{
                    P31Prefs.SetInt("ChievoM16Kill", chievoM16Kill = 1);
					Muse.LogWarning("M16 Kill");
				}
				
				tempM16Kills++;
			}
			
			// The launcher flag is only set in memory here, with no P31Prefs write.
			if (weaponEquipped == "M16Launcher")
			{
				if (chievoLauncherKill == 0)
				{
                    chievoLauncherKill = 1;
					Muse.LogWarning("M16Launcher kill");
				}
				tempLauncherKills++;
				
			}
		}
		else
		{
			if (chievoGrenadeKill == 0)
			{
                P31Prefs.SetInt("ChievoGrenadeKill", chievoGrenadeKill = 1);
				Muse.LogWarning("Grenade Kill");
			}
			
			tempGrenadeKills++;
		}

	}
	
	/// <summary>
	/// This adds the temp weapon kills to both the session and lifetime totals, saves them and
	/// clears the temp counters.
	/// </summary>
	public static void OnCheckPointStatDump()
	{
        statsLifetimeGrenadeKills += tempGrenadeKills; statsGrenadeKills += tempGrenadeKills;
        statsLifetimeLauncherKills += tempLauncherKills; statsLauncherKills += tempLauncherKills;
        statsLifetimeM16Kills += tempM16Kills; statsM16Kills += tempM16Kills;
        statsLifetimePistolKills += tempPistolKills; statsPistolKills += tempPistolKills;
        statsLifetimeShotgunKills += tempShotgunKills; statsShotgunKills += tempShotgunKills;
        statsLifetimeUziKills += tempUziKills; statsUziKills += tempUziKills;
        // The reset comes after both sums, so each buffered kill reaches each total exactly once.
        tempGrenadeKills = tempLauncherKills = tempM16Kills = tempPistolKills = tempShotgunKills = tempUziKills = 0;

		// The stored values are the totals rather than the temp counters, so writing them after
		// the reset still saves the new counts.
		P31Prefs.SetInt("StatsLifetimeM16Kills", statsLifetimeM16Kills);
		P31Prefs.SetInt("StatsLifetimePistolKills", statsLifetimePistolKills);
		P31Prefs.SetInt("StatsLifetimeUziKills", statsLifetimeUziKills);
		P31Prefs.SetInt("StatsLifetimeShotgunKills", statsLifetimeShotgunKills);
		P31Prefs.SetInt("StatsLifetimeGrenadeKills", statsLifetimeGrenadeKills);
		P31Prefs.SetInt("StatsLifetimeLauncherKills", statsLifetimeLauncherKills);
		
		P31Prefs.SetInt("StatsM16Kills", statsM16Kills);
		P31Prefs.SetInt("StatsPistolKills", statsPistolKills);
		P31Prefs.SetInt("StatsUziKills", statsUziKills);
		P31Prefs.SetInt("StatsShotgunKills", statsShotgunKills);
		P31Prefs.SetInt("StatsGrenadeKills", statsGrenadeKills);
		P31Prefs.SetInt("StatsLauncherKills", statsLauncherKills);
	}
	
	public static void FireSnuff()
	{
		if(chievoFireSnuff == 0)
		{
			chievoFireSnuff = 1;
			P31Prefs.SetInt("ChievoFireSnuff", 1);
			Muse.LogWarning("Snuffed that fire");
		}
	}
	
	public static void NeedleJunkie()
	{
		if(chievoNeedleJunkie == 0)
		{
			chievoNeedleJunkie = 1;

			GameCenterBinding.reportAchievement("chievoNeedleJunkie", 100.0f);
			AndroidChievo(1309982, 100.0f);
			P31Prefs.SetInt("ChievoNeedleJunkie", 1);
			Muse.LogWarning("Needle Junkie");
		}
	}
	
	public static void PillPopper()
	{
		if(chievoPillPopper == 0)
		{
			chievoPillPopper = 1;

			GameCenterBinding.reportAchievement("chievoPillPopper", 100.0f);
			AndroidChievo(1310062, 100.0f);
			P31Prefs.SetInt("ChievoPillPopper", 1);
			Muse.LogWarning("Pill Popper");
		}
	}
	
	public static void HighOnLife()
	{
		if(chievoHighOnLife == 0)
		{
			chievoHighOnLife = 1;

			GameCenterBinding.reportAchievement("chievoHighOnLife", 100.0f);
			AndroidChievo(1364502, 100.0f);
			P31Prefs.SetInt("ChievoHighOnLife", 1);
			Muse.LogWarning("High On Life");
		}
	}
	
	public static void FirstUpgrade()
	{
		if (chievoFirstUpgrade == 0)
		{
			chievoFirstUpgrade = 1;
			GameCenterBinding.reportAchievement("chievoFirstUpgrade", 100.0f);
			AndroidChievo(1310032, 100.0f);
			P31Prefs.SetInt("ChievoFirstUpgrade", 1);
			Muse.LogWarning("FirstUpgrade");
		}
	}
	
	public static void FullSkill()
	{
		if(chievoFullSkill == 0)
		{
			chievoFullSkill = 1;

			// Reported under the id chievoMaxLevel but stored as ChievoFullSkill.
			GameCenterBinding.reportAchievement("chievoMaxLevel", 100.0f);
			AndroidChievo(1310042, 100.0f);
			P31Prefs.SetInt("ChievoFullSkill", 1);
			Muse.LogWarning("FullSkill");
		}
	}
	
	/// <summary>
	/// While the flag is 0, each call reports the given percentage as progress, and only exactly
	/// 100 sets and stores the flag. For example, 60 reports 60 and leaves the flag at 0, and a
	/// later 100 completes it.
	/// </summary>
	public static void AllUpgrades(int percentage)
	{
		if (chievoAllUpgrades == 0)
		{
			Muse.Log(percentage);
			GameCenterBinding.reportAchievement("chievoMaxSid", percentage);
			if (percentage == 100)
			{
				AndroidChievo(1310052, 100.0f);
				chievoAllUpgrades = 1;
				P31Prefs.SetInt("ChievoAllUpgrades", 1);
				Muse.LogWarning("All Upgrades");
			}
		}
	}

    /// <summary>
    /// Keeps the latest score and the best score per level in memory, and index must be 0 to 10.
    /// For example, with a best of 500, posting 420 sets the latest to 420, keeps 500 and adds 420
    /// to playthroughScore.
    /// </summary>
    public static void PostLevelScore(int index, int value)
    {
        tempLevelScore[index] = value;

        if (value > topLevelScore[index])
        {
            topLevelScore[index] = value;
        }

        playthroughScore += value;
    }

    public static Difficulty GetDifficulty()
    {
        return gameDifficulty;
    }

    public static Difficulty GetHighestDifficulty()
    {
        return highedDifficultyBeat;
    }

    public static void SetDifficulty(Difficulty _difficulty)
    {
        gameDifficulty = _difficulty;
    }

    /// <summary>
    /// Only raises the record. Beating Hard after Normal moves it to Hard, and beating Normal after
    /// Hard leaves it at Hard.
    /// </summary>
    public static void UpdateHighestDifficulty()
    {
        if (gameDifficulty > highedDifficultyBeat)
            highedDifficultyBeat = gameDifficulty;
    }

    /// <summary>
    /// Counts levels whose top score meets the silver goal, skipping indices 0 and 2. levelInfos
    /// must have no more than eleven entries, the size of topLevelScore.
    /// </summary>
    public static int GetSilverMedals(LevelInfoGUI levelInfoGui)
    {
        int silverMedals = 0;
        int goldMedals = 0;

        for (int i = 0; i < levelInfoGui.levelInfos.Length; i++)
        {
            if (i == 0 || i == 2) 
            {
                continue;
            }

            Muse.Log(topLevelScore[i] + " " + levelInfoGui.levelInfos[i].silverGoal);
            if (topLevelScore[i] >= levelInfoGui.levelInfos[i].silverGoal) 
            {
                silverMedals++;
            }
            if (topLevelScore[i] >= levelInfoGui.levelInfos[i].goldGoal) 
            {
                goldMedals++;
            }
        }

        return silverMedals;
    }

    /// <summary>
    /// Runs the same loop as GetSilverMedals but returns the gold count. Goals are compared with
    /// &gt;=, so a score equal to the goal counts; for example, top score 6000 against a gold goal
    /// of 6000 counts.
    /// </summary>
    public static int GetGoldMedals(LevelInfoGUI levelInfoGui)
    {
        int silverMedals = 0;
        int goldMedals = 0;

        for (int i = 0; i < levelInfoGui.levelInfos.Length; i++)
        {
            if (i == 0 || i == 2) 
            {
                continue;
            }

            Muse.Log(topLevelScore[i] + " " + levelInfoGui.levelInfos[i].silverGoal);
            if (topLevelScore[i] >= levelInfoGui.levelInfos[i].silverGoal) 
            {
                silverMedals++;
            }
            if (topLevelScore[i] >= levelInfoGui.levelInfos[i].goldGoal) 
            {
                goldMedals++;
            }
        }

        return goldMedals;
    }

    /// <summary>
    /// Counts levels whose top score meets the platinum goal, with indices 0 and 2 skipped as in
    /// the other medal counts.
    /// </summary>
    public static int GetPlatinumMedals(LevelInfoGUI levelInfoGui)
    {
        int platinumMedals = 0;
        for (int i = 0; i < levelInfoGui.levelInfos.Length; i++)
        {
            if (i == 0 || i == 2) 
            {
                continue;
            }

            if (topLevelScore[i] >= levelInfoGui.levelInfos[i].platinumGoal)
            {
                platinumMedals++;
            }
        }

        return platinumMedals;
    }

    /// <summary>
    /// Recounts all three medals from topLevelScore, awards the one-medal flags, and reports
    /// progress toward the all-medal achievements on every call. It then awards those flags once a
    /// count reaches 9.
    /// </summary>
    public static void UpdateMedalAchievements(LevelInfoGUI levelInfoGui)
    {
        int silverMedals = 0;
        int goldMedals = 0;
        int platinumMedals = 0;

        for (int i = 0; i < levelInfoGui.levelInfos.Length; i++)
        {
            if (i == 0 || i == 2) 
            {
                continue;
            }
            Muse.Log(topLevelScore[i] + " " + levelInfoGui.levelInfos[i].silverGoal);
            if (topLevelScore[i] >= levelInfoGui.levelInfos[i].silverGoal) 
            {
                silverMedals++;
            }
            if (topLevelScore[i] >= levelInfoGui.levelInfos[i].goldGoal) 
            {
                goldMedals++;
            }
            if (topLevelScore[i] >= levelInfoGui.levelInfos[i].platinumGoal) 
            {
                platinumMedals++;
            }
        }
        Muse.Log(silverMedals + " " + goldMedals + " " + platinumMedals);

        // A medal of any kind earns OneSilver, because a gold or platinum count above zero is
        // enough even when the silver count is 0.
        if (silverMedals > 0 || goldMedals > 0 || platinumMedals > 0) 
        {
            if (chievoOneSilver == 0) 
            {
				GameCenterBinding.reportAchievement("chievoOneSilver", 100.0f);

                chievoOneSilver = 1;
					AndroidChievo(1309992, 100.0f);
                P31Prefs.SetInt("OneSilver", chievoOneSilver = 1);
                Muse.LogWarning("OneSilver");
            }
        }

        if (goldMedals > 0 && chievoOneGold == 0) 
        {
			GameCenterBinding.reportAchievement("chievoOneGold", 100.0f);

            chievoOneGold = 1;
                AndroidChievo(1310002, 100.0f);
            P31Prefs.SetInt("OneGold", chievoOneGold = 1);
            Muse.LogWarning("OneGold");
        }

        if (platinumMedals > 0 && chievoOnePlatinum == 0) 
        {
			GameCenterBinding.reportAchievement("chievoOnePlatinum", 100.0f);

            AndroidChievo(666666, 100.0f);
            P31Prefs.SetInt("OnePlatinum", chievoOnePlatinum = 1);
            Muse.Log("OnePlatinum");
        }

        // Progress is count times 11.11111, so 9 medals would come to 99.99999; a count of 9
        // therefore sends an exact 100 instead. For example, 4 silver medals report 44.44444.
        if (silverMedals == 9)
        {
			GameCenterBinding.reportAchievement("chievoAllSilver", 100.0f);
        }
        else
        {
            GameCenterBinding.reportAchievement("chievoAllSilver", silverMedals * 11.11111f);
        }
        if (goldMedals == 9)
        {
			GameCenterBinding.reportAchievement("chievoAllGold", 100.0f);
        }
        else
        {
            GameCenterBinding.reportAchievement("chievoAllGold", goldMedals * 11.11111f);
        }
        if (platinumMedals == 9)
        {
			GameCenterBinding.reportAchievement("chievoAllPlatinum", 100.0f);
        }
        else
        {
            GameCenterBinding.reportAchievement("chievoAllPlatinum", platinumMedals * 11.11111f);
        }

		// The all-silver flag is stored only when every one of the nine counted levels has silver;
		// anything less leaves only the progress report above.
		if (silverMedals == 9 && chievoAllSilver == 0)
		{
			AndroidChievo(1310012, 100.0f);
            chievoAllSilver = 1;
			P31Prefs.SetInt("AllSilver", chievoAllSilver = 1);
			Muse.LogWarning("AllSilver");
		}

		if (goldMedals == 9 && chievoAllGold == 0)
		{
			AndroidChievo(1310022, 100.0f);
            chievoAllGold = 1;
			P31Prefs.SetInt("AllGold", chievoAllGold = 1);
			Muse.LogWarning("AllGold");
		}

		if (platinumMedals == 9 && chievoAllPlatinum == 0)
		{
			AndroidChievo(666666, 100.0f);
            P31Prefs.SetInt("AllPlatinum", chievoAllPlatinum = 1);
            Muse.LogWarning("All Platinum");
		}
    }
	
	public static void AndroidChievo(int uniqueId, float percentage)
	{
	}
}
