/*
 * Drives a boss fight as a per-frame state machine in Update. Once Initialize sets engaged, each
 * frame turns the boss toward the player and runs the handler for the current state. Hover
 * alternates between picking a waypoint and, after arriving there, starting the attack chosen by
 * that waypoint's array index: thrown objects, aimed plasma volleys or a plasma sweep.
 * TransformerWentBoom is the outside entry that drops the shield. Vulnerable then waits for damage
 * or a timeout before the dead state carries the boss to truckThrowPoint and hands off to the
 * truck and ending FSM.
 */
using UnityEngine;

/// <summary>
/// Boss state machine: hovers, moves to a random unused waypoint, then attacks with the bundle tied
/// to that waypoint's index. Losing both transformers without being hurt, or visiting 12 waypoints
/// (all of them, when fewer), ends in the chest laser.
/// </summary>
public class BrainFight : MonoBehaviour {
	
	/// <summary>
	/// When both entries are null and the boss has never been vulnerable, Update starts a
	/// one-second countdown to the chest laser.
	/// </summary>
	public GameObject[] transformers = new GameObject[2];

	/// <summary>
	/// The first six members take 0 to 5 in order, so hover is the default state. laserSweep and
	/// gameOver are set to 7 and 8, and no member has 6.
	/// </summary>
	private enum BrainState {
		hover,
		moving,
		attacking,
		vulnerable,
		dead,
		laser,
		laserSweep = 7,
		gameOver = 8
	}
	
	private PlayerRelativeControlDSLockon player;
	public Transform playerTarget;
	public GameObject parentForcefield;
	public GameObject forcefield;
	private HPCharacter hp;
	private float maxHp;
	private float curHP;

	public BossHealthBar bossHealth;
	
	public Transform[] waypoints;
	private Transform targetWaypoint;
	/// <summary>
	/// Runs parallel to waypoints and is true once the boss has arrived at that index. Start
	/// rebuilds it at waypoints' length, which discards any inspector values.
	/// </summary>
	public bool[] used;
	private Transform[] waypointsAvailable;
	public GameObject[] projectiles;
	/// <summary>
	/// Holds the projectiles lifted for the current attack. ThrowShit nulls each slot as it throws
	/// it, so TransformerWentBoom only drops the ones still held.
	/// </summary>
	private GameObject[] readyBundle;

	public GameObject truck;
	public float timeToDelayTruckThrow = 5f;
	public Transform truckThrowPoint;
	private bool truckStarted;
	public float truckThrowHasDelayed = 0f;
		
	public float hoverTime = 2.5f;
	public float boxDelay = 3.5f;
	/// <summary>
	/// Counts seconds since a throw animation began, and the projectile is released once it passes
	/// half the clip length. It starts at 0.775 and is reset to 0 after each release.
	/// </summary>
	private float actualBoxThrowDelay = 0.775f;
	public float throwDelay = 1f;
	private int bundle;
	public float moveSpeed = 10f;
	private int waypointsVisited = 0;
	public float timeToMove = 3f;
	public float allowedTimeVul = 20f;

	public AudioClip[] clips;
	private BrainAnimation brainAnim;
	
	private bool lookingAtPlayer = false;
	
	private float alphaCutoff;	
	private BrainState state;
	/// <summary>
	/// Records the state before the last transition. Hover reads it to tell whether the boss has
	/// just arrived at a waypoint or just finished an attack.
	/// </summary>
	private BrainState lastState;
	private float timeHovering;
	private float delayForBoxLift;
	private float timeThrowsDelayed;
	private Vector3 throwAt;
	private int throwIndex = 0;
	private bool lifted = false;
	private bool threwLeft = false;
	public bool engaged = false;
	private float movementStateEntered;
	/// <summary>
	/// Set once the boss has been vulnerable. From then on, losing both transformers no longer
	/// triggers the chest laser.
	/// </summary>
	private bool ouchies = false;
	private float timeBecameVul;
	public float delayKillTimer = 0f;

	public GameObject plasma;
	public float timeBetweenPlasma = 0.35f;
	public float timeBetweenPlasmaSweep = 0.01f;
	public Transform hand;
	public int plasmaToFire = 0;
	private int plasmaFiredThisRound = 0;
	private float lastTimeFired = 0f;
	private bool countDownToDeath = false;

