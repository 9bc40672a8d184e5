/*
 * Tests achievements, the pause menu and online-score calls without loading a level. Each test
 * builds only the objects the code under test reads, with helpers for enemies and grenades,
 * pause-menu screens wired by method name, and a level-info screen. The constructor clears the
 * static counters and the recorded reports, because xUnit makes a new instance for every test
 * while statics carry over. Achievement checks count the reports recorded by GameCenterBinding,
 * and menu checks tap buttons by name and let time pass after each tap.
 */
using UnityEngine;
using Xunit;

/// <summary>J12, J13, J15: achievements from play, the pause menu and online scores.</summary>
public class ProgressTests : World
{
	public ProgressTests()
	{
		// Initialize runs first, so the game's upgrade state is back to its starting values before
		// the static counters below are cleared.
		UpgradeManager.Initialize();
		GameSaveState.unlockedGrenadeTrail = 0;
		// A death in no real frame ends the earlier tests' run of same-frame deaths (a static of the game).
		ChievoManager.SetTwoBirds(-1);
		ChievoManager.chievoTwoBirds = ChievoManager.chievo3sCompany = 0;
		ChievoManager.statsPlayerDeaths = ChievoManager.statsLifetimePlayerDeaths = 0;
		// These lists gather every report and submission, so the counts asserted in each test
		// include only that test's own.
		GameCenterBinding.reportedAchievements.Clear();
		GameCenterBinding.reportedScores.Clear();
		OpenFeintFacade.submittedScores.Clear();
		MultiResUIHandler.isPaused = false;
		AdrenalineManager.inAdrenalineMode = false;
	}

	// ---- J12 ----

	static HPCharacter Enemy(Vector3 position)
	{
		// Like PlayerRig's Baddude but without a lock-on point: 100 health, a scoring component
		// and a default box collider.
		HPCharacter enemy = Make<HPCharacter>("Baddude", hp => {
			hp.health = hp.maxHealth = 100f;
			hp.scoring = hp.gameObject.AddComponent<Scoring>();
			hp.gameObject.AddComponent<KillCommand>();
			hp.gameObject.AddComponent<BoxCollider>();
		});
		enemy.gameObject.tag = "baddudes";
		enemy.transform.position = position;
		return enemy;
	}

	static void Grenade(Vector3 position)
	{
		// The kinematic body keeps the grenade where it is placed, so it goes off among the
		// enemies set around it.
		Make<Grenade>("Grenade", g => {
			g.gameObject.AddComponent<Rigidbody>().isKinematic = true;
			g.splodeyPrefab = StandIn.NewPrefab("Explosion");
		}).transform.position = position;
	}

	static int Reports(string id)
	{
		// Counts reports of the id at 100 percent, so a repeated report of the same achievement
		// counts twice.
		return GameCenterBinding.reportedAchievements.FindAll(a => a.Key == id && a.Value == 100f).Count;
	}

