using System.Collections;
using UnityEngine;

/// <summary>
/// Manages actions / sequence in the tutorial level.
/// Also updates the UI in 3DSpace.
/// </summary>
public class TutorialManagerFinal : MonoBehaviour
{
	#region Variables
	/// <summary>
	/// References are looked up by name in Start, so the scene must contain objects named Player
	/// and ScoringManager or Start throws before the tutorial begins.
	/// </summary>
	private WeaponManager2 weaponManager;
	private PlayerRelativeControlDSLockon playerControl;
	private ScoringManager scoreManager;
	private GameObject player;

	/// <summary>
	/// Nine flashers, indexed 0 roll, 1 crouch, 2 shoot, 3 grenade, 4 adrenaline, 5 waypoint arrow,
	/// 6 health, 7 weapon swap, 8 score; the Final methods refer to them by these indexes.
	/// </summary>
	private FlashingRenderer[] flashingRenderers;
	
	// UI references
	public GameObject adrenalineButton;
	public GameObject grenadeButton;
	public GameObject crouchButton;
	public Renderer waypointArrow;
	public GameObject shootButton;
	public GameObject[] rollButtons = new GameObject[2];
	public Renderer healthIcon;
	public GameObject weaponSwap;
	public GameObject score;
	public GameObject grenadeText;
	public GameObject pauseButton;
	public TextMesh textPopUp;
	public Renderer popupBox;
	public TextMesh popupButtonText;
	
	// These are used to make sure
	// things that only get displayed
	// once are only done so.
	public int popupState = 0;
	private bool displayedScoreText = false;
	
	public PlayMakerFSM weaponsFsm;
	
	/// 
	/// The current state.
	/// Notes:
	/// 1. For some reason when we change the values of playerControl.allowMovement the controlls stop working for all channels (requires remapping the controlls in editor)
	/// 2. Disabling gameobjects whilst a co-routine is in progress will cause the co-routine to stop
	/// 3. If StartCoroutine("MainLoop"); is called at the start we cannot disable the rollButton - but if we change the state to idle first it works fine.
	/// 4. Changing the state deactivates all running co-routines.
	/// 
	
	private TutorialState state = TutorialState.movement;
	
	public enum TutorialState
	{
		idle,
		movement,
		aiming,
		arrow,
		wwh,
		rolly,
		score,
		nade,
		complete,
	}
	
	// Used for remembering the position when knowing if the player has rolled
	private Vector3 preRollPos;
	/// <summary>
	/// Starts true so the first PopupButton call in Start hides the popup text and shows the open
	/// prompt.
	/// </summary>
	private bool poppedUp = true;
	
	private int initialGrenadeCount;
	
	// AUDIO
	public AudioClip intro;
	public AudioClip adrenalineShot;
	public AudioClip cover;
	public AudioClip enterCourse;
	public AudioClip health;
	public AudioClip rolling;
	public AudioClip weaponsPopup;
	
	// Did we play the intro?
	private bool playedIntro = false;
	
	private bool controllerMode;
	
	private bool isMogaPro;
	
