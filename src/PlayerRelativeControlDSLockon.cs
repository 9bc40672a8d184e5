/*
 * Drives the player character each frame. Awake restores or resets level statistics from the saved
 * checkpoint, places the player at that checkpoint and applies health and speed upgrades; Start
 * links the lock-on manager, reticle and cameras. Update polls the Controller and handles pause,
 * hammer-stun recovery, dodge rolls, the adrenaline start effects and the bloom fade. It then runs
 * UpdateMovement (movement, look, buttons, HandleAnimation), or Die once hpCharacter reports dead.
 * LateUpdate raycasts from the view camera to aim the weapon barrel and releases far or inactive
 * lock-on targets. The view camera is re-parented between mainCamera, lockonCamera and swapCamera,
 * and shared flags such as isFrozen, rolling, inCover and isDead decide which steps run.
 */
using UnityEngine;
using System.Collections;
public class PlayerRelativeControlDSLockon : MonoBehaviour
{
	public bool tutorialLevel;
	/// <summary>
	/// Set by the first SwapCamera call once the view camera has been parented to mainCamera; later
	/// calls skip that setup.
	/// </summary>
	private bool cameraInit;
	public FlexibleJoystick flexibleJoystick;
	public RotationConstraint cameraPivot;
	public GameObject bullet;

	public Camera myCamera;
	public Transform mainCamera;
	public Transform lockonCamera;
	public Transform swapCamera;
	/// <summary>
	/// SwappingCamera on swapCamera, cached in Start; it receives the SwapTo calls that target
	/// mainCamera or lockonCamera.
	/// </summary>
	private SwappingCamera swappy;

	/// <summary>
	/// Set by ExitCutscene so the next SwapCamera takes its cutscene branch; that branch clears it
	/// again.
	/// </summary>
	public bool swapFromCutscene;

	public Camera spriteCamera;
	public Camera blackCamera;
		
	
	Transform thisTransform;
	public Transform myPivot;
	public Camera deathCam;

	CharacterController character;
	Vector3 cameraVelocity;
	Vector3 velocity;
	public QuestArrow questArrow;
	
	public WeaponManager2 weaponManager;
	public HPCharacter hpCharacter;

	/// <summary>
	/// Any value other than -1 makes Awake roll statistics back to checkpoint-time values and store
	/// this index as the last checkpoint.
	/// </summary>
	public int checkpointOverride = -1;

	// Move Values
	public float forwardSpeed = 4.0f;
	public float backwardSpeed = 1.0f;
	public float sidestepSpeed = 1.0f;
	public float jumpSpeed = 8.0f;
	public float inAirMultiplier = 0.25f;
	public Vector2 rotationSpeed = new Vector2(50.0f, 25.0f);
	public float rotateMultiplier = 5.0f;
	
	private float timeBeforeLockoff = .8f; //How long before the lockon will drop off if it's not visible.  Mainly to avoid instant lockon change
	/// <summary>
	/// Seconds the current lock-on target has been out of sight; reset to zero whenever it is seen
	/// again.
	/// </summary>
	private float timeLockedOff = 0.0f;
	
	private Vector3 movement;
	private Vector2 absJoyPos;
	
	public bool isDead;
	
	public MegaJoystick megaJoystick;
	
	private UIButton leftLockonButton;
	private UIButton rightLockonButton;
	private LockonManager lockonManager;
	public ReticleManager reticleManager;
	public LockonFinder lockonFinder;
	private PauseButton pauseButton;
	
	public LockonObject lockonObject;
	/// <summary>
	/// LateUpdate steers the player toward lockonObject only while this is true.
	/// </summary>
	private bool isLockedOn = false;
	
	private bool lockonIsRotating = true;
	public float lockonTime = 3.0f;
	public float lockonTight = 2.0f;
	public float lockonWide = 6.0f;
	
	public float tapInterval = .3f;

	/// <summary>
	/// Helper transform found in Start; LateUpdate puts it 100 units ahead of the view camera so
	/// the barrel has a target when the ray hits nothing.
	/// </summary>
	private Transform distTarget;

	/// <summary>
	/// Together these form a hold window: HandleAnimation forces the shooting state until Time.time
	/// passes lastPistolShot + waitForPistolFire.
	/// </summary>
	private float waitForPistolFire = 0.0f;
	private float lastPistolShot = 0.0f;

	private bool buttonRotating = false;
	
	/// <summary>
	/// While true, Update skips lock-on visibility and UpdateMovement; set by Freeze, rolls and the
	/// adrenaline start, cleared by Unfreeze, the roll end and the end of the adrenaline animation.
	/// </summary>
	private bool isFrozen;
	
	
	public SidAnimation sidAnimation;	
	
	private Swipe swipe;
	/// <summary>
	/// Time of the previous Tap, used to detect a double tap.
	/// </summary>
	private float lastTapTime;
	
	public bool usedMachineGun;
	
	/// <summary>
	/// 0 means no scripted motion, 1 calls CutsceneWalkForward every frame, 2 calls
	/// CutsceneRunForward every frame.
	/// </summary>
	private int cutsceneRunForwards = 0;
	
	/// <summary>
	/// Makes UpdateMovement start the death animation only once.
	/// </summary>
	private bool deathAnimPlayed = false;

	/// <summary>
	/// One-frame fire flag: HandleAnimation treats it like firing and clears it at the end of every
	/// call.
	/// </summary>
	public bool fireOneShot;

	///////////////////////////// PLAYER HURT SOUNDS
	int lastClipPlayed = -1;
	
	public AudioClip hurtClip1;
	public AudioClip hurtClip2;
	public AudioClip hurtClip3;

	/// <summary>
	/// Time of the last hurt sound, compared with hitSoundDelayTime to space sounds out; it only
	/// moves when a sound actually plays.
	/// </summary>
	private float lastHitTime = -1.0f;
	public float hitSoundDelayTime;
	public float hurtSoundChance; // out of 1.0
	////////////////////////////


	private Transform torsoCenter;

	public int rolling = 0; // 1 - loading // 2 - rolling
	
	/// <summary>
	/// True while the RollBackwards coroutine runs; it stops Update from picking a roll animation
	/// again until the coroutine finishes.
	/// </summary>
	public bool iTweenRolling = false;
	
	/// <summary>
	/// Roll direction in the player's local space (x right, z forward), normalized by RollRight.
	/// </summary>
	public Vector3 rollDirection;
	private float lastRollTime = 0.0f;
	/// <summary>
	/// Roll duration in seconds; Update ends the roll once Time.time passes lastRollTime +
	/// rollLength.
	/// </summary>
	private float rollLength = 0.75f;
	
	public AudioClip rollSound;
	
	
	/// <summary>
	/// Starts true with hammeredTime 0, so outside a cutscene Update also calls Unfreeze once early
	/// on, as soon as Time.time passes 0.75 of the hitFront clip length.
	/// </summary>
	private bool hammered=true;

	private float hammeredTime;
	
	/// <summary>
	/// When false, UpdateMovement skips character.Move and footsteps, and HandleAnimation reports
	/// IDLE movement.
	/// </summary>
	public bool allowMovement = true;
	public Transform sidMesh;
	
	/// <summary>
	/// True inside a cover volume; halves movement and lets HandleAnimation raise or lower the
	/// capsule through InCoverUp and InCoverDown.
	/// </summary>
	public bool inCover = false;
	
	/// <summary>
	/// Whether the cover capsule is in its standing (true) or crouched (false) shape, so InCoverUp
	/// and InCoverDown only resize it on a change.
	/// </summary>
	public bool upInCover = false;
	
	/// <summary>
	/// Renderers kept in opposite states by EnterCoverVolume and ExitCoverVolume.
	/// </summary>
	public MeshRenderer crouchDown;
	public MeshRenderer crouchUp;
	
	public Transform camerasFolder;
	
	private AdrenalineManager adrenalineManager;
	
	public AnimationCurve lookStickCurve;

    /// <summary>
    /// Cleared by RollDone when the backward-roll tween completes; RollBackwards polls it each
    /// frame.
    /// </summary>
    bool iTweenOperating = false;
    /// <summary>
    /// Plays a backward roll in steps: after 0.35 s the model is turned to face backward, the roll
    /// animation starts, and 0.4 s later an iTween moves the model's yaw from -179.5 to -358 over
    /// 0.3 s through RollUpdate. The coroutine then waits for RollDone, resets the model yaw and
    /// clears iTweenRolling. Its run of about 1.05 s plus frame waits is longer than rollLength of
    /// 0.75 s, so the roll movement in Update stops first.
    /// </summary>
    IEnumerator RollBackwards()
    {
        iTweenOperating = true;

        Hashtable ht = new Hashtable();
        
        
        yield return new WaitForSeconds(0.35f);
        
        
        sidAnimation.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
        
        yield return 0;
        
        sidAnimation.RollBackwards();
        
        yield return new WaitForSeconds(0.4f);
        
        sidAnimation.TurnFromJump();
        
        iTweenOperating = true;
        
        
        ht.Clear();
        ht.Add("from", -1.0f * 179.5f);
        ht.Add("to", -2.0f * 179.0f);
        ht.Add("time", 0.3f);
        ht.Add("easetype", iTween.EaseType.easeOutQuad);
        ht.Add("onupdatetarget", this.gameObject);
        ht.Add("onupdate", "RollUpdate");
        ht.Add("oncompletetarget", this.gameObject);
        ht.Add("oncomplete", "RollDone");
        iTween.ValueTo(gameObject, ht);
        
        // Yields each frame until RollDone clears the flag; if the tween never completes,
        // iTweenRolling stays true.
        while (iTweenOperating) { yield return 0; }
        
        ht.Clear();
        
        // The tween ends at -358, 2 degrees short of a full turn, so this reset closes the gap and
        // faces the model forward again.
        sidAnimation.transform.localEulerAngles = Vector3.zero;
        
        iTweenRolling = false;
        
        
        yield return 0;
    }
    
