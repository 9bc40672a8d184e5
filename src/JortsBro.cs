/*
 * Runs a boss fight as a chain of coroutines. Start launches WaitForCommand, which waits until
 * landedOnFirstPlatform is set from outside and then runs CommandStation across three ledges. On
 * each ledge the boss walks to every gear and throws it via PickUpGear, checking IsGettingSteamed
 * between steps. Steam moves him to the next ledge, or kills him on the last. If no steam comes,
 * DeathTime plays a kill cutscene and reloads the level. Each tween starter sets waitingForItween,
 * and callers must wait until the ItweenOperationFinished callback clears it.
 */
using UnityEngine;
using System.Collections;

public class JortsBro : MonoBehaviour
{
    public BossHealthBar bossHealthBar;
	
	/// <summary>
	/// Taken from redGuiTex in Start and used as the full-screen overlay for the red fade in
	/// DeathTime.
	/// </summary>
	Texture2D redFade;
	public GUITexture redGuiTex;
	
	/// <summary>
	/// Path for the first jump. Element 0 is overwritten with the boss's position before each jump,
	/// and element 2 is the point he turns to face first.
	/// </summary>
	public Transform[] jumpToLedge1Points;
	public Transform[] jumpToLedge2Points;
	
	CharacterController characterController;

	
	public FlashingPipe[] pipes;
	/// <summary>
	/// Nothing in this class sets these flags to true, so another script must; WaitForCommand and
	/// the second phase wait until they are set.
	/// </summary>
	public bool landedOnFirstPlatform;
	public bool landedOnSecondPlatform;
	public bool landedOnThirdPlatform;
	
	public Transform handJoint;
	public Vector3 smallGearInHandPosition;
	public Vector3 smallGearInHandAngle;
	
	public Vector3 bigGearInHandPosition;
	public Vector3 bigGearInHandAngle;
	
	/// <summary>
	/// Gear currently being handled; PickUpGear reads its isBigGear to choose the one- or two-hand
	/// sequence and parents it to handJoint.
	/// </summary>
	public Gear gearBeingHeld;
	public bool isBigGear;
	
	public Gear[] firstLedgeGears;
	
	public Gear[] secondLedgeGears;
	
	public Gear[] thirdLedgeGears;

    /// <summary>
    /// While true, Update calls SimpleMove every frame. It is turned off around path moves so the
    /// controller's gravity does not pull against the tween.
    /// </summary>
    public bool affectedByGravity = true;
	
	GameObject player;
	
	/// <summary>
	/// Set by every method that starts a tween with an oncomplete callback and cleared only by
	/// ItweenOperationFinished; callers poll it once per frame to wait for the tween.
	/// </summary>
	bool waitingForItween;
	
	public enum JORT_STATE
	{
		CUTSCENE,
		WAITING,
		WALKING_TO_GEAR,
		GRABBING_GEAR,
		THROWING_GEAR
	}
	
	/// <summary>
	/// One table is reused for every iTween call, and each caller clears it after passing it on so
	/// the next call starts with no arguments.
	/// </summary>
	Hashtable ht;
	
	/// <summary>
	/// Current ledge, 0 to 2, raised after each phase. It selects pipes in IsGettingSteamed and
	/// entries of throwPositions and the three death arrays, so those arrays need three entries
	/// each.
	/// </summary>
	int currentLedge;
	
	public Transform[] throwPositions;
	
	public Animation upperGate;
	public Animation lowerGate;

	public GrayscaleEffect deathCamera;
	
	public Transform[] deathCamLocations;
	public Transform[] deathSidLocations;
	public Transform[] deathBroLocations;
	
	public Transform broDeathLocation;
	public Transform broDeathLocationGoTo;
	
	public Transform broDeathCamera0;
	public Transform broDeathCamera1;
	
	public SkinnedMeshRenderer myMesh;
	
	public Transform PUTSIDHERE;
	public Transform PUTSIDHEREEndMusic;
	
	/// <summary>
	/// Indexed 0 to 4: 0 plays on the boss's death, 1 and 2 on steam damage, 3 with the anger
	/// animation and 4 when the first jump lands.
	/// </summary>
	public AudioClip[] clips;
	