	#endregion
	#region MonoBehaviour
	void Start ()
	{
		// Determine if the player has a controller or not
		controllerMode = Controller.IsMogaConnected || Application.isEditor;
		if(controllerMode)
		{
			isMogaPro = Controller.IsMogaPro;
		}
		
		// If we're using controllers only,
		// define the restrictions on the game
		//
		// Left stick: movement
		// Right stick: aiming
		// A: roll
		//
		// here I've disabled everything
		// except left/right sticks and A
		// Made in touch mode too, because the later steps write into it either way.
		Controller.restrictions = new Controller.TutorialRestrictions();
		if(controllerMode)
		{
			// Only the sticks and the dodge button are allowed at first; later steps switch on
			// reload, cycleRight, shoot, backAdren, crouch and throwGrenade one at a time.
			Controller.restrictions.leftStickAllowed = true;
			Controller.restrictions.rightStickAllowed = true;
			Controller.restrictions.buttonsAllowed["selectDodge"] = true;
		}
		
		// Popup buttons and boxes
		PopupButton();
		popupBox.gameObject.SetActiveRecursively(false);
		popupButtonText.transform.parent.gameObject.SetActiveRecursively(false);
		
		// Cache player
		player = GameObject.Find("Player");
		
		// Set tutorial mode
		player.GetComponent<HPCharacter>().isTutorialLevel = true;
		
		// Cache references
		weaponManager = GameObject.Find("Player").GetComponent<WeaponManager2>();
		playerControl = GameObject.Find("Player").GetComponent<PlayerRelativeControlDSLockon>();
		scoreManager = GameObject.Find("ScoringManager").GetComponent<ScoringManager>();
		
		// Get all the UI elements that need to be hidden at various stages of the tutorial
		rollButtons[0] = GameObject.Find("RollRight");
		crouchButton = GameObject.Find("Crouch");
		shootButton = GameObject.Find("ShootButtonGraphic");
		grenadeButton = GameObject.Find("GrenadeButton");
		adrenalineButton = GameObject.Find("Adrenaline");
		waypointArrow = GameObject.Find("QuestArrowCamera/QuestArrow").renderer;
		healthIcon = GameObject.Find("HealthBackground").renderer;
		weaponSwap = GameObject.Find("Gunswap");
		pauseButton = GameObject.Find("PauseButton");
		score = GameObject.Find("ScoreDisplay");
		grenadeText = GameObject.Find("GrenadeText");
		
		// Setup flashers
		flashingRenderers = new FlashingRenderer[9];
		// rollButtons[0] must be found above before this line, or creating the flasher throws;
		// rollButtons[1] is never assigned here.
		flashingRenderers[0] = new FlashingRenderer(rollButtons[0].renderer, 0.5f);
		flashingRenderers[1] = new FlashingRenderer(crouchButton.renderer, 0.5f);
		flashingRenderers[2] = new FlashingRenderer(shootButton.renderer, 0.5f);
		flashingRenderers[3] = new FlashingRenderer(grenadeButton.renderer, 0.5f);
		flashingRenderers[4] = new FlashingRenderer(adrenalineButton.renderer, 0.5f);
		flashingRenderers[5] = new FlashingRenderer(waypointArrow, 0.5f);
		flashingRenderers[6] = new FlashingRenderer(healthIcon, 0.5f);
		flashingRenderers[7] = new FlashingRenderer(weaponSwap.renderer, 0.5f);
		flashingRenderers[8] = new FlashingRenderer(score.renderer, 0.5f);
		
		// Start main loop
		MovementTutorialFinal();
	}
	
	void Update()
	{
		// Play intro
		if(!playedIntro && Time.timeSinceLevelLoad > 1.0f)
		{
			playedIntro = true;
			audio.clip = intro;
			audio.Play();
		}
		
		// Display score
		if(!displayedScoreText && scoreManager.totalScore > 0)
		{
			displayedScoreText = true;
			ScoreFinal();
		}
		
		// Every flasher ticks each frame, but only the ones whose activated flag is set toggle
		// their renderer.
		foreach(FlashingRenderer f in flashingRenderers)
		{
			f.Tick();
		}
		
		if(popupState == 4) // movement
		{
			// While in the roll step, any movement over 0.5 units from the position saved in
			// RollFinal counts as the roll and moves on to shooting.
			if(Vector3.Distance(player.transform.position, preRollPos) > 0.5f)
			{
				// Moving to 5 here also makes the next popup button press go to AdrenFinal.
				popupState = 5;
				ShootFinal();
			}
		}
		
		if(popupState == 8) // wait for move behind cover
		{
			PlayerRelativeControlDSLockon playerScript = player.GetComponent<PlayerRelativeControlDSLockon>();
			// Polled every frame while popupState is 8, so FinalNade runs as soon as cover is
			// taken and sets the state to 9, which stops the polling.
			if(playerScript.inCover)
			{
				FinalNade();
			}
		}
		
		if(popupState == 9) // wait for grenade throw
		{
			// Any change in grenade count, up or down, from the value saved in FinalNade counts as
			// a throw.
			if(initialGrenadeCount != weaponManager.grenadeCount)
			{
				FinalPostNade();
			}
		}
		
		if(Controller.IsMogaConnected || Application.isEditor)
		{
			if(Controller.GetButtonDown("selectDodge"))
			{
				// The dodge button also works the popup, so pressing it to roll also opens or
				// closes help.
				PopupButton();
			}
		}
	}
	#endregion
	#region Main loop stuff
	// Main loop
	private IEnumerator MainLoop()
	{
		bool done = false;
		// Each state coroutine must set state before it returns; a step that leaves state
		// unchanged is run again. The idle state just waits one frame per pass.
		while(!done)
		{
			switch(state)
			{
			case TutorialState.movement:
				Muse.Log("Movement");
				yield return StartCoroutine(MovementTutorial());
				break;
			case TutorialState.aiming:
				Muse.Log("Aiming");
				yield return StartCoroutine(AimingTutorial());
				break;
			case TutorialState.arrow:
				Muse.Log("Arrow");
				yield return StartCoroutine(WaypointTutorial());
				break;
			case TutorialState.wwh:
				Muse.Log("Weapons and other stuff");
				yield return StartCoroutine(WaypointsWeaponsAndHealthOhMy());
				break;
			case TutorialState.rolly:
				Muse.Log("Rolly");
				yield return StartCoroutine(RollyShooty());
				break;
			case TutorialState.score:
				Muse.Log("Score");
				yield return StartCoroutine(ScoreAdren());
				break;
			case TutorialState.nade:
				Muse.Log("Nades");
				yield return StartCoroutine(CrouchNNade());
				break;
			case TutorialState.complete:
				Muse.Log("Done");
				yield return StartCoroutine(Finished());
				done = true;
				break;
			case TutorialState.idle:
				// Do nothing
				yield return null;
				break;
			}
		}
		
		yield return null;
	}
	