    /// <summary>
    /// iTween onupdate callback that writes the tweened value into the model's local yaw.
    /// </summary>
    public void RollUpdate(float val) { sidAnimation.transform.localEulerAngles = new Vector3(0, val, 0); }
        
    /// <summary>
    /// iTween oncomplete callback that releases the wait loop in RollBackwards.
    /// </summary>
    public void RollDone() { iTweenOperating = false; }
    
        
	// Use this for initialization
	void Awake ()
	{
		// Sets up input, upgrades and footsteps, then restores or resets per-level statistics from
		// checkpointOverride and GameSaveState.lastCheckpoint, and finally places the player and
		// applies upgrade values. The statistics step must come before the spawn lookup, which
		// indexes checkpointTransforms by GameSaveState.lastCheckpoint.
		Controller.Init();
		Controller.lookStickCurve = lookStickCurve;
		
		// Kept inside 0..1 because BeenShot compares it against Random.Range(0, 1).
		hurtSoundChance = Mathf.Clamp01(hurtSoundChance);
		
		if (!UpgradeManager.init)
		{
			UpgradeManager.Initialize();
		}
		
		torsoCenter = GameObject.Find("TorsoCenter").transform;
		// A looping footstep source is added to TorsoCenter only if the level has a footstep clip
		// and the object has no AudioSource yet; UpdateMovement starts and stops it.
		if ((FindObjectOfType(typeof(LevelInfo)) as LevelInfo).footstepSound != null)
		{
			if (torsoCenter.audio == null)
			{
				torsoCenter.gameObject.AddComponent<AudioSource>();
				torsoCenter.audio.loop = true;
				torsoCenter.audio.clip = (FindObjectOfType(typeof(LevelInfo)) as LevelInfo).footstepSound;
				torsoCenter.audio.playOnAwake = false;
				torsoCenter.audio.volume = 0.5f;
			}
		}
		
		adrenalineManager = GetComponent<AdrenalineManager>();
		swipe = GetComponent<Swipe>();
		
		CheckpointObject checkpointObject = GetComponent<CheckpointObject>();
		
		// Set true here and cleared only on a fresh level start below, so resuming from a
		// checkpoint or an override keeps it true.
		usedMachineGun = true;
		// load last checkpoint value
		if (checkpointOverride != -1)
		{
			// Override path: the running totals roll back to the values stored at the last
			// checkpoint without loading from storage, then the override is stored as the last
			// checkpoint.
			AdrenalineManager.totalLevelTime = AdrenalineManager.lastCheckpointLevelTime;
			AdrenalineManager.totalLevelAdrenalineTime = AdrenalineManager.lastCheckpointAdrenalineTime;
			AdrenalineManager.timesAdrenalineUsed = AdrenalineManager.lastTimesAdrenalineUsed;
			ScoringManager.totalLevelKills = ScoringManager.checkpointLevelKills;
			ScoringManager.longestComboStreak = ScoringManager.checkpointComboStreak;
		
			GameSaveState.SetLastCheckpoint(checkpointOverride);
			CheckpointManager.currentCheckpoint = checkpointOverride;
		}
		else
		{
			// -1 marks a fresh start of the level: every counter is zeroed, checkpoint 0 is stored
			// and the zeroed values are saved.
			if (GameSaveState.lastCheckpoint == -1)
			{
				ScoringManager.deathsThisLevel = 0;
				P31Prefs.SetInt("DeathsThisLevel", 0);
				
				AdrenalineManager.totalLevelTime = 0.0f;
				AdrenalineManager.totalLevelAdrenalineTime = 0.0f;
				AdrenalineManager.lastCheckpointLevelTime = 0.0f;
				AdrenalineManager.lastCheckpointAdrenalineTime = 0.0f;
				AdrenalineManager.timesAdrenalineUsed = 0;
				AdrenalineManager.lastTimesAdrenalineUsed = 0;
				
				ScoringManager.checkpointLevelKills = 0;
				ScoringManager.totalLevelKills = 0;
				ScoringManager.longestComboStreak = 0;
				ScoringManager.checkpointComboStreak = 0;
				usedMachineGun = false;

				GameSaveState.SetLastCheckpoint(0);
				AdrenalineManager.SaveAdrenaline();
				ScoringManager.SavePoints();
			}
			else
			{
				// Resume path: saved values are loaded and the running totals reset to what they
				// were at that checkpoint, so progress made after it is discarded.
				AdrenalineManager.LoadAdrenaline();
				AdrenalineManager.totalLevelTime = AdrenalineManager.lastCheckpointLevelTime;
                
                Muse.Log(AdrenalineManager.totalLevelTime + " " + AdrenalineManager.totalLevelAdrenalineTime);
				
				AdrenalineManager.totalLevelAdrenalineTime = AdrenalineManager.lastCheckpointAdrenalineTime;
				AdrenalineManager.timesAdrenalineUsed = AdrenalineManager.lastTimesAdrenalineUsed;
				
				ScoringManager.LoadPoints();
				ScoringManager.totalLevelKills = ScoringManager.checkpointLevelKills;
				ScoringManager.longestComboStreak = ScoringManager.checkpointComboStreak;
				ScoringManager.deathsThisLevel = P31Prefs.GetInt("DeathsThisLevel", 0);
			}
			CheckpointManager.currentCheckpoint = GameSaveState.lastCheckpoint;
		}
        
        Muse.Log("current checkpoint?? " + CheckpointManager.currentCheckpoint);
		GameSaveState.SetLastLevel((FindObjectOfType(typeof(LevelInfo)) as LevelInfo).levelID);
		checkpointObject.checkpointTransforms = (FindObjectOfType(typeof(LevelInfo)) as LevelInfo).checkpoints;
		
		// The spawn pose comes from the level's checkpoint list; an index outside that list throws
		// here.
		transform.position = checkpointObject.checkpointTransforms[GameSaveState.lastCheckpoint].position;
		transform.rotation = checkpointObject.checkpointTransforms[GameSaveState.lastCheckpoint].rotation;
		
		if (!ObjectiveManager.initialized)
		{
			ObjectiveManager.Initialize(true);
		}
		
		flexibleJoystick = GetComponent<FlexibleJoystick>();
		hpCharacter = GetComponent<HPCharacter>();
		
		pauseButton = FindObjectOfType(typeof(PauseButton)) as PauseButton;
		
		// Upgrades
		hpCharacter.maxHealth = UpgradeManager.maxHealthValues[UpgradeManager.maxHealthLevel];
		// Health starts full at the upgraded maximum.
		hpCharacter.health = hpCharacter.maxHealth;
		
		// Speeds are multiplied, not replaced, so the inspector values act as base speeds; a
		// multiplier of 1.2 would turn forwardSpeed 4 into 4.8.
		forwardSpeed *= UpgradeManager.maxSpeedValues[UpgradeManager.maxSpeedLevel];
		backwardSpeed *= UpgradeManager.maxSpeedValues[UpgradeManager.maxSpeedLevel];
		sidestepSpeed *= UpgradeManager.maxSpeedValues[UpgradeManager.maxSpeedLevel];
	}
	
	void Start()
	{
		// Caches scene objects and components, links LockonManager and ReticleManager back to this
		// player and its weapon manager, then makes the first SwapCamera call. On that call,
		// outside a cutscene and with swapFromCutscene false, the camera has just been parented to
		// mainCamera, so SwapCamera takes its last branch and starts a swap toward lockonCamera.
		swappy = swapCamera.gameObject.GetComponent<SwappingCamera>();
		megaJoystick = GetComponent<MegaJoystick>();
		distTarget = GameObject.Find("DistTarget").GetComponent<Transform>();
		spriteCamera = GameObject.Find("SpriteManagerCamera").GetComponent<Camera>();

		// game stuff		
		thisTransform = transform;
		character = GetComponent<CharacterController>();
		
		weaponManager = GetComponent<WeaponManager2>();
		
		lockonManager = gameObject.GetComponentInChildren<LockonManager>();
		lockonManager.player = this;
		
		reticleManager = GameObject.Find("newGUI/Reticle").GetComponent<ReticleManager>();
		reticleManager.weaponManager = weaponManager;
		
		SwapCamera();
		
		if (tutorialLevel)
		{
			// In tutorial levels both input components start disabled.
			flexibleJoystick.enabled = false;
			megaJoystick.enabled = false;
		}
		
		if ((FindObjectOfType(typeof(LevelInfo)) as LevelInfo).startWithCutscene)
		{
			// Levels that open with a cutscene freeze the player and switch to the black camera
			// right away.
			EnterCutscene();
		}
		
		
	}
	