	public HPCharacter hpCharacter;
	
	
	void Update()
	{
        if (affectedByGravity)
        {
            // SimpleMove with a zero velocity only applies gravity to the CharacterController.
            characterController.SimpleMove(Vector3.zero);	
        }
		
		// The defeat cutscene turns this light on; while it is on, its intensity is re-rolled
		// every frame between 3 and 8, which gives a flicker.
		if(broDeathLocationGoTo.light.enabled)
			broDeathLocationGoTo.light.intensity = Random.Range(3.0f, 8.0f );
	}
	
	void Start()
	{
		// Past checkpoint 1 the boss is already beaten, so he is removed and Start returns before
		// any field is set up; he is switched off so this frame's Update does not use them.
		if(CheckpointManager.currentCheckpoint == 1)
		{
			enabled = false;
			Destroy(gameObject);
			return;
		}
		
		hpCharacter = GetComponent<HPCharacter>();
		
		redFade = (Texture2D)redGuiTex.texture;
		
		ht = new Hashtable();
		player = GameObject.Find("Player");
		characterController = GetComponent<CharacterController>();
		// Started last because the coroutines use ht, player and characterController set above.
		StartCoroutine(WaitForCommand());	
	}
	
	/// <summary>
	/// Shows and charges the boss health bar and sends FakeTrigger to PUTSIDHERE; no method in this
	/// class calls it.
	/// </summary>
	public void DoInitStuff()
	{
		bossHealthBar.gameObject.SetActiveRecursively(true);
		bossHealthBar.Charge();
        PUTSIDHERE.SendMessage("FakeTrigger", SendMessageOptions.DontRequireReceiver);
	}
	
	IEnumerator WaitForCommand()
	{	
		while(!landedOnFirstPlatform)
			yield return 0;
		
		// Two-second pause after the player lands before the boss starts acting.
		yield return new WaitForSeconds(2.0f);
		StartCoroutine(CommandStation());
	}
	