	private Vector3 startSweep;

	public GameObject chestLaser;
	public GameObject chargeChestLaser;
	public GameObject fireChestLaser;
	public Transform laseringSpot;
	public float chargeDuration = 3.5f;
	public float awakeDelay = 3.5f;
	private float chargedStartTime = 0f;
	private bool charged = false;
	private bool fired = false;
	private bool readyToFireChestLaser = false;
	public float chestLaserSpeed = 1.5f;
	private float chestRot = 0f;

	public GameObject chatFsm;
	public PlayMakerFSM endingFsm;
	public GameObject shieldExplode;

	private float awakeTime;
	private float actualBoxThrowTime;
	private bool throwing;

	public GameObject hintSubtitle;
	private float timeLastShot = 0f;
	private bool shookLeft;

	public float winTime;
	private float startTime;
	private float playerHpAtStart;


	
	void Start() {
		alphaCutoff = 1;
		hp = GetComponent<HPCharacter>();
		curHP = hp.health;
		maxHp = hp.maxHealth;
		brainAnim = GetComponent<BrainAnimation>();
		playerTarget = GameObject.FindGameObjectWithTag("PlayerTarget").transform;
		player = GameObject.Find("Player").GetComponent<PlayerRelativeControlDSLockon>();
		// This snapshot is compared when the fight ends: if the player's health is unchanged, the
		// Jumpman achievement unlocks.
		playerHpAtStart = player.GetComponent<HPCharacter>().health;
		
		int waypointSize = waypoints.Length;
		used = new bool[waypointSize];
		waypointsAvailable = new Transform[waypointSize];
		
		for(int i = 0; i < waypoints.Length; i++) {
			used[i] = false;
			waypointsAvailable[i] = waypoints[i];
		}
	}

	/// <summary>
	/// Begins the fight. Until engaged is true, Update only fades the forcefield and runs no state.
	/// </summary>
	public void Initialize() {
		bossHealth.gameObject.SetActiveRecursively(true);
		bossHealth.shielded = true;
		bossHealth.Charge();
		hp.maxHealth = 2500;
		hp.health = 2500;
		engaged = true;
		startTime = Time.time;
	}
	
	void Update() {
		// BeenShot drops alphaCutoff to 0, and this line raises it by 0.5 per second, so the
		// shader cutoff is back at 1 after two seconds.
		alphaCutoff += Time.deltaTime*.5f;
		alphaCutoff = Mathf.Clamp(alphaCutoff, 0f, 1f);
		forcefield.renderer.material.SetFloat("_Cutoff", alphaCutoff);
	
		if(engaged) {
			transform.LookAt(player.transform.position);
			// Keeps only the yaw, so the boss turns toward the player without tilting.
			transform.eulerAngles = new Vector3(0f, transform.eulerAngles.y, 0f);

			// The countdown starts on the first frame this condition holds and calls KillPlayer
			// one second later. The gameOver check stops it from starting again once the chest
			// laser runs.
			if(transformers[0] == null && transformers[1] == null && state != BrainState.gameOver && !ouchies) {
				if(!countDownToDeath) {
					delayKillTimer = Time.time + 1f;
					countDownToDeath = true;
				}
				if(delayKillTimer < Time.time) {
					if(state != BrainState.vulnerable || state != BrainState.dead) {
						KillPlayer();
					}
				}
			}

			switch(state) {
				case BrainState.hover: {
					Hover(); 
					break;
				}
				case BrainState.moving: {
					MoveToNextPoint();
					break;
				}
				case BrainState.attacking: {
					ThrowShit();
					break;
				}
				case BrainState.laser: {
					FireTheLasers();
					break;
				}
				case BrainState.vulnerable: {
					Vulnerable();
					break;
				}
				case BrainState.dead: {
					ThrowTruck();
					break;
				}
				case BrainState.laserSweep: {
					LaserSweep();
					break;
				}
				case BrainState.gameOver: {
					ChestLaser();
					break;
				}
				default: break;
			}
		}
	}
	
