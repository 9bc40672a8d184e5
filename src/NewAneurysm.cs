/*
 * Runs a boss fight as a coroutine state machine. Awake either shows the intro cutscene or, past
 * the first checkpoint, starts the fight at once. TriggerFight sets started and launches Main,
 * which loops over currentState and runs one behavior coroutine per state to completion; each
 * behavior picks the next state through ChangeStateNoReset before it returns, while ChangeState
 * stops every coroutine and restarts Main. Attacks land damage through hammer hit checks, overlap
 * spheres, the spin zone's colliders and spawned shockwave spheres. Below a tenth of health the
 * boss is stunned until health reaches zero, then the death animation and outro play.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NewAneurysm : KillCommand 
{
	public GameObject introCutscene;
	public GameObject outroCutscene;
	
	public GameObject idiotShockwave;
	/// <summary>
	/// AttackLogic uses ShortAttackLogic at or inside this distance; beyond it LongAttackLogic is
	/// used, which always returns the shockwave code 3.
	/// </summary>
	public float shortAttackRange = 8.0f;
	/// <summary>
	/// IdleLogic's distance bands: at or inside shortLogicRange, up to mediumLogicRange, and
	/// beyond.
	/// </summary>
	public float shortLogicRange = 6.0f;
	public float mediumLogicRange = 20.0f;
	public AneurismSounds sounds;

	public AudioSource musicSource;
	public AudioClip musicLoop;
	public AudioSource ambience;

	public Transform fightStartPosition;

	/// <summary>
	/// Serializable so the clip set shows in the inspector as one nested group.
	/// </summary>
	[System.Serializable]
	public class AneurismSounds
	{
		public AudioClip hammerHit;
		public AudioClip taunt;
		public AudioClip charge;
		public AudioClip shockwave;
		public AudioClip slam;
		public AudioClip sweep;
		public AudioClip whirlwind;
		public AudioClip stunned;
		public AudioClip death;
	}
	
	HPCharacter hp;
	Transform player;
	Transform myTransform;

	public GameObject hammerHead;
	public AneurismHammer hammerBlade;
	AneurismHammer hammer;
	CharacterController character;
	
	/// <summary>
	/// Set by TriggerFight or the F12 key; Main only loops while it is true, and LateUpdate only
	/// pins the height after it is set.
	/// </summary>
	bool started;
	
	public FatBroSpinZone spinZone;
	public bool lookingAtPlayer;
	
	public GameObject healthBarBorder;
	
	public ParticleEmitter jetFlames;
	
	/// <summary>
	/// Main dispatches on these values; dead has an empty case, so Main just yields a frame each
	/// pass.
	/// </summary>
	enum State
	{
		idle,
		moving,
		attacking,
		stunned,
		dead,
		taunt
	}
	
	State currentState;
	State lastState;
	
	float debugDelay;
	
	
	//AttackParams
	public float slamDamage = 1.0f;
	public float slamShockDamage = 0.5f;
	public float slamShockRadius = 4.0f; 
	public float postSlamDelay = 0.5f;
	/// <summary>
	/// Stamped when the fight starts and when AttackLogic begins; IdleLogic adds the seconds beyond
	/// 20 since this time to its random roll.
	/// </summary>
	float lastAttackTime;
	/// <summary>
	/// Each attack stamps this when its active part ends, and its post-attack wait is measured from
	/// here.
	/// </summary>
	float timeLastAttackEnded;
	
	public float sweepDamage = 1.0f;
	public float postSweepDelay = 1.25f;
	
	public float innerWhirlwindRadius = 2.0f;
	public float outerwhirlwindRadius = 5.0f;
	public float innerWhirlwindDamage = 2.5f;
	public float outerWhirlwindDamage = 1.5f;
	public float whirlwindDuration = 4.0f;
	public float whirlwindForce = 100.0f;
	public float whirlwindTickDelay = 0.2f;
	float lastWhirlwindTick;
	public float postWhirlWindDelay = 1.5f;
	
	public float shockwaveDamage = 3.0f;
	public float shockwaveSpeed = 2.0f;
	public float preShockDelay = 0.5f;
	public float postShockDelay = 2.0f;
	
	public float chargeSpeed = 8.5f;
	
	int attackCount;
	/// <summary>
	/// Whirlwind is allowed while this is 2 or less, so at most three run back to back; a fourth
	/// whirlwind choice does nothing and resets both counters.
	/// </summary>
	int whirlwindsInARow = 0;
	int shockwavesInARow = 0;
	
	
	/// <summary>
	/// Set in Start to the shockwaveSmash clip length plus half a second.
	/// </summary>
	float shockwaveTime;
	float slamTime;
	float slamEntry;
	public GameObject slamShockwave;
	public Transform slamImpactLocation;
	
	float sweepTime;
	float sweepEntry;
	
	public GameObject shockwaveSpheres;
	public Transform shockwaveImpactPoint;
	float shockwaveEntry;
	bool whirlwind;
	
	AutoWayPoint curWayPoint;
	AutoWayPoint lastWayPoint;
	
	// Use this for initialization
	void Awake () 
	{
		// Checkpoint 0 plays the intro cutscene; any other checkpoint swaps ambience for looping
		// music, moves the boss to fightStartPosition and starts the fight immediately.
		if (CheckpointManager.currentCheckpoint == 0)
		{
			introCutscene.SetActiveRecursively(true);
		}
		else
		{
			ambience.Stop();
			
			musicSource.loop = true;
			musicSource.clip = musicLoop;
			musicSource.Play();
			
			transform.position = fightStartPosition.position;
			transform.rotation = fightStartPosition.rotation;
			
			TriggerFight();
		}
	}
	
	void Start()
	{
        character = GetComponent<CharacterController>();
		hp = GetComponent<HPCharacter>();
        player = GameObject.FindWithTag("PlayerTarget").transform;
        myTransform=gameObject.transform;
		hammer = hammerHead.GetComponent<AneurismHammer>();
		
		// Clip lengths are cached once; SweepAttack ends its hit window at sweepTime and Shockwave
		// waits on shockwaveTime.
		slamTime = animation["slam"].length;
		shockwaveTime = animation["shockwaveSmash"].length + 0.5f;
		sweepTime = animation["wideArc"].length;
	}
	
	// Update is called once per frame
    void Update ()
	{
		//Debuging
		if(Input.GetKey(KeyCode.F12) && !started)	//Quick start the fight
		{
			started = true;
			TriggerFight();
		}
		// ChangeState stops all coroutines, so this drops any attack in progress and restarts Main
		// from idle.
		if(Input.GetKey(KeyCode.F11))	//Kick me back to idle state
		{
			ChangeState(State.idle);
		}
		
		//Rotation
		if(lookingAtPlayer == true)
		{
			// LookUpdate turns the boss toward the player a little each frame; the next line
			// removes pitch and roll so it only turns about the vertical axis.
			iTween.LookUpdate(gameObject, player.position, 2.5f);
			transform.localEulerAngles = new Vector3(0.0f, transform.localEulerAngles.y, 0.0f);
		}
		
		
		
	}
	
	void LateUpdate()
	{
		//Sets this boss fella Forever on the ground
		if(started == true)
		{
			// Height is forced to a fixed value every frame after the fight starts, so
			// CharacterController moves never lift or sink the boss.
			transform.position = new Vector3(transform.position.x, 47.10899f, transform.position.z);
		}
	}
	
	
	
	//Behavors
	
	IEnumerator Main()
	{
        // If started is false Main ends at once; TriggerFight sets it before starting Main.
        if (started == true)
		{
			while(true)
			{
				// Each case waits for its behavior coroutine to finish; that coroutine has already
				// written the next currentState.
				switch(currentState)
				{
					case State.taunt:
						yield return StartCoroutine(Taunt());
					break;
					
					case State.idle:
					//This is the idle state
						animation.CrossFadeQueued("attackIdleLoop");
						yield return StartCoroutine(IdleLogic());
					break;
					
					case State.moving:
					//Aims towards the player
						yield return StartCoroutine(Movement());
					break;
					
					case State.attacking:
						//Throws out attack, sid-based behavior tree
						yield return StartCoroutine(AttackLogic());
					break;
					
					case State.stunned:
					//Throws out Stun flourish
						yield return StartCoroutine(Stunned());
					break;
					
					case State.dead:
						
					break;
				}
				// A one-frame yield between states keeps a state with no work, such as dead, from
				// looping within a single frame.
				yield return 0;
			}
		}
	
	}
	
	
	
	IEnumerator IdleLogic()
	{
		Muse.Log("check idle logic");
		// ChangeState stops every coroutine, this one and the Main awaiting it included, and
		// starts a fresh Main in the stunned state.
		if(hp.health/hp.maxHealth < 0.1f)
		{
			Muse.Log("?>????!?!?");
		
			ChangeState(State.stunned);
			yield return 0;
		}
		
		int logicSelection=0;
		float range = 0.0f;
		range = DistanceToPlayer();
		if(range <= shortLogicRange)
		{
			Muse.Log("short range");
			logicSelection = 2;
		}
		else if(range <= mediumLogicRange && range > shortLogicRange)
		{
			Muse.Log("medium range");
			//Have some bias forwards
			
			//Find last attack and consider the time elapsed since.
			float attackTimeModifier = Time.time - lastAttackTime;
			if(attackTimeModifier>20)
			{
				attackTimeModifier = attackTimeModifier - 20;
			}
			else
			{
				attackTimeModifier = 0;
			}
			// The integer overload excludes its upper bound, so the roll is 1 to 100.
			int selection = Random.Range(1,101);
			selection = selection +(int)(attackTimeModifier +0.5f);
			if(selection == 101)
			{
				selection = 100;
			}
			// Dividing by 50 and adding 0.99 before truncating rounds up: a roll of 50 gives 1.99
			// and truncates to 1, while 51 gives 2.01 and truncates to 2; the result is then
			// clamped to 1 or 2.
			float logic = ((float)selection /50.0f);
			logicSelection = (int)(logic+.99f);
			if(logicSelection <= 0)
			{
				logicSelection = 1;
			}
			else if(logicSelection >= 3)
			{
				logicSelection = 2;
			}
			
		}
		else
		{
			Muse.Log("long range");
			//Have some bias forwards
			
			//Find last attack and consider the time elapsed since.
			float attackTimeModifier = Time.time - lastAttackTime;
			if(attackTimeModifier>20)
			{
				attackTimeModifier = attackTimeModifier - 20;
			}
			else
			{
				attackTimeModifier = 0;
			}
			int selection = Random.Range(1,101);
			selection = selection +(int)(attackTimeModifier +0.5f);
			if(selection == 101)
			{
				selection = 100;
			}
			// Dividing by 25 makes 1 to 25 give 1, while 26 and above give 2 or more and are
			// clamped to 2.
			float logic = ((float)selection /25.0f);
			logicSelection = (int)(logic+.99f);
			if(logicSelection <= 0)
			{
				logicSelection = 1;
			}
			else if(logicSelection >= 3)
			{
				logicSelection = 2;
			}
			
		}
		
		// A coin flip picks moving or attacking; NoReset lets the current Main keep running and
		// pick the state up on its next pass.
		if(Random.Range(0, 2) == 0)
		{
			debugDelay = Time.time;
			ChangeStateNoReset(State.moving);
		}
		else
		{
			ChangeStateNoReset(State.attacking);
		}		
		yield return 0;
	}
	
	/// <summary>
	/// Holds the taunt for 1.2 times its clip length, then one second of idle loop, before handing
	/// over to idle.
	/// </summary>
	IEnumerator Taunt()
	{
		audio.loop = false;
		audio.clip = sounds.taunt;
		audio.Play();
		lookingAtPlayer = true;
		animation.CrossFade("taunt");
		float timing = animation["taunt"].length * 1.2f;
		float tauntTime = Time.time;
		while(Time.time < timing + tauntTime)
		{
			yield return 0;
		}
		animation.CrossFade("attackIdleLoop");
		yield return new WaitForSeconds(1.0f);
		ChangeStateNoReset(State.idle);
		lookingAtPlayer = false;
		yield return 0;
	}
	
	/// <summary>
	/// Moves toward the player for at most 2.5 seconds per call, then returns to idle.
	/// </summary>
	IEnumerator Movement()
	{
		bool done = false;
		
		Vector3 lastPosition = transform.position;
		int framesInSpot = 0;

		// When CheckPath's sphere cast toward the player hits something, the boss charges straight
		// ahead; otherwise it follows the waypoint graph.
		bool clear = CheckPath();
		Vector3 targetPos = player.position;
		
		float timeStartedMove = Time.time;
		
		// In the straight branch Update's LookUpdate steers the boss, so the forward move below
		// heads toward the player.
		lookingAtPlayer = clear;
		
		while(!done)
		{
			if(clear == true)
			{
				Vector3 forward = transform.TransformDirection(Vector3.forward);
				Vector3 direction = forward * chargeSpeed;
				// Vertical motion is zeroed; height is held by LateUpdate instead.
				direction.y = 0;
				animation.CrossFade("chargeLoop");
				character.Move(direction * Time.deltaTime);
				
				if(Vector3.Distance(transform.position, player.position) <= 5.0f)
				{
					done = true;
				}
				
				// lastPosition is the start of the move, so this counts frames spent within 1 unit
				// of where the move began; after 10 such frames clear becomes false and the next
				// pass uses the waypoint branch.
				if(Vector3.Distance(transform.position, lastPosition) <= 1.0f)
				{
					framesInSpot++;
					if(framesInSpot >= 10)
					{
						clear = false;
					}
				}
				else
				{
					framesInSpot = 0;
				}
				
				if(Time.time >= timeStartedMove + 2.5f)
				{
					done = true;
				}
			}
			
			else
			{
				// Plans from the waypoint nearest the boss to the one nearest the player.
				AutoWayPoint curPoint = AutoWayPoint.FindClosest(transform.position);
				AutoWayPoint target = AutoWayPoint.FindClosest(player.position);
				MUSEPath path = PathFinder.FindPath(transform.position, curPoint, curPoint, target);
				
				bool move = true;
				while(move == true)
				{
					bool moving = true;
					if(path == null)
					{
						done = true;
						moving = false;
						move = false;
						Muse.Log("no path!!");
					}
					else if(path.points.Count == 0)
					{
						done = true;
						moving = false;
						move = false;
						Muse.Log("no path!!");
					}
					else
					{
						curPoint = (AutoWayPoint) path.points[0];
					}
					
					
					while(moving == true)
					{
						
						
						lookingAtPlayer = false;
						// Facing is set straight at the waypoint and flattened, with
						// lookingAtPlayer off so Update does not turn it back.
						transform.LookAt(curPoint.transform);
						transform.localEulerAngles = new Vector3(0.0f, transform.localEulerAngles.y, 0.0f);
						
						Vector3 forward = transform.TransformDirection(Vector3.forward);
						Vector3 direction = forward * chargeSpeed;
						direction.y = 0;
						animation.CrossFade("chargeLoop");
						character.Move(direction * Time.deltaTime);
						
						// Reaching a waypoint removes it and leaves both inner loops; done is then
						// set after the outer loop, so each call advances at most one waypoint.
						if(Vector3.Distance(transform.position, curPoint.transform.position) <= 1.5f)
						{
							moving = false;
							move = false;
							path.points.RemoveAt(0);
							if(path.points.Count > 0)
							{
								curPoint = (AutoWayPoint) path.points[0];
							}
							Muse.Log("i found paf");
						}
						
						// Getting within 5 units of the player or passing the 2.5 second limit
						// ends the move as in the straight branch.
						if(Vector3.Distance(transform.position, player.position) <= 5.0f)
						{
							done = true;
							move = false;
							moving = false;
							Muse.Log("near sid!");
						}
						
						if(Vector3.Distance(transform.position, lastPosition) <= 1.0f)
						{
							framesInSpot++;
							// Here two frames near the start position are enough to mark the boss
							// stuck; this only sets clear and does not leave the loop.
							if(framesInSpot >= 2)
							{
								clear = false;
								Muse.Log("got stuck!");
							}
						}
						else
						{
							framesInSpot = 0;
						}
						
						if(Time.time >= timeStartedMove + 2.5f)
						{
							done = true;
							move = false;
							moving = false;
							Muse.Log("out of time!");
						}
						
						yield return 0;
					}
					Muse.Log("YIELD!!!!!" + moving + " " + move);
					yield return 0;					
				}
				done = true;		
			}
			
			yield return 0;
		}
		
		// Back to idle, which rolls a new choice.
		ChangeStateNoReset(State.idle);
		
		yield return 0;
	}
	
	IEnumerator AttackLogic()
	{
		int attackValue = 0;
		lastAttackTime = Time.time;
		// Stun also waits until the boss health bar has finished charging.
		if(hp.health/hp.maxHealth < 0.1f && !healthBarBorder.GetComponent<BossHealthBar>().charging)
		{
			ChangeState(State.stunned);
			yield return 0;
		}
		
		if(DistanceToPlayer() <= shortAttackRange)
		{
			attackValue = ShortAttackLogic();
		}
		else
		{
			attackValue = LongAttackLogic();
		}
		
		// Attack codes: 0 slam, 1 sweep, 2 whirlwind, 3 shockwave, 4 charge.
		if(attackValue == 0)
		{
			//Slam
			yield return StartCoroutine(SlamAttack());
			shockwavesInARow = 0;
			Muse.Log("done slam attack");
			whirlwindsInARow = 0;
		}
		else if(attackValue == 1)
		{
			
			Muse.Log("Sweep");
			whirlwindsInARow = 0;
			yield return StartCoroutine(SweepAttack());
			shockwavesInARow = 0;
		}
		else if(attackValue == 2)
		{
			//whirlwind attack
			if(whirlwindsInARow <= 2)
			{
				yield return StartCoroutine(WhirlwindAttack());
				shockwavesInARow = 0;
				whirlwindsInARow++;								
			}
			else
			{
				whirlwindsInARow = 0;
				shockwavesInARow = 0;
			}
		}
		else if(attackValue == 3)
		{
			yield return StartCoroutine(Shockwave());
			shockwavesInARow++;
			whirlwindsInARow = 0;
		}
		else if(attackValue == 4)
		{
			//Charge attack
			yield return StartCoroutine(Charge());
			shockwavesInARow = 0;
			whirlwindsInARow = 0;
		}
		
		
		yield return 0;
	}
	
	//AttackLogic Helpers
	int ShortAttackLogic()
	{
		// Rolls a value from health and from the angle between the boss's facing and the player,
		// clamps it to 0 to 9, then maps 0 to 4 to slam, 5 to 7 to sweep and 8 to 9 to whirlwind.
		int choice = 0;
		if(HealthRatio() <=0.3)
		{
			//low health
			if(SidPositionAround() <=60.0f)
			{
				// Low health, player in front: 0 to 9 plus 2 gives 2 to 11, clamped to 9, so slam,
				// sweep or whirlwind.
				choice = (Random.Range(0, 10) + 2);
			}
			else if(SidPositionAround() <=120.0f && SidPositionAround() > 60.0f)
			{
				choice = (Random.Range(0, 7) + 4);			
			}
			else
			{
				// Low health, player behind: 7 to 11, clamped to 9, so only sweep or whirlwind.
				choice = (Random.Range(0, 5) + 7);
			}
			
		}
		else
		{
			//normal
			if(SidPositionAround() <=60.0f)
			{
				// Normal health, player in front: -1 to 8, clamped to 0, so slam is most likely
				// and 8 is the only whirlwind value.
				choice = (Random.Range(0, 10) - 1);
			}
			else if(SidPositionAround() <=120.0f && SidPositionAround() > 60.0f)
			{
				choice = (Random.Range(0, 7) + 2);			
			}
			else
			{
				// Normal health, player behind: 5 to 9, so no slam.
				choice = (Random.Range(0, 5) + 5);
			}
			
		}
		if(choice > 9)
		{
			choice = 9;
		}
		if(choice < 0)
		{
			choice = 0;
		}
		//now our logic lookup
		
		if(choice >= 0 && choice<=4)
		{
			choice = 0;
		}
		else if(choice >= 5 && choice<=7)
		{
			choice = 1;
		}
		else
		{
			choice = 2;
		}
		return choice;
	}
	int LongAttackLogic()
	{
		int choice = 0;
		choice = 3;
		return choice;
	}
	
	/// <summary>
	/// After a half-second wind-up, spins for up to whirlwindDuration, applying hits every
	/// whirlwindTickDelay to whatever the spin zone currently holds.
	/// </summary>
	IEnumerator WhirlwindAttack()
	{
		audio.loop = true;
		audio.clip = sounds.whirlwind;
		audio.Play();
		lookingAtPlayer = false;
		bool done = false;
		yield return new WaitForSeconds(0.5f);
		float timeEntered = Time.time;
		lastWhirlwindTick = Time.time;
		spinZone.enabled = true;
		hammer.transform.parent.GetComponent<TrailRenderer>().enabled = true;
		
		while(!done)
		{
			animation["whirlwindLoop"].speed = 1.5f;
			animation.CrossFade("whirlwindLoop");
			
			
			if(Time.time >= lastWhirlwindTick + whirlwindTickDelay)
			{
				List<Collider> colliders = spinZone.colliders;
				foreach(Collider col in colliders)
				{
					// Skips the boss's own collider.
					if(col == collider)
					{
						
					}
					else
					{
						if(Vector3.Distance(transform.position, col.transform.position) <= innerWhirlwindRadius)
						{
							// Inside the inner radius the player takes innerWhirlwindDamage and
							// any other HPCharacter takes a flat 70.
							if(col.GetComponent<HPCharacter>())
							{
								if(col.tag == "Player")
								{
									col.GetComponent<HPCharacter>().ApplyDamage(innerWhirlwindDamage);
								}
								else
								{
									col.GetComponent<HPCharacter>().ApplyDamage(70.0f);
								}
							}
						}
						else
						{
							
							
							// Outside the inner radius a rigidbody is pushed outward; only objects
							// without one take outer damage.
							if(col.rigidbody)
							{
								col.rigidbody.AddExplosionForce(200.0f, transform.position, outerwhirlwindRadius);
								
							}
							else if(col.GetComponent<HPCharacter>())
							{
								col.GetComponent<HPCharacter>().ApplyDamage(outerWhirlwindDamage);
							}
						}
					}
				}
				
				lastWhirlwindTick = Time.time;
			}
			
			if(Time.time >= timeEntered + whirlwindDuration)
			{
				done = true;
				timeLastAttackEnded = Time.time;
			}
			
			// Once half the duration has passed, the spin ends early if the player is more than 5
			// units away.
			if(Vector3.Distance(transform.position, player.position) > 5.0f && Time.time >= timeEntered + whirlwindDuration/2.0f)
			{
				done = true;
				timeLastAttackEnded = Time.time;
			}
			
			yield return 0;
		}
		
		audio.Stop();
		hammer.transform.parent.GetComponent<TrailRenderer>().enabled = false;
		animation.CrossFade("attackIdleLoop");
		lookingAtPlayer = true;
		while(Time.time < timeLastAttackEnded + postWhirlWindDelay)
		{
			yield return 0;
		}
		
		// The spin zone stays enabled through the recovery pause and is turned off only after it.
		spinZone.enabled = false;
		ChangeStateNoReset(State.idle);
		yield return 0;
	}
	
	/// <summary>
	/// Keeps the hammer's slam check on for 1.9 seconds, applies the area impact, waits 1.225
	/// seconds of recovery, then postSlamDelay in the idle pose.
	/// </summary>
	IEnumerator SlamAttack()
	{
		lookingAtPlayer = false;
		slamEntry = Time.time;
		bool done = false;

		hammer.SlamCheck(true);
		animation.CrossFade("slam");
		audio.loop = false;
		audio.clip = sounds.slam;
		audio.Play();
		
		while(!done)
		{
			if(Time.time > slamEntry + 1.90f)
			{
				hammer.SlamCheck(false);
				done = true;
			}
			yield return 0;
		}
		
		SlamImpact();
		
		done = false;
		slamEntry = Time.time;
		
		while(!done)
		{
			if(Time.time > slamEntry + 1.225f)
			{
				done = true;
				timeLastAttackEnded = Time.time;
			}
			yield return 0;
		}
		
		lookingAtPlayer = true;
		animation.CrossFade("attackIdleLoop");
		while(Time.time < timeLastAttackEnded + postSlamDelay)
		{
			yield return 0;
		}

		ChangeStateNoReset(State.idle);
		yield return 0;
	}
	
	/// <summary>
	/// Winds up for 0.75 seconds, then keeps the blade's sweep check on until sweepTime after
	/// entry, then waits postSweepDelay.
	/// </summary>
	IEnumerator SweepAttack()
	{
		lookingAtPlayer = true;
		sweepEntry = Time.time;
		bool done = false;	
		
		animation.CrossFade("wideArc");
		while(!done)
		{
			if(Time.time > sweepEntry + 0.75f)
			{
				// break leaves done false, so the hit-window loop below still runs.
				break;
			}
			yield return 0;
		}
		//Play sweep sound
		audio.clip = sounds.sweep;
		audio.loop = false;
		audio.Play();
		hammerBlade.SweepCheck(true);
		
		while(!done)
		{
			if(Time.time > sweepEntry + sweepTime)
			{
				hammerBlade.SweepCheck(false);
				timeLastAttackEnded = Time.time;
				done = true;
			}
			yield return 0;
		}	
		while(Time.time < timeLastAttackEnded + postSweepDelay)
		{
			yield return 0;
		}
		ChangeStateNoReset(State.idle);
		yield return 0;
	}
	
	IEnumerator Charge()
	{
		audio.loop = true;
		audio.clip = sounds.charge;
		audio.Play();
		RotateToSid();
		lookingAtPlayer = false;
		//Get our target position
		bool isClear = CheckPath();
		Vector3 chargeTo = transform.position;
		// This local 15 hides the chargeSpeed field, so a charge moves faster than Movement does.
		float chargeSpeed = 15.0f;
		if(isClear == true)
		{
			chargeTo = player.position;
		}
		Vector3 lastPos = transform.position;
		int stuckCount = 0;
		bool isStuck = false;
		// If CheckPath returns false the loop is skipped and the swing below happens in place.
		while(isClear == true)
		{
			Vector3 forward = transform.TransformDirection(Vector3.forward);
			Vector3 direction = forward * chargeSpeed;
			direction.y = 0;
			animation.CrossFade("chargeLoop");
			character.Move(direction * Time.deltaTime);
			
			// lastPos is the start of the charge, so ten frames within 0.05 of it end the charge.
			if(Vector3.Distance(transform.position, lastPos) <=0.05f)
			{
				stuckCount = stuckCount +1;
				if(stuckCount >=10)
				{
					isStuck = false;
					isClear = false;
				}
			}
			else
			{
				stuckCount = 0;
			}
			
			if(Vector3.Distance(transform.position, player.position) <= 4.0f)
			{
				isClear = false;
			}
			yield return 0;
		}
		
		// isStuck stays false on every path here, so every charge ends with the 0.75 second hammer
		// check and a 2 second idle pause.
		if(isStuck == false)
		{
			hammer.SweepCheck(true);
			bool done = false;

			float chargeAttackEntry = Time.time;
			while(!done)
			{
				if(Time.time >= chargeAttackEntry + 0.75f)
				{
					done = true;
					hammer.SweepCheck(false);
				}
				yield return 0;
			}
			float chargeDelayEntry = Time.time; //to cut it off at the pass
			animation.CrossFade("idle");
			while(Time.time <= chargeDelayEntry + 2.0f)
			{
				
				yield return 0;
			}
			
		}		
		audio.Stop();
		ChangeStateNoReset(State.idle);
		yield return 0;
	}
	/// <summary>
	/// Wind-up, a timed sound, then ShockImpact at the impact point, followed by the rest of the
	/// clip and postShockDelay.
	/// </summary>
	IEnumerator Shockwave()
	{
		lookingAtPlayer = true;
		shockwaveEntry = Time.time;
		bool done = false;
		
		
		animation.CrossFade("shockwaveSmash");
		// With the default preShockDelay of 0.5 the sound starts 0.1 seconds into the animation.
		yield return new WaitForSeconds(preShockDelay - .4f);
		audio.loop = false;
		audio.clip = sounds.shockwave;
		audio.Play();
		while(Time.time < shockwaveEntry + preShockDelay)
		{
			yield return 0;
		}
		
		lookingAtPlayer = false;
		ShockImpact(shockwaveImpactPoint.position);
		
		while(!done)
		{
			if(Time.time > shockwaveEntry + shockwaveTime)
			{
				done = true;
			}
			
			yield return 0;
		}
		timeLastAttackEnded = Time.time;
		animation.CrossFade("attackIdleLoop");
		lookingAtPlayer = true;
		while(Time.time < timeLastAttackEnded + postShockDelay)
		{
			yield return 0;
		}
		ChangeStateNoReset(State.idle);
		yield return 0;
	}
	/// <summary>
	/// Loops the stunned clip until something else brings health to zero, then plays the death.
	/// </summary>
	IEnumerator Stunned()
	{
		audio.loop = true;
		audio.clip = sounds.stunned;
		audio.Play();
		
		lookingAtPlayer = false;
		animation.CrossFade("finishHimLoop");
		
		while(hp.health > 0)
		{
			yield return 0;
		}
		yield return StartCoroutine(Death());
	}
	
	
	IEnumerator Death()
	{
		audio.loop = false;
		audio.clip = sounds.death;
		audio.Play();
		
		jetFlames.emit = false;
		jetFlames.audio.Stop();
		ChievoManager.SetGastricBypass();
		animation.CrossFade("death");
		Muse.Log("wow im dead!");
		// After Stunned returns, Main lands on the empty dead case and only yields from then on.
		currentState = State.dead;
		yield return new WaitForSeconds(0.5f);
		
		//outro cutscene
		outroCutscene.SetActiveRecursively(true);
		yield return 0;
	}
	
	
	
	
	//Logic Helpers
	
	float DistanceToPlayer()
	{
		return (myTransform.position - player.position).magnitude;
	}
	
	float HealthRatio()
	{
		return (hp.health/hp.maxHealth);
	}
	
	void RotateToSid()
	{
		transform.LookAt(player.position);
		transform.localEulerAngles = new Vector3(0.0f, transform.localEulerAngles.y, 0.0f);
	}
	
	/// <summary>
	/// Vector3.Angle returns an unsigned 0 to 180 degrees between facing and the direction to the
	/// player, so left and right are treated alike.
	/// </summary>
	float SidPositionAround()
	{
		float angle = 0.0f;
		Vector3 target = player.position - transform.position;
		Vector3 forward = transform.forward;
		angle = Vector3.Angle(target, forward);
		return angle;
	}
	//State Control
	
	void ChangeState(State _state)
	{
		lastState = currentState;	
		
		currentState = _state;
		StopAllCoroutines();
		StartCoroutine(Main());
	}
	
	/// <summary>
	/// Only records the new state; the running Main reads it after the current behavior finishes.
	/// </summary>
	void ChangeStateNoReset(State _state)
	{
		lastState = currentState;
		currentState= _state;	
	}
	
	/// <summary>
	/// Casts a 0.2 radius sphere from 0.7 units above the pivot toward the player, flattened to
	/// horizontal, with no length limit; layer 10 and the listed enemy AI layers are masked out,
	/// and it returns whether anything was hit.
	/// </summary>
	bool CheckPath()
	{
		RaycastHit hit;
		Vector3 target = Vector3.Normalize(player.position - ( transform.position + new Vector3(0.0f, 0.7f, 0.0f) ));
		target.y = 0; 
		int layerMask = ~(1<<10 | 1<<GenericEnemyAI.LAYER_CANT_SPAWN_MINION | 1<<GenericEnemyAI.LAYER_CANT_WALK_ON | 1<<GenericEnemyAI.LAYER_MINIONS | 1<<GenericEnemyAI.LAYER_OBJECTS);
		bool hitSomething = Physics.SphereCast(transform.position + new Vector3(0.0f, 0.7f, 0.0f), 0.2f, target, out hit, Mathf.Infinity, layerMask);
		Muse.LogWarning(hitSomething);
		if(hitSomething)
		{
			Muse.LogWarning(hit.collider.gameObject.name);
		}
		return hitSomething;
	}
	
	
	
	//the below functions are called from within our Game Object, commonly an animation event callback
	public void BeenShot()
	{
	}
	
	/// <summary>
	/// Marks the fight started, resets the attack timer, shows the boss health bar and tells it to
	/// charge, then starts Main in the taunt state.
	/// </summary>
	public void TriggerFight()
	{
		started = true;
		lastAttackTime = Time.time;
		healthBarBorder.SetActiveRecursively(true);
		healthBarBorder.SendMessage("Charge");
		ChangeStateNoReset(State.taunt);
		StartCoroutine(Main());
	}
	
	
	
	/// <summary>
	/// Direct hit: the player takes slamDamage and any other HPCharacter takes a flat 150, then
	/// non-rigidbody HPCharacters near the struck object take slamShockDamage.
	/// </summary>
	public void SlamImpact(Collider hit)
	{
		Muse.Log("Slam connected with "+hit.gameObject.name);
		if(slamShockwave)
		{
			GameObject shock = (GameObject)Instantiate(slamShockwave, hit.transform.position, Quaternion.identity);
		}
		if(hit.gameObject.GetComponent<HPCharacter>())
		{
			if(hit.tag == "Player")
			{
				hit.gameObject.GetComponent<HPCharacter>().ApplyDamage(slamDamage);
			}
			else
			{
				hit.gameObject.GetComponent<HPCharacter>().ApplyDamage(150.0f);
			}
		}
		
		Collider[] objectsInRange = Physics.OverlapSphere(hit.transform.position, slamShockRadius);
		foreach(Collider col in objectsInRange)
		{
			if(col == null)
			{
				continue;
			}
			if(col == hit) //should be either the player collider or the parent of the player hammer collider
			{
				continue;
			}
			if(col.rigidbody)
			{
				continue; //defer this to normal falloff
			}
			if(col.GetComponent<HPCharacter>())
			{
				col.GetComponent<HPCharacter>().ApplyDamage(slamShockDamage);
			}
		}
	}
	
	/// <summary>
	/// Area slam: the player is hit if the hammer head is within 1.5 units of them on the
	/// horizontal plane, damage going to the player transform's parent.
	/// </summary>
	public void SlamImpact()
	{
		if(slamShockwave)
		{
			GameObject shock = (GameObject)Instantiate(slamShockwave, slamImpactLocation.position, Quaternion.identity);
			GameObject idi = (GameObject)Instantiate(idiotShockwave, slamImpactLocation.position, Quaternion.identity);
		}
		Vector3 hammerPosition = hammerHead.transform.position;
		Vector3 playerPosition = player.transform.position;
		playerPosition.y = 0;
		hammerPosition.y = 0;
		bool playerWasHit = false;
		if(Vector3.Distance(hammerPosition, playerPosition) <= 1.5f)
		{
			player.parent.GetComponent<HPCharacter>().ApplyDamage(slamDamage);
			playerWasHit = true;
			player.parent.GetComponent<PlayerRelativeControlDSLockon>().Hammered(hammerPosition);
		}
		
		Collider[] objectsInRange = Physics.OverlapSphere(slamImpactLocation.position, slamShockRadius);
		foreach(Collider col in objectsInRange)
		{
			if(col == null)
			{
				continue;
			}
			// After a direct player hit this skips every collider, so the area push and splash
			// damage apply only when the player was missed.
			if(playerWasHit)
			{
				continue;
			}
			if(col.rigidbody)
			{
				// Force scales with the offset from the impact, so objects farther out inside the
				// radius are pushed harder.
				col.rigidbody.AddForce(((col.transform.position-slamImpactLocation.position))*350.0f);
			}
			else if(col.GetComponent<HPCharacter>())
			{
				// Splash damage reaches only the inner half of the radius.
				if(Vector3.Distance(col.transform.position, slamImpactLocation.position) < slamShockRadius * 0.5f)
				{
					col.GetComponent<HPCharacter>().ApplyDamage(slamShockDamage);
				}
			}
			if(col.transform == player.parent)
			{
				player.parent.GetComponent<PlayerRelativeControlDSLockon>().Hammered(hammerPosition);
			}
		}
	}
	
	/// <summary>
	/// Pushes rigidbodies away from the slam impact point, damages any HPCharacter by sweepDamage,
	/// and knocks back the player controller if present.
	/// </summary>
	public void SweepImpact(Collider hit)
	{
		if(hit.gameObject.rigidbody)
		{
			hit.rigidbody.AddForce(((hit.transform.position-slamImpactLocation.position))*350.0f);
		}
		if(hit.gameObject.GetComponent<HPCharacter>())
		{
			hit.gameObject.GetComponent<HPCharacter>().ApplyDamage(sweepDamage);
			Muse.Log("SMACK "+hit.gameObject.name);
			if(hit.gameObject.GetComponent<PlayerRelativeControlDSLockon>())
			{
				hit.gameObject.GetComponent<PlayerRelativeControlDSLockon>().Hammered(hammerHead.transform.position);
			}
		}
	}
	
	//shockwave hits
	public void ShockImpact(Vector3 hitLocation, int ballCount)
	{
		// Zeroing shockwaveEntry affects Shockwave's wait after this call, which compares against
		// shockwaveEntry.
		shockwaveEntry = 0;
		//start out between -15 and 0
		float startPosition = Random.Range(-15.0f, 0.0f);
		//30 to 50 degree arc
		float arc = Random.Range(30.0f, 50.0f);
		
		GameObject idi = (GameObject)Instantiate(idiotShockwave, hitLocation, Quaternion.identity);
		
		for(int i = 0; i < ballCount; i++)
		{
			GameObject shockBall = (GameObject)Instantiate(shockwaveSpheres, hitLocation, transform.rotation);
			// Angles step by arc divided by ballCount and never reach the far end: with 3 balls,
			// start -10 and arc 40, the balls sit at -10, 3.33 and 16.67 degrees.
			shockBall.transform.Rotate(0.0f, Mathf.Lerp(startPosition, startPosition + arc, (float)i / ballCount), 0.0f);				
			// Each ball starts one unit out along its own heading.
			shockBall.transform.Translate(Vector3.forward);
			//set up ignored collisions
			Physics.IgnoreCollision(hammer.collider, shockBall.collider);
			Physics.IgnoreCollision(hammer.transform.parent.collider, shockBall.collider);
			Physics.IgnoreCollision(collider, shockBall.collider);
			//so.. let's start introducing values at runtime
			shockBall.GetComponent<Shockwave>().hammer = hammer.gameObject;
			shockBall.GetComponent<Shockwave>().damage = shockwaveDamage;
			shockBall.GetComponent<Shockwave>().speed = shockwaveSpeed;
			
			Muse.Log("spawned!" + i);
		}
	}
	
	public void ShockImpact(Vector3 hitLocation)
	{
		// The integer Range excludes 5, so 3 or 4 balls are spawned.
		ShockImpact(hitLocation,  Random.Range(3,5));
	}
	
	void OnDrawGizmos()
	{
	}
}