	/// <summary>
	/// Disabling the component stops Update and LateUpdate, which halts all player input and
	/// movement.
	/// </summary>
	public void OnEndGame()
	{
		enabled = false;	
	}

	void Update()
	{
		// Controller.Tick runs first so every button query below sees this frame's input.
		Controller.Tick();

        // The pause button toggles: while paused it closes the options menu, otherwise it opens
        // the pause menu.
        if (MultiResUIHandler.isPaused && Controller.GetButtonDown("pause"))
        {
            pauseButton.newPauseMenu.CloseMainOptions();
        }
		else if (!MultiResUIHandler.isPaused && Controller.GetButtonDown("pause"))
		{
			pauseButton.Pause();
		}
		
		// Stun recovery: once 75% of the hitFront clip length has passed since Hammered, the
		// player is unfrozen; inside a cutscene this waits.
		if (Time.time > hammeredTime + sidAnimation.animation["hitFront"].length*0.75f && hammered && !MultiResUIHandler.inCutscene)
		{
			hammered = false;			
			Unfreeze();
		}
		
		// update adrenaline
		
		if (rolling > 0)
		{
			// Adrenaline is ticked here because UpdateMovement, which normally ticks it, does not
			// run while rolling.
			adrenalineManager.Tick();

			if (rolling == 2)
			{
				// Angle of the local roll direction measured from forward: 0 is forward, 90 right,
				// ±180 back, -90 left. Stick (0.7, 0.7) gives exactly 45, which the first test
				// catches as a forward roll.
				float angle = Mathf.Atan2(rollDirection.x, rollDirection.z) * Mathf.Rad2Deg;
				
				// Non-backward roll animations are requested again on every frame of the roll; a
				// backward roll sets iTweenRolling so its coroutine starts only once.
				if (!iTweenRolling)
				{
    				
    				if (angle >= -45 && angle <= 45)
    				{
    					sidAnimation.RollForward();
    				}
    				else if (angle >= 45 && angle <= 135)
    				{
    					sidAnimation.RollRight();
    				}
    				else if ( (angle >= 135 && angle <= 180) || angle <= -135)
    				{
    					iTweenRolling = true;
    					sidAnimation.TurnToJump();
                        
                        StartCoroutine(RollBackwards());
    				}
    				else
    				{
    					sidAnimation.RollLeft();
    				}
                }
				
				// End rolling time
				if (Time.time - rollLength > lastRollTime)
				{
					// After rollLength the player is unfrozen and hpCharacter is no longer flagged
					// as rolling.
					rolling = 0;
					isFrozen = false;
					hpCharacter.isRolling = false;
				}
				
				// SimpleMove takes a speed in units per second and applies gravity itself, so a
				// full roll covers about 9.5 × 0.75 ≈ 7 units.
				character.SimpleMove(transform.TransformDirection(rollDirection * 9.5f));
			}
		}
		
		// One second after AdrenalineButton the start animation counts as finished: post effects
		// turn on (bloom is switched back off on Android), the heartbeat intro plays, the player
		// is unfrozen and the use count rises.
		if (AdrenalineManager.isAnimating && Time.time - AdrenalineManager.startAdrenalineTime > 1.0f)
		{
			AdrenalineManager.isAnimating = false;
			AdrenalineManager.bloom.enabled = true;
            if (Application.platform == RuntimePlatform.Android)
            {
                AdrenalineManager.bloom.enabled = false;
            }
			AdrenalineManager.bloom.intensity = 0.5f;
			AdrenalineManager.bloom.agonyTint = 1.0f;
			if (AdrenalineManager.hpf != null)
			{
				AdrenalineManager.hpf.enabled = true;
			}
			AdrenalineManager.cutoffFrequency = 10.0f;
			
			adrenalineManager.audio.loop = false;
			adrenalineManager.audio.clip = adrenalineManager.heartBeatIntro;
			adrenalineManager.audio.Play();
			
			
			isFrozen = false;
			
			AdrenalineManager.timesAdrenalineUsed ++;
			// Fires only when the count is exactly 3, so the achievement call is made once per run
			// of the counter.
			if (AdrenalineManager.timesAdrenalineUsed == 3)
			{
				ChievoManager.PillPopper();
			}
		}
		
		if (!AdrenalineManager.inAdrenalineMode && AdrenalineManager.bloom.intensity > 0.0f)
		{
			// Outside adrenaline mode bloom fades by 1 per second; from the 0.5 set above that
			// takes half a second, and bloom is switched off at 0.
			AdrenalineManager.bloom.intensity = Mathf.Clamp01(AdrenalineManager.bloom.intensity - Time.deltaTime);
			if (AdrenalineManager.bloom.intensity == 0.0f) {
				AdrenalineManager.bloom.enabled = false;
			}
		}
		
		// Only an alive, unfrozen player updates lock-on and movement; movement is also skipped
		// while rolling or paused.
		if (!hpCharacter.dead && !isFrozen)
		{
			
			if (lockonObject != null)
			{
				UpdateLockonVisibility();
			}

			if (rolling == 0 && !MultiResUIHandler.isPaused)
			{
				
				UpdateMovement();
			}
		}
		else if(!hpCharacter.dead && isFrozen)
		{
			isFrozen = true;
		}
		else if (!isDead)
		{
            
			// Die runs once, on the first frame dead.
			Die();
		}
		
		if (Time.frameCount % 150 == 0)
		{
			// Forces a full garbage collection every 150 frames, about every 2.5 s at 60 fps.
			System.GC.Collect();
		}
		
		// Scripted cutscene motion runs regardless of the frozen and dead checks above.
		if (cutsceneRunForwards == 1)
		{
			CutsceneWalkForward();
		}
		if (cutsceneRunForwards == 2)
		{
			CutsceneRunForward();
		}
	}
	
	/// <summary>
	/// Stops player control: cancels any roll, drops to the idle animation, hides the quest arrow
	/// and silences footsteps. Unfreeze and UnfreezeNoArrow only clear the flag, so animation
	/// resumes on the next HandleAnimation.
	/// </summary>
	public void Freeze()
	{
		isFrozen = true;
		rolling = 0;
		hpCharacter.isRolling = false;
		sidAnimation.AnimIdle();
		questArrow.DisableQuestArrow();
		
		if (torsoCenter.audio != null && torsoCenter.audio.isPlaying)
		{
			torsoCenter.audio.Stop();
		}
	}
	
	public void Unfreeze()
	{
		isFrozen = false;
		questArrow.EnableQuestArrow();
	}
	
	/// <summary>
	/// Same as Unfreeze but leaves the quest arrow hidden.
	/// </summary>
	public void UnfreezeNoArrow()
	{
		isFrozen = false;
	}
	
	public void RollLeft()
	{
	}
	
	public void AnimRollLeft()
	{
		sidAnimation.RollLeft();
	}
	
	/// <summary>
	/// Starts a dodge roll in any direction, not only right: the direction is the touch joystick
	/// plus the left stick, in local space. It does nothing while already rolling or when the input
	/// is zero; Update then plays the roll and ends it after rollLength.
	/// </summary>
	public void RollRight()
	{
		if (rolling == 0)
		{
            Vector2 stickInput = (flexibleJoystick.joystick + Controller.GetLeftStick());
			rollDirection = new Vector3(stickInput.x,  0 ,  stickInput.y);
           
			// After Normalize a non-zero vector has length 1, so one component is at least about
			// 0.707; the 0.1 test therefore only rejects input that Normalize turned into zero.
			rollDirection.Normalize();
			if (Mathf.Abs(rollDirection.x) < 0.1f && Mathf.Abs(rollDirection.z) < 0.1f) { return; }
			
			
			// move slow-mo
			if (AdrenalineManager.inAdrenalineMode && AdrenalineManager.myTimeScale > 0.5f)
			{
				// In adrenaline mode a roll drops the time scale to 0.3 unless it is already 0.5
				// or lower.
				AdrenalineManager.myTimeScale = 0.3f;
			}
			
			// All four roll animations are stopped so the one Update picks starts from a stopped
			// state.
			sidAnimation.StopRollRight();
			sidAnimation.StopRollLeft();
			sidAnimation.StopRollForward();
			sidAnimation.StopRollBackwards();
			
			
			rolling = 2;
			// Freezing keeps UpdateMovement from running during the roll; Update clears it when
			// the roll ends.
			isFrozen = true;
			lastRollTime = Time.time;
			hpCharacter.isRolling = true;
			
			if (rollSound != null)
			{
				audio.PlayOneShot(rollSound);
			}
		}
	}
	
	public void AnimRollRight()
	{
		sidAnimation.RollRight();
	}
	