	private IEnumerator Finished()
	{
		// Completed level
		SetText("You've finished the training course. \nExit out the front door");
		GameSaveState.finishedTutorialLevel = true;
		P31Prefs.SetInt("FinishedTutorialLevel", 1);
		GameObject.Find("00LevelInfo").GetComponent<LevelInfo>().usesScoring = false;
		
		// The wait keeps the coroutine alive for 5 seconds after the message so the loop does not
		// end at once.
		yield return new WaitForSeconds(5.0f);
		
		yield return null;
	}
	#endregion
	
	#region Final Tutorial
	// --- TUTORIAL ---
	public void MovementTutorialFinal()
	{
		// Turn off the relevant UI
		adrenalineButton.SetActiveRecursively(false);
		grenadeButton.SetActiveRecursively(false);
		RollButtons(false);
		crouchButton.SetActiveRecursively(false);
		shootButton.SetActiveRecursively(false);
		healthIcon.gameObject.SetActiveRecursively(false);
		weaponSwap.SetActiveRecursively(false);
		pauseButton.SetActiveRecursively(false);
		
		if(!controllerMode)
		{
			SetText("Use the left half\nof the screen to move");
		}
		else
		{
			SetText("Use the left stick\n to move");
		}
	}
	
	private IEnumerator MovementTutorial()
	{
		// Turn off the relevant UI
		adrenalineButton.SetActiveRecursively(false);
		grenadeButton.SetActiveRecursively(false);
		RollButtons(false);
		crouchButton.SetActiveRecursively(false);
		shootButton.SetActiveRecursively(false);
		healthIcon.gameObject.SetActiveRecursively(false);
		weaponSwap.SetActiveRecursively(false);
		waypointArrow.enabled = false;
		pauseButton.SetActiveRecursively(false);
		
		yield return new WaitForSeconds(0.1f);
		
		Freeze(true);
		
		// Wait a second
		yield return new WaitForSeconds(4);
		
		if(!controllerMode)
		{
			SetText("Use the left half\nof the screen to move");
		}
		else
		{
			SetText("Use the left stick\n to move");
		}
		
		yield return new WaitForSeconds(2);
		
		Freeze(false);
		
		// Get initial pos and wait for the player to move
		Vector3 pos = player.transform.position;
		bool moved = false;
		while(!moved)
		{
			// The player must get 10 units away from where they stood when control came back
			// before the aiming step starts.
			if(Vector3.Distance(pos, player.transform.position) >= 10.0f)
			{
				moved = true;
			}
			else
			{
				yield return null;
			}
		}
		
		// Next tutorial
		SetText(string.Empty);
		state = TutorialState.aiming;
		yield return null;
	}
	
	private IEnumerator AimingTutorial()
	{
		// Tell the user what to do
		yield return new WaitForSeconds(2.0f);
		Freeze(true);
		yield return new WaitForSeconds(0.5f);
		
		// Assumes Controller.restrictions is not null; FinalPostNade sets it to null.
		Controller.restrictions.rightStickAllowed = true;
		
		Debug.Log(controllerMode);
		if(!controllerMode)
		{
			SetText("Use the right half\nof the screen to aim");
		}
		else
		{
			SetText("Use the right stick\nto aim");
		}
		yield return new WaitForSeconds(1.0f);

		Freeze(false);
		
		waypointArrow.enabled = false;
		yield return new WaitForSeconds(3);
		
		// Next tutorial
		SetText(string.Empty);
		state = TutorialState.idle;
		yield return null;
	}
	
