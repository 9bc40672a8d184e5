/*
 * Drives the boot scene and both main menus through StandIn's simulated frames, input and scene
 * loads, then checks what they leave in PlayerPrefs and in static game state. Each test first
 * seeds PlayerPrefs or statics. It then builds a menu with Menu (through OpenMenu) or OlderMenu,
 * uses InBuild to declare the level it expects, and taps buttons by name. Loads are awaited with
 * StandIn.RunUntil on Application.loadedLevelName, and most tests end by failing on any logged
 * line containing Exception. Settle waits out a screen slide, and Pad turns a gamepad input into
 * one press and release spread over two frames.
 */
using UnityEngine;
using Xunit;

/// <summary>J01-J04: boot, the main menu, new game and continue (JalvazoGUI and the older NewMainMenu).</summary>
public class BootAndMenuTests : World
{
	[Fact]
	public void J01_Boot()
	{
		// Every key the boot reads gets a non-default value, so each assertion below can pass only
		// if that value was read from PlayerPrefs.
		PlayerPrefs.SetInt("LastLevel", 4);
		PlayerPrefs.SetInt("LastCheckpoint", 2);
		PlayerPrefs.SetFloat("SfxVolume", 0.25f);
		PlayerPrefs.SetInt("LevelsUnlocked", 5);
		PlayerPrefs.SetInt("FinishedTutorialLevel", 1);
		PlayerPrefs.SetInt("ChievoBeatBrain", 1);
		PlayerPrefs.SetInt("HighScoreLevel3", 1200);
		PlayerPrefs.SetInt("M16DamageLevel", 2);
		PlayerPrefs.Save();
		StandIn.Reset();
		// These statics are reset to values the boot must overwrite, because statics outlive a
		// test. Nulling m16DamageValues means the indexing below fails unless the boot rebuilds
		// the table.
		ChievoManager.chievoBeatBrain = 0;
		ChievoManager.highScore = 0;
		UpgradeManager.m16DamageValues = null;
		// A non-null object here lets the Assert.Null below show that the boot clears
		// restrictions.
		Controller.restrictions = new Controller.TutorialRestrictions();
		InBuild("MainMenu");

		// The assertions run before any frame is simulated, so the save must already be applied
		// while these two objects are created.
		Make<GameSaveState>("GameSaveState");
		Make<PlayIntroMovies>("PlayIntroMovies");

		Assert.Equal(4, GameSaveState.lastLevel);
		Assert.Equal(2, GameSaveState.lastCheckpoint);
		Assert.Equal(0.25f, GameSaveState.sfxVolume);
		// The loaded sfx volume is pushed to AudioListener.volume as well as being stored.
		Assert.Equal(0.25f, AudioListener.volume);
		Assert.Equal(5, GameSaveState.levelsUnlocked);
		Assert.True(GameSaveState.finishedTutorialLevel);
		Assert.Equal(1, ChievoManager.chievoBeatBrain);
		Assert.Equal(1200, ChievoManager.highScore);
		Assert.Equal(2, UpgradeManager.m16DamageLevel);
		// Indexing by the loaded level (2) checks the rebuilt table and the loaded level together.
		Assert.Equal(1.3f, UpgradeManager.m16DamageValues[UpgradeManager.m16DamageLevel]);
		Assert.Null(Controller.restrictions);

		Assert.True(StandIn.RunUntil(() => Application.loadedLevelName == "MainMenu", 2f));
		int first = StandIn.Log.FindIndex(l => l.Contains("PlayFullScreenMovie JL.mp4"));
		int second = StandIn.Log.FindIndex(l => l.Contains("PlayFullScreenMovie LabRatsSplashVideo.mp4"));
		// Both intro movies must be logged, with LabRatsSplashVideo.mp4 strictly after JL.mp4; a
		// missing one gives -1 and fails.
		Assert.True(first >= 0 && second > first);
		Assert.DoesNotContain(StandIn.Log, l => l.Contains("Exception"));
	}

	// The main menu as the boot scene leaves it, from a save at the given level and checkpoint 2.
	static JalvazoGUI Menu(int lastLevel, int levelsUnlocked)
	{
		PlayerPrefs.SetInt("LastLevel", lastLevel);
		PlayerPrefs.SetInt("LastCheckpoint", 2);
		PlayerPrefs.SetInt("LevelsUnlocked", levelsUnlocked);
		// Both return flags are set to their no-return values, so whatever an earlier test left
		// does not reach OpenMenu.
		GameSaveState.returnFromBeatOfficeTwo = false;
		GameSaveState.returnFromSelectedLevel = -1;
		return OpenMenu();
	}

