using UnityEngine;

/// <summary>
/// The scenes the first run goes through, built as the editor would have laid them out: the main
/// menu (JalvazoGUI, its UIManager, its twelve screens with their buttons and screen components),
/// its backdrop and the loading scene that LevelTransition opens. Art is blank placeholders.
/// </summary>
public static class MainMenuScene
{
	public const int LevelCount = 11;

	// The menu the last MainMenu load built.
	public static JalvazoGUI gui;

	public static void Register()
	{
		StandIn.RegisterScene("MainMenu", () => Build());
		StandIn.RegisterScene("betweenscene", BuildBetweenScene);
		// The menu's backdrop, loaded beside it: only its camera is used.
		foreach (string backdrop in new[] { "MenuBackgroundCity", "MenuBackgroundRig" })
			StandIn.RegisterScene(backdrop, () => new GameObject("BackgroundCamera").AddComponent<Camera>());
		StandIn.RegisterResource("NewNew_LoadingScreens/Generic", StandIn.NewPrefab("Generic"));
		for (int i = 0; i < LevelCount; i++)
			StandIn.RegisterResource("LevelPostcards/Materials/levelpostcard" + i, new Material { name = "levelpostcard" + i });
	}

	/// <summary>
	/// True once the screen has arrived: it is the current, active screen, input is back on and
	/// the cursor's button is OVER (screens whose buttons are all HIGHLIGHT ones never show that).
	/// </summary>
	public static bool Shown(int index)
	{
		JalvazoGUIScreen screen = gui.screens[index];
		if (gui.currentScreen != index || !screen.gameObject.active || !gui.uiManager.enabled)
			return false;
		foreach (JalvazoGUIScreen.JalvazoGUIRow row in screen.rows)
			foreach (UIButton button in row.buttons)
				if (button && button.controlState == UIButton.CONTROL_STATE.OVER)
					return true;
		return false;
	}