	/// <summary>
	/// Each gear step follows the same order: face the gear, walk to its pickup point, face it
	/// again, pause, then PickUpGear. Steam checks before, inside and after those steps end the
	/// loop early. After the loop, steam on the current ledge means the boss was hit; otherwise
	/// DeathTime kills the player.
	/// </summary>
	IEnumerator CommandStation()
	{
		//Stand on first pipe ledge
		foreach(Gear theGear in firstLedgeGears)
		{
			if(IsGettingSteamed(currentLedge))
				break;
			
			RotateToGear(theGear);
			while(waitingForItween)
				yield return 0;
			
			WalkToGear(theGear);
			while(waitingForItween)
				yield return 0;
			
			AnimIdle();
			
			RotateToGear(theGear);
			while(waitingForItween)
				yield return 0;
			
			yield return new WaitForSeconds(.2f);
			
			if(IsGettingSteamed(currentLedge))
				break;
			
			gearBeingHeld = theGear;
			yield return StartCoroutine(PickUpGear());
			while(waitingForItween)
				yield return 0;
			
			if(IsGettingSteamed(currentLedge))
				break;
			
			yield return new WaitForSeconds(2.0f);
			
			// Each finished gear re-enables flashing on the first pipe, and the next pass checks
			// that pipe's isSteaming.
			pipes[0].EnableFlashing();
		}
		
		if(IsGettingSteamed(currentLedge))
		{
            // Steam on ledges 0 and 1 costs 2 health here; on ledge 2, IsGettingSteamed sets
            // health directly instead.
            hpCharacter.health -= 2;
            Debug.Log("ouch");
			audio.PlayOneShot(clips[1]);
			AnimDamage();
			yield return new WaitForSeconds(2.0f);
			
			// Steam is reset before the jump so later checks on this pipe start from not steaming.
			pipes[0].isSteaming = false;
			AnimIdle();
			
			// Faces the third path point first so the jump sets off along the path.
			RotateToPosition(jumpToLedge1Points[2].position);
			while(waitingForItween)
				yield return 0;
			
			yield return new WaitForSeconds(.1f);
			JumpToLedge1();
			while(waitingForItween)
				yield return 0;

            // Gravity comes back only after the path tween has finished.
            affectedByGravity = true;
			
			AnimJumpLand();
			
			audio.PlayOneShot(clips[4]);
			
			// 13/24 ≈ 0.54 s passes in the landing animation before the upper gate animation
			// plays.
			yield return new WaitForSeconds(13.0f/24.0f);
			
			upperGate.Play();
		}

		else
		{
            // Reached when every gear was handled with no steam on this ledge; DeathTime ends in a
            // level reload.
            yield return StartCoroutine(DeathTime());
		}
		
		// Moves to ledge 1, so IsGettingSteamed now checks pipes[1] and the death arrays use their
		// second entries.
		currentLedge++;
		
		while(!landedOnSecondPlatform)
		{
			// Faces the player every frame until the second landing, with pitch and roll zeroed so
			// only yaw changes.
			transform.LookAt(player.transform.position);
			transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
			yield return 0;
		}
        Debug.Log("start second phase");
        yield return new WaitForSeconds(2.0f);

        // Same step order as the first ledge, checked against pipes[1].
        foreach (Gear theGear in secondLedgeGears)
        {
            if (IsGettingSteamed(currentLedge))
                break;

            RotateToGear(theGear);
            while (waitingForItween)
                yield return 0;

            WalkToGear(theGear);
            while (waitingForItween)
                yield return 0;

            AnimIdle();

            RotateToGear(theGear);
            while (waitingForItween)
                yield return 0;

            yield return new WaitForSeconds(.2f);

            if (IsGettingSteamed(currentLedge))
                break;

            gearBeingHeld = theGear;
            yield return StartCoroutine(PickUpGear());
            while (waitingForItween)
                yield return 0;

            if (IsGettingSteamed(currentLedge))
                break;

            yield return new WaitForSeconds(2.0f);

            pipes[1].EnableFlashing();
        }

        if (IsGettingSteamed(currentLedge))
        {
            hpCharacter.health -= 2;
			audio.PlayOneShot(clips[2]);
            Debug.Log("ouch");
            AnimDamage();
            yield return new WaitForSeconds(2.0f);

            pipes[1].isSteaming = false;
            AnimIdle();

            RotateToPosition(jumpToLedge2Points[2].position);
            while (waitingForItween)
                yield return 0;

            yield return new WaitForSeconds(.1f);
            JumpToLedge2();
            while (waitingForItween)
                yield return 0;

            affectedByGravity = true;

            AnimJumpLand();

            yield return new WaitForSeconds(13.0f / 24.0f);

			// With the 13/24 s wait above, about 1.04 s passes after landing before he turns to
			// the player over 0.4 s.
			yield return new WaitForSeconds(.5f);
			
		    RotateToPlayer(.4f);
            while (waitingForItween)
                yield return 0;
			
			AnimAnger2();
			audio.PlayOneShot(clips[3]);
        }
        else
        {
            yield return StartCoroutine(DeathTime());
        }

        // On ledge 2, IsGettingSteamed needs both pipes[2] and pipes[3] to steam and rewrites
        // health on every call.
        currentLedge++;
        yield return new WaitForSeconds(3.5f);
        Debug.Log("start third phase");
        pipes[2].flashing = pipes[2].flashing;
        pipes[3].EnableFlashing();
        pipes[2].EnableFlashing();
        // Same steps as before, but with a 1 s pause between gears and no pipe re-flashed per
        // gear.
        foreach (Gear theGear in thirdLedgeGears)
        {
            if (IsGettingSteamed(currentLedge))
                break;

            RotateToGear(theGear);
            while (waitingForItween)
                yield return 0;

            WalkToGear(theGear);
            while (waitingForItween)
                yield return 0;

            AnimIdle();

            RotateToGear(theGear);
            while (waitingForItween)
                yield return 0;

            yield return new WaitForSeconds(.2f);

            if (IsGettingSteamed(currentLedge))
                break;

            gearBeingHeld = theGear;
            yield return StartCoroutine(PickUpGear());
            while (waitingForItween)
                yield return 0;

            if (IsGettingSteamed(currentLedge))
                break;

            yield return new WaitForSeconds(1.0f);
        }
		
		if(IsGettingSteamed(currentLedge))
		{
			audio.PlayOneShot(clips[1]);
            Debug.Log("ouch");
			AnimDamage();
			yield return new WaitForSeconds(2.0f);
			// Started rather than yielded, so this coroutine reaches its end while the defeat
			// sequence keeps running.
			StartCoroutine(JortsBroDeath());
		}

		else
		{
            yield return StartCoroutine(DeathTime());
		}
		
		yield return 0;

	}
	