	[Fact]
	public void J12_Achievements()
	{
		// Two enemies one unit on either side of a grenade at the origin; 3.5 seconds lets it
		// explode and both die in the same blast.
		HPCharacter[] enemies = { Enemy(new Vector3(1f, 0f, 0f)), Enemy(new Vector3(-1f, 0f, 0f)) };
		Grenade(Vector3.zero);
		StandIn.Run(3.5f);

		Assert.True(enemies[0].dead && enemies[1].dead);
		Assert.Equal(1, Reports("chievoTwoBirds"));
		Assert.Equal(1, P31Prefs.GetInt("ChievoTwoBirds", 0));

		// Sid falls into a kill zone.
		Make<Camera>("ParentCamera");
		Make<MinionManager>("MinionManager", m => m.maxMinionCount = m.maxRocketMinionCount = m.maxChaingunCount = 0);
		EdgeSplatter splatter = Make<EdgeSplatter>("Splatter", s => s.gameObject.AddComponent<MeshRenderer>());
		HPCharacter sid = Make<HPCharacter>("Player", hp => {
			hp.isCharacterHero = true;
			hp.health = hp.maxHealth = 100f;
			hp.scoring = hp.gameObject.AddComponent<Scoring>();
			hp.splatterTopRight = splatter;
			hp.gameObject.AddComponent<CharacterController>();
		});
		sid.gameObject.tag = "Player";
		// The kill zone and the player both stand at the origin, so the player is inside its
		// trigger at once.
		Make<KillZ>("KillZ", k => k.gameObject.AddComponent<BoxCollider>().isTrigger = true);
		StandIn.Run(0.2f);

		Assert.True(sid.dead);
		Assert.Equal(1, ChievoManager.statsLifetimePlayerDeaths);
		Assert.Equal(1, P31Prefs.GetInt("StatsLifetimePlayerDeaths", 0));

		// The statistics screen's achievements button shows Game Center's view.
		Make<OpenFeintController>("OpenFeint");
		// The menu is disabled so it draws nothing; the button reaches it by invoking
		// StatsAchievements by name.
		JalvazoGUI menu = Make<JalvazoGUI>("Menu", gui => gui.enabled = false);
		UIButton button = Make<UIButton>("StatsAchievements", b => { b.methodToInvoke = "StatsAchievements"; b.scriptWithMethodToInvoke = menu; });
		StandIn.Frame();
		StandIn.TapButton(button);
		StandIn.Frame();
		Assert.True(Logged("Game Center: show achievements"));
	}

	[Fact]
	public void ThreeKillsInOneBlastAlsoGiveThreesCompanyAndNothingIsReportedTwice()
	{
		Enemy(new Vector3(1f, 0f, 0f));
		Enemy(new Vector3(-1f, 0f, 0f));
		Enemy(new Vector3(0f, 0f, 1f));
		Grenade(Vector3.zero);
		StandIn.Run(3.5f);
		// A second blast that kills two more, 20 units away; it would earn Two Birds again, but
		// Reports must still count one.
		Enemy(new Vector3(21f, 0f, 0f));
		Enemy(new Vector3(19f, 0f, 0f));
		Grenade(new Vector3(20f, 0f, 0f));
		StandIn.Run(3.5f);

		Assert.Equal(1, Reports("chievoTwoBirds"));
		Assert.Equal(1, Reports("chievo3sCompany"));
		Assert.Equal(1, P31Prefs.GetInt("Chievo3sCompany", 0));
	}

	[Fact]
	public void KillsInSeparateBlastsAreNotTwoBirds()
	{
		Enemy(new Vector3(1f, 0f, 0f));
		Grenade(Vector3.zero);
		// The second grenade is placed only after a second, so the two kills come from separate
		// blasts.
		StandIn.Run(1f);
		Enemy(new Vector3(21f, 0f, 0f));
		Grenade(new Vector3(20f, 0f, 0f));
		StandIn.Run(3.5f);

		Assert.Equal(0, Reports("chievoTwoBirds"));
		Assert.Equal(0, ChievoManager.chievoTwoBirds);
	}

	// ---- J13 ----

	PauseButton pauseButton;
	JalvazoPauseGUI pauseMenu;

	/// <summary>
	/// Makes a child button on the screen that calls the named method on target when tapped.
	/// </summary>
	static UIButton MenuButton(GameObject screen, string name, MonoBehaviour target, string method)
	{
		UIButton button = Child(screen, name).AddComponent<UIButton>();
		button.methodToInvoke = method;
		button.scriptWithMethodToInvoke = target;
		return button;
	}

	/// <summary>
	/// Turns the buttons into a single column, one button per row; a null entry makes a row whose
	/// only button is null.
	/// </summary>
	static JalvazoGUIScreen.JalvazoGUIRow[] Rows(params UIButton[] column)
	{
		JalvazoGUIScreen.JalvazoGUIRow[] rows = new JalvazoGUIScreen.JalvazoGUIRow[column.Length];
		for (int i = 0; i < column.Length; i++)
			rows[i] = new JalvazoGUIScreen.JalvazoGUIRow { buttons = new UIButton[] { column[i] } };
		return rows;
	}