	private void Hover() {
		brainAnim.AnimIdle();
		
		// timeHovering is 0 before the first arrival, so the first engaged frame goes straight to
		// SelectNextPoint. After that, lastState is moving just after an arrival, which starts the
		// attack, and any other value (an attack just ended) picks the next waypoint.
		if(Time.time > timeHovering + hoverTime) {
			if(lastState != BrainState.moving) {
				SelectNextPoint();
			}
			else {
				GrabJunkToThrow();
			}
		}
	}
	
	/// <summary>
	/// Picks a random waypoint not yet used; after 12 visits, or every waypoint when there are
	/// fewer, the fight is lost.
	/// </summary>
	private void SelectNextPoint() {
		if(waypointsVisited < 12 && waypointsVisited < waypoints.Length) {
			// Sized to hold exactly the unused waypoints, because each visit marks one slot as
			// used.
			waypointsAvailable = new Transform[waypoints.Length-waypointsVisited];
			int counter = 0;
			
			for(int i = 0; i < waypoints.Length; i++) {
				if(!used[i]) {
					waypointsAvailable[counter] = waypoints[i];
					counter += 1;
				}
			}
			
			// The roll covers 12 minus the visits, not the number available, and an index past the
			// array re-rolls by recursion. For example, with 9 waypoints and 3 visited there are 6
			// available and the roll is 0 to 8, so 6, 7 or 8 recurse. With 14 waypoints and none
			// visited the roll is 0 to 11, so the last two entries cannot be picked.
			int roll = 12 - waypointsVisited;
			int randomIndex = Random.Range(0, roll);

			if(randomIndex <= waypointsAvailable.Length-1) {
				targetWaypoint = waypointsAvailable[randomIndex];
			}
			else {
				SelectNextPoint();
			}

			movementStateEntered = Time.time;	
			lastState = state;
			state = BrainState.moving;
		}
		else {
			KillPlayer();
		}
	}
	
	private void MoveToNextPoint() {
		// The boss stays put for timeToMove seconds after entering the moving state before it
		// travels.
		if(Time.time > movementStateEntered + timeToMove) {
			if(state == BrainState.dead) {
				brainAnim.AnimIdle();
			}
			else {
				brainAnim.AnimBack();
			}

			// Each axis moves toward its target by up to moveSpeed*deltaTime on its own, so the
			// path bends once one axis has arrived.
			transform.position = new Vector3(
				Mathf.MoveTowards(transform.position.x, targetWaypoint.position.x, moveSpeed*Time.deltaTime),
				Mathf.MoveTowards(transform.position.y, targetWaypoint.position.y, moveSpeed*Time.deltaTime),
				Mathf.MoveTowards(transform.position.z, targetWaypoint.position.z, moveSpeed*Time.deltaTime)
			);
			// In the dead state the target is truckThrowPoint, and the boss keeps moving there
			// without ever switching to hover.
			if(state != BrainState.dead) {
				float dif = (transform.position-targetWaypoint.position).magnitude;
				
				if((dif < .1f) && (dif > -.1f)) {
					for(int i = 0; i < waypoints.Length; i++) {
						if(waypoints[i] == targetWaypoint) {
							used[i] = true;
						}
					}
			
					// An arrival counts one visit and sets lastState to moving, so the next Hover
					// timeout starts the attack for this waypoint.
					waypointsVisited += 1;
					timeHovering = Time.time;
					lastState = state;
					state = BrainState.hover;
				}
			}
		}
	}
	
	private void GrabJunkToThrow() {
		// The bundle number is the waypoint's index in waypoints. If no entry matches, the value
		// left from the last attack is reused.
		for(int i = 0; i < waypoints.Length; i++) {
			if(waypoints[i] == targetWaypoint) {
				bundle = i;
				break;
			}
		}
		BundleProjectiles();
	}
	
