/*
 * Drives a flying enemy orb through a state machine run from Update. It patrols a looping list of
 * waypoints until a periodic line-of-sight check sees the player. It then plans a horizontal sweep
 * across the target, turns to the sweep's start, and fires alternating shots from two barrels
 * while sweeping to the end. Kill switches it to a tumbling fall that ends in an explosion on
 * collision or after a timeout, damaging nearby characters and awarding points. iTween entry moves
 * call back MiniBossEntered to resume Moving. targetSighted, the sweep points and the timers carry
 * state between Move, Aim and Shoot across frames.
 */
using UnityEngine;
using System.Collections;

public class LaserOrb : KillCommand {
	private const float acceleration = 2f;
	private const float shotTime = 0.3f;
	private	const	float	sweepDistance	= 4f;
	private	const	float	burstTime	= 2f;
	private const float losCheckDelay = 0.2f;
	
	public enum State {
		Moving,
		Aiming,
		Shooting,
		Dying,
		WaitingForBoss
	}
	/// <summary>
	/// Update indexes this with (int)state, so its order must match the State enum, and a new state
	/// without a name here would index past the end.
	/// </summary>
	private string[] stateNames = { "Moving", "Aiming", "Shooting", "Dying", "Waiting" };
	public enum Turn { Neither, Left, Right }
	
	public Transform leftBarrel;
	public Transform rightBarrel;
	public	GameObject	jet;
	public	Light	alertLight;
	private LockonObject lockonObject;
	
	public	float	attackRange;
	public	Transform	target;
	public	GameObject	deadModelPrefab;
	public	float	speed;
	private Hashtable ht = new Hashtable();
	
	public bool isMiniBoss;
	public Transform[] entryPathPoints;
	public	AutoWayPoint[]	pathPoints;
	
	/// <summary>
	/// -1 means no patrol; otherwise it is an index into pathPoints.
	/// </summary>
	private int nextPoint = -1;
	public TextMesh debugText;
	
	public	float	rotationSpeed = 180f;
	
	public bool followEntryPath = false;
	public float entrySpeed = 10f;
	
	private RaycastHit hitLocation;
	
	private RaycastHit hit;
	
	public	float	laserSpeed = 15.0f;
	public	float	deathDamage = 5.0f;
	public	float	baddudesDamage = 250.0f;
	public	float	maxExplosionRadius = 4.0f;
	public	float	innerExplosionRadius = 2.0f;
	
	public State state = State.Moving;
	
	private	float	currentSpeed;
	private	bool	spawnMe;
	private	bool 	targetSighted;
	private	Vector3	startSweep;
	private	Vector3	endSweep;
	private	Turn	turn;
	private	float	shotTimer;
	private	float	burstTimer;
	/// <summary>
	/// Starts at 0, so the first Update runs the line-of-sight check at once.
	/// </summary>
	private	float	loSCheckTimer;
	private	Vector3	spinSpeed;
	private	float	spinAcceleration;
	private	Vector3	fallDirection;
	
	public AudioClip shootSound;
	public AudioClip powerDownSound;
	public GameObject laserBall;
	public PlayMakerFSM onDeathFsm;
	public AudioSource hurt;
	public AudioClip hurt1;
	public AudioClip hurt2;
	public AudioClip hurt3;
	public float hurtSoundChance = 0.5f;
	private float lastHurtTime;
	public float selfDestructTime = 2.5f;
	private float timeKilled;
	private bool blownUp;
	
	
	void Start () {
		lockonObject = GetComponent<LockonObject>();
		rightBarrel.rotation = leftBarrel.rotation = transform.rotation;
		if (target == null && GameObject.FindWithTag("PlayerTarget")) {
			target = GameObject.FindWithTag("PlayerTarget").transform;
		}
		// An empty pathPoints array leaves patrol off.
		if (pathPoints.GetLength(0) > 0) {
			nextPoint = 0;
		} else {
			nextPoint = -1;
		}
	}
	
	private	void	Spawn() {
		spawnMe = true;
		audio.Play();
	}
	
	void Update () {
		debugText.text = stateNames[(int)state];
		
		loSCheckTimer -= Time.deltaTime;
		
		// The linecast runs only every losCheckDelay (0.2 s), so targetSighted can lag the real
		// view by up to that long.
		if (loSCheckTimer < 0) {
			targetSighted = CanSeeTarget ();
			loSCheckTimer = losCheckDelay;
		}
		
		// timeKilled is 0 before Kill, but the Dying check keeps this from firing early; killed at
		// 10 s, the orb blows up at 12.5 s unless a collision comes first.
		if (Time.time > timeKilled + selfDestructTime && state == State.Dying) {
			BlowUp();
		}
		
		// Move still runs while Aiming and Shooting, so the orb keeps travelling its path during
		// an attack; Aim and Shoot then set its facing after Move.
		if (state != State.Dying && state != State.WaitingForBoss) {
			Move();
		}
		
		switch (state) {
		case State.Moving:
			break;
		case State.Aiming:
			Aim();
			break;
		case State.Shooting:
			Shoot();
			break;
		case State.Dying:
			DeathAnimation();
			break;
		}
	}
	