	/// <summary>
	/// For use with UI widgets etc
	/// </summary>
	public void SetMoveText()
	{
		if(!controllerMode)
		{
			SetText("Use the left half\nof the screen to move");
		}
		else
		{
			SetText("Use the left stick\n to move");
		}
	}
	
	public void SetAimText()
	{	
		if(!controllerMode)
		{
			SetText("Use the right half\nof the screen to aim");
		}
		else
		{
			SetText("Use the right stick\nto aim");
		}
	}
	
	public void WaypointTutorialFinal()
	{
		SetText("Follow the waypoint arrow\nto your next objective");
		flashingRenderers[5].activated = true;
	}
	
	private IEnumerator WaypointTutorial()
	{
		Freeze(true);
		
		yield return new WaitForSeconds(1.0f);
		waypointArrow.enabled = true;
		
		// Flash waypoint arrow
		SetText("Follow the waypoint\narrow");
		yield return StartCoroutine(FlashyBit(waypointArrow, 4.0f));
		
		Freeze(false);
		state = TutorialState.idle;
		yield return null;
	}
	
	public void WeaponsHealthFinal()
	{
		audio.Stop();
		audio.clip = health;
		audio.Play();
		
		ActivateHealth(true, true);
		pauseButton.SetActiveRecursively(false);
		
		// Movement is switched off until CloseAmmo so the player reads the health and ammo popups
		// first.
		player.SendMessage("AllowMovementOff");
		popupState = 1;
		SetText("Your health is displayed here");
		popupButtonText.text = "continue";
		
		flashingRenderers[5].StopFlash();
		flashingRenderers[6].activated = true;
	}
	
	public void AmmoFinal()
	{
		audio.Stop();
		audio.clip = weaponsPopup;
		audio.Play();
		
		ActivateWeapons(true, true);
		popupState = 2;
		
		if(!controllerMode)
		{
			SetText("Your ammo is displayed here\nUse the arrows to change\nweapons and touch the weapon\nicon to reload");
		}
		else if (isMogaPro)
		{
			SetText("Your ammo is displayed here\nUse the D-Pad to change\nweapons and X to reload");
		}
		else
		{
			SetText("Your ammo is displayed here\nPress the Y button to change\nweapons and X to reload");
		}
		
		Controller.restrictions.buttonsAllowed["reload"] = true;
		Controller.restrictions.buttonsAllowed["cycleRight"] = true;
		
		flashingRenderers[6].StopFlash();
		flashingRenderers[7].activated = true;
	}
	
	public void CloseAmmo()
	{	
		audio.Stop();
		audio.clip = enterCourse;
		audio.Play();
		
		popupState = 3;
		SetText("Continue through the gate\nTo the training area");
		popupButtonText.text = "close";
		
		flashingRenderers[7].StopFlash();
		
		player.SendMessage("AllowMovementOn");
		// Sends CLICKED to the weapons PlayMaker FSM once the ammo popup is closed.
		weaponsFsm.Fsm.Event("CLICKED");
	}
	
	/// <summary>
	/// Shows the user some waypoints followed by their weapons and health
	/// which they need to use in the next tutorial
	/// </summary>
	IEnumerator WaypointsWeaponsAndHealthOhMy()
	{
		Freeze(true);
		
		yield return new WaitForSeconds(1.0f);
		
		ActivateHealth(true, true);
		pauseButton.SetActiveRecursively(false);
		
		// Show the user health
		SetText("Your health is displayed here");
		yield return StartCoroutine(FlashyBit(healthIcon, 4.0f));
		
		ActivateHealth(false, false);
		pauseButton.SetActiveRecursively(false);
		
		yield return new WaitForSeconds(1.0f);
		
		ActivateWeapons(true, true);
		
		// Show the user weapons
		if(!controllerMode)
		{
			SetText("Your ammo is displayed here\nUse the arrows to change\nweapons and touch the weapon\nicon to reload");
		}
		else if (isMogaPro)
		{
			SetText("Your ammo is displayed here\nUse the D-Pad to change\nweapons and X to reload");
		}
		else
		{
			SetText("Your ammo is displayed here\nPress the Y button to change\nweapons and X to reload");
		}
		
		yield return StartCoroutine(FlashyBit(weaponSwap, 4.0f));
		
		// Next tut
		SetText(string.Empty);
		ActivateHealth(true, true);
		state = TutorialState.idle;
		
		Freeze(false);
		
		yield return null;
	}
	