	public static JalvazoGUI Build()
	{
		GameObject menu = new GameObject("JalvazoGUI");
		menu.AddComponent<GUITexture>().texture = new Texture2D(1, 1) { name = "Fade" };
		menu.AddComponent<AudioSource>();
		gui = menu.AddComponent<JalvazoGUI>();
		gui.uiManager = new GameObject("UIManager").AddComponent<UIManager>();
		gui.confirm = new AudioClip { name = "confirm", length = 0.3f };
		gui.back = new AudioClip { name = "back", length = 0.3f };
		gui.citySkybox = new Material { name = "CitySkybox" };
		gui.rigSkybox = new Material { name = "RigSkybox" };
		gui.currentCredits = Text(gui, "CurrentCredits");
		gui.screens = new JalvazoGUIScreen[12];

		// 0: main menu. Start removes Continue without a save, Level Select before any level is
		// unlocked, and always the Exit row.
		JalvazoGUIScreen main = NewScreen(0, "0MainMenu");
		main.rows = new JalvazoGUIScreen.JalvazoGUIRow[] {
			Row(Button(main, "Continue", gui, "ContinueButton")),
			Row(Button(main, "NewGame", gui, "NewGameButton")),
			Row(Button(main, "LevelSelect", gui, "LevelSelectButton")),
			Row(Button(main, "Stats", gui, "StatsButton")),
			Row(Button(main, "Options", gui, "OptionsButton")),
			Row(Button(main, "About", gui, "AboutButton")),
			Row(Button(main, "Exit", gui, "ExitButton"))
		};
		Button(main, "MoreGames", gui, "MoreGamesButton");
		gui.buyCreditsButton = Button(main, "GetMoreCredits", gui, "GetMoreCredits").gameObject;

		// 1: the prompt before a new game overwrites the save; 6: play the tutorial or not.
		JalvazoGUIScreen overwrite = NewScreen(1, "1NewGamePrompt");
		overwrite.rows = new JalvazoGUIScreen.JalvazoGUIRow[] { Row(Button(overwrite, "NewPromptNewButton", gui, "NewPromptNewButton"), Button(overwrite, "NewPromptCancelButton", gui, "NewPromptCancelButton")) };
		JalvazoGUIScreen tutorial = NewScreen(6, "6TutorialPrompt");
		tutorial.rows = new JalvazoGUIScreen.JalvazoGUIRow[] { Row(Button(tutorial, "TutPromptYes", gui, "TutPromptYes"), Button(tutorial, "TutPromptNo", gui, "TutPromptNo")) };

		// 2: level select, three rows of four with the last slot empty; JalvazoLevelSelectScreen
		// colours the HIGHLIGHT buttons.
		JalvazoGUIScreen select = NewScreen(2, "2LevelSelect");
		select.rows = new JalvazoGUIScreen.JalvazoGUIRow[3];
		for (int y = 0; y < 3; y++) {
			select.rows[y] = Row(new UIButton[4]);
			for (int x = 0; x < 4 && y * 4 + x < LevelCount; x++)
				select.rows[y].buttons[x] = Button(select, "Level" + (y * 4 + x) + "HIGHLIGHT", gui, "Level" + (y * 4 + x));
		}
		select.backButton = Button(select, "LevelSelectBack", gui, "LevelSelectBack");
		select.gameObject.AddComponent<JalvazoLevelSelectScreen>();

		// 3: the chosen level's card; its levelInfos are the menu's list of levels.
		JalvazoGUIScreen card = NewScreen(3, "3LevelInfo");
		LevelInfoGUI info = card.gameObject.AddComponent<LevelInfoGUI>();
		info.levelInfos = new LevelInfoGUI.LevelInfoMeta[LevelCount];
		for (int i = 0; i < LevelCount; i++) {
			info.levelInfos[i] = new LevelInfoGUI.LevelInfoMeta {
				fileName = (i == 1 ? "City_pt1_Narrow_NewAgain" : "Level" + i), properName = "Level " + i,
				gameCenterId = "level" + i, openFeintId = "level" + i,
				silverGoal = 10000, goldGoal = 20000, platinumGoal = 30000, usesScoring = (i != 0 && i != 2)
			};
		}
		info.medalBox = Child(card, "MedalBox").transform;
		info.leaderboardBox = Child(card, "LeaderboardBox").transform;
		info.levelBanner = Art(card, "LevelBanner");
		info.postcardDummy = new Material { name = "PostcardDummy" };
		info.levelNameText = Text(card, "LevelName");
		info.playersText = Text(card, "Players");
		info.playersScores = Text(card, "PlayersScores");
		info.currentMedalText = Text(card, "CurrentMedal");
		info.goalS = Text(card, "GoalSilver");
		info.goalG = Text(card, "GoalGold");
		info.goalP = Text(card, "GoalPlatinum");
		info.highScore = Text(card, "HighScore");
		info.bronzeMedal = Art(card, "BronzeMedal");
		info.silverMedal = Art(card, "SilverMedal");
		info.goldMedal = Art(card, "GoldMedal");
		info.platinumMedal = Art(card, "PlatinumMedal");
		card.rows = new JalvazoGUIScreen.JalvazoGUIRow[] { Row(Button(card, "Play", info, "LevelInfoSelect"), Button(card, "ViewGlobal", info, "ViewGlobalButton")) };
		card.backButton = Button(card, "LevelInfoBack", gui, "LevelInfoBack");

		// 4: options, two columns; one-button rows span both. Start removes the grenade trail
		// (leftAligned[4] and its slider) until it is unlocked, and the two link buttons of row 4.
		JalvazoGUIScreen options = NewScreen(4, "4Options");
		NewOptionsMenu settings = options.gameObject.AddComponent<NewOptionsMenu>();
		settings.myScreen = options;
		options.leftAligned = new Transform[] { Child(options, "0Label").transform, Child(options, "1Label").transform, Child(options, "2Label").transform, Child(options, "3Label").transform, Child(options, "11GrenadeTrailLabel").transform };
		settings.lookSensitivity = Child(options, "LookSensitivitySlider").AddComponent<UISlider>();
		settings.sfxSlider = Child(options, "VolumeSlider").AddComponent<UISlider>();
		settings.grenadeTrailSlider = Child(options, "GrenadeTrailSlider").AddComponent<UISlider>();
		UIButton look = Button(options, "0LookSensitivityHIGHLIGHT", settings, "");
		UIButton volume = Button(options, "1VolumeHIGHLIGHT", settings, "");
		settings.autoLockOff = Button(options, "2AimAssistOff", settings, "AutoLockOff");
		settings.autoLockOn = Button(options, "2AimAssistOn", settings, "AutoLockOn");
		settings.invertOff = Button(options, "3InvertYOff", settings, "InvertOff");
		settings.invertOn = Button(options, "3InvertYOn", settings, "InvertOn");
		settings.altButtons = new UIButton[] { look, volume, settings.autoLockOff, settings.autoLockOn, settings.invertOff, settings.invertOn };
		UIButton customize = Button(options, "6CustomizeControls", settings, "CustomizeControls");
		options.rows = new JalvazoGUIScreen.JalvazoGUIRow[] {
			Row(look, look),
			Row(volume, volume),
			Row(settings.autoLockOff, settings.autoLockOn),
			Row(settings.invertOff, settings.invertOn),
			Row(Button(options, "4TapLinkA", gui, ""), Button(options, "4TapLinkB", gui, "")),
			Row(Button(options, "5Reset", settings, "OptionsReset"), Button(options, "5Accept", settings, "OptionsAccept")),
			Row(customize, customize)
		};
		options.backButton = Button(options, "OptionsCancel", settings, "OptionsCancel");

		// 5: the empty screen the menu starts on and leaves for the first screen.
		NewScreen(5, "5Start");

		// 7: statistics.
		JalvazoGUIScreen statsScreen = NewScreen(7, "7Stats");
		StatisticsScreen stats = statsScreen.gameObject.AddComponent<StatisticsScreen>();
		stats.levelInfoGui = info;
		stats.goldMedals = Text(statsScreen, "GoldMedals");
		stats.silverMedals = Text(statsScreen, "SilverMedals");
		stats.platinumMedals = Text(statsScreen, "PlatinumMedals");
		stats.platinumFlavor = Text(statsScreen, "PlatinumFlavor");
		stats.totalDeaths = Text(statsScreen, "TotalDeaths");
		stats.totalKills = Text(statsScreen, "TotalKills");
		stats.totalDestructions = Text(statsScreen, "TotalDestructions");
		stats.totalPoints = Text(statsScreen, "TotalPoints");
		stats.totalUpgrades = Text(statsScreen, "TotalUpgrades");
		statsScreen.rows = new JalvazoGUIScreen.JalvazoGUIRow[] { Row(Button(statsScreen, "StatsAchievements", gui, "StatsAchievements"), Button(statsScreen, "StatsUpgrade", gui, "StatsUpgrade")) };
		statsScreen.backButton = Button(statsScreen, "StatsBack", gui, "StatsBack");

		// 8: about, with the credits roll.
		JalvazoGUIScreen about = NewScreen(8, "8About");
		about.gameObject.AddComponent<CreditsScreen>().creditsRoll = Child(about, "CreditsRoll").transform;
		about.rows = new JalvazoGUIScreen.JalvazoGUIRow[] { Row(Button(about, "AboutWebsite", gui, "AboutWebsite"), Button(about, "AboutFacebook", gui, "AboutFacebook"), Button(about, "AboutTwitter", gui, "AboutTwitter")) };
		about.backButton = Button(about, "AboutBack", gui, "AboutBack");

		// 9: more games.
		JalvazoGUIScreen more = NewScreen(9, "9MoreGames");
		more.gameObject.AddComponent<CrossPromotionScreen>().promotions = new Renderer[] { Art(more, "PromotionA"), Art(more, "PromotionB") };
		more.rows = new JalvazoGUIScreen.JalvazoGUIRow[] { Row(Button(more, "MoreFromJalronia", gui, "MoreFromJalronia")) };
		more.backButton = Button(more, "MoreGamesBack", gui, "MoreGamesBack");

		// 10: customize the touch controls; 11: the controller's layout.
		JalvazoGUIScreen controls = NewScreen(10, "10CustomizeControls");
		controls.gameObject.AddComponent<CustomizeControlsGUI>();
		controls.backButton = Button(controls, "CustomizeControlsBack", gui, "CustomizeControlsBack");
		controls.rows = new JalvazoGUIScreen.JalvazoGUIRow[] { Row(controls.backButton) };
		JalvazoGUIScreen moga = NewScreen(11, "11MogaInfo");
		gui.mogaRegular = Art(moga, "MogaRegular");
		gui.mogaPro = Art(moga, "MogaPro");
		moga.backButton = Button(moga, "MogaInfoBack", gui, "MogaInfoBack");
		moga.rows = new JalvazoGUIScreen.JalvazoGUIRow[] { Row(moga.backButton) };

		// Only the start screen is showing when the scene opens.
		foreach (JalvazoGUIScreen screen in gui.screens)
			if (screen != gui.screens[5])
				screen.gameObject.SetActiveRecursively(false);
		return gui;
	}