	// The older menu: its buttons call NewMainMenu, whose fader darkens before the level loads.
	static NewMainMenu OlderMenu()
	{
		// The menu gets an audio source and a press clip, a fader whose alpha starts at 0, and a
		// level table. The tests show how the table is used: LastLevel 1 loads
		// City_pt1_Narrow_NewAgain_iPod and lastLevel 2 loads City_pt2_Narrow_iPod, that is, the
		// entry at that index plus _iPod.
		NewMainMenu menu = Make<NewMainMenu>("MainMenu", m => {
			m.gameObject.AddComponent<AudioSource>();
			m.pressButan = new AudioClip { name = "press", length = 0.2f };
			m.fader = Child(m.gameObject, "Fader").AddComponent<Sprite>();
			m.fader.gameObject.AddComponent<MeshRenderer>().material.color = new Color(0.5f, 0.5f, 0.5f, 0f);
			m.levelIndex = new[] { "Tutorial", "City_pt1_Narrow_NewAgain", "City_pt2_Narrow" };
		});
		// Each button invokes the NewMainMenu method that has its own name, so tapping "NewGame"
		// ends in menu.NewGame.
		foreach (string method in new[] { "NewGame", "Continue" }) {
			UIButton button = Child(menu.gameObject, method).AddComponent<UIButton>();
			button.scriptWithMethodToInvoke = menu;
			button.methodToInvoke = method;
		}
		MainMenuScene.Register();
		return menu;
	}

	// A screen change slides the old screen out and the new one in (about 1.2 s).
	static void Settle(int screen)
	{
		// 1.5 s leaves a margin over the roughly 1.2 s slide before the shown screen is checked.
		StandIn.Run(1.5f);
		Assert.True(MainMenuScene.Shown(screen));
	}

	static void Pad(string input, float value = 1f)
	{
		// Names that start with "joystick" are buttons and everything else is an axis. The input
		// is held for one frame and released for one, so the menu sees both edges and each call
		// counts as a separate press.
		if (input.StartsWith("joystick"))
			StandIn.Key(input, true);
		else
			StandIn.Axis(input, value);
		StandIn.Frame();
		if (input.StartsWith("joystick"))
			StandIn.Key(input, false);
		else
			StandIn.Axis(input, 0f);
		StandIn.Frame();
	}

	[Fact]
	public void J02_MainMenuNavigation()
	{
		JalvazoGUI menu = Menu(4, 10);
		JalvazoGUIScreen main = menu.screens[0];

		// Stats leads to screen 7. Once the slide ends, the main screen is inactive and the new
		// screen rests at the origin.
		StandIn.TapButton("Stats");
		Settle(7);
		Assert.False(main.gameObject.active);
		Assert.Equal(Vector3.zero, menu.screens[7].transform.localPosition);

		// Button 1 backs out to the main screen, and two downward presses move the cursor from row
		// 0 to row 2 while row 0 returns to NORMAL.
		Pad("joystick button 1");
		Settle(0);
		Pad("DPad Vertical", -1f);
		Pad("DPad Vertical", -1f);
		Assert.Equal(UIButton.CONTROL_STATE.OVER, main.rows[2].buttons[0].controlState);
		Assert.Equal(UIButton.CONTROL_STATE.NORMAL, main.rows[0].buttons[0].controlState);

		// Level buttons are HIGHLIGHT ones: the level select screen greys the one under the cursor.
		UIButton[] levels = menu.screens[2].rows[0].buttons;
		// Button 0 on row 2 opens screen 2, and its cursor starts on the first level button.
		Pad("joystick button 0");
		StandIn.Run(1.5f);
		Assert.Equal(Color.grey, levels[0].renderer.material.color);
		Pad("DPad Horizontal", 1f);
		Assert.Equal(Color.grey, levels[1].renderer.material.color);
		Assert.NotEqual(Color.grey, levels[0].renderer.material.color);
		// Choosing the second level button stores index 1 in selectedLevel and moves on to screen
		// 3.
		Pad("joystick button 0");
		Settle(3);
		Assert.Equal(1, menu.selectedLevel);
		Assert.DoesNotContain(StandIn.Log, l => l.Contains("Exception"));
	}