	/// <summary>
	/// CutsceneWalkOn, CutsceneRunOn and CutsceneRunOff set cutsceneRunForwards, read by Update
	/// every frame; walking moves 2.5 and running 4.5 units per second along transform.forward.
	/// </summary>
	public void CutsceneWalkOn()
	{
		cutsceneRunForwards = 1;
	}
	public void CutsceneWalkForward()
	{
		sidAnimation.AnimWalk();
		character.SimpleMove(transform.forward * 2.5f);
	}
	public void CutsceneRunForward()
	{
		sidAnimation.RunPistol();
		
		character.SimpleMove(transform.forward * 4.5f);
	}
	

	
	/// <summary>
	/// Called from Update while a target is set: each frame out of sight adds deltaTime, a visible
	/// frame resets the sum, and reaching timeBeforeLockoff drops the target; at 60 fps that is 48
	/// frames in a row out of sight.
	/// </summary>
	public void UpdateLockonVisibility()
	{
		if (lockonFinder.CheckForVisibility(lockonObject.gameObject))
		{
			timeLockedOff = 0;
		}
		else
		{
			timeLockedOff += Time.deltaTime;
		}
		
		if (timeLockedOff >= timeBeforeLockoff)
		{
			lockonObject = null;
		}
	}
	
	/// <summary>
	/// Only moves the reticle onto the given target; lockonObject is not changed here.
	/// </summary>
	public void NewLockon(LockonObject myLockon)
	{
		reticleManager.Hover(myCamera, myLockon.currentTarget, weaponManager);
	}
	
	/// <summary>
	/// Works as a toggle: with a target set it drops it and swaps the camera back, otherwise it
	/// hovers the reticle over the nearest enabled target. GetNearest is queried in both cases.
	/// </summary>
	public void GetNearLockon()
	{
		// leave lockon
		LockonObject thisLockon = lockonFinder.GetNearest();
		if (lockonObject != null)
		{
			isLockedOn = false;
			lockonObject = null;
			SwapCamera();
		}
		else if (thisLockon != null && thisLockon.enabled)
		{
			NewLockon(thisLockon);
		}
	}
	
	/// <summary>
	/// Cycling left or right needs a current target; a null or disabled neighbour leaves the
	/// reticle as it is.
	/// </summary>
	public void GetLeftLockon()
	{
		// get next lockon
		if (lockonObject != null)
		{
			LockonObject thisLockon = lockonFinder.GetLeft(lockonObject);
			
			if (thisLockon != null && thisLockon.enabled)
			{
				
				NewLockon(thisLockon);
			}
		}
	}
	
	public void GetRightLockon()
	{
		if (lockonObject != null)
		{
			LockonObject thisLockon = lockonFinder.GetRight(lockonObject);
			
			if (thisLockon != null && thisLockon.enabled)
			{
				NewLockon(thisLockon);
			}
		}
	}
	
	/// <summary>
	/// Two taps within tapInterval (0.3 s by default) clear the target; lastTapTime updates on
	/// every tap, so a third quick tap counts as another double tap.
	/// </summary>
	public void Tap()
	{
		// if you double tap, get out of lockonmode
		if (Time.time - lastTapTime < tapInterval)
		{
			lockonObject = null;
		}
		
		lastTapTime = Time.time;
	}	
	
	/// <summary>
	/// Starts the blend to lockonCamera: swapCamera copies lockonCamera's pose before lockonCamera
	/// is re-aimed at the target, so the blend starts from the old pose and ends on the target. The
	/// player turns to face the target's centre.
	/// </summary>
	public void SwapLockonCamera()
	{
		myCamera.transform.parent = swapCamera.transform;
		myCamera.transform.localPosition = Vector3.zero;
		myCamera.transform.localRotation = Quaternion.identity;
		

		swapCamera.transform.position = lockonCamera.transform.position;
		swapCamera.transform.rotation = lockonCamera.transform.rotation;
		
		lockonCamera.transform.LookAt(lockonObject.currentTarget);
		transform.LookAt(lockonObject.centerTarget);
		weaponManager.BarrelLookAt(lockonObject.centerTarget);
		// LookAt can pitch the player; zeroing x and z keeps only the yaw so the body stays
		// upright.
		transform.eulerAngles = new Vector3(0,transform.eulerAngles.y,0);
		
		
		swappy.SwapTo(lockonCamera, 0.3f, gameObject);
	}
	
	/// <summary>
	/// Chooses the next camera by state. The first call parents the view camera to mainCamera.
	/// Outside cutscenes: after a cutscene it blends from swapCamera to mainCamera over 1 s and
	/// re-enables cameras; under lockonCamera it blends back to mainCamera over 0.3 s; otherwise it
	/// blends from mainCamera to lockonCamera over 0.3 s. During a cutscene only the first-call
	/// setup can run.
	/// </summary>
	public void SwapCamera()
	{
		if (!cameraInit)
		{
			myCamera.transform.parent = mainCamera.transform;
			myCamera.transform.localPosition = Vector3.zero;
			myCamera.transform.localRotation = Quaternion.identity;
			cameraInit = true;
		}
		
		if (!MultiResUIHandler.inCutscene)
		{
			if (!cameraInit) {
				myCamera.transform.parent = mainCamera.transform;
			myCamera.transform.localPosition = Vector3.zero;
			myCamera.transform.localRotation = Quaternion.identity;	cameraInit = true; }
			else if (swapFromCutscene)
			{
				Unfreeze();
				myCamera.transform.parent = swapCamera.transform;
				myCamera.transform.localPosition = Vector3.zero;
				myCamera.transform.localRotation = Quaternion.identity;
				swapFromCutscene = false;
				
				
				swappy.SwapTo(mainCamera, 1.0f, gameObject);
				
				BroadcastMessage("EnableAllCameras",SendMessageOptions.DontRequireReceiver);
				reticleManager.SetToReticle();
			}
			
			else if (myCamera.transform.parent == lockonCamera)
			{
				
				reticleManager.SetToReticle();
				
				// The pivot takes the lock-on camera's pitch so the main view does not jump
				// vertically when the blend ends.
				cameraPivot.transform.localEulerAngles = new Vector3(lockonCamera.transform.localEulerAngles.x,0,0);
				swapCamera.transform.position = lockonCamera.transform.position;
				swapCamera.transform.rotation = lockonCamera.transform.rotation;
				myCamera.transform.parent = swapCamera.transform;
				myCamera.transform.localPosition = Vector3.zero;
				myCamera.transform.localRotation = Quaternion.identity;
				swappy.SwapTo(mainCamera, 0.3f, gameObject);
				// The barrel is turned back to the body's rotation after being aimed at the
				// lock-on target.
				weaponManager.BarrelRotation(transform.rotation);
			}
			else
			{
				// Every blend starts by parenting the view camera to swapCamera placed at the
				// current view's pose.
				reticleManager.SetToLockon();
				swapCamera.transform.position = mainCamera.transform.position;
				swapCamera.transform.rotation = mainCamera.transform.rotation;
				myCamera.transform.parent = swapCamera.transform;
				myCamera.transform.localPosition = Vector3.zero;
				myCamera.transform.localRotation = Quaternion.identity;
				swappy.SwapTo(lockonCamera, 0.3f, gameObject);
			}
		}
	}
	
	/// <summary>
	/// Parks the view camera on cam with zero local offset; SwapCamera and LateUpdate read the
	/// camera's parent to tell which view is active.
	/// </summary>
	public void DoneSwapping(Transform cam)
	{
		myCamera.transform.parent = cam;
		myCamera.transform.localPosition = Vector3.zero;
		myCamera.transform.localRotation = Quaternion.identity;
	}
	
	/// <summary>
	/// Tweens the player 180 degrees over 0.7 s. y + 540 wrapped by 360 gives y + 180 as a value in
	/// (0, 360]: y = 30 gives 570 then 210; y = 200 gives 740, 380, then 20. buttonRotating blocks
	/// look input in UpdateMovement and a second Turn180 until DoneTurning runs.
	/// </summary>
	public void Turn180()
	{
		
		if (!buttonRotating)
		{
			Muse.Log("rotating time !!");
			buttonRotating = true;
			
			// what is our goal rotation?
			
			float goalRot = transform.eulerAngles.y + 540.0f;
			
			while (goalRot > 360)
			{
				goalRot -= 360;
			}
			
			Hashtable ht = new Hashtable();
			ht.Add("rotation",new Vector3(transform.eulerAngles.x, goalRot, transform.eulerAngles.z));
			ht.Add("time",0.7f);
			ht.Add("oncompletetarget", gameObject);
			ht.Add("oncomplete", "DoneTurning");
			iTween.RotateTo(gameObject, ht);
			
		}
		
	}
	
	/// <summary>
	/// BroadcastMessage reaches this object's own EnterCoverVolume and ExitCoverVolume as well as
	/// any receivers on children.
	/// </summary>
	public void CrouchButton()
	{
		
		if (!inCover)
		{
			BroadcastMessage("EnterCoverVolume");
		}
		else
		{
			BroadcastMessage("ExitCoverVolume");
		}
		
	}
	
	bool shouldCrouch = false;
	
	/// <summary>
	/// Defers a crouch toggle to the next UpdateMovement, which calls CrouchButton and clears the
	/// flag whether or not it was set.
	/// </summary>
	public void QueueCrouch()
	{
		
		shouldCrouch = true;
		
	}
	