	/// <summary>
	/// Kill cutscene for the current ledge. It cuts to deathCamera, freezes the player at that
	/// ledge's deathSidLocations entry and puts the boss at its throw position. Then it tweens him
	/// onto deathBroLocations and fades to red.
	/// </summary>
	IEnumerator DeathTime()
	{
        AnimIdle();
        affectedByGravity = false;
		player.BroadcastMessage( "DisableAllCameras", SendMessageOptions.DontRequireReceiver);
		MultiResUIHandler.inCutscene = true;
		
		GameObject.Find("SpriteManagerCamera").GetComponent<Camera>().enabled = false;
		
		player.SendMessage("Freeze");
		
		deathCamera.camera.enabled = true;
		
		deathCamera.transform.position = deathCamLocations[currentLedge].position;
		deathCamera.transform.rotation = deathCamLocations[currentLedge].rotation;
		
		
		player.transform.position = deathSidLocations[currentLedge].position;
		player.transform.rotation = deathSidLocations[currentLedge].rotation;
		
		transform.position = throwPositions[currentLedge].position;
		transform.rotation = throwPositions[currentLedge].rotation;
		
		yield return new WaitForSeconds(1.5f);
		
		float totalTime;
		
		// Leap length is 38/40 = 0.95 s on ledge 0 and 28/40 = 0.7 s otherwise. The move and
		// rotate tweens take 0.25 s less (0.7 s or 0.45 s) because they start after the 0.25 s
		// wait below.
		if(currentLedge == 0)
			totalTime = 38.0f/40.0f;
		else
			totalTime = 28.0f/40.0f;
		
		AnimJumpKill();
		
		player.BroadcastMessage( "CombatIdle", SendMessageOptions.DontRequireReceiver);
		
		
		yield return new WaitForSeconds(.25f);
		
		ht.Clear();
		ht.Add("position", deathBroLocations[currentLedge].position);
		ht.Add("time", totalTime - .25f);
		ht.Add("easetype", iTween.EaseType.linear);
		iTween.MoveTo(gameObject, ht);

		ht.Clear();
		// Passing the Transform makes iTween match its rotation.
		ht.Add("rotation", deathBroLocations[currentLedge]);
		ht.Add("time", totalTime - .25f);
		ht.Add("easetype", iTween.EaseType.linear);
		iTween.RotateTo( gameObject, ht );
		
		ht.Clear();

		yield return new WaitForSeconds(totalTime);

		deathCamera.enabled = true;
		// Pauses the game. The fade sets ignoretimescale so it still runs over 5 s, and then it
		// calls ReloadLevel on this object.
		Time.timeScale = 0;
		iTween.CameraFadeAdd( redFade );
		
		ht.Add("amount", 1 );
		ht.Add("time", 5 );
		ht.Add("easetype", iTween.EaseType.linear);
		ht.Add("ignoretimescale", true );
		ht.Add("oncomplete", "ReloadLevel");
		ht.Add("oncompletetarget", gameObject );
		
		iTween.CameraFadeTo( ht );
		waitingForItween = true;
		
		// With timeScale at 0 this scaled wait does not advance, so the coroutine stays suspended
		// while the fade runs.
		yield return new WaitForSeconds(10.0f);
		yield return 0;
	}
	
	void ReloadLevel()
	{
		// DeathTime left timeScale at 0, and the value carries over into the loaded scene, so it
		// is restored before loading.
		Time.timeScale = 1;
		MultiResUIHandler.inCutscene = false;
		LevelTransition.LoadLevel("BoilerRoom2_Sounds");
	}
	
