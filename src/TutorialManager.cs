/*
 * Runs a staged on-screen tutorial driven by the state field and one MainLoop coroutine. Start
 * finds the player, its weapon and control components, the scoring manager and the HUD objects by
 * name, then starts MainLoop. MainLoop runs the coroutine for the current state and waits for it
 * to finish. Most stages end by setting state to idle, so the loop then polls every frame until a
 * public trigger method sets the next stage. Update and CrouchNNades restart the loop with
 * StopAllCoroutines, which abandons whatever stage is running. HUD controls start hidden and are
 * revealed stage by stage, with FlashyBit blinking each one as it is introduced.
 */
using UnityEngine;
using System.Collections;

public class TutorialManager : MonoBehaviour
{
	/// <summary>
	/// In MainLoop, idle makes the loop wait one frame and read state again, and complete ends the
	/// loop once Finished returns.
	/// </summary>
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
		complete
	}
	
	private WeaponManager2 					weaponManager;
	private PlayerRelativeControlDSLockon	playerControl;
	private ScoringManager					scoreManager;
	private GameObject 						player;
	
	public        GameObject 		adrenalineButton;
	public        GameObject 		grenadeButton;
	public   	  GameObject		crouchButton;
	public   	  Renderer			waypointArrow;
	public   	  GameObject		shootButton;
	public   	  Renderer			healthIcon;
	public   	  GameObject		weaponSwap;
	public   	  GameObject		score;
	public   	  GameObject		grenadeText;
	public   	  GameObject		pauseButton;
	public   	  TextMesh 			textPopUp;	
	
	public        GameObject[]	rollButtons = new GameObject[2];
	        
	/// <summary>
	/// Starting at movement lets MainLoop begin the first stage without any outside call.
	/// </summary>
	private TutorialState state = TutorialState.movement;

	/// <summary>
	/// The GameObject fields are overwritten here by name lookups, so Inspector values for them are
	/// replaced; textPopUp is the only display field not looked up and must be assigned in the
	/// Inspector.
	/// </summary>
	void Start()
	{
		player 			= GameObject.Find("Player");
		weaponManager	= GameObject.Find("Player").GetComponent<WeaponManager2>();
		playerControl   = GameObject.Find("Player").GetComponent<PlayerRelativeControlDSLockon>();
		scoreManager    = GameObject.Find("ScoringManager").GetComponent<ScoringManager>();
		
		rollButtons[0] 		  = GameObject.Find("RollRight");
		crouchButton  	 	  = GameObject.Find("Crouch");
		shootButton	  	 	  = GameObject.Find("ShootButtonGraphic");
		grenadeButton 	 	  = GameObject.Find("GrenadeButton");
		adrenalineButton 	  = GameObject.Find("Adrenaline");
		waypointArrow		  = GameObject.Find("QuestArrowCamera/QuestArrow").renderer;
		healthIcon	  		  = GameObject.Find("HealthBackground").renderer;
		weaponSwap	  		  = GameObject.Find("Gunswap");
		pauseButton	  		  = GameObject.Find("PauseButton");
		score		  		  = GameObject.Find("ScoreDisplay");
	    grenadeText	  		  = GameObject.Find("GrenadeText");
		
		StartCoroutine(MainLoop());
	}
	
	/* Just a fun fiddly bit to help trigger the score/adrenaline tutorial */
	private bool displayedScoreText;
	/// <summary>
	/// On the first frame the total score is above zero, this forces the score stage. The flag
	/// keeps it from happening again. StopAllCoroutines also ends any stage and FlashyBit in
	/// progress, so that stage's closing steps never run.
	/// </summary>
	void Update()
	{
		if(!displayedScoreText && scoreManager.totalScore > 0)
		{
			state = TutorialState.score;
			StopAllCoroutines();
			StartCoroutine(MainLoop());
			displayedScoreText = true;
		}
	}
	
	/// <summary>
	/// The loop yields on each stage coroutine, so state is read again only after the stage ends. A
	/// trigger call made during a stage is overwritten when that stage sets state to idle at its
	/// end; MovementTutorial is the exception, because it sets aiming.
	/// </summary>
	IEnumerator MainLoop()
	{
		bool done = false;
		
		while(!done)
		{		
			switch(state)
			{
				case TutorialState.movement:
					Muse.Log ("Movement");
					yield return StartCoroutine(MovementTutorial());
					break;
				case TutorialState.aiming:
					Muse.Log ("Aiming");
					yield return StartCoroutine(AimingTutorial());
					break;
				case TutorialState.arrow:
					Muse.Log ("Arrow");
					yield return StartCoroutine(WaypointTutorial());
					break;
				case TutorialState.wwh:
					Muse.Log ("Weapons and other stuff");
					yield return StartCoroutine(WaypointsWeaponsAndHealthOhMy());
					break;
				case TutorialState.rolly:
					Muse.Log ("Rolly");
					yield return StartCoroutine(RollyShooty());
					break;
				case TutorialState.score:
					Muse.Log ("Score");
					yield return StartCoroutine(ScoreAdren());
					break;
				case TutorialState.nade:
					Muse.Log ("Nades");
					yield return StartCoroutine(CrouchNNade());
					break;	
				case TutorialState.complete:
					Muse.Log ("Done");
					yield return StartCoroutine(Finished());
					// After done is set, later trigger calls change state but nothing reads it,
					// unless Update or CrouchNNades starts a new MainLoop.
					done = true;
					break;	
				case TutorialState.idle:
				default:
					yield return 0;
					break;
			}	
		}
		
		yield return 0;
	}
	
	IEnumerator Finished()
	{
		SetText("You've finished the training course. \nExit out the front door");
		// Records completion both in the in-memory save state and in stored prefs, and turns off
		// scoring for the level. The message is never cleared; it stays up for the 5-second wait
		// and after.
		GameSaveState.finishedTutorialLevel = true;
		P31Prefs.SetInt("FinishedTutorialLevel", 1);
		GameObject.Find("00LevelInfo").GetComponent<LevelInfo>().usesScoring = false;
		yield return new WaitForSeconds(5);
		yield return 0;
	}

	// Movement tut, sets initial state and waits until the player has moved to proceed
	IEnumerator MovementTutorial()
	{
		// Hides every HUD control so that later stages can reveal them one at a time.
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
		
		yield return new WaitForSeconds(4);
		SetText("Use the left half\nof the screen to move");
		yield return new WaitForSeconds(2);
		
		Freeze(false);
		
		// The start point is taken after unfreezing. The stage ends once the player is 10 or more
		// units from it in a straight line, so moving 6 forward and 8 sideways (distance 10) is
		// enough.
		Vector3 pos = player.transform.position;		
		bool moved = false;
		
		while(!moved)
		{
			if(Vector3.Distance(pos, player.transform.position) >= 10)
			{
				moved = true;
			}
			else
			{
				// Yields only while not far enough; once moved, the loop exits in the same frame.
				yield return 0;
			}
		}
		
		SetText(string.Empty);
		state = TutorialState.aiming;
		yield return 0;
	}

	// Aiming, exactly the same as the previous without the player movement components
	IEnumerator AimingTutorial()
	{
		// This stage waits for no input and runs on fixed delays of 2 + 0.5 + 1 + 3 = 6.5 seconds
		// in total, with the hint shown for the last 4.
		yield return new WaitForSeconds(2);
		
		Freeze(true);
		yield return new WaitForSeconds(0.5f);
		SetText("Use the right half\nof the screen to aim");
		yield return new WaitForSeconds(1);
		Freeze(false);

		waypointArrow.enabled = false;
		yield return new WaitForSeconds(3);
		SetText(string.Empty);
		state = TutorialState.idle;
				
		yield return 0;
	}
	
	// The arrow that tells them where to go, flashes for a bit. 
	IEnumerator WaypointTutorial()
	{
		Freeze(true);
		
		yield return new WaitForSeconds(1);
		// The arrow is turned on before flashing, and FlashyBit leaves its renderer on when it
		// ends.
		waypointArrow.enabled = true;
		SetText("Follow the waypoint\narrow");
		yield return StartCoroutine(FlashyBit(waypointArrow, 4));
		
		Freeze(false);
		
		state = TutorialState.idle;
		yield return 0;
	}
	
	// Sequentially show health and your weapons.
	IEnumerator WaypointsWeaponsAndHealthOhMy()
	{		
		Freeze(true);
		yield return new WaitForSeconds(1);
		// Passing true for the second argument shows health while hiding crouch, adrenaline and
		// roll. The call after the flash hides health alone.
		ActivateHealth(true, true);
		pauseButton.SetActiveRecursively(false);
		SetText("Your health is displayed here");
		yield return StartCoroutine(FlashyBit(healthIcon, 4));
		ActivateHealth(false, false);
		
		pauseButton.SetActiveRecursively(false);
		yield return new WaitForSeconds(1);
		// Shows the weapon swap and hides score, grenade button, grenade text and roll. The weapon
		// swap stays visible after this stage.
		ActivateWeapons(true, true);
		SetText("Your ammo is displayed here\nUse the arrows to change weapons\n and touch the weapon icon to reload");
		yield return StartCoroutine(FlashyBit(weaponSwap, 4));	
		SetText(string.Empty);
		// Shows health again and hides crouch, adrenaline and roll again.
		ActivateHealth(true, true);
		
		state = TutorialState.idle;
		Freeze(false);
		
		yield return 0;
	}
	
	// Rolling and shooting, waiting until the player has performed each action.
	IEnumerator RollyShooty()
	{
		bool rolled = false;
		
		player.SendMessage("AllowMovementOff");	
		SetText("Press the roll button\nwhile moving in any direction\nto perform a roll");
		RollButtons(true);
		
		// The roll counts as done as soon as the player's position differs at all from this
		// snapshot. Meanwhile the roll button's renderer blinks every 0.5 seconds.
		Vector3 pos = player.transform.position;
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
			if(player.transform.position != pos)
			{
				rolled = true;
				// Forces the button visible, since the blink may have left it off.
				rollButtons[0].renderer.enabled = true;
			}
			yield return 0;
		}

		shootButton.SetActiveRecursively(true);		
		SetText("Touch the shoot button to begin shooting\nSlide your finger to \nControl your aim");
		
		// The shot check begins only after the 2-second flash has finished.
		yield return StartCoroutine(FlashyBit(shootButton, 2));
		
		WeaponManager2 w = player.GetComponent<WeaponManager2>();
		while(!w.HasTakenShot())
		{
			yield return 0;
		}

		player.SendMessage("AllowMovementOn");	
		SetText(string.Empty);
		state = TutorialState.idle;	
		yield return 0;
	}
	
	// Next we show the player their score and how to activate adrenaline mode.
	IEnumerator ScoreAdren()
	{
		// Movement is switched back on here because Update can start this stage while RollyShooty
		// still has it turned off.
		player.SendMessage("AllowMovementOn");	
		score.SetActiveRecursively(true);
		SetText("Your score is displayed here\nGain more points for combos");
		yield return StartCoroutine(FlashyBit(score, 3));
		
		adrenalineButton.SetActiveRecursively(true);
		SetText("When your syringe is full\nTouch to enter Adrenaline Mode");
		// The adrenaline button flashes for 10 seconds, but the stage does not wait for the player
		// to use it.
		yield return StartCoroutine(FlashyBit(adrenalineButton, 10));
		
		SetText(string.Empty);
		state = TutorialState.idle;
		yield return 0;
	}
	
	/* Finally - nades and crouch. */
	IEnumerator CrouchNNade()
	{
		StopCoroutine("FlashyBit");
		shootButton.SetActiveRecursively(false);
		
		player.SendMessage("AllowMovementOff");	
		crouchButton.SetActiveRecursively(true);
		SetText("Touch here to toggle\nBetween crouch and stand");

		yield return new WaitForSeconds(0.1f);
		// Turns the adrenaline renderer back on, since an interrupted FlashyBit may have left it
		// switched off.
		adrenalineButton.renderer.enabled = true;
		
		yield return StartCoroutine(FlashyBit(GameObject.Find("CrouchStand"), 2));
		
		// We need to be in cover to throw grenades
		PlayerRelativeControlDSLockon playerScript = player.GetComponent<PlayerRelativeControlDSLockon>();
		// Grenades need cover, so the stage waits here until the control script reports the player
		// is in cover.
		while(!playerScript.inCover)
		{
			yield return 0;
		}
		
		// Any change to the grenade count from this snapshot, up or down, ends the blinking loop
		// below.
		int count = weaponManager.grenadeCount;
		
		yield return new WaitForSeconds(1);
		grenadeButton.SetActiveRecursively(true);
		grenadeText.SetActiveRecursively(true);
		SetText("Touch here to throw a grenade");
		
		bool on = true;
		float offTime = Time.time;
		float offDelay = 0.5f;
		while(weaponManager.grenadeCount == count)
		{
			if(Time.time >= offTime + offDelay)
			{
				on = !on;
				grenadeButton.renderer.enabled = on;
				offTime = Time.time;
			}
			yield return 0;
		}
		
		SetText(string.Empty);

		// The blink loop can end with the renderer off, so it is forced back on here.
		grenadeButton.renderer.enabled = true;
		// Restores the HUD pieces that earlier stages hid, leaving the full interface in place
		// after the tutorial.
		healthIcon.gameObject.SetActiveRecursively(true);
		weaponSwap.SetActiveRecursively(true);
		adrenalineButton.SetActiveRecursively(true);
		
		StopCoroutine("FlashyBit");
		shootButton.SetActiveRecursively(true);	
		player.SendMessage("AllowMovementOn");	
		
		yield return new WaitForSeconds(4);
		pauseButton.SetActiveRecursively(true);
		SetText("Continue through the training hall to practice your skill");
		yield return new WaitForSeconds(3);
		SetText(string.Empty);
		
		state = TutorialState.idle;
		
		yield return 0;
	}
	
	//------------------------------
	// Setup/Utils
	//------------------------------
	
	void RollButtons(bool active)
	{
		// Only the first slot is ever set, and only its own active flag changes, not its
		// children's.
		rollButtons[0].active = active;
	}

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
	
	void SetText(string text)
	{
		textPopUp.text = text;
	}
	
	/// <summary>
	/// When the second argument is true, crouch, adrenaline and roll are set to the opposite of the
	/// health icon, so health appears alone.
	/// </summary>
	void ActivateHealth(bool val, bool only)
	{
		healthIcon.gameObject.SetActiveRecursively(val);
		if(only)
		{
			crouchButton.SetActiveRecursively(!val);
			adrenalineButton.SetActiveRecursively(!val);			
			rollButtons[0].SetActiveRecursively(!val);
		}
	}
	
	/// <summary>
	/// When the second argument is true, score, grenade button, grenade text and roll are set to
	/// the opposite of the weapon swap.
	/// </summary>
	void ActivateWeapons(bool val, bool only)
	{
		weaponSwap.SetActiveRecursively(val);
		if(only)
		{
			score.SetActiveRecursively(!val);
			grenadeButton.SetActiveRecursively(!val);
			grenadeText.SetActiveRecursively(!val);
			rollButtons[0].SetActiveRecursively(!val);
		}
	}
	
	/// <summary>
	/// Toggles the renderer whenever at least 0.5 seconds have passed since the last toggle, until
	/// flashTime has elapsed. The first toggle turns it off. With flashTime 4 at steady frame rates
	/// it toggles about 7 times, and it is then forced on so it never ends hidden.
	/// </summary>
	IEnumerator FlashyBit(Renderer obj, float flashTime)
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
				obj.enabled = on;
				offTime = Time.time;
			}
			yield return 0;
		}
		obj.renderer.enabled = true;
		yield return 0;
	}	
	
	/// <summary>
	/// Same blinking as the Renderer overload, but acts on the renderer of the given GameObject.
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
			yield return 0;
		}
		obj.renderer.enabled = true;
		yield return 0;
	}

	// State trigger messages, as well as restarts. 
	public void SetState(TutorialState _state)
	{
		// State triggers only take effect when MainLoop next reads state, which happens while it
		// is idle. The one that does not wait is CrouchNNades, which restarts the loop at once.
		state = _state;
	}
	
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
		// Restarting cuts off any running stage and its flashing, so the grenade stage begins at
		// once rather than waiting for idle.
		StopAllCoroutines();
		state = TutorialState.nade;
		StartCoroutine(MainLoop());
	}
	
	public void Compy()
	{
		// MainLoop runs Finished and then stops when it next reads this state.
		state = TutorialState.complete;
	}
}