	[Fact]
	public void J03_NewGame()
	{
		// With a save at level 4, NewGame first asks whether to overwrite it (screen 1). Because
		// the tutorial is finished, the tutorial prompt (screen 6) follows.
		JalvazoGUI menu = Menu(4, 3);
		InBuild("Level0");
		GameSaveState.finishedTutorialLevel = true;

		StandIn.TapButton("NewGame");
		Settle(1);
		StandIn.TapButton("NewPromptNewButton");
		Settle(6);
		StandIn.TapButton("TutPromptYes");
		StandIn.Frame();
		// The UI manager is already off one frame after the tap, before the load completes.
		Assert.False(menu.uiManager.enabled);
		Assert.True(StandIn.RunUntil(() => Application.loadedLevelName == "Level0", 5f));

		// A default of 9 makes a missing key fail instead of matching 0 or -1; the same default is
		// used in the later tests.
		Assert.Equal(0, PlayerPrefs.GetInt("LastLevel", 9));
		Assert.Equal(-1, PlayerPrefs.GetInt("LastCheckpoint", 9));
		Assert.True(GameSaveState.inStoryMode);
		Assert.DoesNotContain(StandIn.Log, l => l.Contains("Exception"));
	}

	[Fact]
	public void J03_NewGameOlderMenu()
	{
		// The older NewGame must zero these in both the static and PlayerPrefs, and then save
		// level 1 at checkpoint 0.
		PlayerPrefs.SetInt("BeatenBoilerLevel", 1);
		PlayerPrefs.SetInt("StatsPlayerDeaths", 5);
		GameSaveState.beatenBoilerLevel = 1;
		OlderMenu();
		InBuild("City_pt1_Narrow_NewAgain_iPod");

		StandIn.TapButton("NewGame");
		Assert.True(StandIn.RunUntil(() => Application.loadedLevelName == "City_pt1_Narrow_NewAgain_iPod", 10f));

		Assert.Equal(0, GameSaveState.beatenBoilerLevel);
		Assert.Equal(0, PlayerPrefs.GetInt("BeatenBoilerLevel", 9));
		Assert.Equal(0, PlayerPrefs.GetInt("StatsPlayerDeaths", 9));
		Assert.Equal(1, PlayerPrefs.GetInt("LastLevel", 9));
		Assert.Equal(0, PlayerPrefs.GetInt("LastCheckpoint", 9));
		Assert.DoesNotContain(StandIn.Log, l => l.Contains("Exception"));
	}

	[Fact]
	public void J04_Continue()
	{
		Menu(4, 3);
		InBuild("Level4");

		StandIn.TapButton("Continue");
		Assert.True(StandIn.RunUntil(() => Application.loadedLevelName == "Level4", 5f));

		Assert.Equal(4, GameSaveState.lastLevel);
		Assert.Equal(2, GameSaveState.lastCheckpoint);
		Assert.True(GameSaveState.inStoryMode);
		Assert.DoesNotContain(StandIn.Log, l => l.Contains("Exception"));
	}

	[Fact]
	public void J04_ContinueOlderMenu()
	{
		// Continue on the older menu reloads the stats from PlayerPrefs, so statsPlayerDeaths goes
		// from 0 to 5 while lastLevel stays 2.
		PlayerPrefs.SetInt("StatsPlayerDeaths", 5);
		ChievoManager.statsPlayerDeaths = 0;
		GameSaveState.lastLevel = 2;
		OlderMenu();
		InBuild("City_pt2_Narrow_iPod");

		StandIn.TapButton("Continue");
		Assert.True(StandIn.RunUntil(() => Application.loadedLevelName == "City_pt2_Narrow_iPod", 10f));

		Assert.Equal(5, ChievoManager.statsPlayerDeaths);
		Assert.Equal(2, GameSaveState.lastLevel);
		Assert.DoesNotContain(StandIn.Log, l => l.Contains("Exception"));
	}

	[Theory]
	[InlineData("ContinueRigButton", true, 3, "Level7", -1)]
	[InlineData("ContinueButton", false, 7, "Level6", 1)]
	public void ContinueOnTheRigDependsOnTheOilRig(string button, bool oilRig, int savedLevel, string level, int checkpoint)
	{
		JalvazoGUI menu = Menu(savedLevel, 6);
		InBuild(level);
		GameSaveState.oilRigAvailable = oilRig;

		// The rig's button is not in the menu the scene builds; it calls the same way a tap does.
		menu.Invoke(button, 0f);
		Assert.True(StandIn.RunUntil(() => Application.loadedLevelName == level, 5f));
		// oilRigAvailable is static and outlives the test, so it is set back to true.
		GameSaveState.oilRigAvailable = true;

		Assert.Equal(checkpoint, PlayerPrefs.GetInt("LastCheckpoint", 9));
		Assert.Equal(oilRig ? 1 : 0, PlayerPrefs.GetInt("StartedRigLevels", 0));
	}