	/// <summary>
	/// Defeat cutscene after the last ledge. It hides the boss bar, plays damage then death, glides
	/// the boss away while the camera moves in, and flashes light and particles before hiding the
	/// mesh. Then it returns control to the player's camera, stops the last two pipes, opens the
	/// lower gate and saves checkpoint 1.
	/// </summary>
	IEnumerator JortsBroDeath()
	{
		PUTSIDHEREEndMusic.SendMessage("FakeTrigger", SendMessageOptions.DontRequireReceiver);
		audio.PlayOneShot(clips[0]);
		MultiResUIHandler.inCutscene = true;
        affectedByGravity = false;
		player.BroadcastMessage( "DisableAllCameras", SendMessageOptions.DontRequireReceiver);
		MultiResUIHandler.inCutscene = true;
		GameObject.Find("SpriteManagerCamera").GetComponent<Camera>().enabled = false;
		player.SendMessage("Freeze");
		bossHealthBar.gameObject.SetActiveRecursively(false);
		
		deathCamera.camera.enabled = true;
		
		deathCamera.transform.position = broDeathCamera0.position;
		deathCamera.transform.rotation = broDeathCamera0.rotation;
		
		transform.position = broDeathLocation.position;
		transform.rotation = broDeathLocation.rotation;
		
		AnimDamage();
		
		yield return new WaitForSeconds(1.0f);
		
		AnimDeath();

		yield return new WaitForSeconds(9.0f/30.0f);

		ht.Clear();
		ht.Add("position", broDeathLocationGoTo.position);
		// The glide to broDeathLocationGoTo takes 75/30 = 2.5 s and starts 9/30 = 0.3 s into the
		// death animation.
		ht.Add("time", 75/30.0f);
		ht.Add("easetype", iTween.EaseType.linear);
		iTween.MoveTo(gameObject, ht);

		ht.Clear();
		ht.Add("rotation", broDeathLocationGoTo);
		ht.Add("time",  75/30.0f);
		ht.Add("easetype", iTween.EaseType.linear);
		iTween.RotateTo( gameObject, ht );

		ht.Clear();

		// The camera's 0.6 s ease toward broDeathCamera1 starts 0.2 s after the boss begins
		// moving.
		yield return new WaitForSeconds(.2f);

		ht.Add("position", broDeathCamera1.position);
		ht.Add("time", .6f);
		ht.Add("easetype", iTween.EaseType.easeInOutQuad);
		iTween.MoveTo( deathCamera.gameObject, ht );
		
		ht.Clear();
		ht.Add("rotation", broDeathCamera1);
		ht.Add("time",  .6f);
		ht.Add("easetype", iTween.EaseType.easeInOutQuad);
		iTween.RotateTo( deathCamera.gameObject, ht );
		
		ht.Clear();
		
		yield return new WaitForSeconds( 2.0f );
		
		// Turning this light on starts the flicker in Update. The mesh hides 0.3 s later and the
		// light goes off 2.7 s after that, spanning the 3 s shake.
		broDeathLocationGoTo.light.enabled = true;
		
		iTween.ShakePosition( deathCamera.gameObject, new Vector3( 1.5f, 1.5f, 1.5f ), 3.0f);
		broDeathLocationGoTo.particleEmitter.emit = true;
		
		yield return new WaitForSeconds( .3f );
		myMesh.enabled = false;
		yield return new WaitForSeconds( 2.7f );
		
		broDeathLocationGoTo.light.enabled = false;
		
		yield return new WaitForSeconds(1.25f);
		
		MultiResUIHandler.inCutscene = false;
		deathCamera.camera.enabled = false;
		GameObject.Find("SpriteManagerCamera").GetComponent<Camera>().enabled = true;
		
		// The swap camera takes the cutscene camera's pose, so the switch back to player control
		// starts where the cutscene ended.
		player.GetComponent<PlayerRelativeControlDSLockon>().swapCamera.transform.position = deathCamera.transform.position;
		player.GetComponent<PlayerRelativeControlDSLockon>().swapCamera.transform.rotation = deathCamera.transform.rotation;
		player.GetComponent<PlayerRelativeControlDSLockon>().swapFromCutscene = true;
		player.GetComponent<PlayerRelativeControlDSLockon>().SwapCamera();
		
		yield return new WaitForSeconds(.75f);
			
		// Clears both ledge-2 pipes now that the fight is over.
		pipes[2].isSteaming = false;
		pipes[3].isSteaming = false;
			
		lowerGate.Play();
		// Checkpoint 1 makes Start destroy the boss when the level loads again.
		CheckpointManager.currentCheckpoint = 1;
		GameSaveState.SetLastCheckpoint(1);
		GameSaveState.SetLastLevel(5);
		
		yield return 0;
	}
	