	private void ThrowShit() {
		if(state != BrainState.dead && state != BrainState.vulnerable) {
			// Objects rise for boxDelay seconds after the lift animation starts before any throw
			// begins.
			if(Time.time > delayForBoxLift + boxDelay) {
				throwAt = playerTarget.position;
				
				if(throwIndex < readyBundle.Length) {
					// timeThrowsDelayed spaces the throws by throwDelay. It counts up only while
					// waiting and is reset to 0 after each release.
					if(timeThrowsDelayed > throwDelay) {
						if(!throwing) {
							// Throw animations alternate left and right, and the release time is
							// half the length of the chosen clip.
							if(!threwLeft) {
								brainAnim.AnimThrowLeft();
								threwLeft = true;
								actualBoxThrowTime = animation["throwLeft"].length/2;
							}
							else {
								brainAnim.AnimThrowRight();
								threwLeft = false;
								actualBoxThrowTime = animation["throwRight"].length/2;
							}

							throwing = true;
						}

						if(actualBoxThrowDelay > actualBoxThrowTime) {
							readyBundle[throwIndex].GetComponent<BrainThrow>().ThrowMe();
							readyBundle[throwIndex] = null;
							throwIndex += 1;
							timeThrowsDelayed = 0;
							throwing = false;
							actualBoxThrowDelay = 0;
						}
						else {
							actualBoxThrowDelay += Time.deltaTime;
						}
					}
					else{
						timeThrowsDelayed += Time.deltaTime;
					}
				}
				else  {
					// After the last object, the bundle is emptied and the boss returns to hover
					// with lastState attacking, so it picks a new waypoint next.
					readyBundle = new GameObject[0];
					lifted = false;
					timeHovering = Time.time;
					lastState = state;
					state = BrainState.hover;
				}
			}
		}
		else {
			readyBundle = new GameObject[0];
			timeHovering = Time.time;
		}
	}
	
	/// <summary>
	/// Maps the bundle index to an attack. Indexes 0, 5 and 9 set plasma volleys of 10, 12 and 14
	/// shots and force bundle to 0. Indexes 10 and 11 set a 10-shot sweep under bundle 10. Indexes
	/// 1 to 4 and 6 to 8 lift one to three entries of projectiles, which needs at least 13 entries.
	/// </summary>
	public void BundleProjectiles() {
		if(bundle == 0) {
			bundle = 0;
			plasmaToFire = 10;
			plasmaFiredThisRound = 0;
		}
		else if(bundle == 1) {
			readyBundle = new GameObject[]{projectiles[0]};
			readyBundle[0].GetComponent<BrainThrow>().GoToHover(transform.position);
		}
		else if(bundle == 2) {
			readyBundle = new GameObject[]{projectiles[1]};
			readyBundle[0].GetComponent<BrainThrow>().GoToHover(transform.position);
		}
		else if(bundle == 3) {
			readyBundle = new GameObject[]{projectiles[2]};
			readyBundle[0].GetComponent<BrainThrow>().GoToHover(transform.position);
		}
		else if(bundle == 4) {
			readyBundle = new GameObject[]{projectiles[3], projectiles[4]};
			readyBundle[0].GetComponent<BrainThrow>().GoToHover(transform.position);
			readyBundle[1].GetComponent<BrainThrow>().GoToHover(transform.position);
		}
		else if(bundle == 5) {
			bundle = 0;
			plasmaToFire = 12;
			plasmaFiredThisRound = 0;
		}
		else if(bundle == 6) {
			readyBundle = new GameObject[]{projectiles[5], projectiles[6]};
			readyBundle[0].GetComponent<BrainThrow>().GoToHover(transform.position);
			readyBundle[1].GetComponent<BrainThrow>().GoToHover(transform.position);
		}
		else if(bundle == 7) {
			readyBundle = new GameObject[]{projectiles[7], projectiles[8], projectiles[9]};
			readyBundle[0].GetComponent<BrainThrow>().GoToHover(transform.position);
			readyBundle[1].GetComponent<BrainThrow>().GoToHover(transform.position);
			readyBundle[2].GetComponent<BrainThrow>().GoToHover(transform.position);
		}
		else if(bundle == 8) {
			readyBundle = new GameObject[]{projectiles[10], projectiles[11], projectiles[12]};
			readyBundle[0].GetComponent<BrainThrow>().GoToHover(transform.position);
			readyBundle[1].GetComponent<BrainThrow>().GoToHover(transform.position);
			readyBundle[2].GetComponent<BrainThrow>().GoToHover(transform.position);
		}
		else if(bundle == 9) {
			bundle = 0;
			plasmaToFire = 14;
			plasmaFiredThisRound = 0;
		}
		else if(bundle == 10) {
			bundle = 10;
			plasmaToFire = 10;
			plasmaFiredThisRound = 0;
		}
		else if(bundle == 11) {
			bundle = 10;
			plasmaToFire = 10;
			plasmaFiredThisRound = 0;
		}

		// The bundle value after the chain decides the next state: volleys go to laser, sweeps go
		// to laserSweep, and lifting bundles go to attacking with throwIndex reset.
		if(bundle == 0) {
			timeHovering = Time.time;
			lastState = state;
			state = BrainState.laser;
		}
		else if(bundle == 10) {
			timeHovering = Time.time;
			brainAnim.PhaserSweep();
			lastState = state;
			state = BrainState.laserSweep;
		}
		else {
			brainAnim.AnimLiftObjects();
			lifted = true;
			delayForBoxLift = Time.time;
			throwIndex = 0;
			lastState = state;
			state = BrainState.attacking;
		}
	}
	
