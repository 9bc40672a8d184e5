/*
 * Tests the main menu screens and the in-level pause menu through StandIn. OpenMenu builds the
 * menu, Open taps a button and waits 1.5 seconds for the screens to slide, and Tap waits a single
 * frame. Assertions read SpriteText fields, P31Prefs, static GameSaveState values and the log. The
 * constructor resets static save flags and best scores, because statics outlive each test.
 * PauseMenu wires the pause menu by hand, with its options screen on NewOptionsMenu, and switches
 * the root on last so every component wakes with its fields already set.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>J05-J09: the main menu's level select and level card, statistics, options (main and pause menu), touch control layout, about and more games.</summary>
public class MenuScreensTests : World
{
	/// <summary>
	/// xUnit builds a new instance for every test, so these resets run before each one.
	/// </summary>
	public MenuScreensTests()
	{
		GameSaveState.oilRigAvailable = true;
		GameSaveState.inStoryMode = true;
		GameSaveState.returnFromSelectedLevel = -1;
		GameSaveState.returnFromBeatOfficeTwo = false;
		// Zeroes every level's best score while keeping the same array.
		Array.Clear(ChievoManager.topLevelScore, 0, ChievoManager.topLevelScore.Length);
	}

	/// <summary>
	/// Any logged line containing Exception fails the test.
	/// </summary>
	static void NoExceptions()
	{
		Assert.DoesNotContain(StandIn.Log, l => l.Contains("Exception"));
	}

	// A tap: the button's method runs on the next frame.
	static void Tap(string button)
	{
		StandIn.TapButton(button);
		StandIn.Frame();
	}

	// A tap, then the time the two screens take to slide out and in.
	static void Open(string button)
	{
		StandIn.TapButton(button);
		StandIn.Run(1.5f);
	}

	[Fact]
	public void J05_LevelSelectAndLevelInfo()
	{
		// Ten levels unlocked and a best of 23,456 on level 3. That falls between the 20,000 gold
		// goal and the 30,000 platinum goal on the card, so the medal is gold.
		P31Prefs.SetInt("LevelsUnlocked", 10);
		P31Prefs.SetInt("HighScoreLevel3", 23456);
		JalvazoGUI gui = OpenMenu();
		Open("LevelSelect");
		Open("Level3HIGHLIGHT");

		LevelInfoGUI info = gui.screens[3].GetComponent<LevelInfoGUI>();
		Assert.True(MainMenuScene.Shown(3));
		Assert.Equal("Level 3", info.levelNameText.Text);
		Assert.Equal("10,000 20,000 30,000", info.goalS.Text + " " + info.goalG.Text + " " + info.goalP.Text);
		Assert.Equal("23,456", info.highScore.Text);
		Assert.Equal("gold", info.currentMedalText.Text);
		Assert.True(info.goldMedal.enabled);
		Assert.False(info.bronzeMedal.enabled);
		Assert.StartsWith("levelpostcard3", info.levelBanner.sharedMaterial.name);
		Assert.Equal("\n           no leaderboard data found!", info.playersText.Text);

		Tap("ViewGlobal");
		Assert.True(Logged("show leaderboard level32"));

		StandIn.TapButton("Play");
		// Playing from level select leaves story mode and sets the checkpoint to -1.
		Assert.True(StandIn.RunUntil(() => Application.loadedLevelName == "betweenscene", 3f));
		Assert.Equal("Level3", LevelTransition.levelToLoad);
		Assert.False(GameSaveState.inStoryMode);
		Assert.Equal(-1, GameSaveState.lastCheckpoint);

		// Quitting a level played from level select stores its id (JalvazoPauseGUI.MainMenuConfirm); the menu reopens on its card.
		GameSaveState.returnFromSelectedLevel = 3;
		LevelTransition.LoadLevel("MainMenu");
		// Waits until the menu shows card 3 with level 3 selected.
		Assert.True(StandIn.RunUntil(() => Application.loadedLevelName == "MainMenu" && MainMenuScene.Shown(3), 8f));
		Assert.Equal(3, MainMenuScene.gui.selectedLevel);
		Assert.Equal("Level 3", MainMenuScene.gui.screens[3].GetComponent<LevelInfoGUI>().levelNameText.Text);
		NoExceptions();
	}

	/// <summary>
	/// For level 3 the goals are 10,000, 20,000 and 30,000. So 35,000 earns platinum with the oil
	/// rig and only gold without it, 12,000 earns silver and 5 still earns bronze. Level 2 shows no
	/// medal and n/a.
	/// </summary>
	[Theory]
	[InlineData(3, 35000, true, "platinum", "30,000")]
	[InlineData(3, 35000, false, "gold", "")]
	[InlineData(3, 12000, true, "silver", "30,000")]
	[InlineData(3, 5, true, "bronze", "30,000")]
	[InlineData(2, 50000, true, "", "")]
	public void LevelCardAwardsTheMedalOfTheBestScore(int level, int best, bool oilRig, string medal, string platinumGoal)
	{
		// Created and given a frame to wake before the menu is built, so it exists when the card
		// initialises.
		Make<OpenFeintController>("OpenFeintController");
		StandIn.Frame();
		LevelInfoGUI info = MainMenuScene.Build().screens[3].GetComponent<LevelInfoGUI>();
		// Set after the menu is built but before Initialize, which is what reads them.
		ChievoManager.topLevelScore[level] = best;
		GameSaveState.oilRigAvailable = oilRig;

		info.Initialize(level);

		Assert.Equal(medal, info.currentMedalText.Text);
		Assert.Equal(platinumGoal, info.goalP.Text);
		Assert.Equal(medal == "platinum", info.platinumMedal.enabled);
		// An empty medal goes with an n/a high score, and any medal with a real score.
		Assert.Equal(medal == "", info.highScore.Text == "n/a");
	}

	[Fact]
	public void LevelSelectOffersOnlyUnlockedLevels()
	{
		// With six levels unlocked, highlights exist up to Level6 and none after.
		P31Prefs.SetInt("LevelsUnlocked", 6);
		OpenMenu();
		Open("LevelSelect");
		Assert.NotNull(GameObject.Find("Level6HIGHLIGHT"));
		Assert.Null(GameObject.Find("Level7HIGHLIGHT"));
		Assert.Null(GameObject.Find("Level10HIGHLIGHT"));

		// With levelsUnlocked at -1, the reloaded menu has no LevelSelect button at all.
		GameSaveState.levelsUnlocked = -1;
		Application.LoadLevel("MainMenu");
		Assert.True(StandIn.RunUntil(() => MainMenuScene.Shown(0), 5f));
		Assert.Null(GameObject.Find("LevelSelect"));
	}

	[Theory]
	[InlineData(true, "3 / 9", "4 / 9", "1 / 9")]
	[InlineData(false, "2 / 5", "3 / 5", "")]
	public void J06_StatisticsScreen(bool oilRig, string gold, string silver, string platinum)
	{
		GameSaveState.oilRigAvailable = oilRig;
		P31Prefs.SetInt("HighScoreLevel1", 35000);
		P31Prefs.SetInt("HighScoreLevel3", 23456);
		P31Prefs.SetInt("HighScoreLevel4", 12000);
		P31Prefs.SetInt("HighScoreLevel5", 500);
		// The full game's last level; the lite build reads levels 0..6 only.
		P31Prefs.SetInt("HighScoreLevel10", 25000);
		P31Prefs.SetInt("StatsLifetimePlayerDeaths", 7);
		P31Prefs.SetInt("StatsLifetimeMinionsKilled", 1200);
		P31Prefs.SetInt("StatsLifetimeRocketMinionsKilled", 30);
		P31Prefs.SetInt("StatsLifetimeLaserBotsKilled", 4);
		P31Prefs.SetInt("StatsLifetimePropsKilled", 5);
		P31Prefs.SetInt("StatsLifetimePoints", 1234567);
		P31Prefs.SetInt("MaxHealthLevel", 2);
		P31Prefs.SetInt("M16DamageLevel", 3);
		P31Prefs.SetInt("HasStickyGrenade", 1);
		JalvazoGUI gui = OpenMenu();
		Open("Stats");

		StatisticsScreen stats = gui.screens[7].GetComponent<StatisticsScreen>();
		Assert.True(MainMenuScene.Shown(7));
		Assert.Equal(gold, stats.goldMedals.Text);
		Assert.Equal(silver, stats.silverMedals.Text);
		Assert.Equal(platinum, stats.platinumMedals.Text);
		Assert.Equal(oilRig ? "platinum medals:" : "", stats.platinumFlavor.Text);
		// Counts below ten are shown with a leading zero.
		Assert.Equal("07", stats.totalDeaths.Text);
		// Kills add 1200 minions, 30 rocket minions and 4 laser bots, giving 1,234.
		Assert.Equal("1,234", stats.totalKills.Text);
		Assert.Equal("05", stats.totalDestructions.Text);
		Assert.Equal("1,234,567", stats.totalPoints.Text);
		// Upgrades add max health 2, M16 damage 3 and the sticky grenade 1, giving 6.
		Assert.Equal("6 / 80", stats.totalUpgrades.Text);
		NoExceptions();
	}

	[Fact]
	public void J07_Options()
	{
		JalvazoGUI gui = OpenMenu();
		Open("Options");
		NewOptionsMenu options = gui.screens[4].GetComponent<NewOptionsMenu>();
		// The slider opens at 0.35 when nothing has been saved.
		Assert.Equal(0.35f, options.lookSensitivity.Value);

		options.lookSensitivity.Value = 0.8f;
		options.sfxSlider.Value = 0.25f;
		// Both taps are queued before the single frame that Tap runs.
		StandIn.TapButton("2AimAssistOff");
		Tap("3InvertYOn");
		// Volume reaches AudioListener at once, before Accept.
		Assert.Equal(0.25f, AudioListener.volume);
		Open("5Accept");

		Assert.True(MainMenuScene.Shown(0));
		Assert.Equal(0.8f, P31Prefs.GetFloat("LookSensitivity", 0f));
		Assert.Equal(0.25f, P31Prefs.GetFloat("SfxVolume", 0f));
		// AimAssistOff saves 0 and InvertYOn saves 1, and the static toggle follows.
		Assert.Equal(0, P31Prefs.GetInt("AutoLockToggle", -1));
		Assert.Equal(1, P31Prefs.GetInt("InvertToggle", -1));
		Assert.Equal(0, GameSaveState.autoLockToggle);

		Open("Options");
		Assert.Equal(0.8f, options.lookSensitivity.Value);
		// The chosen option's button is tinted red.
		Assert.Equal(Color.red, options.invertOn.color);
		// Reset writes 0.5 look sensitivity, not the 0.35 seen on first open, along with full
		// volume, auto-lock on and invert off.
		Tap("5Reset");

		Assert.Equal(0.5f, P31Prefs.GetFloat("LookSensitivity", 0f));
		Assert.Equal(1f, P31Prefs.GetFloat("SfxVolume", 0f));
		Assert.Equal(1, P31Prefs.GetInt("AutoLockToggle", -1));
		Assert.Equal(0, P31Prefs.GetInt("InvertToggle", -1));
		Assert.Equal(0.5f, GameSaveState.lookSensitivity);
		Assert.Equal(1f, AudioListener.volume);
		NoExceptions();
	}

	[Fact]
	public void OptionsCancelKeepsTheSavedSettings()
	{
		JalvazoGUI gui = OpenMenu();
		Open("Options");
		NewOptionsMenu options = gui.screens[4].GetComponent<NewOptionsMenu>();
		options.lookSensitivity.Value = 0.9f;
		Tap("3InvertYOn");
		// Cancel keeps the GameSaveState values and writes no LookSensitivity key, which is why
		// the -1 default comes back.
		Open("OptionsCancel");

		Assert.True(MainMenuScene.Shown(0));
		Assert.Equal(0.35f, GameSaveState.lookSensitivity);
		Assert.Equal(0, GameSaveState.invertToggle);
		Assert.Equal(-1f, P31Prefs.GetFloat("LookSensitivity", -1f));
		Open("Options");
		Assert.Equal(0.35f, options.lookSensitivity.Value);
		Assert.Equal(Color.red, options.invertOff.color);
	}

	/// <summary>
	/// A UIButton with a MeshRenderer beside it that calls method on target when tapped.
	/// </summary>
	static UIButton Button(GameObject parent, string name, MonoBehaviour target, string method)
	{
		UIButton button = Child(parent, name).AddComponent<UIButton>();
		button.gameObject.AddComponent<MeshRenderer>();
		button.scriptWithMethodToInvoke = target;
		button.methodToInvoke = method;
		return button;
	}

	static JalvazoGUIScreen.JalvazoGUIRow Row(params UIButton[] buttons)
	{
		return new JalvazoGUIScreen.JalvazoGUIRow { buttons = buttons };
	}

	// The in-level pause menu: 0 closed, 1 main, 2 upgrades (blank), 3 options; the level's goals come from 00LevelInfo,
	// which wakes against the level's Player (its weapons, not part of this job, stay switched off) and Scoreboard.
	static JalvazoPauseGUI PauseMenu()
	{
		Make<WeaponManager2>("Player", w => w.enabled = false);
		LevelScoreboard();
		// Silver 10,000 and gold 20,000 become the goal texts checked after Accept.
		Make<LevelInfo>("00LevelInfo", l => { l.silverScore = 10000; l.goldScore = 20000; });
		GameObject root = new GameObject("newPauseMenu");
		// Held inactive while wiring, so nothing wakes before its fields are set.
		root.active = false;
		root.AddComponent<AudioSource>();
		JalvazoPauseGUI pause = root.AddComponent<JalvazoPauseGUI>();
		pause.uiManager = Child(root, "PauseUIManager").AddComponent<UIManager>();
		pause.strips = Child(root, "Strips");
		pause.silverGoal = Child(root, "SilverGoal").AddComponent<SpriteText>();
		pause.goldGoal = Child(root, "GoldGoal").AddComponent<SpriteText>();
		pause.platinumGoal = Child(root, "PlatinumGoal").AddComponent<SpriteText>();
		pause.screens = new JalvazoPauseGUIScreen[4];
		for (int i = 0; i < 4; i++) {
			JalvazoPauseGUIScreen screen = Child(root, "Pause" + i).AddComponent<JalvazoPauseGUIScreen>();
			screen.rows = new JalvazoGUIScreen.JalvazoGUIRow[0];
			// Empty arrays, not null, for screens with nothing to slide.
			screen.leftAligned = screen.rightAligned = screen.leftAlignedNoAnimation = new Transform[0];
			pause.screens[i] = screen;
		}
		// Only the main screen gets a button, PauseOptions, which opens screen 3.
		pause.screens[1].rows = new[] { Row(Button(pause.screens[1].gameObject, "PauseOptions", pause, "OptionsMenu")) };

		GameObject o = pause.screens[3].gameObject;
		NewOptionsMenu options = o.AddComponent<NewOptionsMenu>();
		options.lookSensitivity = Child(o, "LookSensitivitySlider").AddComponent<UISlider>();
		options.sfxSlider = Child(o, "VolumeSlider").AddComponent<UISlider>();
		options.grenadeTrailSlider = Child(o, "GrenadeTrailSlider").AddComponent<UISlider>();
		UIButton look = Button(o, "0LookSensitivityHIGHLIGHT", options, "");
		UIButton volume = Button(o, "1VolumeHIGHLIGHT", options, "");
		UIButton trail = Button(o, "11GrenadeTrailHIGHLIGHT", options, "");
		options.autoLockOff = Button(o, "2AimAssistOff", options, "AutoLockOff");
		options.autoLockOn = Button(o, "2AimAssistOn", options, "AutoLockOn");
		options.invertOff = Button(o, "3InvertYOff", options, "InvertOff");
		options.invertOn = Button(o, "3InvertYOn", options, "InvertOn");
		options.altButtons = new[] { look, volume, trail, options.autoLockOff, options.autoLockOn, options.invertOff, options.invertOn };
		UIButton moga = Button(o, "5MogaInfo", pause, "MogaInfo");
		// Rows with a single control repeat the same button twice.
		pause.screens[3].rows = new[] {
			Row(look, look), Row(volume, volume), Row(options.autoLockOff, options.autoLockOn), Row(options.invertOff, options.invertOn),
			Row(trail, trail), Row(moga, moga),
			Row(Button(o, "PauseReset", options, "OptionsReset"), Button(o, "PauseAccept", options, "OptionsAccept"))
		};
		pause.screens[3].leftAligned = new[] { Child(o, "0Label").transform, Child(o, "1Label").transform, Child(o, "2Label").transform, Child(o, "3Label").transform, Child(o, "11GrenadeTrailLabel").transform };
		root.active = true;
		return pause;
	}

	[Fact]
	public void J07_OptionsInThePauseMenu()
	{
		// Runs with the grenade trail unlocked.
		P31Prefs.SetInt("UnlockedGrenadeTrail", 1);
		Make<GameSaveState>("GameSaveState");
		JalvazoPauseGUI pause = PauseMenu();
		// The pause button and the pause menu point at each other; both links are set before the
		// first frame.
		PauseButton hud = Make<PauseButton>("PauseButton", p => { p.newPauseMenu = pause; pause.pauseScript = p; });
		MultiResUIHandler.isPaused = false;
		StandIn.Frame();
		hud.Pause();
		StandIn.Run(1.5f);
		Open("PauseOptions");
		NewOptionsMenu options = pause.screens[3].GetComponent<NewOptionsMenu>();
		Assert.Equal(3, pause.currentScreen);

		options.grenadeTrailSlider.Value = 0.7f;
		options.lookSensitivity.Value = 0.6f;
		Tap("3InvertYOn");
		Open("PauseAccept");

		// The trail slider is saved under GrenadeColor.
		Assert.Equal(0.7f, P31Prefs.GetFloat("GrenadeColor", 0f));
		Assert.Equal(0.6f, P31Prefs.GetFloat("LookSensitivity", 0f));
		Assert.Equal(1, GameSaveState.invertToggle);
		// Accept goes back to screen 1, with time still stopped and the goal text filled in from
		// 00LevelInfo.
		Assert.Equal(1, pause.currentScreen);
		Assert.Equal("silver goal: 10,000", pause.silverGoal.Text);
		Assert.Equal(0f, Time.timeScale);
		NoExceptions();
	}

	[Fact]
	public void J08_CustomizeControls()
	{
		// The layout scene holds one movable FireButton at (300, -200).
		StandIn.RegisterScene("CustomizeControlsLand", () => {
			GameObject layout = new GameObject("ControlsLayout");
			Child(layout, "FireButton").AddComponent<MovableElement>().transform.localPosition = new Vector3(300f, -200f, 0f);
		});
		JalvazoGUI gui = OpenMenu();
		Open("Options");
		Open("6CustomizeControls");
		// Screen 10 is the touch layout; the menu's background camera stays off while the layout
		// is shown.
		Assert.Equal(10, gui.currentScreen);
		Assert.False(GameObject.Find("BackgroundCamera").camera.enabled);

		// The element sits at (812, 184) on the 1024x768 screen; drag it 100 left and 100 up.
		StandIn.Touch(0, new Vector2(812f, 184f), TouchPhase.Began);
		StandIn.Frame();
		StandIn.Touch(0, new Vector2(712f, 284f), TouchPhase.Moved);
		StandIn.Frame();
		StandIn.Touch(0, new Vector2(712f, 284f), TouchPhase.Ended);
		StandIn.Frame();
		// (300, -200) moved by (-100, +100) gives (200, -100); the saved keys hold that offset,
		// not the position.
		Assert.Equal(new Vector3(200f, -100f, 0f), GameObject.Find("FireButton").transform.localPosition);
		Assert.Equal(-100f, PlayerPrefs.GetFloat("FireButton_X", 0f));
		Assert.Equal(100f, PlayerPrefs.GetFloat("FireButton_Y", 0f));

		Open("CustomizeControlsBack");
		// Going back unloads the layout scene and turns the background camera on again.
		Assert.Null(GameObject.Find("ControlsLayout"));
		Assert.True(GameObject.Find("BackgroundCamera").camera.enabled);

		Open("6CustomizeControls");
		// Reopening loads the scene again and applies the saved offset.
		Assert.Equal(new Vector3(200f, -100f, 0f), GameObject.Find("FireButton").transform.localPosition);
		NoExceptions();
	}

	[Theory]
	[InlineData("Horizontal", false)]
	[InlineData("DPad Horizontal", true)]
	public void CustomizeControlsWithAPadShowsThePadLayout(string axis, bool pro)
	{
		StandIn.RegisterScene("CustomizeControlsLand", () => new GameObject("ControlsLayout"));
		JalvazoGUI gui = OpenMenu();
		Open("Options");
		// One frame of input on the axis marks a pad as connected; DPad Horizontal selects the pro
		// layout.
		StandIn.Axis(axis, 0.3f);
		StandIn.Frame();
		StandIn.Axis(axis, 0f);
		Open("6CustomizeControls");

		// With a pad, screen 11 shows the pad picture instead, and the touch layout scene is never
		// loaded.
		Assert.Equal(11, gui.currentScreen);
		Assert.Equal(pro, gui.mogaPro.enabled);
		Assert.Equal(!pro, gui.mogaRegular.enabled);
		Assert.Null(GameObject.Find("ControlsLayout"));
	}

	[Fact]
	public void J09_AboutCreditsMoreGames()
	{
		JalvazoGUI gui = OpenMenu();
		// The main menu has no Exit button.
		Assert.Null(GameObject.Find("Exit"));
		Open("About");
		Transform roll = gui.screens[8].GetComponent<CreditsScreen>().creditsRoll;
		StandIn.Run(1f);
		// Within a second the credits roll has scrolled above 80; reopening About starts it below
		// 80 again.
		Assert.True(roll.localPosition.y > 80f);
		// Each link button logs an OpenURL line.
		StandIn.TapButton("AboutWebsite");
		StandIn.TapButton("AboutFacebook");
		Tap("AboutTwitter");
		Assert.True(Logged("OpenURL http://www.gamestudio.example"));
		Assert.True(Logged("OpenURL http://www.facebook.com/gamestudio.example"));
		Assert.True(Logged("OpenURL http://twitter.com/gamestudio_example"));
		Open("AboutBack");
		Assert.True(MainMenuScene.Shown(0));

		Open("MoreGames");
		Renderer[] promotions = gui.screens[9].GetComponent<CrossPromotionScreen>().promotions;
		// The promotions show one at a time and swap after 3 seconds.
		Assert.True(promotions[0].enabled && !promotions[1].enabled);
		StandIn.Run(3f);
		Assert.True(promotions[1].enabled && !promotions[0].enabled);
		Tap("MoreFromJalronia");
		Assert.True(Logged("OpenURL http://www.publisher.example"));
		Open("MoreGamesBack");
		Assert.True(MainMenuScene.Shown(0));

		Open("About");
		Assert.True(roll.localPosition.y < 80f);
		NoExceptions();
	}

	[Theory]
	[InlineData(false, "tap to mount")]
	[InlineData(true, "press A to mount")]
	public void MountPromptFollowsThePad(bool pad, string expected)
	{
		// The axis moves before Controller.Init, so Init finds a pad.
		if (pad)
			StandIn.Axis("Horizontal", 0.3f);
		StandIn.Frame();
		Controller.Init();
		TextMesh text = Make<SetMountText>("MountText", m => {
			m.gameObject.AddComponent<TextMesh>();
			m.controllerText = "press A to mount";
			m.touchText = "tap to mount";
		}).GetComponent<TextMesh>();
		StandIn.Frame();
		Assert.Equal(expected, text.text);
	}

	[Fact]
	public void ButtonHintMovesOnAfterTwelveSeconds()
	{
		MainMenuScene.Register();
		Make<UIButtonThinger>("Hint", h => h.level = "MainMenu");
		// Nothing loads at 11.5 seconds; within one more second betweenscene loads and MainMenu is
		// requested.
		StandIn.Run(11.5f);
		Assert.Equal("", Application.loadedLevelName);
		Assert.True(StandIn.RunUntil(() => Application.loadedLevelName == "betweenscene", 1f));
		Assert.Equal("MainMenu", LevelTransition.levelToLoad);
	}

	[Fact]
	public void LiteEndScreenCentresTheSplashAndLinksToTheStoreAndTheMenu()
	{
		// On a 1366 by 768 screen the splash is moved to x -171.
		StandIn.SetScreen(1366, 768);
		LiteVersionEndScreen end = Make<LiteVersionEndScreen>("LiteVersionEndScreen", l => {
			l.gameObject.AddComponent<GUITexture>().texture = new Texture2D(1, 1);
			l.sidSplash = Child(l.gameObject, "SidSplash").transform;
		});
		UIButton buy = Make<UIButton>("BuyButton", b => { b.scriptWithMethodToInvoke = end; b.methodToInvoke = "BuyTheFreakinGameAlready"; });
		StandIn.Frame();
		Assert.Equal(-171f, end.sidSplash.localPosition.x);

		StandIn.TapButton(buy);
		StandIn.Frame();
		Assert.True(Logged("OpenURL http://appstore.example/app/id000000000"));

		// MainMenu is made loadable so that Return can switch to it.
		InBuild("MainMenu");
		ReturnToMainMenu back = Make<ReturnToMainMenu>("ReturnToMainMenu");
		StandIn.TapButton(Make<UIButton>("MenuButton", b => { b.scriptWithMethodToInvoke = back; b.methodToInvoke = "Return"; }));
		StandIn.Frame();
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}
}