	static Transform[] Edge(GameObject screen, string side, int count)
	{
		Transform[] parts = new Transform[count];
		for (int i = 0; i < count; i++)
			parts[i] = Child(screen, side + i).transform;
		return parts;
	}

	/// <summary>
	/// Builds pause screen index: 1 is the main menu, 2 the upgrades confirmation, 3 the options, 4
	/// the quit confirmation, 5 the Moga info and 0 has no rows.
	/// </summary>
	static JalvazoPauseGUIScreen PauseScreen(JalvazoPauseGUI gui, int index)
	{
		GameObject go = Child(gui.gameObject, "PauseScreen" + index);
		// The screen is built inactive and switched on at the end, so its components wake with
		// their fields set.
		go.active = false;
		JalvazoPauseGUIScreen screen = go.AddComponent<JalvazoPauseGUIScreen>();
		screen.leftAligned = Edge(go, "Left", index == 3 ? 5 : 1);
		screen.rightAligned = Edge(go, "Right", 1);
		screen.leftAlignedNoAnimation = new Transform[0];
		screen.rows = Rows();
		if (index == 1)
			screen.rows = Rows(MenuButton(go, "Resume", gui, "CloseMainOptions"), MenuButton(go, "Options", gui, "OptionsMenu"),
				MenuButton(go, "Upgrades", gui, "UpgradesButton"), MenuButton(go, "Quit", gui, "MainMenuButton"));
		if (index == 2)
			screen.rows = Rows(MenuButton(go, "UpgradesYes", gui, "ConfirmUpgrades"), MenuButton(go, "UpgradesNo", gui, "CancelUpgrades"));
		if (index == 3)
		{
			NewOptionsMenu options = go.AddComponent<NewOptionsMenu>();
			options.lookSensitivity = Child(go, "Look").AddComponent<UISlider>();
			options.sfxSlider = Child(go, "Sfx").AddComponent<UISlider>();
			options.grenadeTrailSlider = Child(go, "Trail").AddComponent<UISlider>();
			options.autoLockOn = Child(go, "AutoLockOn").AddComponent<UIButton>();
			options.autoLockOff = Child(go, "AutoLockOff").AddComponent<UIButton>();
			options.invertOn = Child(go, "InvertOn").AddComponent<UIButton>();
			options.invertOff = Child(go, "InvertOff").AddComponent<UIButton>();
			options.altButtons = new UIButton[0];
			// Four null rows between Cancel and Moga info put the Moga info button on row 5.
			screen.rows = Rows(MenuButton(go, "OptionsCancel", options, "OptionsCancel"), null, null, null, null, MenuButton(go, "MogaInfo", gui, "MogaInfo"));
		}
		if (index == 4)
			screen.rows = Rows(MenuButton(go, "QuitYes", gui, "MainMenuConfirm"), MenuButton(go, "QuitNo", gui, "MainMenuCancel"));
		if (index == 5)
			screen.rows = Rows(MenuButton(go, "MogaBack", gui, "MogaInfoBack"));
		go.active = true;
		return screen;
	}

	static void Level(int totalScore)
	{
		// The level's managers only hold what the pause menu and the scoreboard read: they are switched off so they don't run the level.
		Make<HPCharacter>("Player", hp => {
			hp.health = hp.maxHealth = 100f;
			hp.gameObject.AddComponent<AdrenalineManager>().enabled = false;
		});
		Make<ScoringManager>("ScoringManager", s => { s.enabled = false; s.totalScore = totalScore; });
		LevelScoreboard().gameObject.AddComponent<AudioSource>();
		// The level data the pause menu shows: silverScore 20000 is expected to appear as "silver
		// goal: 20,000", fileName is where the upgrade screen returns, and levelID 4 is what a
		// non-story quit records.
		Make<LevelInfo>("00LevelInfo", l => { l.levelID = 4; l.fileName = "Office_3"; l.properName = "Office 3"; l.silverScore = 20000; l.goldScore = 40000; });
	}

