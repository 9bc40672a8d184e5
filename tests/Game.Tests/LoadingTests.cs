/*
 * Drives the loading scene that sits between levels through the StandIn simulated engine. Helpers
 * register a loading-picture prefab, a betweenscene with a LoadScreen camera and story text, and a
 * level with a Player and a UIManager. Each test then calls LevelTransition.LoadLevel, advances
 * simulated time and checks several things: which scene is loaded, which level name was requested,
 * and how the tip, continue button, level UI and timeScale change. Registration must come before
 * LoadLevel, because the scene builders run only when their scene loads. storyText and levelGui
 * are filled in by those builders and read after loading.
 */
using UnityEngine;
using Xunit;

/// <summary>J14: the loading scene between levels (LevelTransition → betweenscene → LoadScreen) and the older LoadNewLevel.</summary>
public class LoadingTests : World
{
	/// <summary>
	/// Spot where LoadScreen parks the picture; the between scene puts its camera 10 units behind
	/// it on z so the picture is in view.
	/// </summary>
	static readonly Vector3 picturePlace = new Vector3(-6666f, -6666f, -6544f);
	/// <summary>
	/// Half of 1024 by 768, the screen point the taps below are measured from.
	/// </summary>
	static readonly Vector2 screenMiddle = new Vector2(512f, 384f);

	/// <summary>
	/// Replaced by the betweenscene builder on every load of that scene; read later to see LoadText
	/// start and then be destroyed.
	/// </summary>
	GameObject storyText;
	/// <summary>
	/// Set by the level builder; must stay disabled until the continue tap releases the level.
	/// </summary>
	UIManager levelGui;

	// The loading picture as its prefab holds it: the rotating tip, the progress balls and the continue button.
	void RegisterLoadingPicture(string path)
	{
		// Registered under whatever path the caller passes, so one picture serves both the Generic
		// and the MainMenu loading screens.
		GameObject picture = StandIn.NewPrefab("Generic");
		GameObject tipText = Child(picture, "LoadingTip");
		LoadingTip tip = tipText.AddComponent<LoadingTip>();
		tip.me = tipText.AddComponent<TextMesh>();
		// Two tips, so a test can see the tip move on from the first to the second.
		tip.tips = new[] { "first tip", "second tip" };
		LoadBalls balls = picture.AddComponent<LoadBalls>();
		// The array's length comes from LoadBalls itself; every slot gets a child so none is left
		// null.
		for (int i = 0; i < balls.balls.Length; i++)
			balls.balls[i] = Child(picture, "Ball" + i);
		balls.continueButton = Child(picture, "ContinueButton");
		// A 4 by 2 collider gives the screen-centre tap something to hit.
		balls.continueButton.AddComponent<BoxCollider>().size = new Vector3(4f, 2f, 1f);
		StandIn.RegisterResource(path, picture);
	}