	/// <summary>
	/// Moves along jumpToLedge1Points over 2 s, with element 0 first set to the current position so
	/// the path starts where he stands. Gravity is turned off here, and the caller turns it back on
	/// after waiting.
	/// </summary>
	public void JumpToLedge1()
	{
		waitingForItween = true;
        affectedByGravity = false;
		
		jumpToLedge1Points[0].position = transform.position;
		
		ht.Add("path", jumpToLedge1Points);
		ht.Add("easetype", iTween.EaseType.linear);
		ht.Add("time", 2);
		ht.Add("oncompletetarget", gameObject);
		ht.Add("oncomplete", "ItweenOperationFinished");
		
		AnimJumpAir();
		
		iTween.MoveTo( gameObject, ht );
		ht.Clear();
	}
	
	/// <summary>
	/// Same as JumpToLedge1, along the second path.
	/// </summary>
	public void JumpToLedge2()
	{
		waitingForItween = true;
		
		affectedByGravity = false;
		
		jumpToLedge2Points[0].position = transform.position;
		
		ht.Add("path", jumpToLedge2Points);
		ht.Add("easetype", iTween.EaseType.linear);
		ht.Add("time", 2);
		ht.Add("oncompletetarget", gameObject);
		ht.Add("oncomplete", "ItweenOperationFinished");
		
		AnimJumpAir();
		
		iTween.MoveTo( gameObject, ht );
		ht.Clear();
	}
	
	/// <summary>
	/// Snaps yaw toward the pickup point at once, then moves there over 1.25 s after a 0.3 s delay,
	/// so the wait lasts about 1.55 s.
	/// </summary>
	void WalkToGear(Gear theGear)
	{
		waitingForItween = true;
		AnimRunning();
		transform.LookAt(theGear.pickupPoint.position);
		transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
		
		ht.Add("position", theGear.pickupPoint.position);
		ht.Add("time", 1.25f);
		ht.Add("easetype", iTween.EaseType.linear);
		ht.Add("delay", .3f);
		ht.Add("oncompletetarget", gameObject);
		ht.Add("oncomplete", "ItweenOperationFinished");
		iTween.MoveTo( gameObject, ht );
		ht.Clear();
	}
	
	/// <summary>
	/// Passing pickupPoint makes the boss take that Transform's rotation over 0.2 s.
	/// </summary>
	void RotateToGear(Gear theGear)
	{
		AnimIdle();
		waitingForItween = true;
		
		ht.Add("rotation", theGear.pickupPoint);
		ht.Add("easetype", iTween.EaseType.linear);
		ht.Add("time", .2f);
		ht.Add("oncompletetarget", gameObject);
		ht.Add("oncomplete", "ItweenOperationFinished");
		iTween.RotateTo( gameObject, ht );
		
		ht.Clear();
	}
	
	/// <summary>
	/// Turns to the rotation of the current ledge's throw position over 0.3 s.
	/// </summary>
	void RotateToThrowPosition()
	{
		waitingForItween = true;
		
		ht.Add("rotation", throwPositions[currentLedge]);
		ht.Add("easetype", iTween.EaseType.linear);
		ht.Add("time", .3f);
		ht.Add("oncompletetarget", gameObject);
		ht.Add("oncomplete", "ItweenOperationFinished");
		iTween.RotateTo( gameObject, ht );
		ht.Clear();
	}
	
	/// <summary>
	/// Walks to the current ledge's throw position over 2 s after a 0.3 s delay.
	/// </summary>
	void WalkToThrowPosition()
	{
		waitingForItween = true;
		
		ht.Add("position", throwPositions[currentLedge].position);
		ht.Add("time", 2.0f);
		ht.Add("easetype", iTween.EaseType.linear);
		ht.Add("delay", .3f);
		ht.Add("oncompletetarget", gameObject);
		ht.Add("oncomplete", "ItweenOperationFinished");
		iTween.MoveTo( gameObject, ht );
		ht.Clear();
	}
	