	[Fact]
	public void WithoutASaveThereIsNothingToContinue()
	{
		// Clearing levelToLoad first lets the check below tell whether Continue began a
		// transition.
		LevelTransition.levelToLoad = null;
		GameSaveState.lastLevel = -1;
		Renderer fader = OlderMenu().fader.renderer;
		StandIn.TapButton("Continue");
		// Eight seconds is enough for a fade to begin, so an alpha still at 0 shows that none
		// started.
		StandIn.Run(8f);
		Assert.Equal(0f, fader.material.color.a);
		Assert.Null(LevelTransition.levelToLoad);

		JalvazoGUI menu = Menu(-1, -1);
		// The == comparison goes through Unity's overloaded operator, which also counts a
		// destroyed object as null.
		Assert.True(menu.screens[0].rows[0].buttons[0] == null);
		Assert.True(menu.screens[0].rows[2].buttons[0] == null);
	}

	[Theory]
	[InlineData(false, "Level0", 0)]
	[InlineData(true, "City_pt1_Narrow_NewAgain_iPod", 1)]
	public void NewGameWithoutASaveAsksOnlyAboutTheTutorial(bool finishedTutorial, string level, int lastLevel)
	{
		// Without a save NewGame skips the overwrite prompt. An unfinished tutorial goes straight
		// to Level0 (level 0). A finished one shows the tutorial prompt, where No loads level 1
		// and plays Cin1Final.mp4.
		JalvazoGUI menu = Menu(-1, 3);
		InBuild(level);
		GameSaveState.finishedTutorialLevel = finishedTutorial;
		// A level played from level select leaves story mode.
		GameSaveState.inStoryMode = false;

		StandIn.TapButton("NewGame");
		if (finishedTutorial) {
			Settle(6);
			StandIn.TapButton("TutPromptNo");
		}
		Assert.True(StandIn.RunUntil(() => Application.loadedLevelName == level, 5f));

		Assert.Equal(lastLevel, GameSaveState.lastLevel);
		Assert.Equal(lastLevel, PlayerPrefs.GetInt("LastLevel", 9));
		Assert.Equal(-1, PlayerPrefs.GetInt("LastCheckpoint", 9));
		Assert.True(GameSaveState.inStoryMode);
		Assert.Equal(finishedTutorial, Logged("PlayFullScreenMovie Cin1Final.mp4"));
	}

	[Fact]
	public void CancellingTheOverwritePromptKeepsTheSave()
	{
		Menu(4, 3);

		StandIn.TapButton("NewGame");
		Settle(1);
		StandIn.TapButton("NewPromptCancelButton");
		// Cancel returns to screen 0. Two more seconds with no load and the save untouched show
		// that nothing was overwritten.
		Settle(0);
		StandIn.Run(2f);

		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Equal(4, PlayerPrefs.GetInt("LastLevel", 9));
	}

	[Fact]
	public void EmptySlotsInAMenuRowAreSkipped()
	{
		JalvazoGUI menu = Menu(4, 10);
		UIButton[] lastRow = menu.screens[2].rows[2].buttons;
		StandIn.TapButton("LevelSelect");
		StandIn.Run(1.5f);

		// The cursor starts at row 0 slot 0. Up wraps to the last row and left wraps to its slot
		// 2; right from there wraps back to slot 0.
		Pad("DPad Vertical", 1f);
		Pad("DPad Horizontal", -1f);
		Assert.Equal(Color.grey, lastRow[2].renderer.material.color);
		// With no button OVER (level buttons are HIGHLIGHT ones) the cursor stays put.
		menu.screens[2].UpdateCurrentOver();
		Pad("DPad Horizontal", 1f);
		Assert.Equal(Color.grey, lastRow[0].renderer.material.color);
		Assert.DoesNotContain(StandIn.Log, l => l.Contains("Exception"));
	}

	[Fact]
	public void AScreenShowingAtLoadKeepsItsFixedEdgeAtTheSideOfAWideDisplay()
	{
		// The display size is set before the screen exists, so its first frame lays out for
		// 1366x768. With no rows and no animated edges, the fixed-left transform is the only thing
		// placed.
		StandIn.SetScreen(1366, 768);
		JalvazoGUIScreen screen = Make<JalvazoGUIScreen>("Screen", s => {
			s.rows = new JalvazoGUIScreen.JalvazoGUIRow[0];
			s.leftAligned = s.rightAligned = new Transform[0];
			s.leftAlignedNoAnimation = new[] { Child(s.gameObject, "FixedLeft").transform };
		});
		StandIn.Frame();
		Assert.Equal(-171f, screen.leftAlignedNoAnimation[0].localPosition.x);
	}
}