	/// <summary>
	/// Builds the level stubs and a pause menu with six screens, then a pause button pointing at
	/// the menu.
	/// </summary>
	void PauseMenu(int totalScore)
	{
		Level(totalScore);
		Make<UIManager>("newGUI");
		Make<MultiResUIHandler>("HUD");
		pauseMenu = Make<JalvazoPauseGUI>("PauseMenu", gui => {
			gui.gameObject.AddComponent<AudioSource>();
			gui.uiManager = gui.gameObject.AddComponent<UIManager>();
			gui.strips = new GameObject("Strips");
			gui.silverGoal = new GameObject("Silver").AddComponent<SpriteText>();
			gui.goldGoal = new GameObject("Gold").AddComponent<SpriteText>();
			gui.platinumGoal = new GameObject("Platinum").AddComponent<SpriteText>();
			gui.screens = new JalvazoPauseGUIScreen[6];
			for (int i = 0; i < 6; i++)
				gui.screens[i] = PauseScreen(gui, i);
		});
		pauseButton = Make<PauseButton>("PauseButton", p => p.newPauseMenu = pauseMenu);
		MenuButton(pauseButton.gameObject, "PauseTap", pauseButton, "Pause");
		// The menu and the button point at each other, so this link is made after both exist; the
		// frame afterward lets their start-up code run.
		pauseMenu.pauseScript = pauseButton;
		StandIn.Frame();
	}

	/// <summary>
	/// Taps a button by name, then lets 1.5 seconds pass so the menu finishes acting on it.
	/// </summary>
	void Tap(string button)
	{
		StandIn.TapButton(button);
		StandIn.Run(1.5f);
	}

	[Fact]
	public void J13_PauseMenu()
	{
		InBuild("UpgradeScreen");
		// A total score of 12000 on the level the menu reads.
		PauseMenu(12000);

		Tap("PauseTap");
		Assert.Equal(0f, Time.timeScale);
		Assert.True(MultiResUIHandler.isPaused);
		Assert.Equal(1, pauseMenu.currentScreen);
		Assert.True(pauseMenu.uiManager.enabled);
		Assert.Equal("silver goal: 20,000", pauseMenu.silverGoal.Text);

		Tap("Options");
		Assert.Equal(3, pauseMenu.currentScreen);
		Assert.True(pauseMenu.screens[3].gameObject.active);
		Tap("OptionsCancel");
		Assert.Equal(1, pauseMenu.currentScreen);

		Tap("Resume");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(MultiResUIHandler.isPaused);
		Assert.False(pauseMenu.screens[1].gameObject.active);

		// The second pause starts again from the main screen, since Resume closed it.
		Tap("PauseTap");
		Tap("Upgrades");
		Tap("UpgradesNo");
		Assert.Equal(1, pauseMenu.currentScreen);
		Tap("Upgrades");
		Tap("UpgradesYes");

		Assert.Equal("UpgradeScreen", Application.loadedLevelName);
		// Confirming upgrades loads the upgrade screen, which will return to the level's fileName,
		// and leaves the game unpaused at normal speed.
		Assert.Equal("Office_3", UpgradeScreen.sceneToReturn);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(MultiResUIHandler.isPaused);
	}

	[Fact]
	public void ResumingGivesBackTheSlowMotionThatWasRunning()
	{
		PauseMenu(0);
		// Slow motion set before pausing is expected to come back on resume, not normal speed.
		Time.timeScale = 0.4f;
		Tap("PauseTap");
		Tap("Resume");

		Assert.Equal(0.4f, Time.timeScale);
	}

