using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one world per process: tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a blank world with a save folder of its own, and builds the objects its job needs
/// the way a scene would: created inactive, fields wired, then woken.
/// </summary>
public abstract class World : IDisposable
{
	protected readonly string saveFolder;

	protected World()
	{
		StandIn.Reset();
		saveFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(saveFolder);
		Environment.SetEnvironmentVariable("GAME_DATA", saveFolder);
		StandIn.Reset();
		// The game's statics outlive scenes, as in a running player: each test starts from a fresh install's upgrades
		// and outside any cutscene or pause.
		UpgradeManager.Initialize();
		MultiResUIHandler.inCutscene = MultiResUIHandler.isPaused = false;
	}

	public void Dispose()
	{
		StandIn.Reset();
		try { Directory.Delete(saveFolder, true); } catch (IOException) { }
	}

	/// <summary>An object as a scene holds it: its component's fields wired before Awake runs.</summary>
	protected static T Make<T>(string name, Action<T> wire = null) where T : Component
	{
		GameObject go = new GameObject(name);
		go.active = false;
		T component = go.AddComponent<T>();
		if (wire != null)
			wire(component);
		go.active = true;
		return component;
	}

	/// <summary>Scenes the build holds whose contents the test does not look at: blank.</summary>
	protected static void InBuild(params string[] scenes)
	{
		foreach (string scene in scenes)
			StandIn.RegisterScene(scene, () => { });
	}

	/// <summary>The boot scene's GameSaveState reads the save and OpenFeintController starts; then the main menu opens on its first screen.</summary>
	protected static JalvazoGUI OpenMenu()
	{
		Make<GameSaveState>("GameSaveState");
		Make<OpenFeintController>("OpenFeintController");
		MainMenuScene.Register();
		Application.LoadLevel("MainMenu");
		Assert.True(StandIn.RunUntil(() => MainMenuScene.Shown(0), 3f));
		return MainMenuScene.gui;
	}

	/// <summary>The level's "Scoreboard", which LevelInfo's Awake reads, with the buttons its tally hides.</summary>
	protected static Scoreboard LevelScoreboard()
	{
		return Make<Scoreboard>("Scoreboard", s => {
			s.continueButton = new GameObject("Continue");
			s.upgradeButton = new GameObject("Upgrade");
			s.tweetButton = new GameObject("Tweet");
			s.facebookButton = new GameObject("Facebook");
			s.totalTimeDescription = s.gameObject.AddComponent<TextMesh>();
		});
	}

	/// <summary>A child object placed under a parent, for the parts a component reaches through its transform.</summary>
	protected static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		return go;
	}

	/// <summary>A blank clip of the given length, as art the job does not look at.</summary>
	protected static AnimationClip Clip(string name, float length = 1f)
	{
		AnimationClip clip = new AnimationClip();
		clip.name = name;
		clip.length = length;
		return clip;
	}

	/// <summary>The lines the game wrote to the log that contain the text.</summary>
	protected static bool Logged(string text)
	{
		return StandIn.Log.Exists(l => l.Contains(text));
	}
}
