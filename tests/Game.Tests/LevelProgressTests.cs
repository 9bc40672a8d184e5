/*
 * Drives a built level through checkpoints, kills, combo and frenzy scoring, the end-of-level
 * tally and objective guidance, checking saved prefs, static game state and on-screen text. Level
 * resets the static managers and then builds the fixed scene objects. The tests then add enemies
 * and trigger volumes and move the player into them with WalkTo. Time passes only through
 * StandIn.Frame, Run and RunUntil, so every timed assertion depends on how far the test has
 * stepped. Every enemy from KillEnemy is worth 100 base points, which the scoring expectations
 * below build on.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>J22–J24: checkpoints, scoring and the level's end, objectives and guidance.</summary>
public class LevelProgressTests : World
{
	GameObject player;
	/// <summary>
	/// Read by the tests for the running total and its display; Level wires the scoreboard, popup
	/// pool and score texts into it.
	/// </summary>
	ScoringManager scoring;
	Scoreboard board;
	/// <summary>
	/// Its TextMesh shows the banner text, such as the checkpoint word, that the checkpoint test
	/// watches appear and clear.
	/// </summary>
	PickupWords words;

	static TextMesh Text(string name)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<MeshRenderer>();
		return go.AddComponent<TextMesh>();
	}

	/// <summary>
	/// The button calls the named method on the scoreboard when tapped, so StandIn.TapButton on it
	/// runs that scoreboard method.
	/// </summary>
	static GameObject Button(string name, Scoreboard board, string method)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<MeshRenderer>();
		UIButton button = go.AddComponent<UIButton>();
		button.scriptWithMethodToInvoke = board;
		button.methodToInvoke = method;
		return go;
	}

	static ScorePopup PopupPrefab()
	{
		GameObject prefab = StandIn.NewPrefab("ScorePopup");
		prefab.AddComponent<MeshRenderer>();
		prefab.AddComponent<SpriteText>();
		ScorePopup popup = prefab.AddComponent<ScorePopup>();
		// The popup needs a child transform to take its world position from; Child creates it
		// under the prefab.
		popup.worldPosition = Child(prefab, "WorldPosition").transform;
		return popup;
	}

	// The level's fixed objects in scene order: player, cameras and HUD, scoreboard, level info, scoring manager.
	void Level(int checkpoint = 0, int par = 300, int silver = 700, int gold = 1000)
	{
		// Game state lives in statics that outlast a single test, so it is reset here before any
		// component is made and can read it in its start-up.
		UpgradeManager.Initialize();
		UpgradeManager.comboWindowLevel = 0;
		ObjectiveManager.Initialize(false);
		GameSaveState.inStoryMode = true;
		GameSaveState.surplusPoints = 0;
		ChievoManager.topLevelScore = new int[11];
		CheckpointManager.currentCheckpoint = checkpoint;
		ScoringManager.totalLevelKills = ScoringManager.deathsThisLevel = 0;
		ScoringManager.longestComboStreak = 0f;
		AdrenalineManager.inAdrenalineMode = false;

		// The weapon manager only saves here; disabled, it skips the weapon setup its Start does.
		WeaponManager2 weapons = Make<WeaponManager2>("Player", w => {
			w.enabled = false;
			w.weapons = new Weapon[5];
			for (int i = 0; i < 5; i++)
				w.weapons[i] = Child(w.gameObject, "Weapon" + i).AddComponent<Weapon>();
			w.gameObject.AddComponent<CharacterController>();
			w.gameObject.AddComponent<AdrenalineManager>().adrenalineMeter = Text("AdrenalineMeter");
		});
		player = weapons.gameObject;
		player.tag = "Player";
		Make<Camera>("ParentCamera").transform.position = new Vector3(0f, 2f, -10f);
		Make<Camera>("SpriteManagerCamera");
		Make<UIManager>("newGUI").enabled = false;
		new GameObject("PauseButton");
		words = Make<PickupWords>("PickupWords", p => p.gameObject.AddComponent<TextMesh>());

		// Medals start hidden so the tally tests can see that exactly the earned one is turned on.
		board = Make<Scoreboard>("Scoreboard", b => {
			b.gameObject.AddComponent<Camera>().enabled = false;
			b.gameObject.AddComponent<AudioSource>();
			b.audio2 = b.gameObject.AddComponent<AudioSource>();
			// Every label of the tally gets a text object of its own.
			foreach (FieldInfo f in typeof(Scoreboard).GetFields())
				if (f.FieldType == typeof(TextMesh))
					f.SetValue(b, Text(f.Name));
			GameObject medals = new GameObject("Medals");
			b.bronzeMedal = Child(medals, "Bronze").AddComponent<MeshRenderer>();
			b.silverMedal = Child(medals, "Silver").AddComponent<MeshRenderer>();
			b.goldMedal = Child(medals, "Gold").AddComponent<MeshRenderer>();
			b.bronzeMedal.enabled = b.silverMedal.enabled = b.goldMedal.enabled = false;
			b.continueButton = Button("ContinueButton", b, "ContinueButton");
			b.upgradeButton = Button("UpgradeButton", b, "UpgradeButton");
			b.tweetButton = new GameObject("TweetButton");
			b.facebookButton = new GameObject("FacebookButton");
		});
		Make<LevelInfo>("00LevelInfo", i => {
			i.levelID = 3;
			i.gameCenterId = "level3";
			i.parTime = par;
			i.silverScore = silver;
			i.goldScore = gold;
			i.usesQuestArrow = true;
		});
		scoring = Make<ScoringManager>("ScoringManager", s => {
			s.scoreboard = board;
			s.maxScorePopups = 4;
			s.scorePopupPrefab = PopupPrefab();
			s.scoreDisplay = Text("Score");
			s.scoreDisplayAdrenaline = Text("AdrenalineBonus");
		});
		// The first frame runs every component's start-up.
		StandIn.Frame();
		// With the default par of 300, a level time of 100 seconds counts as under par in the
		// tally; J22 overrides it with 50 to check the saved value.
		AdrenalineManager.totalLevelTime = 100f;
		AdrenalineManager.totalLevelAdrenalineTime = 0f;
	}

	HPCharacter Enemy(int points)
	{
		// Health of 10 means any larger hit kills; the Scoring component carries the points and
		// KillCommand handles the death.
		HPCharacter enemy = Make<HPCharacter>("Enemy", hp => {
			hp.health = hp.maxHealth = 10f;
			hp.scoring = hp.gameObject.AddComponent<Scoring>();
			hp.scoring.baseScore = points;
			hp.gameObject.AddComponent<KillCommand>();
		});
		// The game's scoring and kill handling look enemies up by this tag.
		enemy.tag = "baddudes";
		return enemy;
	}

	// The enemy starts (a frame) before it is shot.
	void KillEnemy(float thenWait)
	{
		HPCharacter enemy = Enemy(100);
		StandIn.Frame();
		enemy.ApplyDamage(666f);
		// With 0.5 seconds between kills the next kill still falls inside the combo window; the
		// combo test shows a 2 second gap does not.
		StandIn.Run(thenWait);
	}

	/// <summary>
	/// The 2x2x2 trigger box is centred on the given position, so WalkTo to exactly that position
	/// puts the player inside it.
	/// </summary>
	static T Trigger<T>(string name, Vector3 position, System.Action<T> wire) where T : Component
	{
		T trigger = Make<T>(name, t => {
			BoxCollider box = t.gameObject.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = new Vector3(2f, 2f, 2f);
			t.transform.position = position;
			wire(t);
		});
		return trigger;
	}

	/// <summary>
	/// Teleporting and then running time lets the physics step report the trigger enter.
	/// </summary>
	void WalkTo(Vector3 position, float seconds = 0.2f)
	{
		player.transform.position = position;
		StandIn.Run(seconds);
	}

	[Fact]
	public void J22_Checkpoints()
	{
		// A fresh launch's kill counters and achievement flags (earlier tests leave theirs in the game's statics).
		ChievoManager.tempPropsKilled = ChievoManager.tempShotgunKills = ChievoManager.tempUziKills = 0;
		ChievoManager.WakeTheFuckup();
		Level();
		WeaponManager2 weapons = player.GetComponent<WeaponManager2>();
		// The renamed weapons are what the per-weapon kill counts and the saved clip key are taken
		// from: slot 0 for the shotgun totals, slot 1 for the Uzi and its 17 rounds.
		weapons.weapons[0].name = "Shotgun";
		weapons.weapons[1].name = "Uzi";
		weapons.weapons[1].leftInClip = 17;
		weapons.grenadeCount = 2;
		AdrenalineManager.totalLevelTime = 50f;
		// Setting objective 2, sub 1 here is what appears as Objective2Sub1 = 1 in the saved
		// prefs.
		ObjectiveManager.SetObjective(2, 1, 1);
		KillEnemy(0.1f);
		Trigger<GenericCheckpointTrigger>("Checkpoint", new Vector3(0f, 0f, 20f), c => { c.checkpoint = 2; c.level = 5; });
		StandIn.Frame();

		WalkTo(new Vector3(0f, 0f, 20f));

		Assert.Equal(2, CheckpointManager.currentCheckpoint);
		// The earlier kill gives the banked 100 points and the one level kill saved with the
		// checkpoint.
		Assert.Equal(2, P31Prefs.GetInt("LastCheckpoint", -1));
		Assert.Equal(5, P31Prefs.GetInt("LastLevel", -1));
		Assert.Equal(1, P31Prefs.GetInt("Objective2Sub1", 0));
		Assert.Equal(17, P31Prefs.GetInt("MachineGunInClip", 0));
		Assert.Equal(2, P31Prefs.GetInt("Grenades", 0));
		Assert.Equal(50f, P31Prefs.GetFloat("LastCheckpointLevelTime", 0f));
		Assert.Equal(100, P31Prefs.GetInt("AccumulatedToCheckpoint", 0));
		Assert.Equal(1, P31Prefs.GetInt("CheckpointLevelKills", 0));
		Assert.Equal("CHECKPoINT", words.GetComponent<TextMesh>().text);
		// The banner word is expected to clear within 3.5 seconds.
		StandIn.Run(3.5f);
		Assert.Equal("", words.GetComponent<TextMesh>().text);

		// A kill with the other weapon and a second checkpoint: each kill reaches the lifetime totals once.
		weapons.currentWeapon = 1;
		KillEnemy(0.1f);
		Trigger<GenericCheckpointTrigger>("Checkpoint3", new Vector3(0f, 0f, 40f), c => { c.checkpoint = 3; c.level = 5; });
		StandIn.Frame();
		WalkTo(new Vector3(0f, 0f, 40f));
		Assert.Equal(2, P31Prefs.GetInt("StatsLifetimePropsKilled", 0));
		Assert.Equal(1, P31Prefs.GetInt("StatsLifetimeShotgunKills", 0));
		Assert.Equal(1, P31Prefs.GetInt("StatsLifetimeUziKills", 0));

		// A relaunch reads both weapons' achievement flags back.
		ChievoManager.chievoShotgunKill = ChievoManager.chievoUziKill = 0;
		ChievoManager.WakeTheFuckup();
		Assert.Equal(1, ChievoManager.chievoShotgunKill);
		Assert.Equal(1, ChievoManager.chievoUziKill);
		Assert.False(Logged("Exception"));
	}

	[Fact]
	public void OlderCheckpointSavesNothingAndARestartThereRestoresTheBankedScore()
	{
		// The 450 banked before the level loads must come back as the starting total and its text.
		P31Prefs.SetInt("AccumulatedToCheckpoint", 450);
		ScoringManager.LoadPoints();
		Level(checkpoint: 3);
		Assert.Equal(450, scoring.totalScore);
		Assert.Equal("450", scoring.scoreDisplay.text);

		Trigger<GenericCheckpointTrigger>("Checkpoint", new Vector3(0f, 0f, 20f), c => { c.checkpoint = 2; c.level = 5; });
		StandIn.Frame();
		WalkTo(new Vector3(0f, 0f, 20f));

		Assert.Equal(3, CheckpointManager.currentCheckpoint);
		// The default of -9 tells an unwritten key apart from any value a checkpoint save would
		// put there.
		Assert.Equal(-9, P31Prefs.GetInt("LastCheckpoint", -9));
		Assert.True(string.IsNullOrEmpty(words.GetComponent<TextMesh>().text));
	}

	[Theory]
	[InlineData(false, "betweenscene")]
	[InlineData(true, "UpgradeScreen")]
	public void J23_ScoringAndLevelEnd(bool upgrade, string sceneLoaded)
	{
		InBuild(sceneLoaded);
		Level();
		// Each kill falls inside the combo window of the one before it, so they are worth 100, 200
		// and 300 for the 600 asserted; the last wait lets the popups finish before the level end.
		KillEnemy(0.5f);
		KillEnemy(0.5f);
		KillEnemy(6f);
		Assert.Equal(600, scoring.totalScore);
		Assert.Equal("600", scoring.scoreDisplay.text);
		GenericLoadLevel end = Trigger<GenericLoadLevel>("LevelEnd", new Vector3(0f, 0f, 40f), g => { g.levelToLoad = "NextLevel"; g.nextLevelId = 4; });
		StandIn.Frame();

		WalkTo(new Vector3(0f, 0f, 40f));
		// The tally counts up over time, so the test waits up to 30 seconds for the continue
		// button to appear before reading the result.
		Assert.True(StandIn.RunUntil(() => board.continueButton.active, 30f));

		// 600 points, no deaths (+15%), under par (+20%): 810, silver.
		Assert.Equal("810", board.totalScoreValue.text);
		Assert.True(board.silverMedal.enabled);
		Assert.Equal("you got the silver medal!", board.medalText.text);
		// The 810 falls between the default silver score of 700 and gold of 1000, hence silver.
		Assert.Equal(810, P31Prefs.GetInt("SurplusPoints", 0));
		Assert.Equal(810, P31Prefs.GetInt("HighScoreLevel3", 0));
		Assert.Contains(GameCenterBinding.reportedScores, s => s.Key == "level32" && s.Value == 810);
		Assert.True(GameSaveState.levelsUnlocked >= 3);
		Assert.Equal(4, P31Prefs.GetInt("LastLevel", -1));
		// Finishing the level moves the save to the next level id and clears the checkpoint to -1.
		Assert.Equal(-1, P31Prefs.GetInt("LastCheckpoint", 0));

		// The theory data decide which button is tapped and which scene and static must then hold
		// the next level name.
		StandIn.TapButton((upgrade ? board.upgradeButton : board.continueButton).GetComponent<UIButton>());
		StandIn.Run(2.5f);

		Assert.Equal(sceneLoaded, Application.loadedLevelName);
		Assert.Equal("NextLevel", upgrade ? UpgradeScreen.sceneToReturn : LevelTransition.levelToLoad);
		Assert.False(Logged("Exception"));
	}

	[Fact]
	public void KillsInsideTheComboWindowMultiplyAndALaterKillStartsAgain()
	{
		Level();
		KillEnemy(0.5f);
		KillEnemy(0.5f);
		KillEnemy(0.1f);
		// Three kills 0.5 seconds apart make the third one a 3x combo worth 300.
		Assert.Contains(scoring.scorePopups, p => p.inPlay && p.GetComponent<SpriteText>().Text == "3x COMBO!!\n+300");
		StandIn.Run(2f);
		// After 2 seconds the window has closed, so this kill counts singly for +100, and the
		// total is 100 + 200 + 300 + 100 = 700.
		KillEnemy(0.1f);

		Assert.Contains(scoring.scorePopups, p => p.inPlay && p.GetComponent<SpriteText>().Text == "+100");
		Assert.Equal(700, scoring.totalScore);
		Assert.Equal(4, ScoringManager.totalLevelKills);
		Assert.InRange(ScoringManager.longestComboStreak, 1f, 1.2f);
	}

	[Fact]
	public void FrenzyPointsGrowWithTheMultiplierAndAreBankedWhenItEnds()
	{
		Level();
		scoring.StartAdrenalineMode();
		StandIn.Run(5f);
		KillEnemy(0.1f);
		// Kills during frenzy are held back from the total until the mode ends.
		Assert.Equal(0, scoring.totalScore);

		scoring.EndAdrenalineMode();

		// After about 5 seconds the multiplier is expected to stand at 1.5x, so the 100-point kill
		// banks as 150.
		Assert.Equal(150, scoring.totalScore);
		Assert.Equal("1.5x for 150", scoring.scoreDisplayAdrenaline.text);
		// The frenzy summary text is expected to be hidden again within 4.5 seconds.
		StandIn.Run(4.5f);
		Assert.False(scoring.scoreDisplayAdrenaline.renderer.enabled);
	}

	[Theory]
	[InlineData(0, 300, 1350, "gold", 1350)]
	[InlineData(1, 60, 850, "silver", 900)]
	[InlineData(5, 60, 500, "bronze", 900)]
	public void MedalFollowsDeathsAndParAndOnlyAHigherScoreIsKept(int deaths, int par, int final, string medal, int best)
	{
		// Silver and gold are set to 800 and 1200. The rows expect 1000 points to become 1350
		// (gold, replacing the 900 best), 850 (silver, 900 kept) and 500 (bronze, 900 kept).
		Level(par: par, silver: 800, gold: 1200);
		ChievoManager.topLevelScore[3] = 900;
		P31Prefs.SetInt("HighScoreLevel3", 900);
		ScoringManager.deathsThisLevel = deaths;
		scoring.totalScore = 1000;
		// The scoreboard needs a level-end object to go on to, even though no trigger is walked
		// into here.
		board.genericLoadLevel = Make<GenericLoadLevel>("LevelEnd");

		scoring.EndOfLevel();
		Assert.True(StandIn.RunUntil(() => board.continueButton.active, 30f));

		Assert.Equal(final, GameSaveState.surplusPoints);
		Assert.Equal("you got the " + medal + " medal!", board.medalText.text);
		Assert.Equal(best, P31Prefs.GetInt("HighScoreLevel3", 0));
	}

	[Fact]
	public void J24_ObjectivesAndGuidance()
	{
		Level();
		GameObject prefab = StandIn.NewPrefab("ObjectiveText");
		prefab.AddComponent<AudioSource>();
		prefab.AddComponent<MeshRenderer>();
		ObjectiveText typing = prefab.AddComponent<ObjectiveText>();
		typing.textMesh = prefab.AddComponent<TextMesh>();
		// The 57-character text typed at 0.05 seconds per character takes about 2.85 seconds, so
		// it is complete within the 4 second walk.
		typing.characterInterval = 0.05f;
		StandIn.RegisterResource("ObjectiveTextPrefab", prefab);
		// At 1 this meets the trigger's minimum required checkpoint, so it fires on entry.
		GameSaveState.lastCheckpoint = 1;
		Trigger<ObjectiveTrigger>("Objective", new Vector3(0f, 0f, 10f), o => {
			o.minRequiredCheckpoint = 1;
			o.objectivesToUpdate = new[] { new Vector3(2f, 0f, 2f), new Vector3(2f, 1f, 1f) };
			o.objectiveToDisplay = new Vector2(2f, 1f);
		});
		QuestArrowPoints route = Make<QuestArrowPoints>("Route", r => {
			r.points = new Transform[3];
			for (int i = 0; i < 3; i++)
				r.points[i] = new GameObject("Point" + i).transform;
			r.points[2].position = new Vector3(30f, 0f, 0f);
		});
		// Parenting under the route ties the arrow trigger to it, so entering sets the route's
		// current point to 1.
		Trigger<QuestArrowTrigger>("ArrowTrigger", new Vector3(0f, 0f, 10f), t => { t.point = 1; t.transform.parent = route.transform; });
		QuestArrow arrow = Make<QuestArrow>("QuestArrow", a => a.gameObject.AddComponent<MeshRenderer>());
		StandIn.Frame();

		WalkTo(new Vector3(0f, 0f, 10f), 4f);

		string shown = "Elevator seems to need a key. \n     Find a way to open it";
		Assert.Contains(shown, ObjectiveManager.AllCurrentObjectives());
		Assert.DoesNotContain("Infiltrate the upper levels", ObjectiveManager.AllCurrentObjectives());
		ObjectiveText text = Object.FindObjectOfType(typeof(ObjectiveText)) as ObjectiveText;
		Assert.Equal(shown, text.textMesh.text);
		Assert.Equal(1, route.currentPoint);
		Assert.True(Vector3.Angle(arrow.transform.forward, Vector3.right) < 5f);
		// The typed text object is expected to remove itself within 12 seconds.
		StandIn.Run(12f);
		Assert.Null(Object.FindObjectOfType(typeof(ObjectiveText)));
		Assert.False(Logged("Exception"));
	}

	[Fact]
	public void ObjectiveTriggerWaitsForItsCheckpoint()
	{
		Level();
		// Below the trigger's minimum of 1, so the first entry must leave objective 4 untouched.
		GameSaveState.lastCheckpoint = 0;
		Trigger<ObjectiveTrigger>("Objective", new Vector3(0f, 0f, 10f), o => {
			o.minRequiredCheckpoint = 1;
			o.objectivesToUpdate = new[] { new Vector3(4f, -1f, 1f) };
			o.objectiveToDisplay = new Vector2(-1f, -1f);
		});
		StandIn.Frame();

		WalkTo(new Vector3(0f, 0f, 10f));
		Assert.Equal(0, ObjectiveManager.objectives[4].objectiveStatus);

		// The player leaves and re-enters so a new trigger enter fires once the checkpoint has
		// been raised.
		WalkTo(Vector3.zero);
		GameSaveState.lastCheckpoint = 1;
		WalkTo(new Vector3(0f, 0f, 10f));
		Assert.Equal(1, ObjectiveManager.objectives[4].objectiveStatus);
	}
}