	/// <summary>
	/// LookTo on the y axis turns only yaw toward the point, over 0.2 s.
	/// </summary>
	void RotateToPosition(Vector3 _position)
	{
		waitingForItween = true;
		
		ht.Add("looktarget", _position);
		ht.Add("axis", "y");
		ht.Add("easetype", iTween.EaseType.linear);
		ht.Add("time", .2f);
		ht.Add("oncompletetarget", gameObject);
		ht.Add("oncomplete", "ItweenOperationFinished");
		iTween.LookTo( gameObject, ht );
		ht.Clear();
	}
	
	/// <summary>
	/// Like RotateToPosition, but aims at the player's position as read at the call and uses the
	/// given time.
	/// </summary>
	void RotateToPlayer( float time )
	{
		waitingForItween = true;
		
		ht.Add("looktarget", player.transform.position);
		ht.Add("axis", "y");
		ht.Add("easetype", iTween.EaseType.linear);
		ht.Add("time", time);
		ht.Add("oncompletetarget", gameObject);
		ht.Add("oncomplete", "ItweenOperationFinished");
		iTween.LookTo( gameObject, ht );
		ht.Clear();
	}
	
	/// <summary>
	/// A big gear is lifted with both hands, carried to the throw position, turned toward the
	/// player and thrown. A small gear is grabbed and thrown as soon as he turns to the player.
	/// Steam between steps aborts the sequence, and destroys the gear if it is already in hand.
	/// </summary>
	IEnumerator PickUpGear()
	{
		var pickingUp = true;
		
		while(pickingUp)
		{
			// The loop body always ends with a break or with pickingUp set false, so it runs at most
			// once.
			if(gearBeingHeld.isBigGear)
			{
				AnimTwoHandPickup();
				yield return new WaitForSeconds(34.0f/24.0f);
				if(IsGettingSteamed(currentLedge))
					break;
				
				gearBeingHeld.transform.parent = handJoint;
				gearBeingHeld.transform.localPosition = bigGearInHandPosition;
				gearBeingHeld.transform.localEulerAngles = bigGearInHandAngle;
				
				yield return new WaitForSeconds(2.0f);
				
				if(IsGettingSteamed(currentLedge))
				{
					Destroy(gearBeingHeld.gameObject);
					break;
				}
				
				AnimTwoHandWalk();
				RotateToThrowPosition();
				while(waitingForItween)
					yield return 0;
				
				if(IsGettingSteamed(currentLedge))
				{
					Destroy(gearBeingHeld.gameObject);
					break;
				}
				
				WalkToThrowPosition();
				while(waitingForItween)
					yield return 0;
				
				if(IsGettingSteamed(currentLedge))
				{
					Destroy(gearBeingHeld.gameObject);
					break;
				}
				
				RotateToPosition(player.transform.position);
				while(waitingForItween)
					yield return 0;
				
				if(IsGettingSteamed(currentLedge))
				{
					Destroy(gearBeingHeld.gameObject);
					break;
				}
				
				AnimTwoHandThrow();
				yield return new WaitForSeconds(37.0f/24.0f);
				
				gearBeingHeld.Throw();
				yield return new WaitForSeconds(27.0f/24.0f);
				
				AnimIdle();
				
				pickingUp = false;
			}
			
			else
			{
				AnimOneHandThrow2();
				// 14/24 ≈ 0.58 s into the grab before the gear is parented to the hand.
				yield return new WaitForSeconds(14.0f/24.0f);
				
				if(IsGettingSteamed(currentLedge))
					break;
				
				gearBeingHeld.transform.parent = handJoint;
				gearBeingHeld.transform.localPosition = smallGearInHandPosition;
				gearBeingHeld.transform.localEulerAngles = smallGearInHandAngle;
				
				// Not waited on through waitingForItween; the fixed wait below matches the 19/24 s
				// tween length.
				RotateToPlayer(19.0f/24.0f);
				
				yield return new WaitForSeconds(19.0f/24.0f);
				
				if(IsGettingSteamed(currentLedge))
				{
					Destroy(gearBeingHeld.gameObject);
					break;
				}
				
				gearBeingHeld.Throw();
				
				
				yield return new WaitForSeconds(14.0f/24.0f);
				
				AnimIdle();
				pickingUp = false;
			}

		}
	}