	[Theory]
	[InlineData(true, -1)]
	[InlineData(false, 4)]
	public void QuittingToTheMenuBanksTheLevelScore(bool storyMode, int returnToLevel)
	{
		// In story mode the quit records -1 as the level to return to; otherwise it records the
		// level's ID, 4.
		GameSaveState.inStoryMode = storyMode;
		GameSaveState.surplusPoints = 500;
		LevelTransition.levelToLoad = null;
		PauseMenu(12000);
		Tap("PauseTap");
		Tap("Quit");
		// Cancelling the quit leaves the surplus points untouched.
		Tap("QuitNo");
		Assert.Equal(500, GameSaveState.surplusPoints);
		Tap("Quit");
		Tap("QuitYes");

		// Confirming adds the level's 12000 to the 500 surplus, giving 12500, which is also saved
		// to the prefs.
		Assert.Equal(12500, GameSaveState.surplusPoints);
		Assert.Equal(12500, P31Prefs.GetInt("SurplusPoints", 0));
		Assert.Equal(returnToLevel, GameSaveState.returnFromSelectedLevel);
		Assert.Equal("MainMenu", LevelTransition.levelToLoad);
		Assert.Equal(1f, Time.timeScale);
	}

	// ---- J15 ----

	static LevelInfoGUI LevelInfoScreen()
	{
		// Index 0 is a level without scoring, and index 1 is a level with leaderboard IDs and
		// goals of 10, 20 and 30.
		return Make<LevelInfoGUI>("LevelInfo", gui => {
			gui.levelInfos = new LevelInfoGUI.LevelInfoMeta[] {
				new LevelInfoGUI.LevelInfoMeta { properName = "Tutorial", usesScoring = false },
				new LevelInfoGUI.LevelInfoMeta { properName = "City", gameCenterId = "city1", openFeintId = "881", silverGoal = 10, goldGoal = 20, platinumGoal = 30 } };
			// Every medal and banner field shares one renderer, and every text field below shares
			// one SpriteText, so that each field the screen reads is set.
			gui.levelBanner = gui.bronzeMedal = gui.silverMedal = gui.goldMedal = gui.platinumMedal = gui.gameObject.AddComponent<MeshRenderer>();
			gui.levelNameText = gui.playersScores = gui.currentMedalText = gui.goalS = gui.goalG = gui.goalP = gui.highScore = gui.gameObject.AddComponent<SpriteText>();
			gui.playersText = new GameObject("Players").AddComponent<SpriteText>();
		});
	}

	[Theory]
	[InlineData(RuntimePlatform.IPhonePlayer)]
	[InlineData(RuntimePlatform.Android)]
	public void J15_OnlineScores(RuntimePlatform platform)
	{
		StandIn.SetPlatform(platform);
		Make<OpenFeintController>("OpenFeint");
		Level(0);
		Scoreboard board = Object.FindObjectOfType(typeof(Scoreboard)) as Scoreboard;
		LevelInfoGUI levelInfo = LevelInfoScreen();
		StandIn.Frame();

		// Shows the level at index 1, which has no scores yet.
		levelInfo.Initialize(1);
		Assert.Equal("\n           no leaderboard data found!", levelInfo.playersText.Text);
		// On both platforms under test, the global view is expected to go to Game Center and not
		// to OpenFeint.
		levelInfo.ViewGlobalButton();
		Assert.True(Logged("Game Center: show leaderboard city12"));
		Assert.False(Logged("OpenFeint: open leaderboard"));

		// Asking for the Android leaderboard is expected to submit nothing to OpenFeint, and the
		// tweet button stays hidden.
		board.AndroidLeaderboard(5000, "881");
		Assert.Empty(OpenFeintFacade.submittedScores);
		Assert.False(board.tweetButton.active);
		board.TweetButton();
		Assert.True(Logged("Game Center: tweet #MUSEgame I just scored"));
	}
}
