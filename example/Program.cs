using System;
using UnityEngine;

/// <summary>
/// Does Unity's part for the first scene: builds the boot scene, runs frames until the main menu
/// is up, taps New Game (answering the prompts the menu shows) and runs until the game asks for
/// its first level. The game's own log goes to the console; the save stays in GAME_DATA.
/// </summary>
public static class Program
{
	public static int Main()
	{
		MainMenuScene.Register();
		new GameObject("GameSaveState").AddComponent<GameSaveState>();
		new GameObject("OpenFeintController").AddComponent<OpenFeintController>();
		new GameObject("PlayIntroMovies").AddComponent<PlayIntroMovies>();

		if (!StandIn.RunUntil(() => Application.loadedLevelName == "MainMenu" && MainMenuScene.Shown(0), 10f))
			return Fail("the main menu did not come up");
		Console.WriteLine("== main menu up, save: " + (GameSaveState.lastLevel == -1 ? "none" : "level " + GameSaveState.lastLevel) + "; tapping New Game");
		StandIn.TapButton("NewGame");
		StandIn.Frame();

		while (LevelTransition.levelToLoad == null) {
			if (!StandIn.RunUntil(() => MainMenuScene.Shown(1) || MainMenuScene.Shown(6) || LevelTransition.levelToLoad != null, 10f))
				return Fail("New Game led nowhere");
			if (MainMenuScene.Shown(1)) {
				Console.WriteLine("== overwrite the save? tapping New Game");
				StandIn.TapButton("NewPromptNewButton");
				StandIn.Frame();
			} else if (MainMenuScene.Shown(6)) {
				Console.WriteLine("== play the tutorial? tapping Yes");
				StandIn.TapButton("TutPromptYes");
				StandIn.Frame();
			}
		}

		// LevelTransition opens the loading scene, whose LoadScreen starts the level's own load. The
		// level's scene is scene data, not written here: the build holds a blank one under its name.
		StandIn.RegisterScene(LevelTransition.levelToLoad, () => { });
		if (!StandIn.RunUntil(() => Application.loadedLevelName == LevelTransition.levelToLoad, 10f))
			return Fail("the loading screen did not load " + LevelTransition.levelToLoad);
		Console.WriteLine("== the game requested its first level: " + LevelTransition.levelToLoad + " (through betweenscene); save kept in " + Application.persistentDataPath);
		return 0;
	}

	static int Fail(string what)
	{
		Console.WriteLine("== stopped: " + what + " (loaded level: " + Application.loadedLevelName + ")");
		return 1;
	}
}