	/// <summary>
	/// Starts adrenaline mode only with a charge of exactly 100, outside the mode, not rolling and
	/// not firing. A running reload is cancelled, the charge is spent, god mode turns on and the
	/// player is frozen; Update ends the freeze and turns on the effects one second later.
	/// </summary>
	public void AdrenalineButton()
	{
		if (AdrenalineManager.adrenalineCharge == 100 && !AdrenalineManager.inAdrenalineMode && rolling == 0 && !weaponManager.firing)
		{
			if (weaponManager.reloading)
			{
				weaponManager.CancelReload();
			}
			AdrenalineManager.adrenalineCharge = 0;
			AdrenalineManager.startAdrenalineTime = Time.time;
			AdrenalineManager.killStreak = 0;
			AdrenalineManager.adrenalineCount = 100f;
			AdrenalineManager.inAdrenalineMode = true;
			AdrenalineManager.isAnimating = true;
			isFrozen = true;
			
			sidAnimation.CancelTopAnims();

			if(inCover)
			{
				sidAnimation.AnimAdrenalineCrouch();	
			}
			else
			{
				sidAnimation.AnimAdrenalineStand();						
			}
			hpCharacter.godMode = true;
			AdrenalineManager.scoringManager.StartAdrenalineMode();
		}
	}
	
	public void DoneTurning()
	{
		buttonRotating = false;
	}
	
	LockonObject lastLockon;
		
	/// <summary>
	/// Runs after movement, so aiming uses this frame's camera pose. A ray from the view camera
	/// gives the aim point; with a lock the player and lockonCamera face the target, without one
	/// the barrel aims at the ray hit.
	/// </summary>
	void LateUpdate()
	{
		if (!MultiResUIHandler.isPaused)
		{
			RaycastHit hit;
			// Bits 2, 10 and 19 are set, then inverted so the ray hits every other layer; layer 2
			// is Unity's Ignore Raycast layer.
			int layerMask = 1<<2 | 1<<10 | 1<<19;
			
			layerMask = ~layerMask;
			
			Physics.Raycast(myCamera.transform.position, myCamera.transform.forward, out hit, Mathf.Infinity, layerMask);
			
			if (lockonObject != null && isLockedOn)
			{
				// A target more than 40 units away, disabled or no longer active is released.
				if(Vector3.Distance(transform.position,lockonObject.transform.position) > 40 || !lockonObject.enabled || !lockonObject.isLockonActive)
				{
					lockonObject = null;
				}
				
			}
			
			if (lockonObject != null && isLockedOn)
			{
				
				// first, look at the target
				transform.LookAt(lockonObject.centerTarget);
				weaponManager.BarrelLookAt(lockonObject.centerTarget);
				transform.eulerAngles = new Vector3(0,transform.eulerAngles.y,0);
				
				lockonCamera.transform.LookAt(lockonObject.currentTarget);
				
				if (hit.collider != null)
				{
					// if our raycast isnt hitting the object AND we're rotating
					if (hit.collider.gameObject != lockonObject.gameObject && lockonIsRotating)
					{
						// let it roll!
						
					}
					else
					{
						// Once the ray hits the target itself, lockonIsRotating is cleared and the
						// camera aims at the target's current point.
						lockonIsRotating = false;
						lockonCamera.transform.LookAt(lockonObject.currentTarget);
					}
				}
				else
				{
					if (lockonIsRotating)
					{
						
					}
					else
					{
						lockonIsRotating = false;
						lockonCamera.transform.LookAt(lockonObject.currentTarget);	
					}
					
				}
			}
			else
			{
				
				
				// Without a lock the view camera goes back to mainCamera, unless it is already
				// there or mid-blend under swapCamera.
				isLockedOn = false;
				
				if (myCamera.transform.parent != mainCamera && myCamera.transform.parent != swapCamera )
				{
					SwapCamera();
				}
				
				if (hit.collider != null)
				{
					// The barrel aims at whatever the camera ray hits.
					weaponManager.BarrelLookAt(hit.point);
				}
				else
				{
					// point straight forward
					distTarget.position = myCamera.transform.position;
					// With no hit, distTarget is placed 100 units ahead along the camera's view so
					// the barrel still points where the camera looks.
					distTarget.rotation = myCamera.transform.rotation;
					
					distTarget.Translate(Vector3.forward * 100f);
					
					weaponManager.BarrelLookAt(distTarget);
				}
			}

		}
	}
	
	/// <summary>
	/// Normal per-frame control, called from Update only while alive, unfrozen, not rolling and not
	/// paused. It updates the auto-lock reticle, ticks adrenaline, moves the character from the
	/// joystick, applies look rotation, handles buttons and then drives animation.
	/// </summary>
	public void UpdateMovement()
	{
		// Auto-lock: a new closest target must lie within minLockAngle to be taken, but once
		// remembered it stays hovered without the angle check until another target becomes the
		// closest. Weapon 2 never auto-locks.
		if(lockonObject == null && GameSaveState.autoLockToggle == 1)
		{
			LockonObject bestMatch = null;
			
			bestMatch = lockonFinder.GetClosestAngle();
			if(bestMatch != null && weaponManager.currentWeapon != 2)
			{
				if(lastLockon != bestMatch && bestMatch.lastAngle <= lockonFinder.minLockAngle)
				{
					lastLockon = bestMatch;
					reticleManager.Hover(myCamera, bestMatch.currentTarget, weaponManager);
				}
				else if(lastLockon == bestMatch)
				{
					reticleManager.Hover(myCamera, bestMatch.currentTarget, weaponManager);
				}
				else
				{
					reticleManager.Hover(myCamera, null, weaponManager);		
					lastLockon = null;
				}
			}
			else
			{
				reticleManager.Hover(myCamera, null, weaponManager);			
				if(lastLockon)
				{
				
					lastLockon = null;
				}
			}
		}
		
		
		
		adrenalineManager.Tick();
		
		
		
		if (Application.isEditor || Application.platform == RuntimePlatform.Android)
		{
			// In the editor and on Android the left stick is added into the joystick value before
			// it is read.
			flexibleJoystick.joystick += Controller.GetLeftStick();
		}
		
		
		// Joystick x/y become local x/z and are turned into a flat world direction; its length is
		// set below from the dominant axis.
		movement = thisTransform.TransformDirection(new Vector3(flexibleJoystick.joystick.x, 0, flexibleJoystick.joystick.y));
		
		movement.y = 0.0f;

		movement.Normalize();
		
		Vector3 animDir = Vector3.zero;
		
		absJoyPos = new Vector2(Mathf.Abs(flexibleJoystick.joystick.x), Mathf.Abs(flexibleJoystick.joystick.y));
		
		//this is where you define the velocity with the flexiblejoystick

		if (absJoyPos.y > absJoyPos.x)
		{
			// Speed uses only the larger axis: stick (0.3, 0.8) counts as forward, so the unit
			// direction is scaled by forwardSpeed × 0.8 = 3.2 with the base 4. A tie between |x|
			// and |y| counts as sidestep.
			if (flexibleJoystick.joystick.y > 0) {
				movement *= forwardSpeed * absJoyPos.y;
			}else{
				movement *= backwardSpeed * absJoyPos.y;
				animDir.z = flexibleJoystick.joystick.y * 0.75f;
			}
		}
		else
		{
			movement *= sidestepSpeed * absJoyPos.x;
			
			animDir.x = -flexibleJoystick.joystick.x * 0.5f;
		}
		
		
		if (character.isGrounded)
		{
		}
		else
		{
			// Airborne: gravity accumulates in velocity.y and horizontal movement drops to
			// inAirMultiplier (25% by default).
			velocity.y += Physics.gravity.y * Time.deltaTime;
			animDir.z = -jumpSpeed * 0.25f;
			
			movement.x *= inAirMultiplier;
			movement.z *= inAirMultiplier;
		}

		movement += velocity;

		// A full gravity vector is added every frame on top of velocity, so the controller is
		// pushed down even while grounded.
		movement += Physics.gravity;

		// is your last frame crouch mode?
			
		movement *= inCover ? 0.5f : 1.0f;
		
		// With the halving above, firing in cover gives 0.5 × 0.7 = 0.35 of normal movement; both
		// factors also scale the gravity part.
		if (inCover)
		{
			movement *= (inCover && !weaponManager.firing) ? 1.0f : 0.7f;
		}
		
		
		// Footsteps loop while a horizontal component exceeds 0.1 before the deltaTime scaling and
		// movement is allowed.
		if ( (Mathf.Abs(movement.x) > 0.1f || Mathf.Abs(movement.z) > 0.1f) && allowMovement)
		{

			// walking sound
			if (torsoCenter.audio != null && !torsoCenter.audio.isPlaying)
			{
				
				torsoCenter.audio.Play();
			}
		}
		else
		{
			if (torsoCenter.audio != null && torsoCenter.audio.isPlaying)
			{
				torsoCenter.audio.Stop();
			}
		}
		
		// Only now is the per-second movement turned into this frame's displacement, after all
		// speed factors.
		movement *= Time.deltaTime;
		
		if (allowMovement) {	character.Move(movement);	}
		
		if (character.isGrounded)
		{
			// Landing clears any accumulated fall speed.
			velocity = Vector3.zero;
		}
		
		
		
		// Look input is skipped during Turn180 so it does not fight the tween.
		if (!buttonRotating)
		{
			
			// get how much the touch moved
			
			Vector2 deltaPosition = megaJoystick.deltaPosition;
				
			
			// resolution x 
			float resMul = 1.0f;
			
			// Touch deltas are halved on the IPHONE_RETINA screen type.
			if (MultiResUIHandler.screenType == MultiResUIHandler.DEVICE_TYPE.IPHONE_RETINA)
			{
				
				resMul *= 0.5f;
			}

			// keep track of our rotation for the later
			
			deltaPosition.x *= (rotationSpeed.x) * ( 0.5f + 4.0f*GameSaveState.lookSensitivity) * resMul;
			// Touch look gain is rotationSpeed × (0.5 + 4 × lookSensitivity): at sensitivity 0.5 a
			// horizontal delta of 1 yaws 50 × 2.5 = 125 degrees. The vertical term is negated.
			deltaPosition.y *= -(rotationSpeed.y) * (0.5f + 4.0f*GameSaveState.lookSensitivity) * resMul;
			
			// speed to angle
			if (Application.isEditor)
			{
				deltaPosition.x += Input.GetAxis("Mouse X") /8f;
				deltaPosition.y -= Input.GetAxis("Mouse Y") /8f; 
			}
			
			// The right stick turns at up to 240 × lookSensitivity degrees per second, scaled by
			// AdrenalineManager.RealTimeMultiplier.
			deltaPosition.x += Controller.GetRightStick().x * 240f * Time.deltaTime * AdrenalineManager.RealTimeMultiplier() * GameSaveState.lookSensitivity;
			deltaPosition.y += Controller.GetRightStick().y * 240f * Time.deltaTime * AdrenalineManager.RealTimeMultiplier() * GameSaveState.lookSensitivity;

			// Yaw turns the whole player around the world up axis; pitch only turns the camera
			// pivot, and invert applies to pitch alone, after all sources are summed.
			thisTransform.Rotate(0,deltaPosition.x,0,Space.World);
            deltaPosition.y *= (GameSaveState.invertToggle == 1 ? -1 : 1);
			cameraPivot.transform.Rotate(deltaPosition.y, 0, 0);
		}
		if(Controller.GetButtonDown("backAdren"))
		{
			AdrenalineButton();	
		}

		// && binds tighter than ||, so the c key counts only in the editor, while the crouch
		// button and a queued crouch work anywhere.
		if (Input.GetKeyDown("c") && Application.isEditor || Controller.GetButtonDown("crouch") || shouldCrouch)
		{
			CrouchButton();
		}
		
		// The queued crouch is consumed every frame, set or not.
		shouldCrouch = false;
		
		if (Input.GetKeyDown("f") && Application.isEditor)
		{
			AdrenalineButton();			
		}
		
		if (Input.GetButtonDown("Jump") && Application.isEditor)
		{
			RollRight();
		}
		
		// The dodge button starts a roll in the current stick direction.
		if(Controller.GetButtonDown("selectDodge"))
		{
			RollRight();
		}

		if (Input.GetKeyDown("l") && Application.isEditor)
		{
			if(Screen.lockCursor)
			{
				Screen.lockCursor = false;
				Screen.showCursor = true;
			}
			else
			{
				Screen.lockCursor = true;
				Screen.showCursor = false;
			}
		}
		
		// Animation is chosen only outside cutscenes and while not frozen.
		if (!MultiResUIHandler.inCutscene && !isFrozen)
		{
			HandleAnimation();
		}
		
		if (isDead && !deathAnimPlayed)
		{
			
			
			deathAnimPlayed = true;
			sidAnimation.AnimDeath();
		}
	}
	