	private void FireTheLasers() {	
		// Each shot waits timeBetweenPlasma after the previous one, so a 10-shot volley at 0.35 s
		// spans about 3.15 s from first shot to last.
		if(plasmaToFire != 0) {
			if(Time.time > lastTimeFired + timeBetweenPlasma && state != BrainState.dead && state != BrainState.vulnerable) {
				brainAnim.ShootPhasers();

				hand.LookAt(playerTarget);
				// Jitters the aim by up to half a degree in pitch and yaw.
				hand.Rotate(Random.Range(-.5f, .5f), Random.Range(-.5f, .5f), 0);

				GameObject plas = (GameObject)Instantiate(plasma, hand.position, hand.rotation);
				// Keeps the orb from hitting the boss's own collider as it spawns.
				Physics.IgnoreCollision(gameObject.collider, plas.collider);
				plas.GetComponent<PlasmaOrb>().damageToPlayer = 1;
				plas.GetComponent<PlasmaOrb>().speed = 35f;
				lastTimeFired = Time.time;
				plasmaToFire -= 1;
			}
		}
		else if(plasmaToFire == 0) {
			lastState = state;
			state = BrainState.hover;
		}
	}
	
	/// <summary>
	/// Handles a transformer being destroyed. It interrupts any attack, drops the shield, turns off
	/// godMode so damage lands, and lets go of any objects still held.
	/// </summary>
	public void TransformerWentBoom() {
		brainAnim.hitByTransformer();
		lastState = state;
		state = BrainState.vulnerable;
		timeBecameVul = Time.time;
		parentForcefield.SetActiveRecursively(false);
		bossHealth.shielded = false;
		hp.godMode = false;
		
		if(lifted) {
			for(int i = 0; i < readyBundle.Length; i++) {
				if(readyBundle[i] != null) {
					readyBundle[i].BroadcastMessage("DropLifted", SendMessageOptions.DontRequireReceiver);
				}
			}
		}

		GameObject shield = (GameObject)Instantiate(shieldExplode, forcefield.transform.position, forcefield.transform.rotation);
	}
	
	private void Vulnerable() {
		brainAnim.Vulnerable();
		ouchies = true;
		curHP = hp.health;
		// The ratio uses the maxHp read in Start, not the 2500 that Initialize sets.
		float percent = curHP / maxHp;
				
		// Vulnerability ends once health drops to 66 percent or allowedTimeVul seconds pass. The
		// shield and godMode come back at once, then awakeTime builds up to awakeDelay seconds
		// before the boss is finished.
		if(percent <= .66f || Time.time > timeBecameVul + allowedTimeVul) {
			brainAnim.AnimIdle();
			parentForcefield.SetActiveRecursively(true);
			bossHealth.shielded = true;
			targetWaypoint = truckThrowPoint;
			hp.godMode = true;
			if(awakeTime > awakeDelay) {
				// This is an exact compare against the Start snapshot, so any change in the
				// player's health loses the achievement.
				if(playerHpAtStart == player.GetComponent<HPCharacter>().health) {
					ChievoManager.Jumpman();
				}
				ChievoManager.BeatBrain(startTime, Time.time);
				hp.health = hp.maxHealth;
				// The dead state hands control to ThrowTruck, which moves the boss to the
				// truckThrowPoint set above.
				state = BrainState.dead;
				brainAnim.AnimIdle();
				chatFsm.active = true;
			}
			else {
				awakeTime += Time.deltaTime;
			}
		}
	}

