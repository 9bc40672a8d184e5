/*
 * Drives each of three tutorial components through a scripted tutorial level and checks the popup
 * text, HUD visibility, control restrictions and save flags they leave behind. Level registers a
 * scene-building callback under the name "Tutorial" and then loads it, so the scoreboard,
 * checkpoint, LevelInfo, HUD objects and player exist before build adds the tutorial under test.
 * The fields player, levelInfo and hud are filled inside that callback and read by the tests
 * afterwards. Final, OlderLevel and the inline Level calls hand back the loaded tutorial, and each
 * test then moves the player, presses keys, clicks or sends messages and runs frames before
 * asserting.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>J27: the three tutorials (TutorialManagerFinal, TutorialManager + TutorialTrigger, the older Tutorial) in a tutorial level.</summary>
public class TutorialTests : World
{

	/// <summary>
	/// Assigned inside the scene callback of Level, so it stays null until a Level call has loaded
	/// the scene.
	/// </summary>
	PlayerRelativeControlDSLockon player;
	LevelInfo levelInfo;
	/// <summary>
	/// HUD objects by name, refilled on every level load so a test always reads the ones from its
	/// own scene; Gunswap and QuestArrow sit under their own parent objects.
	/// </summary>
	readonly Dictionary<string, GameObject> hud = new Dictionary<string, GameObject>();

	/// <summary>
	/// Creates a named object, as a child of parent when one is given, with a MeshRenderer so the
	/// tutorials have something to show or hide.
	/// </summary>
	static GameObject Shown(string name, GameObject parent = null)
	{
		GameObject go = parent != null ? Child(parent, name) : new GameObject(name);
		go.AddComponent<MeshRenderer>();
		return go;
	}

	/// <summary>
	/// Builds a trigger box at position; the tests move the player into it to fire whatever
	/// component is added afterwards.
	/// </summary>
	static GameObject Volume(string name, Vector3 position)
	{
		GameObject go = new GameObject(name);
		go.transform.position = position;
		go.AddComponent<BoxCollider>().isTrigger = true;
		return go;
	}

	// The tutorial level as a scene, so every object exists before the first Awake.
	void Level(Vector3 start, Action build)
	{
		StandIn.RegisterScene("Tutorial", () => {
			LevelScoreboard();
			GameObject checkpoint = new GameObject("Checkpoint0");
			checkpoint.transform.position = start;
			levelInfo = Make<LevelInfo>("00LevelInfo", l => { l.checkpoints = new Transform[] { checkpoint.transform }; l.usesQuestArrow = true; });
			// The scoring manager's own frames are J23's; the tutorials only read its score.
			Make<ScoringManager>("ScoringManager", s => s.enabled = false);
			foreach (string name in new[] { "RollRight", "Crouch", "ShootButtonGraphic", "GrenadeButton", "Adrenaline", "HealthBackground", "PauseButton", "ScoreDisplay", "GrenadeText", "TurnSid" })
				hud[name] = Shown(name);
			hud["Gunswap"] = Shown("Gunswap", new GameObject("newGUI"));
			hud["QuestArrow"] = Shown("QuestArrow", new GameObject("QuestArrowCamera"));

			GameObject p = new GameObject("Player");
			// The player is kept inactive while its components and references are wired, and only
			// activated once everything is set, so its scripts start with every field filled.
			p.active = false;
			p.tag = "Player";
			p.AddComponent<CharacterController>();
			p.AddComponent<CheckpointObject>();
			HPCharacter hp = p.AddComponent<HPCharacter>();
			hp.health = hp.maxHealth = 100f;
			p.AddComponent<WeaponManager2>().enabled = false;
			p.AddComponent<FlexibleJoystick>();
			Child(p, "TorsoCenter");
			// Sid's clip set is J16's: the animation component sleeps on an inactive child.
			GameObject sid = Child(p, "Sid");
			sid.active = false;
			sid.AddComponent<Animation>();
			player = p.AddComponent<PlayerRelativeControlDSLockon>();
			// The player's own frames (movement, cameras) are J16's; the tutorials drive it by messages.
			player.enabled = false;
			player.sidAnimation = sid.AddComponent<SidAnimation>();
			player.questArrow = hud["QuestArrow"].AddComponent<QuestArrow>();
			player.megaJoystick = p.AddComponent<MegaJoystick>();
			player.myCamera = Child(p, "Camera").AddComponent<Camera>();
			player.crouchDown = Shown("CrouchDown").GetComponent<MeshRenderer>();
			player.crouchUp = Shown("CrouchUp").GetComponent<MeshRenderer>();
			p.active = true;
			// build runs last, so a tutorial made in it can already find the player, the level
			// info and the HUD.
			build();
		});
		Application.LoadLevel("Tutorial");
	}

	/// <summary>
	/// Loads a level with TutorialManagerFinal wired to a popup button, text, box and weapons FSM,
	/// plus a one-shot trigger at z = 20 that sends it WeaponsHealthFinal; one frame runs before
	/// returning so the manager has started.
	/// </summary>
	TutorialManagerFinal Final()
	{
		TutorialManagerFinal final = null;
		Level(Vector3.zero, () => {
			GameObject popupButton = Shown("PopupButton");
			TextMesh buttonText = Shown("Label", popupButton).AddComponent<TextMesh>();
			final = Make<TutorialManagerFinal>("TutorialManagerFinal", t => {
				t.gameObject.AddComponent<AudioSource>();
				t.textPopUp = Shown("PopupText").AddComponent<TextMesh>();
				t.popupBox = Shown("PopupBox").renderer;
				t.popupButtonText = buttonText;
				t.weaponsFsm = Make<PlayMakerFSM>("WeaponsFsm");
			});
			UIButton tap = popupButton.AddComponent<UIButton>();
			// Tapping the popup button calls the manager's PopupButton method by name.
			tap.scriptWithMethodToInvoke = final;
			tap.methodToInvoke = "PopupButton";
			SendMessageTrigger healthTrigger = Volume("HealthTrigger", new Vector3(0f, 0f, 20f)).AddComponent<SendMessageTrigger>();
			healthTrigger.target = final.gameObject;
			healthTrigger.message = "WeaponsHealthFinal";
			healthTrigger.once = true;
		});
		StandIn.Frame();
		return final;
	}

	/// <summary>
	/// Holds joystick button 0 for one frame and releases it on the next, so a check on the down
	/// frame sees exactly one press.
	/// </summary>
	void PressA()
	{
		StandIn.Key("joystick button 0", true);
		StandIn.Frame();
		StandIn.Key("joystick button 0", false);
		StandIn.Frame();
	}

	[Theory]
	[InlineData("TutorialManagerFinal")]
	[InlineData("TutorialManager")]
	[InlineData("Tutorial")]
	public void J27_Tutorial(string version)
	{
		// These saved values are static and would otherwise carry over from an earlier test case.
		GameSaveState.finishedTutorialLevel = false;
		GameSaveState.SetLastCheckpoint(0);
		if (version == "TutorialManagerFinal")
			FinalWithController();
		else if (version == "TutorialManager")
			ManagerAndTrigger();
		else
			Older();
		// Whichever tutorial ran, the log must hold no exception.
		Assert.DoesNotContain(StandIn.Log, l => l.Contains("Exception"));
	}

	void FinalWithController()
	{
		// The pad is held before the level loads, so the player's Controller.Init already finds it.
		StandIn.Key("joystick button 7", true);
		StandIn.Frame();
		TutorialManagerFinal final = Final();
		StandIn.Key("joystick button 7", false);
		Assert.True(player.GetComponent<HPCharacter>().isTutorialLevel);
		Assert.Equal("Use the left stick\n to move", final.textPopUp.text);
		Assert.False(hud["ShootButtonGraphic"].active);
		Assert.True(Controller.restrictions.leftStickAllowed);
		Assert.False(Controller.restrictions.buttonsAllowed.ContainsKey("shoot"));

		// Walking into the trigger at z = 20 is expected to open popup state 1, lock movement and
		// show the health bar.
		player.transform.position = new Vector3(0f, 0f, 20f);
		StandIn.Frame();
		Assert.Equal(1, final.popupState);
		Assert.False(player.allowMovement);
		Assert.True(hud["HealthBackground"].active);

		// Each A press advances the popup one state; at state 3 movement is allowed again and the
		// weapons FSM has received CLICKED.
		PressA();
		Assert.Equal(2, final.popupState);
		Assert.True(Controller.restrictions.buttonsAllowed["reload"]);
		PressA();
		Assert.Equal(3, final.popupState);
		Assert.True(player.allowMovement);
		Assert.Contains("CLICKED", final.weaponsFsm.Fsm.SentEvents);

		// Crouching and then entering a cover volume is expected to jump to state 9 and allow
		// grenades; one grenade used gives state 10 and clears all restrictions.
		final.SendMessage("FinalCrouch");
		player.SendMessage("EnterCoverVolume");
		StandIn.Frame();
		Assert.Equal(9, final.popupState);
		Assert.True(Controller.restrictions.buttonsAllowed["throwGrenade"]);
		player.GetComponent<WeaponManager2>().grenadeCount--;
		StandIn.Frame();
		Assert.Equal(10, final.popupState);
		Assert.Null(Controller.restrictions);

		// Finishing must record completion both in GameSaveState and in the prefs, and switch
		// scoring off for the level.
		final.SendMessage("FinalComplete");
		Assert.True(GameSaveState.finishedTutorialLevel);
		Assert.Equal(1, P31Prefs.GetInt("FinishedTutorialLevel", 0));
		Assert.False(levelInfo.usesScoring);
	}

	void ManagerAndTrigger()
	{
		TutorialManager manager = null;
		Level(Vector3.zero, () => {
			manager = Make<TutorialManager>("TutorialManager", m => m.textPopUp = Shown("PopupText").AddComponent<TextMesh>());
			Volume("ExitTrigger", new Vector3(0f, 0f, 40f)).AddComponent<TutorialTrigger>().invokeMethod = "Compy";
		});
		// No pad button is held here, so the opening popup uses the touch wording.
		StandIn.Run(6.5f);
		Assert.Equal("Use the left half\nof the screen to move", manager.textPopUp.text);
		Assert.False(hud["RollRight"].active);

		// Standing at z = 10 for 8 s clears the popup; stepping into the exit trigger at z = 40
		// invokes Compy, expected to show the finish text and set the completion flag.
		player.transform.position = new Vector3(0f, 0f, 10f);
		StandIn.Run(8f);
		Assert.Equal(string.Empty, manager.textPopUp.text);
		player.transform.position = new Vector3(0f, 0f, 40f);
		StandIn.Run(0.5f);
		Assert.StartsWith("You've finished the training course", manager.textPopUp.text);
		Assert.True(GameSaveState.finishedTutorialLevel);
		Assert.False(levelInfo.usesScoring);
	}

	/// <summary>
	/// Loads a level starting at x = 420 with the older Tutorial, its stairs and fake-enemy points
	/// placed so later asserts can compare positions; wire may set further fields, and 1.1 s runs
	/// before returning.
	/// </summary>
	Tutorial OlderLevel(Action<Tutorial> wire)
	{
		Tutorial tutorial = null;
		Level(new Vector3(420f, 0f, 0f), () => {
			tutorial = Make<Tutorial>("Tutorial", t => {
				t.sidDownStairsPoint = new GameObject("DownStairs").transform;
				t.sidDownStairsPoint.position = new Vector3(380f, -5f, 10f);
				t.fakeBadman = new GameObject("FakeBadman");
				t.fakeBadmanPopUp = new GameObject("PopUp").transform;
				t.fakeBadmanPopUp.position = new Vector3(390f, -5f, 20f);
				if (wire != null)
					wire(t);
			});
		});
		StandIn.Run(1.1f);
		return tutorial;
	}

	// GUI rects count y from the top; clicks from the bottom of the 1024x768 screen.
	static void ClickGui(float x, float y)
	{
		// Example: GUI y = 474 becomes screen y = 768 - 474 = 294; two frames let the click be
		// seen and then handled.
		StandIn.Click(new Vector2(x, 768f - y));
		StandIn.Frame();
		StandIn.Frame();
	}

	void Older()
	{
		OlderLevel(null);
		Assert.False(hud["Gunswap"].active);
		Assert.Contains(StandIn.Labels, l => l.StartsWith("Welcome to M.U.S.E."));

		// The left button accepts: the flexible joystick turns on, and at x = 400 the player is
		// expected within 5 s to be moved to the stairs point with TurnSid shown and the fake
		// enemy at its pop-up point.
		ClickGui(412f, 474f);
		Assert.True(player.flexibleJoystick.enabled);
		player.transform.position = new Vector3(400f, 0f, 0f);
		Assert.True(StandIn.RunUntil(() => hud["TurnSid"].active, 5f));
		Assert.Equal(new Vector3(380f, -5f, 10f), player.transform.position);
		Assert.Equal(new Vector3(390f, -5f, 20f), GameObject.Find("FakeBadman").transform.position);
		Assert.Contains(StandIn.Labels, l => l.Contains("rotate your view"));
	}

	[Fact]
	public void OlderTutorialDeclinedRestoresTheHud()
	{
		Tutorial tutorial = OlderLevel(null);
		// The right button declines; Unity's == reports the destroyed tutorial as null, and
		// Gunswap, TurnSid and the mega joystick are restored.
		ClickGui(562f, 474f);
		Assert.True(tutorial == null);
		Assert.True(hud["Gunswap"].active);
		Assert.True(hud["TurnSid"].active);
		Assert.True(player.megaJoystick.enabled);
	}

	[Fact]
	public void FinalTutorialRunsByTouchWithoutController()
	{
		TutorialManagerFinal final = Final();
		// Without a held pad button the opening text uses the touch wording.
		Assert.Equal("Use the left half\nof the screen to move", final.textPopUp.text);
		final.SendMessage("ActivatePopups");
		Assert.Equal("open help", final.popupButtonText.text);

		// The message is sent directly instead of walking into the trigger; each tap then advances
		// one popup state.
		final.SendMessage("WeaponsHealthFinal");
		StandIn.TapButton("PopupButton");
		StandIn.Frame();
		Assert.Equal(2, final.popupState);
		Assert.StartsWith("Your ammo is displayed here\nUse the arrows", final.textPopUp.text);
		StandIn.TapButton("PopupButton");
		StandIn.Frame();
		Assert.Equal(3, final.popupState);
		Assert.True(player.allowMovement);
		Assert.DoesNotContain(StandIn.Log, l => l.Contains("Exception"));
	}

	[Fact]
	public void FirstPointsJumpTheOlderManagerToTheScoreStep()
	{
		TutorialManager manager = null;
		Level(Vector3.zero, () => manager = Make<TutorialManager>("TutorialManager", m => m.textPopUp = Shown("PopupText").AddComponent<TextMesh>()));
		StandIn.Run(1f);
		// Hidden by hand so the test can see the score step show it again.
		hud["ScoreDisplay"].active = false;

		// A nonzero total score is expected to move the older manager straight to its score popup
		// within two frames, then to the adrenaline popup 6 s later.
		GameObject.Find("ScoringManager").GetComponent<ScoringManager>().totalScore = 50;
		StandIn.Frame();
		StandIn.Frame();
		Assert.True(hud["ScoreDisplay"].active);
		Assert.Equal("Your score is displayed here\nGain more points for combos", manager.textPopUp.text);
		StandIn.Run(6f);
		Assert.Equal("When your syringe is full\nTouch to enter Adrenaline Mode", manager.textPopUp.text);
	}
}