	/// <summary>
	/// Returns this frame's look delta without applying it. It uses the right stick when Controller
	/// reports a connected pad or in the editor, otherwise the touch delta, never both. Touch gain
	/// here is 1 + 2 × lookSensitivity, unlike UpdateMovement's 0.5 + 4 × lookSensitivity: both
	/// give 1.5 at sensitivity 0.25, but at 0.5 this gives 2 against 2.5.
	/// </summary>
	public Vector2 GetRotationExternal()
	{
		float resMul = 1.0f;
			
        if (MultiResUIHandler.screenType == MultiResUIHandler.DEVICE_TYPE.IPHONE_RETINA)
		{
			
			resMul *= 0.5f;
		}


		Vector2 deltaPosition = new Vector2();
        if (Controller.IsMogaConnected || Application.isEditor)
        {
            deltaPosition.x += Controller.GetRightStick().x * 240f * Time.deltaTime * AdrenalineManager.RealTimeMultiplier() * GameSaveState.lookSensitivity;
            deltaPosition.y += Controller.GetRightStick().y * 240f * Time.deltaTime * AdrenalineManager.RealTimeMultiplier() * GameSaveState.lookSensitivity;
        }
        else
        {
            deltaPosition = megaJoystick.deltaPosition;
            deltaPosition.x *=
            (rotationSpeed.x) * (1.0f + 2.0f * GameSaveState.lookSensitivity) * resMul;
            deltaPosition.y *=
                        -(rotationSpeed.y) * (1.0f + 2.0f * GameSaveState.lookSensitivity) * resMul;   
        }
        deltaPosition.y *= (GameSaveState.invertToggle == 1 ? -1 : 1);
		return deltaPosition;
	}
	
	/// <summary>
	/// Maps stick input, weapon index and firing state to SidAnimation states, and raises or lowers
	/// the cover capsule to match.
	/// </summary>
	public void HandleAnimation()
	{
		
		SidAnimation.MOVE_STATE myMoveState = SidAnimation.MOVE_STATE.IDLE;
		
		// Strafing wins when |x| exceeds 0.7; otherwise y picks walk (above 0, below 0.2), forward
		// (0.2 and up) or back (below 0), and y of exactly 0 is idle.
		if (Mathf.Abs(flexibleJoystick.joystick.x) > 0.7f)
		{
			if (flexibleJoystick.joystick.x > 0)
			{
				myMoveState = SidAnimation.MOVE_STATE.RIGHT;
			}
			else
			{
				myMoveState = SidAnimation.MOVE_STATE.LEFT;
			}
		}
		else if (flexibleJoystick.joystick.y > 0 && flexibleJoystick.joystick.y < 0.2f)
		{
			myMoveState = SidAnimation.MOVE_STATE.WALK;
		}
		else if (flexibleJoystick.joystick.y >= 0.2f)
		{
			myMoveState = SidAnimation.MOVE_STATE.FORWARD;
		}
		else if (flexibleJoystick.joystick.y < 0)
		{
			myMoveState = SidAnimation.MOVE_STATE.BACK;
		}
		else
		{
			myMoveState = SidAnimation.MOVE_STATE.IDLE;
		}
		
		SidAnimation.CURRENT_WEAPON currentWeapon = SidAnimation.CURRENT_WEAPON.PISTOL;
		
		// Weapon indices map 0 to pistol, 1 to M16, 2 to launcher and 3 to shotgun; any other
		// index falls back to the uzi.
		if (weaponManager.currentWeapon == 0)
		{
			currentWeapon = SidAnimation.CURRENT_WEAPON.PISTOL;
		}
		else if (weaponManager.currentWeapon == 1)
		{
			currentWeapon = SidAnimation.CURRENT_WEAPON.M16;
		}
		else if (weaponManager.currentWeapon == 2)
		{
			currentWeapon = SidAnimation.CURRENT_WEAPON.M16_LAUNCHER;
		}
		else if (weaponManager.currentWeapon == 3)
		{
			currentWeapon = SidAnimation.CURRENT_WEAPON.SHOTGUN;
		}
		else
		{
			currentWeapon = SidAnimation.CURRENT_WEAPON.UZI;
		}
		
		
		SidAnimation.WEAPON_STATE myWeaponState = SidAnimation.WEAPON_STATE.IDLE;
		

		
		// Inside the hold window after a pistol or shotgun shot the shooting state is kept and the
		// player stays up in cover, even after the trigger is released.
		if (Time.time - waitForPistolFire > lastPistolShot)
		{
			// throwing grenade - force no crouch
			
			
			if (weaponManager.throwingGrenade)
			{
				// Throwing and shooting raise the player in cover; cocking, reloading and idle
				// lower them.
				myWeaponState = SidAnimation.WEAPON_STATE.THROW_GRENADE;
				
				
				
				InCoverUp();
			}
			else if (weaponManager.firing || fireOneShot)
			{
				// shooting
				if (weaponManager.currentWeapon == 0 || weaponManager.currentWeapon == 3)
				{
					// The pistol holds the shooting pose 0.458 s and the shotgun 0.8 s; other
					// weapons set no window and follow the firing flag directly.
					waitForPistolFire = weaponManager.currentWeapon == 0 ? 0.458f : 0.8f;
					lastPistolShot = Time.time;
				}
				
				myWeaponState = SidAnimation.WEAPON_STATE.SHOOTING;
				InCoverUp();
			}
			
			else if (weaponManager.shotgunCocking)
			{
				myWeaponState = SidAnimation.WEAPON_STATE.COCKING;
				
				InCoverDown();
			}
			
			else if (weaponManager.reloading)
			{
				InCoverDown();
				myWeaponState = SidAnimation.WEAPON_STATE.RELOAD;
			}
			else
			{
				InCoverDown();
				
				myWeaponState = SidAnimation.WEAPON_STATE.IDLE;
			}
		}
		else
		{
			myWeaponState = SidAnimation.WEAPON_STATE.SHOOTING;
			InCoverUp();
		}
		
		if (!allowMovement)
		{
			myMoveState = SidAnimation.MOVE_STATE.IDLE;
			
			
		}
		
		if (isDead)
		{
			
			sidAnimation.AnimDeath();
		}
		else
		{
			// Health of 5 or less selects the low-health variant.
			sidAnimation.UpdateMovement(myMoveState,inCover, currentWeapon, myWeaponState, hpCharacter.health <= 5 ? true : false);
		}
		
		fireOneShot = false;
	}
	