	public void MiniBossEnter(Transform miniBossPosition) {
		Muse.Log ("???");
		ht.Clear();
		ht.Add("time", 1.5f);
		ht.Add("position", miniBossPosition);
		ht.Add("easetype", iTween.EaseType.easeInOutCubic);
		ht.Add("oncomplete", "MiniBossEntered");
		ht.Add("oncompletetarget", gameObject);
		iTween.MoveTo(gameObject, ht);
		// The shared table is emptied so the rotate tween gets only its own keys.
		ht.Clear();
		ht.Add("time", 1.5f);
		ht.Add("rotation", miniBossPosition);
		ht.Add("easetype", iTween.EaseType.easeInOutCubic);
		
		iTween.RotateTo(gameObject, ht);
	}
	
	public void EntryPathEnter() {
		ht.Clear();
		ht.Add("speed", entrySpeed);
		ht.Add("path", entryPathPoints);
		ht.Add("oncomplete", "MiniBossEntered");
		ht.Add("oncompletetarget", gameObject);
		if (followEntryPath) {
			ht.Add("orienttopath", true);
			ht.Add("lookahead", 0.6f);	
		}
		
		ht.Add("easetype", iTween.EaseType.easeInOutCubic);
		
		iTween.MoveTo(gameObject, ht);
		ht.Clear();
	}
	
	public void MiniBossEntered() {
		if (state != State.Dying)
			state = State.Moving;
	}
	
	public bool CanSeeTarget() {
		int debrisMask = 525316;
		// Inverted, so the linecast skips the layers set in the constant and can hit all others.
		debrisMask = ~debrisMask;
		
		if (Physics.Linecast (transform.position, target.position, out hit, debrisMask)) // Collision detection between the
			        // target and the enemy in case the
			        // enemy runs behind a wall.
		{
			// True only when the first thing hit is tagged Player; any other object in between
			// blocks the view.
			return hit.transform.gameObject.tag == "Player";
		}
		return false;
	}
		
	public override void Kill() {
		// Repeated Kill calls do nothing, so the spin, fall and timeKilled are not rolled again.
		if (state != State.Dying) {
			state = State.Dying;
			int	spinDirection;
			
			if (Random.Range(0, 2) == 0) {
				spinDirection = -1;
			} else {
				spinDirection = 1;
			}
			// Yaw of 90 degrees per second in a random direction, plus small random pitch and
			// roll; the fall has a fixed downward part and random sideways drift.
			spinSpeed = new Vector3 (Random.Range (-10.0f, 10.0f), spinDirection*90, Random.Range	(-10f, 10f));
			fallDirection = new Vector3(Random.Range (-4f, 4f), -2.5f, Random.Range (-4f, 4f));
			// A solid, non-kinematic body makes physics contacts reach OnCollisionEnter, which
			// blows the orb up.
			collider.isTrigger = false;
			rigidbody.isKinematic = false;
			
			lockonObject.isLockonActive = false;
			
			Destroy(jet);
			audio.Stop();
			audio.PlayOneShot(powerDownSound);
			timeKilled = Time.time;
		}
	}
	
	private void DeathAnimation() {
		// Each frame scales by (1 + 1.1·dt), so spin grows roughly as e^(1.1t): after the 2.5 s
		// timeout about 15.6 times faster. Fall speed grows the same way: -2.5 becomes about -34
		// by then; sideways drift stays constant. Translate works in local space, so the drift
		// turns with the spin.
		spinSpeed += spinSpeed * 1.1f * Time.deltaTime;
		fallDirection.y += fallDirection.y * 1.05f * Time.deltaTime;
		transform.Rotate(spinSpeed * Time.deltaTime);
		transform.Translate(fallDirection * Time.deltaTime);
	}
	
	void OnCollisionEnter(Collision collision) {
		if (state == State.Dying) {
			BlowUp();
		}
	}
	
