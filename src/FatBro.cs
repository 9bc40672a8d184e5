/*
 * Runs a three-phase boss fight as a chain of coroutines under MainLoop: an optional intro
 * cutscene, then ground attacks until the phase's attack quota is met, then a floating strafe. The
 * strafe ends when a rocket hit opens the boss to damage or when the air phase times out. Either
 * way the boss travels iTween paths to the balcony and back to the helipad, where GotoHelipad
 * advances currentPhase if damage landed during the opening and restarts the ground phase.
 * Coroutines coordinate through shared fields, chiefly waitingForItween and the single Hashtable
 * ht. Public handlers such as HitByRocket, GrenadeDamage, EnteredSpinZone and EnteredRampBottom
 * flip those fields from outside. In phase 3 the opening leads to Death, which plays the ending
 * and loads the menu level.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Overrides KillCommand.Kill, but the fight's hit points live on the HPCharacter component found
/// in Start; this class only reads them and, inside Vulnerable, caps them.
/// </summary>
public class FatBro : KillCommand {
	/// <summary>
	/// Copies of HPCharacter's values, refreshed every frame in Update; Vulnerable compares health
	/// against thirds of maxHealth.
	/// </summary>
	private float health;
	private float maxHealth;

	public AudioSource audioSource;
	public BossHealthBar healthBar;
	public Transform startPosition;
	public ParticleEmitter hammerEmitter;
	public ParticleEmitter rocketEmitter;
	public ParticleEmitter spinEmitter;

	private CharacterController characterController;
	/// <summary>
	/// Limits for SpinInSquare in world XZ: the Rect's x to xMax bound world x, and its y to yMax
	/// bound world z, not height.
	/// </summary>
	public Rect helipadBounds;
	public float baseSpinMoveSpeed = 4f;
	/// <summary>
	/// Travel direction during SpinInSquare; its y part is zeroed after every bounce so the
	/// CharacterController moves the boss only horizontally.
	/// </summary>
	private Vector3 spinMoveDirection;
	private PlayerRelativeControlDSLockon player;
	/// <summary>
	/// Set while a damaging spin runs; EnteredSpinZone clears each one on contact, so a spin deals
	/// damage once, and clearing spinning also ends SpinInSquare's loop.
	/// </summary>
	private bool spinning;
	private bool topSpinning;
	/// <summary>
	/// Shared wait flag: set true before a tween whose oncomplete is ItweenOperationFinished or
	/// StopFreeze, and polled by coroutines until that callback clears it. Only one pending wait is
	/// tracked, so a new MoveToPoint or RotateToPlayer call takes over the flag.
	/// </summary>
	private bool waitingForItween;
	/// <summary>
	/// One argument table reused for every iTween call; each builder clears it straight after its
	/// call, because Hashtable.Add throws on a key that is already present.
	/// </summary>
	private Hashtable ht;
	public Shockwave shockBall;
	public Transform hammerEnd;
	/// <summary>
	/// Scratch transform used only to turn a direction by a random yaw in SpinInSquare.
	/// </summary>
	public Transform lazyIdiotTransform;
	/// <summary>
	/// Scratch transform used by ChargeAttack to work out the charge destination relative to the
	/// player.
	/// </summary>
	public Transform tempPlayerLocation;
	public FatBroHammer hammerTrigger;
	public Transform floatyBit;
	/// <summary>
	/// World z limits that FloatStrafe and FloatSpin bounce between.
	/// </summary>
	public float strafeLowerBound;
	public float strafeUpperBound;
	public float balconyLowerBound;
	public float balconyUpperBound;
	public GameObject fireball;
	public GameObject bigFireball;
	/// <summary>
	/// Found by the PlayerTarget tag in Start; strafe fireballs aim at it.
	/// </summary>
	private Transform target;
	public Transform balconyGoto;
	public Transform balconyGotoCurve;
	public Transform helipadGoto;
	public Transform helipadGotoCurve;
	/// <summary>
	/// Raised by HitByRocket and consumed only by FloatStrafe and FloatSpin, so a rocket counts
	/// only while the boss is in the air.
	/// </summary>
	private bool hitByRocket;
	private HPCharacter hpCharacter;
	/// <summary>
	/// While true, Update pulses the second material's alpha; Vulnerable sets it during an opening.
	/// </summary>
	private bool flashing;
	public GameObject mesh;
	/// <summary>
	/// Raised by the EnteredRampBottom message; BalconyStrafe clears it before its descent and
	/// polls it to stop early.
	/// </summary>
	private bool enteredRampBottom;
	public Camera lookAtBossCamera;
	public Transform playerBalconyGoto;
	public GameObject cutsceneHammer;
	public Transform cutsceneHammerGoto;
	public GUITexture blackBox;
	public Camera deathCamera;
	public Camera hammerFallCamera;
	public Transform balconyFlyby1;
	public Transform balconyFlyby2;
	public Transform balconyFlyby3;
	public Camera frontCamera;
	public Transform frontCameraPos;
	public GameObject rotorBlock;
	public ParticleEmitter blockingRotor;
	public ParticleEmitter fireHit;
	public AudioClip[] clips;
	public SoundKillTrigger endKillTrigger;
	public Transform rampEndGoto;
	public Transform rampBottomGoto;

	public Camera introCutsceneCamera;
	public Transform hallwayCameraGoto;
	public Transform heliCameraGoto;
	public Transform introPlayerStart;
	public GameObject helicopter;
	public Transform aboveHeliGoto;
	public Transform smashHeliGoto;
	public Transform profileGoto;
	public GUITexture whiteBox;
	public bool skipCutscene = true;
	public Transform[] explosionPositions;
	public GameObject explosion;
	public Transform behindBoss;
	public GameObject charredHelicopter;
	public Transform playerFightPosition;
	public GameObject propeller;
	public GameObject charredPropeller;

	/// <summary>
	/// Fight phase, 1 to 3. It indexes attacksPerPhase, scales attack timings and shot counts, and
	/// rises only in GotoHelipad after damage landed during an opening.
	/// </summary>
	private int currentPhase = 1;
	/// <summary>
	/// Stamped by HitByRocket. The opening lasts timeVulnerable seconds from this value, and
	/// GrenadeDamage is refused inside the same window.
	/// </summary>
	private float timeBecameVulnerable;
	public float timeVulnerable = 10f;
	/// <summary>
	/// Ground attacks required before floating, read at index currentPhase: 5, 7 and 11 for phases
	/// 1, 2 and 3.
	/// </summary>
	public int[] attacksPerPhase = new int[]{ 0, 5, 7, 11 };
	/// <summary>
	/// Raised once per attack by SpinInSquare, Shockwave and ChargeAttack, and reset to 0 in
	/// GotoHelipad.
	/// </summary>
	private int attacksThisPhase;
	private int chargesThisSequence;
	private bool groundPhase = true;
	private bool dead;
	private float strafeTime;
	private float strafeAttackSpeed;
	/// <summary>
	/// Starts true, so MainLoop's first pass after the intro goes through the stun branch. With
	/// grenadeHitTime still 0, that branch ends once Time.time passes grenadeStunTime, after one
	/// extra second.
	/// </summary>
	private bool hitByGrenade = true;
	public float grenadeStunTime = 2f;
	private float grenadeHitTime;
	/// <summary>
	/// Guards the intro so a MainLoop restarted by GrenadeDamage skips the cutscene and taunt.
	/// </summary>
	private bool fightTriggered;
	/// <summary>
	/// Makes LookAtRotor's camera shot play only on the first transition to the air.
	/// </summary>
	private bool sawRotor;
	public GameObject grenadeDrop;
	public GameObject healthDrop;
	/// <summary>
	/// Set in Vulnerable when health reaches the phase cap. It blocks the air-phase timeout and
	/// makes GotoHelipad advance currentPhase, then GotoHelipad clears it.
	/// </summary>
	public bool damagedInVul;
	public float airPhaseDuraction = 30f;
	/// <summary>
	/// Stamped in GotoFloat; the strafe coroutines time out airPhaseDuraction seconds after it.
	/// </summary>
	private float airPhaseTime;
	public GameObject oilSpillBox;
	/// <summary>
	/// Markers whose world coordinates split the arena; on an air-phase timeout, the player's x and
	/// z against them choose between the balcony route and the helipad route.
	/// </summary>
	public Transform rampX;
	public Transform rampZ;
	public Transform balcX;
	private bool fireTriggered;
	public bool passed;

	/// <summary>
	/// Caches references and starts MainLoop. Update uses hpCharacter, mesh and lookAtBossCamera
	/// every frame, so all of them must be set.
	/// </summary>
	void Start()
	{
		// An inspector value of false is still overridden to true once the save records the
		// cutscene as watched (value 1).
		if(!skipCutscene)
			skipCutscene = GameSaveState.watchedFatBroCutscene == 1;
		
		hpCharacter = GetComponent<HPCharacter>();
		health = hpCharacter.health;
		maxHealth = hpCharacter.maxHealth;
		// FindGameObjectWithTag returns null when nothing carries the tag, so a scene without a
		// PlayerTarget fails here.
		target = GameObject.FindGameObjectWithTag("PlayerTarget").transform;
		ht = new Hashtable();
        player = GameObject.Find("Player").GetComponent<PlayerRelativeControlDSLockon>();
        characterController = GetComponent<CharacterController>();
		StartCoroutine(MainLoop());
		currentPhase = 1;
	}

	void Update()
	{
		health = hpCharacter.health;
		maxHealth = hpCharacter.maxHealth;
		if(flashing)
		{
			// PingPong(Time.time/4, 0.5) raises alpha from 0 to 0.5 over 2 s and back over the
			// next 2 s, giving a 4 s pulse; the mesh must have at least two materials.
			mesh.renderer.materials[1].SetColor("_Color", new Color(1,1,1,Mathf.PingPong(Time.time/4f, 0.5f)));
		}
		else
		{
			mesh.renderer.materials[1].SetColor("_Color", new Color(1,1,1,0));
		}
		// Keeps this camera aimed at the boss every frame; the intro moves it by tween and relies
		// on this for aim.
		lookAtBossCamera.transform.LookAt(mesh.transform.position);
	}

	/// <summary>
	/// Plays the intro once and then, in both paths, swaps in the charred helicopter, places player
	/// and boss on their fight marks and returns camera control. With skipCutscene set, only the
	/// placement steps run, without fades or camera swaps.
	/// </summary>
	private IEnumerator Cutscene()
	{
		if(!skipCutscene)
		{
			 // Marked at the start, so a later Start that reads 1 sets skipCutscene.
			 GameSaveState.watchedFatBroCutscene = 1;
			 yield return 0;
			 introCutsceneCamera.enabled = true;
			 player.transform.position = introPlayerStart.position;
			 player.transform.rotation = introPlayerStart.rotation;
		     player.weaponManager.ChangeWeapon(1, true);
		     blockingRotor.emit = false;
		     player.BroadcastMessage("DisableAllCameras", SendMessageOptions.DontRequireReceiver);
		     MultiResUIHandler.inCutscene = true;
		     GameObject.Find("SpriteManagerCamera").GetComponent<Camera>().enabled = false;
		     player.SendMessage("Freeze");
			// This tween moves the boss to the spot it already occupies, taking 2 s. It only
			// serves as a timer whose oncomplete ends the loop below, while the player is driven
			// forward each frame.
			waitingForItween = true;
			ht.Add("position", transform.position);
			ht.Add("oncompletetarget", gameObject);
			ht.Add("oncomplete", "ItweenOperationFinished");
			ht.Add("time", 2f);
			iTween.MoveTo(gameObject, ht);
			ht.Clear();
			while(waitingForItween)
			{
				player.CutsceneRunForward();
				yield return 0;
			}
			// The hallway move and rotation both run 12 s linear; only the move carries the
			// oncomplete, so the loop waits for both to end together.
			waitingForItween = true;

			ht.Add("position", hallwayCameraGoto);
			ht.Add("oncompletetarget", gameObject);
			ht.Add("oncomplete", "ItweenOperationFinished");
			ht.Add("easetype", iTween.EaseType.linear);
			ht.Add("time", 12f);
			iTween.MoveTo(introCutsceneCamera.gameObject, ht);
			ht.Clear();

			ht.Add("rotation", hallwayCameraGoto);
			ht.Add("easetype", iTween.EaseType.linear);
			ht.Add("time", 12f);
			iTween.RotateTo(introCutsceneCamera.gameObject, ht);
			ht.Clear();
			while(waitingForItween)
			{
				player.CutsceneRunForward();
				yield return 0;
			}
			player.BroadcastMessage("AnimIdle");
			yield return new WaitForSeconds(1f);
			introCutsceneCamera.transform.position = heliCameraGoto.position;
			introCutsceneCamera.transform.rotation = heliCameraGoto.rotation;
			yield return new WaitForSeconds(2f);
			Time.timeScale = 1;
	
			ht.Add("position", aboveHeliGoto);
			ht.Add("easetype", iTween.EaseType.linear);
			ht.Add("time", 2f);
			iTween.MoveTo(gameObject, ht);
			ht.Clear();
	
			ht.Add("rotation", aboveHeliGoto);
			ht.Add("easetype", iTween.EaseType.linear);
			ht.Add("time", 2f);
			iTween.RotateTo(gameObject, ht);
			ht.Clear();
	
			yield return new WaitForSeconds(2f);
			ht.Add("rotation", new Vector3(335.9296f, 75.91058f, 2.963287f));
			ht.Add("easetype", iTween.EaseType.linear);
			ht.Add("time", 1f);
			iTween.RotateTo(introCutsceneCamera.gameObject, ht);
			ht.Clear();
			// ValueTo feeds 0 to 1 over 1.25 s into ZoomHeliCamera, narrowing the intro camera's
			// field of view from 60 to 40.
			ht.Add("from", 0f);
			ht.Add("to", 1f);
			ht.Add("time", 1.25f);
			ht.Add("easetype", iTween.EaseType.easeOutQuint);
			ht.Add("onupdatetarget", gameObject);
			ht.Add("onupdate", "ZoomHeliCamera");
			iTween.ValueTo(gameObject, ht);
			ht.Clear();
			
			yield return new WaitForSeconds(1f);
			AnimOverhandSmash();
			ht.Add("position", smashHeliGoto);
			ht.Add("easetype", iTween.EaseType.linear);
			ht.Add("time", .7f);
			iTween.MoveTo(gameObject, ht);
			ht.Clear();
	
			ht.Add("rotation", smashHeliGoto);
			ht.Add("easetype", iTween.EaseType.linear);
			ht.Add("time", .7f);
			iTween.RotateTo(gameObject, ht);
			ht.Clear();
			// WaitForSeconds counts scaled time, so at timeScale 0.1 the 0.0395 s wait lasts about
			// 0.395 s of real time. After the propeller swap the scale drops near zero and play
			// freezes, while the camera tweens below set ignoretimescale to keep moving.
			yield return new WaitForSeconds(0.35f);
			Time.timeScale = .1f;
			yield return new WaitForSeconds(0.0395f);
			propeller.active = false;
			charredPropeller.active = true;
			Instantiate(explosion, explosionPositions[0].position, Quaternion.identity);
			Time.timeScale = 0.0000001f;
			ht.Add("position", profileGoto);
			ht.Add("easetype", iTween.EaseType.linear);
			ht.Add("time", 0.65f);
			ht.Add("ignoretimescale", true);
			iTween.MoveTo(introCutsceneCamera.gameObject, ht);
			ht.Clear();
	
			ht.Add("rotation", profileGoto);
			ht.Add("easetype", iTween.EaseType.linear);
			ht.Add("time", 0.65f);
			ht.Add("ignoretimescale", true);
			iTween.RotateTo(introCutsceneCamera.gameObject, ht);
			ht.Clear();

			// Moves lookAtBossCamera to its own current transform, so nothing visibly travels. The
			// 3.5 s unscaled tween only times the hold, and StopFreeze clears the flag when it
			// ends.
			waitingForItween = true;
			ht.Add("position", lookAtBossCamera.transform);
			ht.Add("easetype", iTween.EaseType.linear);
			ht.Add("time", 3.5f);
			ht.Add("ignoretimescale", true);
			ht.Add("oncomplete", "StopFreeze");
			ht.Add("oncompletetarget", gameObject);
			iTween.MoveTo(lookAtBossCamera.gameObject, ht);
			ht.Clear();
			while(waitingForItween)
			{
				yield return 0;
			}

			ht.Add("position", heliCameraGoto);
			ht.Add("easetype", iTween.EaseType.linear);
			ht.Add("time", 1.25f);
			ht.Add("ignoretimescale", true);
			iTween.MoveTo(introCutsceneCamera.gameObject, ht);
			ht.Clear();

			ht.Add("rotation", new Vector3(335.9296f, 75.91058f, 2.963287f));
			ht.Add("easetype", iTween.EaseType.linear);
			ht.Add("time", 1.25f);
			ht.Add("ignoretimescale", true);
			iTween.RotateTo(introCutsceneCamera.gameObject, ht);
			ht.Clear();
	
			// The same self-move pattern, here holding for 1.3 s while the intro camera returns to
			// the helicopter shot.
			waitingForItween = true;
			ht.Add("position", lookAtBossCamera.transform);
			ht.Add("easetype", iTween.EaseType.linear);
			ht.Add("time", 1.3f);
			ht.Add("ignoretimescale", true);
			ht.Add("oncomplete", "StopFreeze");
			ht.Add("oncompletetarget", gameObject);
			iTween.MoveTo(lookAtBossCamera.gameObject, ht);
			ht.Clear();
			while(waitingForItween)
			{
				yield return 0;
			}

			// Normal speed is restored before the explosions, which spawn one per position at 0.2
			// s intervals; eight positions would take 1.6 s.
			Time.timeScale = 1;
			foreach(Transform t in explosionPositions)
			{
				Instantiate(explosion, t.position, Quaternion.identity);
				yield return new WaitForSeconds(0.2f);
			}

			
			// Fades to the white texture over 1 s; the 2 s wait that follows lets the scene swap
			// below happen fully hidden.
			ht.Add("amount", 1);
			ht.Add("time", 1f);
			ht.Add("easetype", "linear");
			iTween.CameraFadeAdd((Texture2D)whiteBox.texture);
			iTween.CameraFadeTo(ht);
			ht.Clear();
		}

		if(!skipCutscene)
			yield return new WaitForSeconds(2f);
		// Hidden here in both paths; MainLoop shows it again just before the taunt.
		healthBar.gameObject.SetActiveRecursively(false);
		helicopter.SetActiveRecursively(false);
		charredHelicopter.SetActiveRecursively(true);
		blockingRotor.emit = true;
		player.transform.position = playerFightPosition.position;
		player.transform.rotation = playerFightPosition.rotation;
		if(!skipCutscene)
		{
			player.BroadcastMessage("CombatIdle");
			introCutsceneCamera.transform.position = behindBoss.position;
			introCutsceneCamera.transform.rotation = behindBoss.rotation;
		}
		// Applied again one frame later below, so any motion during that frame is overwritten
		// before the fight starts.
		transform.rotation = startPosition.rotation;
		transform.position = startPosition.position;
		yield return 0;
		transform.rotation = startPosition.rotation;
		transform.position = startPosition.position;
		charredPropeller.active = false;
		if(!skipCutscene)
		{
			// Fades back from white over 1 s, then waits 2 s before returning control.
			ht.Add("amount", 0f);
			ht.Add("time", 1f);
			ht.Add("easetype", "linear");
			iTween.CameraFadeTo(ht);
			ht.Clear();
			yield return new WaitForSeconds(2f);
		}
		if(!skipCutscene)
		{
			 MultiResUIHandler.inCutscene = false;
		     GameObject.Find("SpriteManagerCamera").GetComponent<Camera>().enabled = true;
		     // swapCamera is placed at the cutscene camera's pose so SwapCamera starts the
		     // gameplay view from the last shot.
		     player.GetComponent<PlayerRelativeControlDSLockon>().swapCamera.transform.position = introCutsceneCamera.transform.position;
		     player.GetComponent<PlayerRelativeControlDSLockon>().swapCamera.transform.rotation = introCutsceneCamera.transform.rotation;
			 player.GetComponent<PlayerRelativeControlDSLockon>().swapFromCutscene = true;
		     player.GetComponent<PlayerRelativeControlDSLockon>().SwapCamera();
		     introCutsceneCamera.enabled = false;
			 iTween.CameraFadeDestroy();
		}
		yield return 0;
	}

	/// <summary>
	/// oncomplete target for the intro's hold tweens; it clears the same flag as
	/// ItweenOperationFinished.
	/// </summary>
	void StopFreeze()
	{
		waitingForItween = false;
	}

	/// <summary>
	/// Outer loop: the intro runs once, then ground and air phases alternate until a grenade stun.
	/// GrenadeDamage stops every coroutine and starts this one again, which lands in the stun
	/// branch and then resumes with the phase counters it left.
	/// </summary>
	private IEnumerator MainLoop()
	{
		while(1 != 2)//forever!
		{
			if(!fightTriggered)
			{
				audio.PlayOneShot(clips[20]);
				yield return StartCoroutine(Cutscene());
				helicopter.SetActiveRecursively(false);
				transform.rotation = startPosition.rotation;
				transform.position = startPosition.position;
				yield return 0;
				transform.rotation = startPosition.rotation;
				transform.position = startPosition.position;
				yield return new WaitForSeconds(0.75f);
				healthBar.gameObject.SetActiveRecursively(true);
				// Passing true keeps the boss invulnerable through the taunt; the fight starts
				// only when the health bar reports it has finished charging.
				Vulnerability(true);
				healthBar.Charge();
				AnimTaunt();
				audio.PlayOneShot(clips[8]);
				while(healthBar.charging)
				{
					yield return 0;
				}
				fightTriggered = true;
			}
			while(!dead)
			{
				while(!hitByGrenade)
				{
					while(groundPhase)
					{
						// Each ground attack waits 0.5 s first and snaps y back to startPosition's
						// height, undoing any height left by charges or tweens.
						if(attacksThisPhase < attacksPerPhase[currentPhase])
						{
							yield return new WaitForSeconds(.5f);
							transform.position = new Vector3(transform.position.x, startPosition.position.y, transform.position.z);
							yield return StartCoroutine(SelectNextAttack());
						}
						else
						{
							// Once the quota is met, the rotor is shown once, disabled, and the
							// boss floats up and turns to the player before the air loop begins.
							if(!sawRotor)
							{
								yield return StartCoroutine(LookAtRotor());
							}
							yield return StartCoroutine(DisableRotor());
							yield return StartCoroutine(GotoFloat());
							RotateToPlayer(0.5f);
							while(waitingForItween)
							{
								yield return 0;
							}
							// strafeTime becomes the movement-speed argument of FloatStrafe or
							// FloatSpin, and strafeAttackSpeed the seconds between shots. Phase 1
							// gives 2.5 and 2.5, phase 2 gives 5 and 1.25, and phase 3 gives 7.5
							// and 0.4.
							strafeTime = 2.5f * currentPhase;
							if(currentPhase < 3)
								strafeAttackSpeed = 2.5f / currentPhase;
							else
								strafeAttackSpeed = 0.4f;
							groundPhase = false;
						}
						yield return 0;
					}
					// This loop exits when GotoHelipad sets groundPhase back to true. Every break
					// out of FloatStrafe and FloatSpin reaches GotoHelipad, either directly or
					// through Vulnerable and BalconyStrafe.
					while(!groundPhase)
					{
						if(currentPhase != 3)
						{
							yield return StartCoroutine(FloatStrafe(strafeTime, strafeAttackSpeed));
						}
						else
						{
							yield return StartCoroutine(FloatSpin(strafeTime, strafeAttackSpeed));
						}
						yield return 0;
					}
					yield return 0;
				}
				while(hitByGrenade)
				{
					// With grenadeStunTime at 2, the boss loops the predeath animation for about 2
					// s after the grenade, then waits 1 s more before going idle and resuming.
					if(Time.time > grenadeHitTime + grenadeStunTime)
					{
						yield return new WaitForSeconds(1f);
						AnimIdle();
						hitByGrenade = false;
					}
					else
					{
						AnimPredeath();
					}
					yield return 0;
				}
				yield return 0;
			}

			yield return new WaitForSeconds(5655f);
			yield return new WaitForSeconds(5655f);
		}
	}

	/// <summary>
	/// Picks an attack by distance. Beyond 10 units, Random.Range(2,4) yields 2 or 3, meaning a
	/// charge or a shockwave. Within 10 units, Random.Range(1,3) yields 1 or 2, meaning a spin or a
	/// charge. The int overload excludes its upper bound.
	/// </summary>
	private IEnumerator SelectNextAttack()
	{
		int rand = 0;
		if(Vector3.Distance(transform.position, player.transform.position) > 10)
		{
			rand = Random.Range(2,4);
		}
		else
		{
			rand = Random.Range(1,3);
		}
		yield return new WaitForSeconds(0.25f);
		if(rand == 2)
		{
			// Gives phase+1 or phase+2 runs; phase 1 charges 2 or 3 times, phase 3 charges 4 or 5
			// times.
			int charges = Random.Range(currentPhase + 1, currentPhase + 3);
			yield return StartCoroutine(ChargeAttack(charges));
		}
		else if(rand == 1)
		{
			float time = currentPhase * 2 + 5;
			float speed = ((float)currentPhase + 10) / 2;
			yield return StartCoroutine(SpinInSquare(time, speed));
		}
		else if(rand == 3)
		{
			yield return StartCoroutine(Shockwave(currentPhase));
		}
		else
		{
			yield return StartCoroutine(SelectNextAttack());
		}
		yield return 0;
	}

	/// <summary>
	/// Timed pause that loops a clip and snaps to face the player every frame, stopping the clip at
	/// the end; the attacks use it as a tracking wind-up.
	/// </summary>
	private IEnumerator ChillOut(float time)
	{
		float startTime = Time.time;
		audio.clip = clips[2];
		audio.loop = true;
		audio.Play();
		while(Time.time - startTime < time)
		{
			InstantRotateToPlayer();
			yield return 0;
		}
		audio.Stop();
		yield return 0;
	}

	/// <summary>
	/// Stamps the air-phase start, drops pickups, and floats the boss to floatyBit.
	/// </summary>
	private IEnumerator GotoFloat()
	{
		airPhaseTime = Time.time;
		// Drops happen only if both prefabs are set. Phases 1 and 2 drop one grenade pack of 2, 1
		// unit above the boss; phase 3 adds a health pack, with the two placed 1.5 units either
		// side along x.
		if(grenadeDrop != null && healthDrop != null)
		{
			if(currentPhase == 1 || currentPhase == 2)
			{
				GameObject drop = (GameObject)Instantiate(grenadeDrop, new Vector3(transform.position.x, transform.position.y+1, transform.position.z), transform.rotation);
				drop.gameObject.BroadcastMessage("SetIsEnemyDrop", SendMessageOptions.DontRequireReceiver);
				drop.GetComponent<GrenadeAmmo>().amount = 2;
			}
			else
			{
				GameObject drop = (GameObject)Instantiate(grenadeDrop, new Vector3(transform.position.x+1.5f, transform.position.y+1, transform.position.z), transform.rotation);
				drop.GetComponent<GrenadeAmmo>().amount = 2;
				drop.gameObject.BroadcastMessage("SetIsEnemyDrop", SendMessageOptions.DontRequireReceiver);
				drop = (GameObject)Instantiate(healthDrop, new Vector3(transform.position.x-1.5f, transform.position.y+1, transform.position.z), transform.rotation);
				drop.gameObject.BroadcastMessage("SetIsEnemyDrop", SendMessageOptions.DontRequireReceiver);
			}
		}
		// Only the move sets the wait flag; the 1 s rotation runs alongside untracked. The move is
		// speed-based, so 8 units at speed 4 takes 2 s.
		RotateToPoint(floatyBit, 1f);
		MoveToPoint(floatyBit.position, 4f);
		while(waitingForItween)
		{
			yield return 0;
		}
		yield return 0;
	}

	/// <summary>
	/// Runs across the helipad in straight lines, bouncing off the helipadBounds edges. It stops
	/// when the time limit passes or when EnteredSpinZone clears spinning after touching the
	/// player. The attack is counted on the loop's first pass.
	/// </summary>
	private IEnumerator SpinInSquare(float speed, float time)
	{
		bool attackCounted = false;
		RotateToPlayer(0.3f);
		while(waitingForItween)
		{
			yield return 0;
		}
		AnimSpin();
		audio.clip = clips[7];
		audio.loop = true;
		audio.Play();
		spinEmitter.emit = true;
		spinning = true;
		spinMoveDirection = transform.forward;
		float spinStartTime = Time.time;
        while (spinning)
		{
			if(!attackCounted)
			{
				attackCounted = true;
				attacksThisPhase++;
			}
            characterController.Move(spinMoveDirection * Time.deltaTime * speed);
            // Leaving the x range reflects the direction about the x axis, flipping only its x
            // part: (0.8,0,0.6) becomes (-0.8,0,0.6). The helper then turns it by up to 30 degrees
            // either way, and the position is clamped inside so the next frame does not bounce
            // again at once.
            if (transform.position.x < helipadBounds.x || transform.position.x > helipadBounds.xMax)
			{
                spinMoveDirection = Vector3.Reflect(spinMoveDirection, Vector3.right);
                spinMoveDirection = new Vector3(spinMoveDirection.x, 0, spinMoveDirection.z);
                lazyIdiotTransform.transform.forward = spinMoveDirection;
                lazyIdiotTransform.Rotate(0f, Random.Range(-30f, 30f), 0f);
                spinMoveDirection = lazyIdiotTransform.forward;
                spinMoveDirection = new Vector3(spinMoveDirection.x, 0, spinMoveDirection.z);
                transform.position = new Vector3(Mathf.Clamp(transform.position.x, helipadBounds.x, helipadBounds.xMax), transform.position.y, Mathf.Clamp(transform.position.z, helipadBounds.y, helipadBounds.yMax));
            }
            // The same bounce for the z range, where reflecting about Vector3.forward flips only
            // the z part.
            if (transform.position.z < helipadBounds.y || transform.position.z > helipadBounds.yMax)
			{
                spinMoveDirection = Vector3.Reflect(spinMoveDirection, Vector3.forward);
                spinMoveDirection = new Vector3(spinMoveDirection.x, 0, spinMoveDirection.z);
                lazyIdiotTransform.transform.forward = spinMoveDirection;
                lazyIdiotTransform.Rotate(0f, Random.Range(-30f, 30f), 0f);
                spinMoveDirection = lazyIdiotTransform.forward;
                spinMoveDirection = new Vector3(spinMoveDirection.x, 0, spinMoveDirection.z);
                transform.position = new Vector3(Mathf.Clamp(transform.position.x, helipadBounds.x, helipadBounds.xMax), transform.position.y, Mathf.Clamp(transform.position.z, helipadBounds.y, helipadBounds.yMax));
            }
            if (Time.time - spinStartTime > time)
			{
				spinEmitter.emit = false;
                spinning = false;
            }
            yield return 0;
        }
		// After the spin the boss idles, and the 1 s ChillOut gives the player a window before the
		// next attack.
		audio.Stop();
		AnimIdle();
		audio.PlayOneShot(clips[2]);
		spinEmitter.emit = false;
		yield return StartCoroutine(ChillOut(1f));
		yield return 0;
	}

	private IEnumerator BalconyShockwave(int phase)
	{
		AnimShockwave();
		audio.PlayOneShot(clips[9]);
		yield return new WaitForSeconds(0.5f);
		audio.PlayOneShot(clips[10]);
		SpawnShocks(1, 15, 14, 84);
		yield return new WaitForSeconds(0.5f);
		InstantRotateToPlayer();
		AnimShockwave();
		audio.PlayOneShot(clips[12]);
		yield return new WaitForSeconds(0.5f);
		audio.PlayOneShot(clips[10]);
		SpawnShocks(1, 15, 14, 84);
		yield return new WaitForSeconds(0.3f);
		InstantRotateToPlayer();
		AnimShockwave();
		audio.PlayOneShot(clips[11]);
		yield return new WaitForSeconds(0.5f);
		audio.PlayOneShot(clips[10]);
		SpawnShocks(1, 15, 14, 84);
		yield return new WaitForSeconds(0.3f);
		yield return 0;
	}

	/// <summary>
	/// Three volleys: each has a 0.5 s tracking wind-up, then shocks, then 1 s of rest. The second
	/// volley faces the player turned 10 degrees, the third turned 20 degrees the other way. Phase
	/// 1 fires 1, 2 and 3 shocks at speed 8; phase 2 fires 3, 4 and 5 at speed 10 across ±35
	/// degrees; phase 3 fires 5, 7 and 10 across ±40, ±50 and ±60 degrees.
	/// </summary>
	private IEnumerator Shockwave(int phase)
	{
		attacksThisPhase++;
		InstantRotateToPlayer();
		AnimShockwave();
		audio.PlayOneShot(clips[9]);
		yield return StartCoroutine(ChillOut(0.5f));
		if(phase == 1)
		{
			audio.PlayOneShot(clips[10]);
			SpawnShocks(1, 0, 8, 72);
			yield return new WaitForSeconds(1f);
			InstantRotateToPlayer();
			transform.Rotate(0f, 10f, 0f);
			AnimShockwave();
			audio.PlayOneShot(clips[11]);
			yield return StartCoroutine(ChillOut(0.5f));
			audio.PlayOneShot(clips[10]);
			SpawnShocks(2, 15, 8, 72);
			yield return new WaitForSeconds(1f);
			InstantRotateToPlayer();
			transform.Rotate(0f, -20f, 0f);
			AnimShockwave();
			audio.PlayOneShot(clips[12]);
			yield return StartCoroutine(ChillOut(0.5f));
			audio.PlayOneShot(clips[10]);
			SpawnShocks(3, 25, 8, 72);
		}
		if(phase == 2)
		{
			audio.PlayOneShot(clips[10]);
			SpawnShocks(3, 35, 10, 72);
			yield return new WaitForSeconds(1f);
			InstantRotateToPlayer();
			transform.Rotate(0f, 10f, 0f);
			AnimShockwave();
			audio.PlayOneShot(clips[11]);
			yield return StartCoroutine(ChillOut(0.5f));
			audio.PlayOneShot(clips[10]);
			SpawnShocks(4, 35, 10, 72);
			yield return new WaitForSeconds(1f);
			InstantRotateToPlayer();
			transform.Rotate(0f, -20f, 0f);
			AnimShockwave();
			audio.PlayOneShot(clips[9]);
			yield return StartCoroutine(ChillOut(0.5f));
			audio.PlayOneShot(clips[10]);
			SpawnShocks(5, 35, 10, 72);
		}
		if(phase == 3)
		{
			audio.PlayOneShot(clips[10]);
			SpawnShocks(5, 40, 10, 72);
			yield return new WaitForSeconds(1f);
			InstantRotateToPlayer();
			transform.Rotate(0f, 10f, 0f);
			AnimShockwave();
			audio.PlayOneShot(clips[12]);
			yield return StartCoroutine(ChillOut(0.5f));
			audio.PlayOneShot(clips[10]);
			SpawnShocks(7, 50, 10, 72);
			yield return new WaitForSeconds(1f);
			InstantRotateToPlayer();
			transform.Rotate(0f, -20f, 0f);
			AnimShockwave();
			audio.PlayOneShot(clips[11]);
			yield return StartCoroutine(ChillOut(0.5f));
			audio.PlayOneShot(clips[10]);
			SpawnShocks(10, 60, 10, 72);
		}
		yield return new WaitForSeconds(1f);
	}

	/// <summary>
	/// Counts as one attack however many runs it makes. Each run rushes at the player, smashes,
	/// turns back, and rests currentPhase/3 s: 0.33 s in phase 1, 1 s in phase 3.
	/// </summary>
	private IEnumerator ChargeAttack(int attacks)
	{
		attacksThisPhase++;
		chargesThisSequence = 0;
		while(chargesThisSequence < attacks)
		{
			if(hitByGrenade)
			{
				yield return 0;
			}
			InstantRotateToPlayer();
			// The scratch transform sits on the player facing the boss, then steps 6 units toward
			// the boss and 1 unit sideways. The charge therefore stops short of the player and
			// slightly off-line, and a boss closer than 6 units ends up moving past its own
			// position.
			tempPlayerLocation.position = player.transform.position;
			tempPlayerLocation.LookAt(transform.position);
			tempPlayerLocation.Translate(Vector3.forward * 6);
			tempPlayerLocation.Translate(Vector3.left * 1);
			// At speed 16, a destination 8 units away is reached in 0.5 s.
			MoveToPoint(tempPlayerLocation.position, 16f);
			AnimRun();
			audio.PlayOneShot(clips[0]);
			while(waitingForItween)
			{
				yield return 0;
			}
			AnimIdle();
			audio.PlayOneShot(clips[2]);
			yield return new WaitForSeconds(0.25f);
			AnimOverhandSmash();
			audio.PlayOneShot(clips[3]);
			// The hammer damages only for this 0.625 s window; HitByHammer also ends the window
			// early after one hit.
			hammerTrigger.damaging = true;
			yield return new WaitForSeconds(0.625f);
			hammerTrigger.damaging = false;
			yield return new WaitForSeconds(1f);
			RotateToPlayer(0.5f);
			while(waitingForItween)
			{
				yield return 0;
			}
			chargesThisSequence++;
			yield return new WaitForSeconds(currentPhase/3f);
		}
		yield return 0;
	}

	/// <summary>
	/// Slides along world z between the strafe bounds, facing the player and firing on a timer. It
	/// leaves only through the timeout or a rocket hit, and both exits end up in GotoHelipad.
	/// </summary>
	private IEnumerator FloatStrafe(float speed, float attackInterval)
	{
		bool movingPlayersLeft = Random.Range(0,2) == 1;//people like f or t not 1/2
		bool timedOut = false;
		float lastAttackTime = Time.time;
        while (true)
        {
            if (movingPlayersLeft)
            {
                // At speed 5 and 60 frames a second, each frame moves about 0.083 units. On
                // passing a bound, the boss is clamped onto it and turns back.
                characterController.Move(new Vector3(0, 0, speed * Time.deltaTime));
                if (transform.position.z > strafeUpperBound)
                {
					transform.position = new Vector3(transform.position.x, transform.position.y, strafeUpperBound);
                    movingPlayersLeft = false;
                }
            }
            else
            {
                characterController.Move(new Vector3(0, 0, -speed * Time.deltaTime));
                if (transform.position.z < strafeLowerBound)
                {
					transform.position = new Vector3(transform.position.x, transform.position.y, strafeLowerBound);
                    movingPlayersLeft = true;
                }
            }
			InstantRotateToPlayer();

			// Fires once attackInterval seconds have passed since the last shot. The fireball
			// starts at the hammer, aims at the target, is pushed 1 unit ahead, and gets up to 5
			// degrees of random yaw.
			if(Time.time - lastAttackTime > attackInterval)
			{
				AnimOverhandSmash();
				audio.PlayOneShot(clips[17]);
				GameObject spawnedFireball = (GameObject)Instantiate(this.fireball, hammerTrigger.transform.position, transform.rotation);
				spawnedFireball.transform.LookAt(target.position);
				spawnedFireball.transform.Translate(Vector3.forward * 1);
				spawnedFireball.transform.Rotate(new Vector3(0f, Random.Range(-5f, 5f), 0f));
				lastAttackTime = Time.time;
			}
			// The timeout fires once per strafe, and only if no damage landed in an opening this
			// phase. The player's position against the ramp and balcony markers picks the balcony
			// strafe or a direct return to the helipad.
			if(Time.time > airPhaseTime + airPhaseDuraction && !damagedInVul && !timedOut)
			{
				damagedInVul = false;
				timedOut = true;
				if( (player.transform.position.x < rampX.position.x && player.transform.position.z > rampZ.position.z)
				  || player.transform.position.x < balcX.position.x)
				{
					yield return StartCoroutine(GotoBalcony(3.5f));
					yield return StartCoroutine(BalconyStrafe(currentPhase * 0.5f + 4f));
				}
				else
				{
					yield return StartCoroutine(GotoHelipad(3.5f));
				}
				break;
			}
			// Every Fireball in the scene is cancelled before the opening, then the flag is
			// consumed so it fires once.
			if(hitByRocket)
			{
				Fireball[] fireballs = FindObjectsOfType(typeof(Fireball)) as Fireball[];
				foreach(Fireball fireball in fireballs)
				{
					fireball.Cancel();
				}
				hitByRocket = false;
				yield return StartCoroutine(Vulnerable());
				break;
			}
            yield return 0;
        }
        yield return 0;
	}

	/// <summary>
	/// Keeps the boss open for timeVulnerable seconds after the rocket stamp, switching off god
	/// mode and flashing every frame. In phases 1 and 2, health is capped at 2/3 and then 1/3 of
	/// the maximum: with maxHealth 300, the caps are 200 and 100, and any damage past the cap is
	/// discarded. In phase 3 the opening runs Death instead.
	/// </summary>
	private IEnumerator Vulnerable()
	{
		while(Time.time < timeBecameVulnerable + timeVulnerable)
		{
			AnimPredeath();
			audio.clip = clips[5];
			audio.loop = true;
			audio.Play();
			Vulnerability(false);
			if(currentPhase == 1)
			{
				ht.Add("y", 72.09537f);
				ht.Add("x", 29f);
				ht.Add("time", 2f);
				ht.Add("easetype", iTween.EaseType.linear);
				iTween.MoveTo(gameObject, ht);
				ht.Clear();
				flashing = true;
				if(health <= maxHealth/3*2)
				{
					flashing = false;
					damagedInVul = true;
					Vulnerability(true);
					hpCharacter.health = (int)(maxHealth/3*2);
					// Zeroing the stamp makes the loop condition fail on its next check, once
					// Time.time is at least timeVulnerable, ending the opening as soon as the cap
					// is reached.
					timeBecameVulnerable = 0;
				}
				yield return 0;
				audio.PlayOneShot(clips[2]);
			}
			else if(currentPhase == 2)
			{
				ht.Add("y", 72.09537f);
				ht.Add("x", 29f);
				ht.Add("time", 2f);
				ht.Add("easetype", iTween.EaseType.linear);
				iTween.MoveTo(gameObject, ht);
				ht.Clear();
				flashing = true;
				if(health <= maxHealth/3)
				{
					flashing = false;
					damagedInVul = true;
					Vulnerability(true);
					hpCharacter.health = (int)(maxHealth/3);
					timeBecameVulnerable = 0;
				}
				yield return 0;
				audio.PlayOneShot(clips[2]);
			}
			else
			{
				yield return StartCoroutine(Death());
			}
		}
		// Every opening ends the same way: the boss becomes invulnerable again, waits 1.5 s, and
		// takes the balcony route back toward the helipad.
		audio.Stop();
		flashing = false;
		AnimIdle();
		Vulnerability(true);
		yield return new WaitForSeconds(1.5f);
		yield return StartCoroutine(GotoBalcony(3.5f));
		yield return StartCoroutine(BalconyStrafe(currentPhase * 0.5f + 4f));
		yield return 0;
	}

	/// <summary>
	/// Ending sequence: the gameplay cameras are handed to deathCamera, the boss dies and sinks,
	/// the screen fades, the hammer-fall shot plays, and the menu level loads.
	/// </summary>
	private IEnumerator Death()
	{
		ChievoManager.BeatAneurism();
		player.BroadcastMessage("DisableAllCameras", SendMessageOptions.DontRequireReceiver);
		MultiResUIHandler.inCutscene = true;
		GameObject.Find("SpriteManagerCamera").GetComponent<Camera>().enabled = false;
		player.SendMessage("Freeze");
		deathCamera.enabled = true;
		// Only z is taken from the boss, so the death camera keeps its height and distance but
		// lines up with the boss along z.
		deathCamera.transform.position = new Vector3(
			deathCamera.transform.position.x,
			deathCamera.transform.position.y,
			transform.position.z);

		yield return new WaitForSeconds(0.1f);
		AnimDeath();
		audio.PlayOneShot(clips[1]);
		yield return new WaitForSeconds(1.2f);
		rocketEmitter.emit = false;
		float croakTime = Time.time;

		// The fade starts 3.5 s in and lasts 2 s, reaching full black at 5.5 s, when the sinking
		// loop below ends.
		ht.Add("delay", 3.5f);
		ht.Add("amount", 1);
		ht.Add("time", 2f);
		ht.Add("easetype", "linear");
		iTween.CameraFadeAdd((Texture2D)blackBox.texture);
		iTween.CameraFadeTo(ht);
		ht.Clear();

		// Sinking at 3 units a second for 5.5 s lowers the boss about 16.5 units.
		while(Time.time - croakTime < 5.5f)
		{
			characterController.Move(Vector3.down * Time.deltaTime * 3f);
			yield return 0;
		}
		endKillTrigger.FakeTrigger();
		cutsceneHammer.active = true;
		deathCamera.enabled = false;
		hammerFallCamera.enabled = true;
		ht.Add("amount", 0);
		ht.Add("time", 2f);
		ht.Add("easetype", "linear");
		iTween.CameraFadeAdd((Texture2D)blackBox.texture);
		iTween.CameraFadeTo(ht);
		ht.Clear();

		// The hammer move and turn both run for 10 s. The zoom starts 1 s in and takes 4 s,
		// narrowing hammerFallCamera's view from 60 to 55.
		ht.Add("position", cutsceneHammerGoto.position);
		ht.Add("easetype", iTween.EaseType.linear);
			ht.Add("time", 10f);
		iTween.MoveTo(cutsceneHammer, ht);
		ht.Clear();

		ht.Add("rotation", new Vector3(180f, 5f, 5f));
		ht.Add("easetype", iTween.EaseType.linear);
			ht.Add("time", 10f);
		iTween.RotateTo(cutsceneHammer, ht);
		ht.Clear();
		ht.Add("from", 0f);
		ht.Add("to", 1f);
		ht.Add("time", 4f);
		ht.Add("delay", 1f);
		ht.Add("easetype", iTween.EaseType.easeInOutQuad);
		ht.Add("onupdatetarget", gameObject);
		ht.Add("onupdate", "ZoomCamera");
		iTween.ValueTo(gameObject, ht);
		ht.Clear();
		// After 7 s of the hammer shot, a 5 s fade to black runs. The two waits below add up to
		// 6.5 s, so the level loads 1.5 s after full black.
		yield return new WaitForSeconds(7f);
		ht.Add("amount", 1);
		ht.Add("time", 5f);
		ht.Add("easetype", "linear");
		iTween.CameraFadeAdd((Texture2D)blackBox.texture);
		iTween.CameraFadeTo(ht);
		ht.Clear();
		
		ChievoManager.BeatTheGame();
		yield return new WaitForSeconds(5f);
		yield return new WaitForSeconds(1.5f);
		LevelTransition.LoadLevel("NewMenu");
		yield return 0;
	}

	/// <summary>
	/// Called by iTween's ValueTo with val from 0 to 1; val 0.5 gives a field of view of 57.5.
	/// </summary>
	public void ZoomCamera(float val)
	{
		hammerFallCamera.fieldOfView = Mathf.Lerp(60, 55, val);
	}

	/// <summary>
	/// Called by ValueTo in the intro; val 0.5 gives a field of view of 50.
	/// </summary>
	public void ZoomHeliCamera(float val)
	{
		introCutsceneCamera.fieldOfView = Mathf.Lerp(60, 40, val);
	}

	/// <summary>
	/// Phase 3 air attack. It moves like FloatStrafe while spinning at 720 degrees a second (two
	/// turns a second) and fires big fireballs. It has the same timeout and rocket exits, which
	/// both lead to GotoHelipad.
	/// </summary>
	private IEnumerator FloatSpin(float speed, float attackInterval)
	{
		AnimStaticSpin();
		audio.clip = clips[7];
		audio.loop = true;
		audio.Play();
		bool timedOut = false;
		bool movingPlayersLeft = Random.Range(0,2) == 1;//people like f or t not 1/2
		float lastAttackTime = Time.time;
        while (true)
        {
            if (movingPlayersLeft)
            {
                characterController.Move(new Vector3(0, 0, speed * Time.deltaTime));
                if (transform.position.z > strafeUpperBound)
                {
					transform.position = new Vector3(transform.position.x, transform.position.y, strafeUpperBound);
                    movingPlayersLeft = false;
                }
            }
            else
            {
                characterController.Move(new Vector3(0, 0, -speed * Time.deltaTime));
                if (transform.position.z < strafeLowerBound)
                {
					transform.position = new Vector3(transform.position.x, transform.position.y, strafeLowerBound);
                    movingPlayersLeft = true;
                }
            }
			transform.Rotate(0f, -720f * Time.deltaTime, 0f);
			if(Time.time - lastAttackTime > attackInterval)
			{
				GameObject spawnedFireball = (GameObject)Instantiate(bigFireball, hammerTrigger.transform.position, transform.rotation);
				spawnedFireball.transform.Translate(Vector3.forward * 1);
				// The spawn yaw is kept before aiming. While the boss's yaw is below 180
				// (eulerAngles.y lies in 0 to 360), the shot keeps the aimed pitch but flies along
				// the boss's facing; otherwise it aims at the target with up to 10 degrees of yaw
				// jitter.
				Vector3 spawnAngles = spawnedFireball.transform.eulerAngles;
				spawnedFireball.transform.LookAt(target);
				if(Mathf.Abs(transform.eulerAngles.y) < 180)
				{
					spawnedFireball.transform.eulerAngles = new Vector3(spawnedFireball.transform.eulerAngles.x, spawnAngles.y, spawnedFireball.transform.eulerAngles.z);
				}
				else
				{
					spawnedFireball.transform.Rotate(new Vector3(0f, Random.Range(-10f,10f), 0f));
				}
				lastAttackTime = Time.time;
			}
			if(Time.time > airPhaseTime + airPhaseDuraction && !damagedInVul && !timedOut)
			{
				damagedInVul = false;
				timedOut = true;
				AnimIdle();
				if( (player.transform.position.x < rampX.position.x && player.transform.position.z > rampZ.position.z)
				  || player.transform.position.x < balcX.position.x)
				{
					yield return StartCoroutine(GotoBalcony(3.5f));
					yield return StartCoroutine(BalconyStrafe(currentPhase * 0.5f + 4f));
				}
				else
				{
					yield return StartCoroutine(GotoHelipad(3.5f));
				}
				break;
			}
			if(hitByRocket)
			{
				Fireball[] fireballs = FindObjectsOfType(typeof(Fireball)) as Fireball[];
				foreach(Fireball fireball in fireballs)
				{
					fireball.Cancel();
				}
				InstantRotateToPlayer();
				hitByRocket = false;
				yield return StartCoroutine(Vulnerable());
				break;
			}
			audio.Stop();
            yield return 0;
        }
	}

	/// <summary>
	/// First-time transition shot: freezes the player, shows the front camera at the first flyby
	/// mark for 2 s, disables the rotor, holds 2 s, and hands the view back through swapCamera.
	/// </summary>
	private IEnumerator LookAtRotor()
	{
		sawRotor = true;
		frontCamera.transform.position = balconyFlyby1.position;
		frontCamera.transform.rotation = balconyFlyby1.rotation;
		player.BroadcastMessage("DisableAllCameras", SendMessageOptions.DontRequireReceiver);
		MultiResUIHandler.inCutscene = true;
		GameObject.Find("SpriteManagerCamera").GetComponent<Camera>().enabled = false;
		player.SendMessage("Freeze");
		frontCamera.enabled = true;
		yield return new WaitForSeconds(2f);

		yield return StartCoroutine(DisableRotor());
		yield return new WaitForSeconds(2f);

		MultiResUIHandler.inCutscene = false;
		GameObject.Find("SpriteManagerCamera").GetComponent<Camera>().enabled = true;
		player.GetComponent<PlayerRelativeControlDSLockon>().swapCamera.transform.position = frontCamera.transform.position;
		player.GetComponent<PlayerRelativeControlDSLockon>().swapCamera.transform.rotation = frontCamera.transform.rotation;
		player.GetComponent<PlayerRelativeControlDSLockon>().swapFromCutscene = true;
		player.GetComponent<PlayerRelativeControlDSLockon>().SwapCamera();
		frontCamera.enabled = false;
		yield return 0;
	}

	/// <summary>
	/// Switches off the rotor's object and makes rotorBlock's collider a trigger so it no longer
	/// blocks movement. StartFire, GotoHelipad and BalconyStrafe make the collider solid again.
	/// </summary>
	private IEnumerator DisableRotor()
	{
		blockingRotor.gameObject.SetActiveRecursively(false);
		rotorBlock.collider.isTrigger = true;
		passed = false;
		yield return 0;
	}

	private IEnumerator BalconyFlyby()
	{
		player.BroadcastMessage("DisableAllCameras", SendMessageOptions.DontRequireReceiver);
		MultiResUIHandler.inCutscene = true;
		GameObject.Find("SpriteManagerCamera").GetComponent<Camera>().enabled = false;
		player.SendMessage("Freeze");
		player.transform.LookAt(transform.position);
		player.transform.eulerAngles = new Vector3(0, player.transform.eulerAngles.y, 0);
		frontCamera.enabled = true;
		InstantRotateToPlayer();
		frontCamera.transform.position = frontCameraPos.position;
		frontCamera.transform.rotation = frontCameraPos.rotation;
		yield return new WaitForSeconds(1f);
		Vector3[] path = new Vector3[4];
		path[0] = frontCameraPos.position;
		path[1] = balconyFlyby1.position;
		path[2] = balconyFlyby2.position;
		path[3] = balconyFlyby3.position;
		ht.Add("path", path);
		ht.Add("time", 11f);
		ht.Add("easetype", iTween.EaseType.linear);
		iTween.MoveTo(frontCamera.gameObject, ht);
		ht.Clear();
		yield return new WaitForSeconds(1f);
		ht.Add("rotation", balconyFlyby1);
		ht.Add("time", 5f);
		iTween.RotateTo(frontCamera.gameObject, ht);
		ht.Clear();
		blockingRotor.gameObject.SetActiveRecursively(false);
		rotorBlock.collider.isTrigger = true;
		yield return new WaitForSeconds(4f);
		ht.Add("rotation", balconyFlyby3);
		ht.Add("time", 6f);
		iTween.RotateTo(frontCamera.gameObject, ht);
		ht.Clear();
		yield return new WaitForSeconds(8.5f);
		MultiResUIHandler.inCutscene = false;
		GameObject.Find("SpriteManagerCamera").GetComponent<Camera>().enabled = true;
		player.GetComponent<PlayerRelativeControlDSLockon>().swapCamera.transform.position = frontCamera.transform.position;
		player.GetComponent<PlayerRelativeControlDSLockon>().swapCamera.transform.rotation = frontCamera.transform.rotation;
		player.GetComponent<PlayerRelativeControlDSLockon>().swapFromCutscene = true;
		player.GetComponent<PlayerRelativeControlDSLockon>().SwapCamera();
		frontCamera.enabled = false;
		yield return 0;
	}

	/// <summary>
	/// Flies a three-point path from the current position through balconyGotoCurve to balconyGoto.
	/// The 2.5 s rotation runs alongside untracked, so the wait ends only on the move's callback; a
	/// taunt and 2 s of rest follow.
	/// </summary>
	private IEnumerator GotoBalcony(float time)
	{
		waitingForItween = true;
		Vector3[] path = new Vector3[3];
		path[0] = transform.position;
		path[1] = balconyGotoCurve.position;
		path[2] = balconyGoto.position;
		ht.Add("path", path);
		ht.Add("time", time);
		ht.Add("easetype", iTween.EaseType.linear);
		ht.Add("oncompletetarget", gameObject);
		ht.Add("oncomplete", "ItweenOperationFinished");
		iTween.MoveTo(gameObject, ht);
		ht.Clear();
		ht.Add("rotation", balconyGoto);
		ht.Add("time", 2.5f);
		ht.Add("easetype", iTween.EaseType.linear);
		iTween.RotateTo(gameObject, ht);
		ht.Clear();
		while(waitingForItween)
		{
			yield return 0;
		}
		yield return new WaitForSeconds(0.5f);
		AnimTaunt();
		audio.PlayOneShot(clips[8]);
		yield return new WaitForSeconds(2f);
		yield return 0;
	}

	/// <summary>
	/// Returns in two legs of time/2 each, facing the player every frame: 3.5 gives 1.75 s legs and
	/// 5.5 gives 2.75 s legs. StartFire runs between the legs. On arrival, the phase advances if
	/// damagedInVul is set, and the ground phase restarts with a zero attack count.
	/// </summary>
	private IEnumerator GotoHelipad(float time)
	{
		rotorBlock.collider.isTrigger = false;
		waitingForItween = true;
		Vector3[] path = new Vector3[2];
		path[0] = transform.position;
		path[1] = helipadGotoCurve.position;
		ht.Add("path", path);
		ht.Add("time", time/2);
		ht.Add("easetype", iTween.EaseType.linear);
		ht.Add("oncompletetarget", gameObject);
		ht.Add("oncomplete", "ItweenOperationFinished");
		iTween.MoveTo(gameObject, ht);
		ht.Clear();
		while(waitingForItween)
		{
			InstantRotateToPlayer();
			yield return 0;
		}
		yield return StartCoroutine(StartFire());
		yield return new WaitForSeconds(1.25f);
		path = new Vector3[2];
		waitingForItween = true;
		path[0] = helipadGotoCurve.position;
		path[1] = helipadGoto.position;
		ht.Add("path", path);
		ht.Add("time", time/2);
		ht.Add("easetype", iTween.EaseType.linear);
		ht.Add("oncompletetarget", gameObject);
		ht.Add("oncomplete", "ItweenOperationFinished");
		iTween.MoveTo(gameObject, ht);
		ht.Clear();
		while(waitingForItween)
		{
			InstantRotateToPlayer();
			yield return 0;
		}
		if(damagedInVul)
		{
			currentPhase ++;
		}
		damagedInVul = false;
		groundPhase = true;
		attacksThisPhase = 0;
		AnimTaunt();
		audio.PlayOneShot(clips[8]);
		yield return new WaitForSeconds(1f);
		yield return 0;
	}

	/// <summary>
	/// Turns to oilSpillBox, smashes, and throws one fireball at it with up to 5 degrees of jitter.
	/// 1.5 s later the rotor's object is back on and rotorBlock is solid again.
	/// </summary>
	private IEnumerator StartFire()
	{
		transform.LookAt(oilSpillBox.transform);
		transform.rotation = new Quaternion(0, transform.rotation.y, transform.rotation.z, transform.rotation.w);
		yield return new WaitForSeconds(1f);
		AnimOverhandSmash();
		audio.PlayOneShot(clips[17]);
		GameObject spawnedFireball = (GameObject) Instantiate(this.fireball, hammerTrigger.transform.position, transform.rotation);
		spawnedFireball.transform.LookAt(oilSpillBox.transform);
		spawnedFireball.transform.Translate(Vector3.forward * 1);
		spawnedFireball.transform.Rotate(new Vector3(0f, Random.Range(-5f, 5f), 0f));
		yield return new WaitForSeconds(1.5f);
		fireTriggered = true;
		blockingRotor.gameObject.SetActiveRecursively(true);
		rotorBlock.collider.isTrigger = false;
		yield return 0;
	}

	/// <summary>
	/// Spins down from the balcony along two speed-based moves, first to rampEndGoto and then to
	/// rampBottomGoto. Speed is currentPhase*0.5+4, giving 4.5, 5 and 5.5 units a second. Touching
	/// the player during the spin deals 666 through EnteredSpinZone, and the EnteredRampBottom
	/// message cuts the descent short.
	/// </summary>
	private IEnumerator BalconyStrafe(float speed)
	{
		topSpinning = true;
		bool movingPlayersLeft = true;
		AnimSpin();
		audio.clip = clips[16];
		audio.loop = true;
		audio.Play();
		spinEmitter.emit = true;
		enteredRampBottom = false;
		MoveToPoint(rampEndGoto.position, speed);
		while(waitingForItween)
		{
			if(enteredRampBottom)
			{
				rotorBlock.collider.isTrigger = false;
				AnimIdle();
				audio.PlayOneShot(clips[2]);
				spinEmitter.emit = false;
				topSpinning = false;
				// The tween is stopped and the flag cleared by hand, so the wait loop exits on the
				// same frame instead of waiting for a callback.
				iTween.Stop(gameObject);
				waitingForItween = false;
			}
			yield return 0;
		}
		// The second leg runs only if the first did not already end at the ramp bottom.
		if(!enteredRampBottom)
		{
			MoveToPoint(rampBottomGoto.position, speed);
			while(waitingForItween)
			{
				if(enteredRampBottom)
				{
					rotorBlock.collider.isTrigger = false;
					AnimIdle();
					audio.PlayOneShot(clips[2]);
					spinEmitter.emit = false;
					topSpinning = false;
					iTween.Stop(gameObject);
					waitingForItween = false;
				}
				
				yield return 0;
			}
		}
		
		// Both paths end here, resetting spin state before the helipad return with 5.5 s of
		// travel.
		audio.Stop();
		topSpinning = false;
		AnimIdle();
		audio.PlayOneShot(clips[2]);
		spinEmitter.emit = false;
		yield return StartCoroutine(GotoHelipad(5.5f));
		yield return 0;
	}

	/// <summary>
	/// Spawns shocks at the hammer's x and z and at height ySpawn. More than one shock fans out
	/// evenly: 3 shocks with extent 25 turn -25, 0 and 25 degrees. A single shock takes its own
	/// branch, which avoids dividing by shockCount-1 = 0; a count of 0 or less spawns nothing.
	/// </summary>
	public void SpawnShocks(int shockCount, float shockAngleExtent, float shockSpeed, float ySpawn)
	{
		if(shockCount == 1)
		{
			GameObject single = (GameObject) Instantiate(shockBall.gameObject, new Vector3(hammerEnd.position.x, ySpawn, hammerEnd.position.z), transform.rotation);
			single.GetComponent<Shockwave>().speed = shockSpeed;
		}
		else
		{
			for(int i = 0; i < shockCount; i++)
			{
				GameObject shock = (GameObject) Instantiate(shockBall.gameObject, new Vector3(hammerEnd.position.x, ySpawn, hammerEnd.position.z), transform.rotation);
				shock.transform.Rotate(0f, Mathf.Lerp(-shockAngleExtent, shockAngleExtent, ((float)i)/(shockCount-1)), 0f);
				shock.GetComponent<Shockwave>().speed = shockSpeed;
			}
		}
	}

	public void EnteredRampBottom()
	{
		enteredRampBottom = true;
	}

	/// <summary>
	/// Each flag is cleared on contact so a spin hurts the player once: 2 for the ground spin and
	/// 666 for the balcony spin. Clearing spinning also ends SpinInSquare on its next pass.
	/// </summary>
	public void EnteredSpinZone()
	{
		if(spinning)
		{
			spinning = false;
			player.SendMessage("ApplyDamage", 2, SendMessageOptions.DontRequireReceiver);
		}
		if(topSpinning)
		{
			topSpinning = false;//no more spinning!
			player.SendMessage("ApplyDamage", 666, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Switching damaging off first means one swing damages the player once.
	/// </summary>
	public void HitByHammer()
	{
		hammerTrigger.damaging = false;
		player.SendMessage("ApplyDamage", 2, SendMessageOptions.DontRequireReceiver);
	}

	public void ItweenOperationFinished()
	{
		waitingForItween = false;
	}

	/// <summary>
	/// Moves at a fixed speed rather than a fixed time, so the duration is distance over speed: 10
	/// units at speed 4 takes 2.5 s. It sets the shared wait flag, which its oncomplete clears.
	/// </summary>
	public void MoveToPoint(Vector3 position, float speed)
	{
		waitingForItween = true;
		ht.Add("position", position);
		ht.Add("easetype", iTween.EaseType.linear);
		ht.Add("speed", speed);
		ht.Add("oncompletetarget", gameObject);
		ht.Add("oncomplete", "ItweenOperationFinished");
		iTween.MoveTo(gameObject, ht);
		ht.Clear();
	}

	/// <summary>
	/// Sets no wait flag, so callers use it alongside a tracked move.
	/// </summary>
	public void RotateToPoint(Transform point, float time)
	{
		ht.Add("rotation", point);
		ht.Add("easetype", iTween.EaseType.linear);
		ht.Add("time", time);
		iTween.RotateTo(gameObject, ht);
		ht.Clear();
	}

	/// <summary>
	/// Turns only about y toward where the player stood at call time, and sets the wait flag that
	/// its oncomplete clears.
	/// </summary>
	public void RotateToPlayer(float time)
	{
		waitingForItween = true;
		ht.Add("looktarget", player.transform.position);
		ht.Add("axis", "y");
		ht.Add("easetype", iTween.EaseType.linear);
		ht.Add("time", time);
		ht.Add("oncompletetarget", gameObject);
		ht.Add("oncomplete", "ItweenOperationFinished");
		iTween.LookTo(gameObject, ht);
		ht.Clear();
	}

	public void InstantRotateToPlayer()
	{
		transform.LookAt(player.transform.position);
		// Keeps only the yaw from LookAt, so the boss never tilts when the player is higher or
		// lower.
		transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
	}

	/// <summary>
	/// The stamp alone also blocks GrenadeDamage for timeVulnerable seconds, even while the flag
	/// waits for a strafe coroutine to read it.
	/// </summary>
	public void HitByRocket()
	{
		hitByRocket = true;
		timeBecameVulnerable = Time.time;
	}

	/// <summary>
	/// Ignored during the balcony top spin and while the weak spot is open, so Vulnerable keeps its
	/// caps. Otherwise every running coroutine, including any attack in progress, is dropped, and
	/// MainLoop restarts straight into the stun branch.
	/// </summary>
	public void GrenadeDamage()
	{
		if(!topSpinning && Time.time >= timeBecameVulnerable + timeVulnerable)
		{
			grenadeHitTime = Time.time;
			hitByGrenade = true;
			spinEmitter.emit = false;
			transform.Translate(Vector3.zero);
			StopAllCoroutines();
			StartCoroutine(MainLoop());
		}
	}

	public void ExitRotorTrigger()
	{
	}

	/// <summary>
	/// Only plays effects: it stops the hammer emitter, plays a clip and starts predeath. The
	/// fight's end runs through Vulnerable and Death.
	/// </summary>
	public override void Kill()
	{
		hammerEmitter.emit = false;
		audio.PlayOneShot(clips[1]);
		AnimPredeath();
	}

	public void AnimIdle()
	{
		animation.CrossFade("idle");
	}

	public void AnimSpin()
	{
		animation.CrossFade("spin");
	}

	public void AnimStaticSpin()
	{
		animation.CrossFade("staticspin");
	}

	public void AnimCharge()
	{
		animation.CrossFade("charge");
	}

	/// <summary>
	/// After the smash finishes, idle is queued with a 0.3 s blend, so callers need not return the
	/// boss to idle themselves.
	/// </summary>
	public void AnimOverhandSmash()
	{
		animation.CrossFade("overhandsmash");
		animation.CrossFadeQueued("idle", 0.3f, QueueMode.CompleteOthers);
	}

	public void AnimShockwave()
	{
		animation.CrossFade("shockwave");
		animation.CrossFadeQueued("idle", 0.3f, QueueMode.CompleteOthers);
	}

	public void AnimTaunt()
	{
		animation.CrossFade("taunt");
		animation.CrossFadeQueued("idle", 0.3f, QueueMode.CompleteOthers);
	}

	public void AnimRun()
	{
		animation.CrossFade("run");
	}

	public void AnimPredeath()
	{
		// predeath plays first, then finishhim follows once it completes.
		animation.CrossFade("predeath");
		animation.CrossFadeQueued("finishhim", 0.3f, QueueMode.CompleteOthers);
	}

	public void AnimDeath()
	{
		animation.CrossFade("death");
	}

	/// <summary>
	/// Editor-only path previews: red for the balcony route, green for the helipad route, and blue
	/// for the front camera's flyby marks.
	/// </summary>
	void OnDrawGizmos()
	{
		Vector3[] balconyPath = new Vector3[3];
		balconyPath[0] = transform.position;
		balconyPath[1] = balconyGotoCurve.position;
		balconyPath[2] = balconyGoto.position;
		iTween.DrawPathGizmos(balconyPath, Color.red);
		Vector3[] helipadPath = new Vector3[3];
		helipadPath[0] = transform.position;
		helipadPath[1] = helipadGotoCurve.position;
		helipadPath[2] = helipadGoto.position;
		iTween.DrawPathGizmos(helipadPath, Color.green);

		Vector3[] balconyGazePath = new Vector3[4];
		balconyGazePath[0] = frontCameraPos.position;
		balconyGazePath[1] = balconyFlyby1.position;
		balconyGazePath[2] = balconyFlyby2.position;
		balconyGazePath[3] = balconyFlyby3.position;
		iTween.DrawPathGizmos(balconyGazePath, Color.blue);
	}

	/// <summary>
	/// The parameter means invulnerable: true turns god mode and the health bar's shield on, and
	/// false opens the boss to damage.
	/// </summary>
	private void Vulnerability(bool invulnerable)
	{
		if(!invulnerable)
		{
			hpCharacter.godMode = false;
			healthBar.shielded = false;
		}
		else
		{
			hpCharacter.godMode = true;
			healthBar.shielded = true;
		}
	}
}