	/// <summary>
	/// Starts the chest-laser ending. chestRot restarts at 0, so the sweep begins from its widest
	/// angle.
	/// </summary>
	private void KillPlayer() {
		lastState = state;
		state = BrainState.gameOver;
		chestRot = 0f;
		chargedStartTime = Time.time;
	}

	private void ThrowTruck() {
		MoveToNextPoint();
		if(!truckStarted) {
			// Waits timeToDelayTruckThrow seconds of dead-state frames, then fires once.
			// truckStarted stops repeats, and engaged = false stops Update from running any state.
			if(truckThrowHasDelayed > timeToDelayTruckThrow) {
				endingFsm.Fsm.Event("TruckPickedUp");
				truckStarted = true;
				truck.BroadcastMessage("Execute", SendMessageOptions.DontRequireReceiver);
				engaged = false;
				brainAnim.AnimLiftTwoHands();
			}
			else {
				truckThrowHasDelayed += Time.deltaTime;
			}
		}
	}

	public void BeenShot() {
		// Update fades this back to 1 over two seconds, which gives a short flash of the
		// forcefield on each hit.
		alphaCutoff = 0f;
	}

	private void LaserSweep() {
		// Firing starts a third of the way into the phaserSweep clip.
		if(Time.time > timeHovering + (animation["phaserSweep"].length/2.999)) {
			if(plasmaToFire != 0) {
				// At 0.01 s, the gap between shots is shorter than a frame at rates below 100 fps,
				// so one orb leaves per frame.
				if(Time.time > lastTimeFired + timeBetweenPlasmaSweep && state != BrainState.dead && state != BrainState.vulnerable) {			
					hand.LookAt(playerTarget);
					// The counter doubles as the fan position. For a 10-shot sweep plasmaToFire
					// runs from 10 to 1, giving offsets 5 to -4 and yaw turns from 22.5 down to
					// -18 degrees.
					float shotOffset = plasmaToFire - 5;
					hand.Rotate( 0, (shotOffset * 4.5f), 0);
					GameObject plas = (GameObject)Instantiate(plasma, hand.position, hand.rotation);
					Physics.IgnoreCollision(gameObject.collider, plas.collider);
					plas.GetComponent<PlasmaOrb>().damageToPlayer = 2;
					plas.GetComponent<PlasmaOrb>().speed = 20f;
					lastTimeFired = Time.time;
					plasmaToFire -= 1;
				}
			}
			else if(plasmaToFire == 0) {
				lastState = state;
				state = BrainState.hover;
			}
		}
	}

	private void ChestLaser() {
		// Runs every frame in gameOver, and the aiming below waits until fireChestLaser is active.
		laseringSpot.gameObject.active = true;
		chargeChestLaser.active = true;

		brainAnim.ShootChestPhaser();
		if(fireChestLaser.active) {
			fireChestLaser.transform.LookAt(playerTarget);
			fireChestLaser.transform.Rotate(0, 105, 0);
			// chestRot grows by 0.4 per frame, swinging the beam from 105 toward 75 degrees off
			// the player over about 75 frames. From 15 onward (about 38 frames in), each frame
			// shows the hint and sends 666 damage. Past 30 only the first rotation applies, which
			// leaves the beam at 105 degrees.
			if(chestRot <= 30) {
				fireChestLaser.transform.LookAt(playerTarget);
				fireChestLaser.transform.Rotate(0, 105-chestRot, 0);
				if(chestRot >= 15) {
					hintSubtitle.active = true;
					player.BroadcastMessage("ApplyDamage", 666, SendMessageOptions.DontRequireReceiver);
				}
				chestRot += .4f;
			}
		}
	}
}