	/// <summary>
	/// Broadcasts named animation messages straight to this object and its children, chosen by
	/// weapon index, strafe or forward input and firing state. It acts only when alive, outside
	/// cover and outside the shot hold window; otherwise it plays the death animation once when
	/// dead.
	/// </summary>
	public void OldHandleAnimation()
	{
		if (!isDead && Time.time - waitForPistolFire > lastPistolShot && !inCover)
		{
			/// THROW GRENADE UPPER BODY "OVERRIDE!"
			
			if (weaponManager.throwingGrenade)
			{
				// These BroadcastMessage calls use the default option, so each message name needs
				// a receiver on this object or a child.
				BroadcastMessage("AnimThrowGrenade");
			}
			
			if (Mathf.Abs(flexibleJoystick.joystick.x) > 0.7f)
			{
				
				if (weaponManager.currentWeapon == 0)
				{
					// shooting pistol
					if (weaponManager.firing || fireOneShot)
					{
						if (flexibleJoystick.joystick.x > 0)
						{
							BroadcastMessage("AnimStrafeRightShootPistol");
						}
						else
						{
							BroadcastMessage("AnimStrafeLeftShootPistol");
						}				
						
						waitForPistolFire = 0.458f;
						lastPistolShot = Time.time;
						
					}
					else
					{
						
						if (flexibleJoystick.joystick.x > 0)
						{
							BroadcastMessage("AnimStrafeRightHoldPistol");
						}
						else
						{
							BroadcastMessage("AnimStrafeLeftHoldPistol");
						}					
						
					}
				}
				if (weaponManager.currentWeapon == 1 || weaponManager.currentWeapon == 2)
				{
					if (flexibleJoystick.joystick.x > 0)
					{
						BroadcastMessage("AnimStrafeRight");
					}
					else
					{
						BroadcastMessage("AnimStrafeLeft");
					}					
				}
				
				if (weaponManager.currentWeapon == 3)
				{
					if (weaponManager.firing || fireOneShot)
					{
						if (flexibleJoystick.joystick.x > 0)
						{
							BroadcastMessage("AnimShotgunRunShoot");
						}
						else
						{
							BroadcastMessage("AnimShotgunRunShoot");
						}				
						
						waitForPistolFire = 0.458f;
						lastPistolShot = Time.time;
						
					}
					else
					{
						
						if (flexibleJoystick.joystick.x > 0)
						{
							BroadcastMessage("AnimShotgunRun");
						}
						else
						{
							BroadcastMessage("AnimShotgunRun");
						}					
						
					}					
					
				}
				if (weaponManager.currentWeapon == 4)
				{
					if (weaponManager.firing)
					{
						if (flexibleJoystick.joystick.x > 0)
						{
							BroadcastMessage("AnimUziStrafeRightShoot");
						}
						else
						{
							BroadcastMessage("AnimUziStrafeLeftShoot");
						}
						
					}
					else
					{
						if (flexibleJoystick.joystick.x > 0)
						{
							BroadcastMessage("AnimUziStrafeRight");
						}
						else
						{
							BroadcastMessage("AnimUziStrafeLeft");
						}
					}
				}

			}
			else
			{
				
				if (weaponManager.currentWeapon == 0)
				{
					// shooting pistol
					if (weaponManager.firing || fireOneShot)
					{
						if (flexibleJoystick.joystick.y > 0.05f && flexibleJoystick.joystick.y < 0.2f)
						{
							waitForPistolFire = 0.458f;
							lastPistolShot = Time.time;
							BroadcastMessage("RunPistolShoot");

						}
						else if (flexibleJoystick.joystick.y >= 0.2f)
						{
							waitForPistolFire = 0.458f;
							lastPistolShot = Time.time;
							BroadcastMessage("RunPistolShoot");
						}
						else if (flexibleJoystick.joystick.y < -0.5f)
						{
							waitForPistolFire = 0.458f;
							lastPistolShot = Time.time;
							BroadcastMessage("AnimRunBackShootPistol");
						}
						else
						{
							waitForPistolFire = 0.458f;
							lastPistolShot = Time.time;
							BroadcastMessage("StandPistolShoot");
						}
					}
					else
					{
						if (flexibleJoystick.joystick.y > 0 && flexibleJoystick.joystick.y < 0.2f)
						{
							BroadcastMessage("AnimWalk");
						}
						else if (flexibleJoystick.joystick.y >= 0.2f)
						{
							BroadcastMessage("RunPistol");
						}
						else if (flexibleJoystick.joystick.y < 0)
						{
							BroadcastMessage("AnimRunBackHoldPistol");
						}
						else
						{
							BroadcastMessage("AnimIdle");
						}
					}
				}
				if (weaponManager.currentWeapon == 1 || weaponManager.currentWeapon == 2)
				{
					if (weaponManager.firing)
					{
						if (flexibleJoystick.joystick.y > 0 && flexibleJoystick.joystick.y < 0.2f)
						{
							BroadcastMessage("AnimWalkShootRifle");
						}
						else if (flexibleJoystick.joystick.y >= 0.2f)
						{
							BroadcastMessage("AnimRunAndShoot");
						}
						else if (flexibleJoystick.joystick.y < 0)
						{
							BroadcastMessage("AnimRunBackShootRifle");
						}
						else
						{
							BroadcastMessage("AnimStandShoot");
						}
					}
					else
					{
						if (flexibleJoystick.joystick.y > 0 && flexibleJoystick.joystick.y < 0.2f)
						{
							BroadcastMessage("AnimWalk");
						}
						else if (flexibleJoystick.joystick.y >= 0.2f)
						{
							BroadcastMessage("AnimRunForwards");
						}
						else if (flexibleJoystick.joystick.y < 0)
						{
							BroadcastMessage("AnimRunBackwards");
						}
						else
						{
							BroadcastMessage("AnimIdle");
						}
					}
					
					if (fireOneShot)
					{
						lastPistolShot = Time.time;
						waitForPistolFire = 0.3f;
						BroadcastMessage("AnimStandShoot");
					}
				}
				if (weaponManager.currentWeapon == 3)
				{
					if (weaponManager.firing || fireOneShot)
					{
						
						if (flexibleJoystick.joystick.y > 0.05f && flexibleJoystick.joystick.y < 0.2f)
						{
							waitForPistolFire = 1.0f;
							lastPistolShot = Time.time;
							BroadcastMessage("AnimShotgunRunShoot");

						}
						else if (flexibleJoystick.joystick.y >= 0.2f)
						{
							waitForPistolFire = 1.0f;
							lastPistolShot = Time.time;
							BroadcastMessage("AnimShotgunRunShoot");
						}
						else if (flexibleJoystick.joystick.y < -0.5f)
						{
							waitForPistolFire = 1.0f;
							lastPistolShot = Time.time;
							BroadcastMessage("AnimShotgunRunBackShoot");
						}
						else
						{
							waitForPistolFire = 1.0f;
							lastPistolShot = Time.time;
							BroadcastMessage("AnimShotgunStandShoot");
						}
					}
					else
					{
						if (flexibleJoystick.joystick.y > 0 && flexibleJoystick.joystick.y < 0.2f)
						{
							BroadcastMessage("AnimWalk");
						}
						else if (flexibleJoystick.joystick.y >= 0.2f)
						{
							BroadcastMessage("AnimShotgunRun");
						}
						else if (flexibleJoystick.joystick.y < 0)
						{
							BroadcastMessage("AnimRunBackwards");
						}
						else
						{
							BroadcastMessage("AnimIdle");
						}
					}
				}
				
				if (weaponManager.currentWeapon == 4)
				{
					if (weaponManager.firing)
					{
						
						if (flexibleJoystick.joystick.y > 0 && flexibleJoystick.joystick.y < 0.2f)
						{
							BroadcastMessage("AnimUziRunShoot");

						}
						else if (flexibleJoystick.joystick.y >= 0.2f)
						{
							BroadcastMessage("AnimUziRunShoot");
						}
						else if (flexibleJoystick.joystick.y < 0)
						{
							BroadcastMessage("AnimUziBackwardsShoot");
						}
						else
						{
							BroadcastMessage("AnimUziStandShoot");
						}
					}
					else
					{
						if (flexibleJoystick.joystick.y > 0 && flexibleJoystick.joystick.y < 0.2f)
						{
							BroadcastMessage("AnimWalk");
						}
						else if (flexibleJoystick.joystick.y >= 0.2f)
						{
							BroadcastMessage("AnimUziRun");
						}
						else if (flexibleJoystick.joystick.y < 0)
						{
							BroadcastMessage("AnimUziBackwardsRun");
						}
						else
						{
							BroadcastMessage("AnimIdle");
						}
					}
				}
			}
			
			fireOneShot = false;
		}
		else
		{
			// the visuals
			
			if (isDead && !deathAnimPlayed)
			{
				deathAnimPlayed = true;
				BroadcastMessage("AnimDeath");
			}
			else
			{

			}
		}
		
		
	}
	public bool inTurret = false;
	