	void BlowUp() {
		// Destroy waits for the frame's end, so a second collision or the timer in the meantime
		// must not blow the orb up again.
		if (blownUp) return;
		blownUp = true;
		// Awards half of the base score.
		GetComponent<HPCharacter>().RegisterPoints(GetComponent<HPCharacter>().scoring.baseScore / 2);
		
		GameObject deadModel = (GameObject)Instantiate(deadModelPrefab,transform.position,transform.rotation);
		// The wreck is lifted one unit and pitched -90 degrees about its own x axis.
		deadModel.transform.Translate(Vector3.up * 1.0f);
		deadModel.transform.Rotate(Vector3.right * -90.0f);
		
		// Every collider within maxExplosionRadius is pushed (force 100, radius 10, upward
		// modifier 3) if it has a rigidbody.
		Collider[] hitColliders = Physics.OverlapSphere(transform.position, maxExplosionRadius);
		foreach (Collider hitCollider in hitColliders)
		{
            if (!hitCollider)
                continue;
			
            if (hitCollider.rigidbody)
                hitCollider.rigidbody.AddExplosionForce(100, transform.position, 10, 3.0f);
			
			float damage;
			if (hitCollider.collider.tag == "baddudes") {
				damage = baddudesDamage;
			}
			else {
				damage = deathDamage;
			}
			// Packed as centre x, y, z, damage, inner radius, then 1; tagged "baddudes" take
			// baddudesDamage (250), a Player takes deathDamage (5), and other tags take none.
			float[] effect = {transform.position.x, transform.position.y, transform.position.z, damage, innerExplosionRadius, 1.0f};
			if (hitCollider.collider.tag == "baddudes" || hitCollider.collider.tag == "Player") {
				hitCollider.collider.GetComponent<HPCharacter>().GrenadeDamage (effect);
			}
		}
		
		if (onDeathFsm) {
			// The FSM bool is looked up by this object's name plus "_DEAD".
			onDeathFsm.Fsm.Variables.GetFsmBool(name + "_DEAD").Value = true;
		}
		Destroy (gameObject);
	}

	/// <summary>
	/// Copies world position and rotation, then recurses into each dst child whose name matches a
	/// direct child of src; unmatched children keep their own transforms.
	/// </summary>
	static	void	CopyTransformsRecurse(Transform src, Transform dst) {
		dst.position = src.position;
		dst.rotation = src.rotation;
		
		foreach(Transform child in dst) {
			// Match the transform with the same name
			var curSrc = src.Find(child.name);
			if (curSrc) CopyTransformsRecurse(curSrc, child);
		}
	}
	
	public	void	ResetToCheckpoint() {
	}
	
	private void RotateTowards(Vector3 dir) {
		float angle = Vector3.Angle (dir, transform.forward);
		if (angle > 0.1f) {
			// The step is a fraction of the remaining angle: at 180 degrees/s and dt 0.02 it turns
			// 3.6 degrees, so with 36 degrees left amount is 0.1; under 3.6 degrees left it clamps
			// to 1 and finishes the turn.
			float amount = rotationSpeed * Time.deltaTime / angle; // Limit how much the orb can
				// rotate, or it just snaps
			if (amount > 1) amount = 1; // Limit rotation if we're too close to the target, or
				// it will divide by zero and be NaN, and we don't want
				// that :3
			transform.rotation =
				Quaternion.Slerp (transform.rotation, Quaternion.LookRotation (dir),
					amount);
		}
	}
	
	
	private void InitializeShooting() {
		// Height is dropped so the sweep lies in the horizontal plane.
		Vector3 dirToTarget = target.transform.position - transform.position;
		dirToTarget.y = 0;
		Vector3 target1, target2;
		Vector3 rotation = Vector3.zero;
		// (-z, 0, x) is the flat direction turned 90 degrees; with the target 10 units down +z it
		// is (-1, 0, 0), putting target1 two units to -x and target2 two units to +x of the target
		// (sweepDistance 4).
		rotation.x = -dirToTarget.normalized.z;
		rotation.z = dirToTarget.normalized.x;
		target1 = target.transform.position + rotation * sweepDistance / 2;
		target2 = target.transform.position - rotation * sweepDistance / 2;
		
		startSweep = transform.position + transform.forward * dirToTarget.magnitude;
		
		// The side nearer the current facing becomes the start, but the start is only moved there
		// if the point straight ahead is further off the target line than that side; the other
		// side is always the end.
		if (Vector3.Angle(transform.forward, (target1 - transform.position)) < Vector3.Angle(transform.forward, (target2 - transform.position))){
			if (Vector3.Angle(dirToTarget, startSweep - transform.position) > Vector3.Angle(dirToTarget, (target1-transform.position))) startSweep = target1;
			endSweep = target2;
		} else {
			if (Vector3.Angle(dirToTarget, startSweep - transform.position) > Vector3.Angle(dirToTarget, (target2-transform.position))) startSweep = target2;
			endSweep = target1;
		}
	}