	// The loading scene: LoadScreen with its tip and continue button; the loading picture is the
	// Generic prefab registered above.
	static void BuildBetweenScene()
	{
		GameObject screen = new GameObject("LoadScreen");
		screen.AddComponent<Camera>();
		screen.AddComponent<LoadScreen>();
		new GameObject("LoadingTip").AddComponent<TextMesh>();
		new GameObject("ContinueButton").AddComponent<BoxCollider>();
	}

	static JalvazoGUIScreen NewScreen(int index, string name)
	{
		JalvazoGUIScreen screen = Child(gui, name).AddComponent<JalvazoGUIScreen>();
		screen.rows = new JalvazoGUIScreen.JalvazoGUIRow[0];
		screen.leftAligned = new Transform[0];
		screen.rightAligned = new Transform[0];
		screen.leftAlignedNoAnimation = new Transform[0];
		gui.screens[index] = screen;
		return screen;
	}

	static JalvazoGUIScreen.JalvazoGUIRow Row(params UIButton[] buttons)
	{
		return new JalvazoGUIScreen.JalvazoGUIRow { buttons = buttons };
	}

	static UIButton Button(Component parent, string name, MonoBehaviour target, string method)
	{
		GameObject go = Child(parent, name);
		go.AddComponent<MeshRenderer>();
		UIButton button = go.AddComponent<UIButton>();
		button.scriptWithMethodToInvoke = target;
		button.methodToInvoke = method;
		return button;
	}

	static SpriteText Text(Component parent, string name)
	{
		return Child(parent, name).AddComponent<SpriteText>();
	}

	static Renderer Art(Component parent, string name)
	{
		return Child(parent, name).AddComponent<MeshRenderer>();
	}

	static GameObject Child(Component parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}
}