	public void RollFinal()
	{
		audio.Stop();
		audio.clip = rolling;
		audio.Play();
		
		popupState = 4;
		player.SendMessage("AllowMovementOff");
		
		if(!controllerMode)
		{
			SetText("Press the roll button\nwhile moving in any direction\nto perform a roll");
		}
		else
		{
			SetText("Press the A button\nwhile moving in any direction\nto perform a roll");
		}
		
		// The popup close button is hidden during the roll step so the step cannot be skipped;
		// ShootFinal shows it again.
		popupButtonText.transform.parent.gameObject.SetActiveRecursively(false);
		
		RollButtons(true);
		
		flashingRenderers[0].activated = true;
		
		// This is the reference position the Update check measures the roll distance against.
		preRollPos = player.transform.position;
	}
	
	public void ShootFinal()
	{
		// Make button 'close help' visible
		popupButtonText.transform.parent.gameObject.SetActiveRecursively(true);
		
		if(!controllerMode)
		{
			SetText("Touch the shoot button to begin\nshooting. Slide your finger to\nControl your aim.\nShoot the glass to continue");
		}
		else
		{
			SetText("Press the right trigger to begin\nshooting. Slide your finger to\nControl your aim.\nShoot the glass to continue");
		}
		
		shootButton.SetActiveRecursively(true);
		
		flashingRenderers[0].StopFlash();
		flashingRenderers[2].activated = true;
		
		player.SendMessage("AllowMovementOn");
		
		Controller.restrictions.buttonsAllowed["shoot"] = true;
	}
	
	public void ScoreFinal()
	{
		score.SetActiveRecursively(true);
		
		// Update calls this as soon as the score goes above zero, and only once, so it can replace
		// the shoot popup before it is closed.
		popupState = 5;
		player.SendMessage("AllowMovementOff");
		SetText("Your score is displayed\nin the top right. Quickly\nchain together destructions\nto increase your combo level.");
		popupButtonText.text = "continue";
		
		flashingRenderers[2].StopFlash();
		flashingRenderers[8].activated = true;
	}
	
	public void AdrenFinal()
	{
		audio.Stop();
		audio.clip = adrenalineShot;
		audio.Play();
		
		popupState = 6;
		
		adrenalineButton.SetActiveRecursively(true);
		if(!controllerMode)
		{
			SetText("When your syringe is full,\nTouch to enter Adrenaline Mode.\nwhile in adrenaline mode your\nhealth will regenerate and\nyour score multiplier will\nincrease while you are in it.");
		}
		else
		{
			SetText("When your syringe is full,\npress B to enter Adrenaline Mode.\nwhile in adrenaline mode your\nhealth will regenerate and\nyour score multiplier will\nincrease while you are in it.");
		}
		
		flashingRenderers[8].StopFlash();
		flashingRenderers[4].activated = true;
		Controller.restrictions.buttonsAllowed["backAdren"] = true;
	}
	
	public void CloseAdren()
	{
		popupState = 7;
		
		flashingRenderers[4].StopFlash();
		
		player.SendMessage("AllowMovementOn");
		SetText("Continue through the\ntraining course.");
		popupButtonText.text = "close";
	}
	