	void Move() {
		if (targetSighted && state == State.Moving) {
			InitializeShooting ();
        			state = State.Aiming;
		}
		
		// Follow the path, slowing down near each waypoint before moving on to the next
		if (nextPoint != -1) {
			// A destroyed or missing waypoint ends patrol for good.
			AutoWayPoint point = pathPoints [nextPoint];
			if (point == null) {
				nextPoint = -1;
				return;
			}
			Vector3 dir = point.transform.position - transform.position;	
			// Within about 1.73 units (squared 3) the orb brakes at 2 units/s², so from speed 4 it
			// stops in 2 s; reaching zero then picks the next waypoint, wrapping to 0 after the
			// last.
			if (dir.sqrMagnitude < 3) {
				currentSpeed -= acceleration * Time.deltaTime;
			} else if (currentSpeed < speed) {
				currentSpeed += acceleration * Time.deltaTime;
			}


			if (! targetSighted)
			RotateTowards (dir);

			if (currentSpeed <= 0) {
				nextPoint = (nextPoint + 1) % pathPoints.GetLength (0);
				currentSpeed = 0;
				return;
			}
			
			transform.position = transform.position + dir.normalized * currentSpeed * Time.deltaTime;
		}
	}
	
	private void Aim() {
		Vector3 currentGoal = startSweep - transform.position;
		// Within 5 degrees of the sweep start it begins a full 2 s burst.
		if (Vector3.Angle(transform.forward, currentGoal) < 5.0f) {
			state = State.Shooting;
			burstTimer = burstTime;
			return;
		}

        RotateTowards(currentGoal);
	}
	
	private void Shoot() {
		if (!targetSighted) {
			state = State.Moving;
			return;
		}
		// burstTimer runs from burstTime down to 0, so the t value falls from 1 to 0 and the aim
		// sweeps from startSweep to endSweep.
		Vector3 lookPosition = Vector3.Slerp(endSweep, startSweep, burstTimer/burstTime);
		transform.LookAt(lookPosition);
		
		burstTimer -= Time.deltaTime;
		
		// If the target has moved over 2 units from both sweep ends, the burst ends this frame and
		// the orb returns to Moving.
		if (Vector3.Distance(target.position, endSweep) > 2.0f && Vector3.Distance(target.position, startSweep) > 2.0f) burstTimer = -1.0f;
		
		if (burstTimer > 0.0f) {
			
			// Alternate barrels
			if (turn == Turn.Neither) {
				if (Random.Range(0,2) == 1) turn = Turn.Right;
				else turn = Turn.Left;
				shotTimer = shotTime;
			}
			
			shotTimer -= Time.deltaTime;
			
			bool shot = false;
			if (shotTimer < 0.0f) {
				if (turn == Turn.Right) {
					GameObject laserBlast = (GameObject)Instantiate(laserBall, rightBarrel.position, rightBarrel.rotation);
					turn = Turn.Left;
					shot = true;
				} else {
					GameObject laserBlast = (GameObject)Instantiate(laserBall, leftBarrel.position, leftBarrel.rotation);
					laserBlast.transform.Translate(Vector3.forward * Time.deltaTime * laserSpeed);
					turn = Turn.Right;
					shot = true;
				}	
				if (shot) {
				audio.PlayOneShot(shootSound);
					shotTimer = shotTime;
				}
			}
		} else {
			// Clearing turn makes the next burst pick a random barrel and wait shotTime again.
			turn = Turn.Neither;
			state = State.Moving;
		}
	}
	
	void OnDrawGizmosSelected() {
		// Draws a magenta line to each waypoint while the orb is selected in the editor.
		foreach (AutoWayPoint gp in pathPoints) {
			Debug.DrawLine(transform.position, gp.transform.position, Color.magenta);
		}
	}

	public void BeenShot () {
		// A 0.5 s cooldown between hurt sounds; lastHurtTime is set even when the chance roll
		// fails, so a silent hit also starts the cooldown.
		if (Time.time - lastHurtTime > 0.5f) {
			if (Random.Range (0f, 1f) <= hurtSoundChance) {
				// The integer overload excludes 3, so each of the three clips is picked equally.
				int randomizeHurt = Random.Range (0,3);
				if (randomizeHurt == 0) {
					hurt.PlayOneShot(hurt1);
				}
				if (randomizeHurt == 1) {
					hurt.PlayOneShot(hurt2);
				}
				if (randomizeHurt == 2) {
					hurt.PlayOneShot(hurt3);
				}
			}
			lastHurtTime = Time.time;
		}
	}
}