	bool ReachedMiddlePlatform()
	{
		return false;
	}
	
	/// <summary>
	/// iTween calls this by name on this object, so its name must match the oncomplete strings the
	/// tween starters pass.
	/// </summary>
	public void ItweenOperationFinished()
	{
		Debug.Log("finished doing whatever the heck");
		waitingForItween = false;
	}
	
	/// <summary>
	/// Ledges 0 and 1 depend on one pipe each. On ledge 2, health becomes 2 minus the number of
	/// steaming pipes among pipes[2] and pipes[3] (one steaming gives 1), and true is returned only
	/// when both steam. Any other ledge gives false.
	/// </summary>
	public bool IsGettingSteamed(int ledge)
	{

		if(ledge == 0 && pipes[0].isSteaming)
			return true;
		if(ledge == 1 && pipes[1].isSteaming)
			return true;
			
		if(ledge == 2)
		{
			var health = 2;
			if(pipes[2].isSteaming)
				health--;
			if(pipes[3].isSteaming)
				health--;

            hpCharacter.health = health;

            if(pipes[2].isSteaming && pipes[3].isSteaming)
				return true;
		}
		
		return false;
	}
	
	public void AnimIdle()
	{
		animation.CrossFade("idle");
	}
	public void AnimJump()
	{
		animation.CrossFade("jump");
	}
	
	public void AnimRunning()
	{
		animation.CrossFade("running");
	}
	
	public void AnimAnger()
	{
		animation.CrossFade("anger");
		// CrossFadeQueued with CompleteOthers returns to idle after the anger clip ends, blending
		// over 0.7 s.
		animation.CrossFadeQueued("idle", .7f, QueueMode.CompleteOthers);
		
	}
	public void AnimAnger2()
	{
		animation.CrossFade("anger2");
		animation.CrossFadeQueued("idle", .7f, QueueMode.CompleteOthers);
		
	}
	public void AnimOneHandThrow()
	{
		animation.CrossFade("1hthrow");
	}
	
	public void AnimDoorKick()
	{
		animation.CrossFade("doorkick");
	}
	
	public void AnimDamage()
	{
		animation.CrossFade("steamdamage");

	}
	
	public void AnimDeath()
	{
		animation.CrossFade("death");
	}
	
	public void AnimTwoHandPickup()
	{
		animation.CrossFade("2hpickup");
	}
	public void AnimTwoHandThrow()
	{
		animation.CrossFade("2hthrow");
	}
	
	public void AnimTwoHandWalk()
	{
		animation.CrossFade("2hwalk");
	}
	
	public void AnimJumpAir()
	{
		animation.CrossFade("jumpair");
	}
	public void AnimJumpKill()
	{
		animation.CrossFade("jumpair");
	}
	public void AnimJumpLand()
	{
		animation.CrossFade("jumpland");
		// Queues idle after the landing clip, with a 0.3 s blend.
		animation.CrossFadeQueued("idle", .3f, QueueMode.CompleteOthers);
	}
	
	public void AnimClimb()
	{
		animation.CrossFade("climb");
	}
	
	public void AnimOneHandThrow2()
	{
		animation.CrossFade("1hthrow2");
	}
	
	/// <summary>
	/// Draws both jump paths in the editor when their arrays are not empty.
	/// </summary>
	void OnDrawGizmos()
	{
		if(jumpToLedge1Points.Length > 0)
			iTween.DrawPathGizmos(jumpToLedge1Points, Color.blue);
		
		if(jumpToLedge2Points.Length > 0)
			iTween.DrawPathGizmos(jumpToLedge2Points, Color.blue);
	}
	
	/// <summary>
	/// Lets BeenShot set and show the objective only on the first hit.
	/// </summary>
	bool beenShot;
	// Have to do this stupid stuff for the objectives to properly display.
	public void BeenShot()
	{
		if(!beenShot)
		{
			beenShot = true;
			ObjectiveManager.SetObjective( 3, 0, 1);	
			ObjectiveManager.DisplayObjective( 3, 0 );
		}
	}
}