	/// <summary>
	/// Displays to user a message about popping their roll action and shooting their weapons
	/// </summary>
	IEnumerator RollyShooty()
	{
		bool rolled = false;
		
		player.SendMessage("AllowMovementOff");
		
		// Display follow this
		if(!controllerMode)
		{
			SetText("Press the roll button\nwhile moving in any direction\nto perform a roll");
		}
		else
		{
			SetText("Press the A button\nwhile moving in any direction\nto perform a roll");
		}
		RollButtons(true);
		
		// Trip when rolled is done
		Vector3 pos = player.transform.position;
		
		// Flash rolly buttons till player has rolled
		bool on = true;
		float offTime = Time.time;
		float offDelay = 0.5f;
		
		while(!rolled)
		{
			if(Time.time >= offTime + offDelay)
			{
				on = !on;
				rollButtons[0].renderer.enabled = on;
				offTime = Time.time;
			}
			// Any change in position at all ends the wait, not just a roll.
			if(player.transform.position != pos)
			{
				rolled = true;
				rollButtons[0].renderer.enabled = true;
			}
			yield return null;
		}
		
		// Pop-up shoot circle and help
		shootButton.SetActiveRecursively(true);
		if(!controllerMode)
		{
			SetText("Touch the shoot button to begin\nshooting. Slide your finger to\nControl your aim.");
		}
		else
		{
			SetText("Press the right trigger to begin\nshooting. Slide your finger to\nControl your aim.");
		}
		
		// Flash it
		yield return StartCoroutine(FlashyBit(shootButton, 2.0f));
		
		
		// Wait for them to fire
		WeaponManager2 playerWeapons = player.GetComponent<WeaponManager2>();
		// Waits until WeaponManager2 reports a shot has been taken.
		while(!playerWeapons.HasTakenShot())
		{
			yield return null;
		}
		
		// Allow input from player
		player.SendMessage("AllowMovementOn");
		SetText(string.Empty);
		
		// Next tut
		state = TutorialState.idle;
		
		yield return null;
	}
	
	/// <summary>
	/// Displays to user a message about their score and supa drug
	/// </summary>
	IEnumerator ScoreAdren()
	{
		player.SendMessage("AllowMovementOn");
		
		score.SetActiveRecursively(true);
		
		SetText("Your score is displayed here\nGain more points for combos");
		yield return StartCoroutine(FlashyBit(score, 3.0f));
		
		adrenalineButton.SetActiveRecursively(true);
		if(!controllerMode)
		{
			SetText("When your syringe is full,\nTouch to enter Adrenaline Mode.");
		}
		else
		{
			SetText("When your syringe is full,\npress B to enter Adrenaline Mode.");
		}
		yield return StartCoroutine(FlashyBit(adrenalineButton, 10.0f));
		
		SetText(string.Empty);
		
		// Next tut
		state = TutorialState.idle;
		
		yield return null;
	}
	
	public void FinalCrouch()
	{
		audio.Stop();
		audio.clip = cover;
		audio.Play();
		
		popupState = 8;
		shootButton.SetActiveRecursively(false);
		rollButtons[0].SetActiveRecursively(false);
		player.SendMessage("AllowMovementOff");
		
		crouchButton.SetActiveRecursively(true);
		if(!controllerMode)
		{
			SetText("Touch the crouch button\nin the bottom left to toggle\nBetween crouch and stand");
		}
		else if(isMogaPro)
		{
			SetText("Click the left stick\nto toggle\nBetween crouch and stand");
		}
		else
		{
			SetText("Press the select button\nto toggle\nBetween crouch and stand");
		}
		
		popupButtonText.transform.parent.gameObject.SetActiveRecursively(false);
		
		Controller.restrictions.buttonsAllowed["crouch"] = true;
	}
	
	public void FinalNade()
	{
		initialGrenadeCount = weaponManager.grenadeCount;
		popupState = 9;
		grenadeButton.SetActiveRecursively(true);
		grenadeText.SetActiveRecursively(true);
		
		if(!controllerMode)
		{
			SetText("Touch the grenade icon\nto throw a grenade");
		}
		else
		{
			SetText("Pull the left trigger\nto throw a grenade");
		}
		
		flashingRenderers[3].activated = true;
		
		Controller.restrictions.buttonsAllowed["throwGrenade"] = true;
	}
	
	public void FinalPostNade()
	{
		popupState = 10;
		flashingRenderers[3].StopFlash();
		pauseButton.SetActiveRecursively(true);
		
		// Turn pause on and allow user to choose the vibration/inverting options
		popupButtonText.transform.parent.gameObject.SetActiveRecursively(true);
		
		SetText("Continue through the training\nhall to practice your skill.\nYou may now access the pause\nmenu to change control settings.");
		popupButtonText.text = "close";
		
		player.SendMessage("AllowMovementOn");
		shootButton.SetActiveRecursively(true);
		rollButtons[0].SetActiveRecursively(true);
		
		Controller.restrictions = null;
	}
	
	public void FinalComplete()
	{
		SetText("You've finished the training course. \nExit out the front door");
		GameSaveState.finishedTutorialLevel = true;
		P31Prefs.SetInt("FinishedTutorialLevel", 1);
		GameObject.Find("00LevelInfo").GetComponent<LevelInfo>().usesScoring = false;
	}
	