	/// <summary>
	/// Called once from Update when hpCharacter reports dead: it drops the lock and quest arrow,
	/// swaps the sprite and view cameras for the death camera, hides the ammo counter, plays the
	/// death animation, ends adrenaline mode and disables the UI manager. Setting isDead keeps
	/// Update from calling it again.
	/// </summary>
	public void Die()
	{
		
		lockonObject = null;
		questArrow.DisableQuestArrow();
		
		spriteCamera.gameObject.active = false;
		myCamera.gameObject.active = false;
		deathCam.enabled = true;
		
		weaponManager.ammoCount.gameObject.active = false;
		DeathCamera deathScript = deathCam.GetComponent<DeathCamera>();
		deathScript.Init();
		
		sidAnimation.CancelTopAnims();
		
		sidAnimation.AnimDeath();
		isDead = true;
		
		adrenalineManager.EndAdrenalineMode();
		
		GameObject.Find("newGUI").GetComponent<UIManager>().enabled = false;
		
		
		
	}
	
	/// <summary>
	/// Hands control to a cutscene: footsteps stop, the UI and player cameras turn off, the black
	/// camera replaces the sprite camera and the player is frozen. inCutscene then blocks the stun
	/// recovery, SwapCamera's swaps and HandleAnimation.
	/// </summary>
	public void EnterCutscene()
	{
		if (torsoCenter.audio != null && torsoCenter.audio.isPlaying)
		{
			torsoCenter.audio.Stop();
		}
		
		GameObject.Find("newGUI").GetComponent<UIManager>().enabled = false;
		
		BroadcastMessage("DisableAllCameras",SendMessageOptions.DontRequireReceiver);
		
		MultiResUIHandler.inCutscene = true;
		spriteCamera.enabled = false;
		blackCamera.enabled = true;
		
		
		Freeze();
	}
	
	/// <summary>
	/// Reverses EnterCutscene and starts a 1 s blend from the cutscene camera's pose back to
	/// mainCamera. inCutscene must be cleared and swapFromCutscene set before SwapCamera, or it
	/// takes a different branch; that branch also unfreezes the player.
	/// </summary>
	public void ExitCutscene(GameObject cutsceneCamera)
	{
		GameObject.Find("newGUI").GetComponent<UIManager>().enabled = true;
		
		MultiResUIHandler.inCutscene = false;
		
		spriteCamera.enabled = true;
		blackCamera.enabled = false;
		
		
		swapCamera.transform.position = cutsceneCamera.transform.position;
		swapCamera.transform.rotation = cutsceneCamera.transform.rotation;
		
		
		swapFromCutscene = true;
		SwapCamera();
	}
	
	/// <summary>
	/// Moves the visible model 50 units below the player while in a turret; the controller itself
	/// stays in place.
	/// </summary>
	public void EnterTurret()
	{
		inTurret = true;
		sidAnimation.transform.localPosition = new Vector3(0,-50,0);
	}
	
	public void ExitTurret(Vector3 endRotation)
	{
		inTurret = false;
		sidAnimation.transform.localPosition = Vector3.zero;
		transform.eulerAngles = endRotation;
	}
	
	/// <summary>
	/// Takes an int: 1 enables the controller, any other value disables it.
	/// </summary>
	public void EnableCharacterController(int enable)
	{
		character.enabled = enable == 1 ? true : false;
	}
	
	public void CutsceneRunOn()
	{
		cutsceneRunForwards = 2;
	}
	
	public void CutsceneRunOff()
	{
		cutsceneRunForwards = 0;
		BroadcastMessage("AnimIdle",SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Shows the crouchDown renderer and marks the player in cover; InCoverDown runs while inCover
	/// still has its previous value.
	/// </summary>
	public void EnterCoverVolume()
	{
		crouchDown.enabled = true;
		crouchUp.enabled = false;
		
		InCoverDown();
		
		inCover = true;
	}
	
	public void ExitCoverVolume()
	{
		// InCoverUp runs before inCover is cleared because it only acts while in cover; this
		// restores the standing capsule when leaving while crouched.
		InCoverUp();
		
		inCover = false;
		crouchDown.enabled = false;
		crouchUp.enabled = true;
	}
	
	/// <summary>
	/// Switches to the standing shape: height 1.82, centre 0.666, torso one unit up. The small step
	/// up and large step down resettle the capsule onto the ground, since Move stops at the first
	/// collision.
	/// </summary>
	public void InCoverUp()
	{
		if (!upInCover && inCover)
		{
			character.height = 1.82f;
			torsoCenter.localPosition = Vector3.up;
			character.center = new Vector3(0f,0.666f,0f);
			character.Move(Vector3.up * 0.3f);
			character.Move(Vector3.down * 10.0f);
				
			upInCover = true;
		}
	}
	
	public void InCoverDown()
	{

		if (upInCover && inCover)
		{
			// Crouched shape: height 1.3, centre about 0.407, torso at 0.8, resettled the same
			// way.
			character.height = 1.3f;
			torsoCenter.localPosition = new Vector3(0,0.8f,0);
			character.center = new Vector3(0.0f,0.4072794f,0.0f);
			
			character.Move(Vector3.up * 0.3f);
			character.Move(Vector3.down * 10.0f);
            
			upInCover = false;
		}
	}
	
	public void AllowMovementOn()
	{
		allowMovement = true;
	}
	
	public void AllowMovementOff()
	{
		allowMovement = false;
	}
	
	/// <summary>
	/// Resetting the saved checkpoint to -1 makes the next Awake treat the level as a fresh start
	/// and zero its statistics.
	/// </summary>
	public void ControlEndCutscene()
	{
		GameSaveState.SetLastCheckpoint(-1);
		P31Prefs.SetInt("BeatGame", 1);

		if (!GameSaveState.oilRigAvailable)
		{
			GameSaveState.returnFromBeatOfficeTwo = true;
		}
        Handheld.PlayFullScreenMovie("Cin2Final.mp4", Color.black, FullScreenMovieControlMode.Minimal, FullScreenMovieScalingMode.AspectFit);
	}
	
	public void RigEndCutscene()
	{
		P31Prefs.SetInt("BeatRig", 1);
		GameSaveState.returnFromBeatOfficeTwo = true;
	}
	/// <summary>
	/// Plays a hurt sound on a hit unless in god mode or dead. A sound needs hitSoundDelayTime
	/// since the last one and a roll under hurtSoundChance; with chance 0.3 about three hits in ten
	/// pass. Failed rolls leave lastHitTime alone, so they do not restart the delay.
	/// </summary>
	public void BeenShot()
	{
		if (hpCharacter.godMode || isDead)
		{
			return;
		}
		
		if (Time.time - lastHitTime > hitSoundDelayTime)
		{
			if (Random.Range(0.0f,1.0f) < hurtSoundChance)
			{
				lastHitTime = Time.time;
				
				// Random.Range with ints excludes the maximum, so clip is 0, 1 or 2; rerolling
				// until it differs from lastClipPlayed keeps the same clip from playing twice in a
				// row.
				int clip = Random.Range(0,3);
				
				while (clip == lastClipPlayed)
				{
					clip = Random.Range(0,3);
				}
				
				lastClipPlayed = clip;
				
				if (clip == 0)
				{
					audio.PlayOneShot(hurtClip1);
				}
				if (clip == 1)
				{
					audio.PlayOneShot(hurtClip2);
				}
				if (clip == 2)
				{
					audio.PlayOneShot(hurtClip3);
				}
			}
		}
	}
	
	/// <summary>
	/// Stuns the player: ignored while dead or already stunned, otherwise it freezes and plays
	/// hitFront when the hammer lies within 45 degrees of the facing direction, hitBack otherwise.
	/// Update lifts the stun after 75% of hitFront's length in both cases.
	/// </summary>
	public void Hammered(Vector3 hammerPos)
	{
		if (isDead || hammered)
		{
			return;
		}
		
		hammered = true;
		hammeredTime = Time.time;
		Freeze();
		
		if (Vector3.Angle(hammerPos - transform.position,transform.forward) < 45)
		{
			sidAnimation.animation.Play("hitFront");
		}
		else
		{
			sidAnimation.animation.Play("hitBack");
		}
		
		Muse.Log("hammered!!");
	}
}