	// betweenscene: the loading camera in front of where LoadScreen parks the picture, with the story text beside the button.
	void RegisterBetweenScene()
	{
		StandIn.RegisterScene("betweenscene", () => {
			GameObject screen = new GameObject("LoadScreen");
			screen.transform.position = picturePlace - new Vector3(0f, 0f, 10f);
			screen.AddComponent<Camera>();
			storyText = Child(screen, "StoryText");
			// Three units right of the camera axis, at the picture's depth; the tap 150 pixels
			// right of centre is aimed at this collider.
			storyText.transform.localPosition = new Vector3(3f, 0f, 10f);
			storyText.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 1f);
			storyText.AddComponent<LoadText>();
			screen.AddComponent<LoadScreen>().storyText = storyText;
		});
	}

	void RegisterLevel(string name)
	{
		// Just enough level for the loading screen to switch the level's UI off and back on.
		StandIn.RegisterScene(name, () => {
			new GameObject("Player");
			levelGui = new GameObject("newGUI").AddComponent<UIManager>();
		});
	}

	[Fact]
	public void J14_LoadingBetweenLevels()
	{
		// No pad: a connected one (left over from another test) puts its own prompt over the tip.
		Controller.Init();
		RegisterLoadingPicture("NewNew_LoadingScreens/Generic");
		RegisterBetweenScene();
		RegisterLevel("City_pt2_Narrow_iPod");
		GameObject oldLevel = new GameObject("OldLevelProp");

		// The request is rewritten to the _iPod name, betweenscene loads first, and the old
		// scene's objects go.
		LevelTransition.LoadLevel("City_pt2_Narrow");
		StandIn.Run(0.1f);

		Assert.Equal("City_pt2_Narrow_iPod", LevelTransition.levelToLoad);
		Assert.Equal("betweenscene", Application.loadedLevelName);
		// Unity's overloaded == reports a destroyed object as null, so this shows the old level
		// was unloaded.
		Assert.True(oldLevel == null);
		Assert.Equal("first tip", GameObject.Find("LoadingTip").GetComponent<TextMesh>().text);
		// The continue button stays hidden while the level is still loading.
		Assert.False(GameObject.Find("LoadScreen").GetComponent<LoadScreen>().loadingImage.transform.Find("ContinueButton").gameObject.active);

		// Hits the story text, which starts its input; the level keeps loading behind it.
		StandIn.Tap(screenMiddle + new Vector2(150f, 0f));
		Assert.True(StandIn.RunUntil(() => Application.loadedLevelName == "City_pt2_Narrow_iPod", 3f));
		StandIn.Run(3.2f);

		Assert.True(storyText.GetComponent<LoadText>().inputStarted);
		Assert.Equal("second tip", GameObject.Find("LoadingTip").GetComponent<TextMesh>().text);
		// With the level loaded behind the picture, its UI is off and time is almost stopped until
		// the player continues.
		Assert.False(levelGui.enabled);
		Assert.True(Time.timeScale < 0.001f);
		GameObject continueButton = GameObject.Find("ContinueButton");
		Assert.True(continueButton.active);

		// The centre tap hits the continue button.
		StandIn.Tap(screenMiddle);
		StandIn.Run(0.2f);

		Assert.True(levelGui.enabled);
		Assert.Equal(1f, Time.timeScale);
		// Continuing destroys both the picture's button and the between scene's story text.
		Assert.True(continueButton == null);
		Assert.True(storyText == null);
		Assert.DoesNotContain(StandIn.Log, l => l.Contains("Exception"));
	}

	[Fact]
	public void J14_LoadingBetweenLevels_OlderLoadNewLevel()
	{
		// The older path: LoadNewLevel fades a picture loaded from this resource name for
		// Office_3.
		GameObject picture = StandIn.NewPrefab("prefab_Office_3_43");
		picture.AddComponent<MeshRenderer>();
		picture.AddComponent<Sprite>();
		StandIn.RegisterResource("prefab_Office_3_43", picture);
		GameObject keep = null;
		StandIn.RegisterScene("betweenscene", () => {
			keep = new GameObject("LoadingCamera");
			Make<LoadNewLevel>("LoadNewLevel", l => {
				l.myText = new GameObject("LoadingText").AddComponent<TextMesh>();
				l.myText.gameObject.AddComponent<Animation>().AddClip(Clip("FadeText", 2f), "FadeText");
				// Kept alive through loading, then destroyed together with the loader.
				l.dontDeleteMe = keep;
			});
		});
		GameObject level = null;
		StandIn.RegisterScene("Office_3", () => level = new GameObject("Office"));

		LevelTransition.LoadLevel("Office_3");
		Assert.True(StandIn.RunUntil(() => Application.loadedLevelName == "Office_3", 2f));
		LoadNewLevel loader = Object.FindObjectOfType(typeof(LoadNewLevel)) as LoadNewLevel;
		Renderer image = loader.loadingImage.renderer;
		Assert.True(loader.myText.animation.isPlaying);
		Assert.NotNull(keep);
		// 1.5 seconds into the 2-second FadeText clip, the picture's alpha is partway down.
		StandIn.Run(1.5f);
		Assert.InRange(image.material.color.a, 0.1f, 0.9f);

		StandIn.Run(2.2f);
		// After 3.7 seconds in total, the loader, the kept camera and the picture are all gone
		// while the level remains.
		Assert.True(loader == null && keep == null && image == null);
		Assert.NotNull(level);
		Assert.DoesNotContain(StandIn.Log, l => l.Contains("Exception"));
	}

	/// <summary>
	/// An iPhone4 gets the _iPod variant of the Office level, while an unknown device gets the
	/// plain name. BrainFight keeps its name on both devices. The lite build goes through LiteLand
	/// instead of betweenscene.
	/// </summary>
	[Theory]
	[InlineData(iPhoneGeneration.iPhone4, false, "Office_1_Lights_Encounter", "betweenscene", "Office_1_Lights_Encounter_iPod")]
	[InlineData(iPhoneGeneration.Unknown, false, "Office_1_Lights_Encounter", "betweenscene", "Office_1_Lights_Encounter")]
	[InlineData(iPhoneGeneration.iPhone4, false, "City_ptX_BrainFight", "betweenscene", "City_ptX_BrainFight")]
	[InlineData(iPhoneGeneration.Unknown, true, "City_ptX_BrainFight", "LiteLand", "City_ptX_BrainFight")]
	public void LevelTransitionPicksTheVariantAndTheLoadingScene(iPhoneGeneration device, bool lite, string level, string scene, string requested)
	{
		StandIn.SetGeneration(device);
		GameSaveState.isLiteVersion = lite;
		// Makes the expected loading scene loadable, so loadedLevelName can switch to it.
		InBuild(scene);

		LevelTransition.LoadLevel(level);
		// Reset straight away so the static lite flag does not carry into other tests.
		GameSaveState.isLiteVersion = false;

		Assert.Equal(scene, Application.loadedLevelName);
		Assert.Equal(requested, LevelTransition.levelToLoad);
	}

	[Fact]
	public void LoadingTheMenuClearsTheLoadingScreenWithoutATap()
	{
		RegisterLoadingPicture("NewNew_LoadingScreens/MainMenu");
		RegisterBetweenScene();
		GameObject menu = null;
		StandIn.RegisterScene("MainMenu", () => menu = new GameObject("JalvazoGUI"));

		LevelTransition.LoadLevel("MainMenu");
		// Waits for the menu builder, then a few frames; the loading screen clears itself without
		// a tap and restores normal time.
		Assert.True(StandIn.RunUntil(() => menu != null, 2f));
		StandIn.Run(0.2f);

		Assert.Null(GameObject.Find("LoadScreen"));
		Assert.Null(GameObject.Find("LoadingTip"));
		Assert.Equal(1f, Time.timeScale);
		Assert.DoesNotContain(StandIn.Log, l => l.Contains("Exception"));
	}

	[Fact]
	public void ThePadsContinueButtonWaitsForTheLevel()
	{
		Controller.Init();
		RegisterLoadingPicture("NewNew_LoadingScreens/Generic");
		RegisterBetweenScene();
		RegisterLevel("City_pt2_Narrow_iPod");
		LevelTransition.LoadLevel("City_pt2_Narrow");
		StandIn.Run(0.1f);

		// This press comes before the level is ready and must not count as continue, so levelGui
		// stays off until the second press.
		PressA();
		Assert.True(StandIn.RunUntil(() => Application.loadedLevelName == "City_pt2_Narrow_iPod", 3f));
		StandIn.Run(0.2f);
		Assert.False(levelGui.enabled);

		PressA();
		Assert.True(levelGui.enabled);
		Assert.Equal(1f, Time.timeScale);
		Assert.DoesNotContain(StandIn.Log, l => l.Contains("Exception"));
	}

	/// <summary>
	/// Press and release on separate frames, so the down and the up are each seen once.
	/// </summary>
	static void PressA()
	{
		StandIn.Key("joystick button 0", true);
		StandIn.Frame();
		StandIn.Key("joystick button 0", false);
		StandIn.Frame();
	}
}