	/// <summary>
	/// Displays a message to the user about crouching behind cover and then throwing a grenade
	/// </summary>
	IEnumerator CrouchNNade()
	{
		// By name, StopCoroutine only stops coroutines started with a string name; FlashyBit is
		// always started by reference here, so this call does not stop those.
		StopCoroutine("FlashyBit");
		// Display help
		shootButton.SetActiveRecursively(false);
		player.SendMessage("AllowMovementOff");
		
		crouchButton.SetActiveRecursively(true);
		SetText("Touch here to toggle\nBetween crouch and stand");
		
		yield return new WaitForSeconds(0.1f);
		
		adrenalineButton.renderer.enabled = true;
		yield return StartCoroutine(FlashyBit(GameObject.Find("CrouchStand"), 2.0f));
		
		// Wait for the player to crouch
		PlayerRelativeControlDSLockon playerScript = player.GetComponent<PlayerRelativeControlDSLockon>();
		
		while(!playerScript.inCover)
		{
			yield return null;
		}
		
		// After they've crouched display to the user a message about nades and chargie up the adren button
		int count = weaponManager.grenadeCount;
		yield return new WaitForSeconds(1.0f);
		grenadeButton.SetActiveRecursively(true);
		grenadeText.SetActiveRecursively(true);
		SetText("Touch here to throw a grenade");
		
		bool on = true;
		float offTime = Time.time;
		float offDelay = 0.5f;
		
		// Flash grenade till thrown
		while(weaponManager.grenadeCount == count)
		{
			// Flash grenade icon till throw
			if(Time.time >= offTime + offDelay)
			{
				on = !on;
				grenadeButton.renderer.enabled = on;
				offTime = Time.time;
			}
			yield return null;
		}
		
		SetText(string.Empty);
		
		// Reset props
		grenadeButton.renderer.enabled = true;
		healthIcon.gameObject.SetActiveRecursively(true);
		weaponSwap.SetActiveRecursively(true);
		adrenalineButton.SetActiveRecursively(true);
		StopCoroutine("FlashyBit");
		shootButton.SetActiveRecursively(true);
		player.SendMessage("AllowMovementOn");
		
		// Display message about continuing
		yield return new WaitForSeconds(4.0f);
		pauseButton.SetActiveRecursively(true);
		SetText("Continue through the training hall to practice your skill");
		yield return new WaitForSeconds(3.0f);
		
		// Next tut
		SetText(string.Empty);
		state = TutorialState.idle;
		yield return null;
	}
	#endregion
	#region Helper functions
	// --- HELPERS ---
	
	/// <summary>
	/// Disables roll buttons
	/// </summary>
	void RollButtons(bool active)
	{
		// Only the first roll button is handled; rollButtons[1] is never touched.
		rollButtons[0].active = active;
	}
	
	/// <summary>
	/// Prevents shooting input from player
	/// </summary>
	void Freeze(bool val)
	{
		if(val)
		{
			playerControl.Freeze();
		}
		else
		{
			playerControl.Unfreeze();	
		}
	}
	
	/// <summary>
	/// Sets some text in the 3D box
	/// </summary>
	void SetText(string text)
	{
		textPopUp.text = text;
		Popup();
	}
	
	/// <summary>
	/// Activates the popup box and the popup button text
	/// </summary>
	public void ActivatePopups()
	{
		popupBox.gameObject.SetActiveRecursively(true);
		popupButtonText.transform.parent.gameObject.SetActiveRecursively(true);
		PopupButton();
	}
	
	/// <summary>
	/// Open or close popup
	/// </summary>
	public void PopupButton()
	{
		// We can't close ammo intro popup
		if(popupState == 1)
		{
			AmmoFinal();
			return;
		}
		
		if(popupState == 2)
		{
			CloseAmmo();
			return;
		}
		
		// We can't close adren intro popup
		if(popupState == 5)
		{
			AdrenFinal();
			return;
		}
		
		if(popupState == 6)
		{
			CloseAdren();
			return;
		}
		
		// Popup close/open
		if(poppedUp)
		{
			poppedUp = false;
			popupBox.enabled = false;
			textPopUp.renderer.enabled = false;
			if(!controllerMode)
			{
				popupButtonText.text = "open help";
			}
			else
			{
				popupButtonText.text = "a to open help";
			}
		}
		else
		{
			Popup();
		}
	}
	
	/// <summary>
	/// Opens a popup or sets stuff
	/// </summary>
	public void Popup()
	{
		poppedUp = true;
		popupBox.enabled = true;
		textPopUp.renderer.enabled = true;
		if(!controllerMode)
		{
			popupButtonText.text = "close";
		}
		else
		{
			popupButtonText.text = "a to close";
		}
	}
	
	/// <summary>
	/// Activates or deactivates health UI element, can also set all the other relevant stuff on/off
	/// </summary>
	void ActivateHealth(bool val, bool only)
	{
		healthIcon.gameObject.SetActiveRecursively(val);
		if(only)
		{
			// With only set, showing health hides crouch, adrenaline and roll, and hiding health
			// shows them again.
			crouchButton.SetActiveRecursively(!val);
			adrenalineButton.SetActiveRecursively(!val);
			rollButtons[0].SetActiveRecursively(!val);
		}
	}
	
	/// <summary>
	/// Activates or deactivates weapons and related UI
	/// </summary>
	void ActivateWeapons(bool val, bool only)
	{
		weaponSwap.SetActiveRecursively(val);
		if(only)
		{
			// With only set, showing weapons hides score, grenade and roll, and hiding weapons
			// shows them again.
			score.SetActiveRecursively(!val);
			grenadeButton.SetActiveRecursively(!val);
			grenadeText.SetActiveRecursively(!val);
			rollButtons[0].SetActiveRecursively(!val);
		}
	}
	
	/// <summary>
	/// Gets the target fading object to flash a bit yo
	/// </summary>
	IEnumerator FlashyBit(Renderer obj, float flashTime)
	{
		float startFlashTime = Time.time;
		
		bool on = true;
		float offTime = Time.time;
		float offDelay = 0.5f;
		
		// Toggles every 0.5 s for flashTime seconds, e.g. 4 s gives about 8 toggles, then leaves
		// the renderer on so it never stays hidden.
		while(Time.time < startFlashTime + flashTime)
		{
			if(Time.time >= offTime + offDelay)
			{
				on = !on;
				obj.enabled = on;
				offTime = Time.time;
			}
			yield return null;
		}
		
		obj.renderer.enabled = true;
		
		yield return null;
	}
	
	/// <summary>
	/// Gets the target fading object to flash a bit yo
	/// </summary>
	IEnumerator FlashyBit(GameObject obj, float flashTime)
	{
		float startFlashTime = Time.time;
		
		bool on = true;
		float offTime = Time.time;
		float offDelay = 0.5f;
		
		while(Time.time < startFlashTime + flashTime)
		{
			if(Time.time >= offTime + offDelay)
			{
				on = !on;
				obj.renderer.enabled = on;
				offTime = Time.time;
			}
			yield return null;
		}
		
		obj.renderer.enabled = true;
		
		yield return null;
	}


	
	/// <summary>
	/// Changes state to a specific one without starting the main loop (useful for debug mainly)
	/// </summary>
	public void SetState(TutorialState _state)
	{
		state = _state;
	}

	/// <summary>
	/// Triggered by the hologram to start the waypoint arrow part of the tutorial
	/// </summary>
	public void WaypointArrowPointy()
	{
		state = TutorialState.arrow;
	}
	
	public void WaypointsWeapAndHealth()
	{
		state = TutorialState.wwh;
	}
	
	public void RollyTime()
	{
		state = TutorialState.rolly;	
	}
	
	public void CrouchNNades()
	{
		// Stops every coroutine, including the flashing ones, then restarts MainLoop in the nade
		// state; this is the only place MainLoop is started.
		StopAllCoroutines();
		state = TutorialState.nade;
		StartCoroutine(MainLoop());
	}
	
	public void Compy()
	{
		state = TutorialState.complete;
	}
	#endregion
	
	public class FlashingRenderer
	{
		Renderer r;
		float flashTime;
		float flashInterval;
		/// <summary>
		/// lastFlash starts at 0, so the first Tick after activation toggles at once.
		/// </summary>
		float lastFlash;
		public bool activated;
		
		public FlashingRenderer(Renderer _r, float _flashInterval)
		{
			r = _r;
			flashInterval = _flashInterval;
		}
		
		public void Tick()
		{
			if(activated && Time.time - lastFlash >= flashInterval)
			{
				r.enabled = !r.enabled;
				lastFlash = Time.time;
			}
		}
		
		public void StopFlash()
		{
			activated = false;
			// Always leaves the renderer visible, even when the flasher was stopped in its off
			// phase.
			r.enabled = true;
		}
	}
}
