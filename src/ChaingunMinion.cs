/*
 * Drives a chaingun enemy through a chain of coroutines. SpawnMe randomises its stats and starts
 * ChaingunWaitForSpawn, which can walk the initial waypoint route through ChaingunInitialMoveTo
 * and ChaingunFollowPath and then idles in ChaingunChillOut until the target is visible.
 * ChaingunAttackPlayer turns toward the target and, when it is within range and angle, runs
 * ChaingunnerShoot. That is a per-frame ShootingState machine that raises the gun, fires, keeps
 * firing at cover, pauses and lowers the gun. Update runs alongside to swap adrenaline materials
 * and track stuck and seek state, and Kill spawns a husk and calls ResetMinion, which stops every
 * coroutine and clears the shared state.
 */
using UnityEngine;
using System.Collections;


public class ChaingunMinion : MinionAI
{

    //========================================
    //public var:

    private float lastShootTime;

    /// <summary>
    /// Renderers whose material Update swaps between slomoMaterial and regularMaterial.
    /// </summary>
    public Renderer[] skinRenderers;

    /// <summary>
    /// Lower bound for liftLowerBounce; ChaingunnerShoot ends when the value falls back to it.
    /// </summary>
    private float lowerGunTime = 0;
    /// <summary>
    /// Seconds of gun raise, clamped to the range from lowerGunTime to liftGunTime. It persists
    /// between ChaingunnerShoot calls, and divided by liftGunTime it scrubs the raiseWeapon
    /// animation.
    /// </summary>
    private float liftLowerBounce;

    /// <summary>
    /// When set, SpawnMe fixes speed at 1.07 and ChaingunnerShoot never walks; StopCutscene clears
    /// it.
    /// </summary>
    public bool cutsceneHomie;

    public Light muzzleLightFlash;

    /// <summary>
    /// Plays barrelSpinningLoop while the gun is lifting, lowering or paused, and is stopped when
    /// ChaingunnerShoot exits.
    /// </summary>
    public AudioSource barrelSource;
    public AudioClip barrelSpinUp;
    public AudioClip barrelSpinningLoop;
    public AudioClip barrelSpinDown;

    /// <summary>
    /// Minimum seconds between bullets while shooting at a target that is out of sight.
    /// </summary>
    public float timeBetweenBullets = 0.1f;
    /// <summary>
    /// Inside this distance the minion stops walking toward the target.
    /// </summary>
    public float pointBlankRange = 3f;
    /// <summary>
    /// liftLowerBounce seconds needed for a full raise; with 1 and 60 fps the raise takes about 60
    /// frames.
    /// </summary>
    public float liftGunTime = 1f;
    /// <summary>
    /// Seconds of blind fire at the last position before the minion pauses.
    /// </summary>
    public float timeToAttackPlayerBehindCover = 2f;
    /// <summary>
    /// Forward walking speed while shooting; backing away uses 3.5 times this value.
    /// </summary>
    public float walkAndShootSpeed = 1f;

    /// <summary>
    /// LiftingGun moves to PauseShooting when the gun is fully raised, then to ShootingInSight
    /// while the target is seen and to ShootingOutOfSight once sight is lost. It moves back to
    /// PauseShooting after timeToAttackPlayerBehindCover, then to LoweringGun after one more
    /// second, and returns to LiftingGun if the target reappears while the gun is lowering.
    /// </summary>
    public enum ShootingState { LiftingGun, ShootingInSight, ShootingOutOfSight, PauseShooting, LoweringGun };


    void Awake() {
        manager = GameObject.Find("MinionManager").GetComponent<MinionManager>();
        death.transform.parent.parent = manager.transform; //so it won't destroy them
        hurt.transform.parent.parent = manager.transform;
        // Parents the firing sound to this minion so that it plays from the minion's position.
        gunfire.transform.parent = transform;
        bulletManager = GameObject.Find("BulletManager").GetComponent<BulletManager>();
        characterController = GetComponent<CharacterController>();
        // Captured once here, so every respawn randomises from the inspector values and not from
        // the previous roll.
        baseSpeed = speed; baseRunSpeed = runSpeed; baseDontComeCloserRange = dontComeCloserRange; baseDelayShootTime = delayShootTime; baseDelayAttackTime = delayAttackTime;

        // Looks up target and player by tag only when the inspector left them empty; if no tagged
        // object exists, they stay null.
        if(target == null)
            if(GameObject.FindWithTag("PlayerTarget"))
                target = GameObject.FindWithTag("PlayerTarget").transform;

        if(player == null)
            if(GameObject.FindWithTag("Player"))
                player = GameObject.FindWithTag("Player");
    }
	
	void Update()
    {	
		if(spawnMe) {
		
			//if adrenaline mode and not using the slomo skin, change to that
			if(AdrenalineManager.inAdrenalineMode && !AdrenalineManager.isAnimating) {
				// usingSlomoMat makes the material swap happen only on a change of mode, not every
				// frame; the switch into slomo also waits until AdrenalineManager is no longer
				// animating.
				if(!usingSlomoMat) {
					foreach(Renderer render in skinRenderers) {
						render.material = slomoMaterial;
					}
					usingSlomoMat = true;
				}
			}
			//if not adrenalin mode, and using slomoskin, change back
			if(!AdrenalineManager.inAdrenalineMode) {
				if(usingSlomoMat) {
					foreach(Renderer render in skinRenderers) {
						render.material = regularMaterial;
					}
					usingSlomoMat = false;
				}
			}
			
			// Speed is displacement divided by deltaTime. For example, 0.001 units in a 0.016 s
			// frame gives about 0.06 units per second, which is under 0.15, so a minion that is
			// tryingToMove counts as stuck.
			frameDisplacement = transform.position - lastPosition;
			if ((tryingToMove) && 
				(frameDisplacement.magnitude / Time.deltaTime) < .15f) {
				stuck = true;
			}
			else
				stuck = false;

            bool sawTargetThisFrame = CanSeeTarget();
			//seek stuff
			if (seeker) {
				// Seeking starts on the frame sight is lost, or on any unseen frame when it is not
				// already seeking; seekTimeEntry records when it started. Seeing the target
				// cancels seeking.
				if ( ! sawTargetThisFrame && couldSeeTarget) {
					startSeeking = true;
					seekTimeEntry = Time.time;
				}
				else if (sawTargetThisFrame) {
					startSeeking = false;
				}
				else if ( ! sawTargetThisFrame && ! startSeeking) {
					startSeeking = true;
					seekTimeEntry = Time.time;
				}
			}
			
			// Stores this frame's sight result so the next frame can detect the moment sight is
			// lost.
			couldSeeTarget = sawTargetThisFrame;
			
			lastPosition = transform.position;
			
			// Cleared every frame, so movement code must set it again each frame for the stuck
			// test to apply.
			tryingToMove = false;
		}
    }

    /// <summary>
    /// Draws a blue editor line to the current waypoint.
    /// </summary>
    void OnDrawGizmos() {
 		if(curWayPoint != null)
        {
			Gizmos.color = Color.blue;
            Gizmos.DrawLine (transform.position, curWayPoint.transform.position);			
        }
    }

    public override void SpawnMe()
    {
        spawnMe = true;

        #region randomize
        // Each stat is randomised to between 75% and 125% of its inspector value, kept at Awake,
        // so respawns do not scale it again.
        speed = Random.Range(baseSpeed * .75f, baseSpeed * 1.25f);				
		 // Replaces the randomised speed with a fixed value for the cutscene minion.
		 if(cutsceneHomie)
		 {
			 speed = 1.07f;
		 }
        runSpeed = Random.Range(baseRunSpeed * .75f, baseRunSpeed * 1.25f);
        // ChaingunInitialMoveTo copies this back into speed once the target has been spotted.
        savedRunSpeed = runSpeed;
        dontComeCloserRange = Random.Range(baseDontComeCloserRange * .75f, baseDontComeCloserRange * 1.25f);
        delayShootTime = Random.Range(baseDelayShootTime * .75f, baseDelayShootTime * 1.25f);
        delayAttackTime = Random.Range(baseDelayAttackTime * .75f, baseDelayAttackTime * 1.25f);
        #endregion
        		// With loopType 4, the initial route is not broken off for the player; the final
        		// branch of ChaingunFollowPath clears the flag when the last initial point is
        		// reached.
        		if(this.loopType==4)
		{
	        //stop this one from viewing the player
	        ignorePlayerTilAllowed = true;
		}
		
        // Entry point of the coroutine chain; ResetMinion stops it with StopAllCoroutines.
        StartCoroutine(ChaingunWaitForSpawn());
    }

    public override void Kill()
    {
		ChievoManager.SetBeatBeefcake();

        #region Death Body

        if(deadModelPrefab != null)
        {
			// The manager supplies the husk, and copying the bone transforms makes the death
			// crossfade start from the minion's current pose.
			CharacterHusk spawnedBody = manager.SpawnBody(
				deadModelPrefab, transform.position, transform.rotation).GetComponent<CharacterHusk>();
			
			MinionAI.CopyTransformsRecurse(transform, spawnedBody.transform);
			
			// Releases the waypoint claims so other minions can take these points.
			if (coverPoint != null) coverPoint.claimant = null;

            if(curWayPoint != null)
                curWayPoint.claimant = null;
			
			spawnedBody.animation.CrossFade("death");
        }

        #endregion

        muzzleLightFlash.enabled = false;
        muzzleFlashOne.enabled = false;
        muzzleFlashTwo.enabled = false;
        GameObject deathAudio = death.transform.parent.gameObject;

        deathAudio.transform.position = transform.position;

        // The integer Random.Range excludes its upper bound, so 0, 1 and 2 are equally likely and
        // exactly one clip plays.
        int deathRoll = UnityEngine.Random.Range(0, 3);
        if (deathRoll == 0)
        {
            death.PlayOneShot(death1);
        }
        if (deathRoll == 1)
        {
            death.PlayOneShot(death2);
        }
        if (deathRoll == 2)
        {
            death.PlayOneShot(death3);
        }

        // DontRequireReceiver means no error is raised when no component handles CalcDrop.
        if(canDropPickup)
            gameObject.SendMessage("CalcDrop", SendMessageOptions.DontRequireReceiver);

        if(onDeathFsm)
        {
            // The FSM variable name is built from the object name; an object named "Chaingun01"
            // sets "Chaingun01_DEAD".
            onDeathFsm.Fsm.Variables.GetFsmBool(name + "_DEAD").Value = true;
        }

        if (coverPoint != null) coverPoint.claimant = null;
        if(curWayPoint) curWayPoint.claimant = null;

        gunfire.Stop();
        gunfire.loop = false;
        // The manager's active count drops before the reset makes this minion reusable.
        manager.numberActive--;
        ResetMinion();
    }
	
    public override void ResetMinion()
    {
        // Done first, so that no running coroutine acts on the fields cleared below.
        StopAllCoroutines();

        HPCharacter hp = GetComponent<HPCharacter>();
        // Restores full health so a respawned minion starts fresh.
        hp.health = hp.maxHealth;

		// reset this boolean
		initialMoveTo = false;
		initialMovePoint = new AutoWayPoint[0];
		
		// The manager returns the body according to resetType and huskIndex.
		manager.ResetBody(transform, resetType, huskIndex);
        isActive = false;
        spawnMe = false;
        hp.dead = false;
        hp.grenadeKillLocation = Vector3.zero;
        hp.wasShotgunHit = false;
        curWayPoint = null;
        prevWayPoint = null;

        hitPos = Vector3.zero;

        lastShot = -10;
        readyToAttack = false;

        delayTickdown = 0;
        updating = false;
        isAttackingPlayer = false;
        path = null;
        
		isShooting = false;
		timeLastShot = -1;
		timesShot = 0;
		lastPosition = Vector3.zero;
		frameDisplacement = Vector3.zero;
		tryingToMove = false;
		stuck = false;
		timeLastDamaged = -1;
		coverPoint = null;
		weaponUp = false;
		fuckShitUp = false;
		initialMovePoint = null;
		moveCount = 0;
		reachedInitial = false;
		checkDist = 0f;
		seeker = false;
		seekDelay = 10000;
		couldSeeTarget = false;
		startSeeking = false;
		rocketFired = false;
    }

    public IEnumerator ChaingunWaitForSpawn()
    {
        DELETEME.text = "WAIT FOR SPAWN";
        // Cover is claimed at spawn only in static cover mode, when there is no initial route and
        // no point is already held.
        if (staticCoverMode && !initialMoveTo && coverPoint == null) 
		{
			coverPoint = AutoWayPoint.FindCoverPoint(transform.position, this);
			coverPoint.claimant = this;
		}

        // Pushes the controller down by up to 10 units; collisions stop it on the surface below,
        // so the minion starts grounded.
        characterController.Move(Vector3.down * 10);

        while (true)
        {
            if (spawnMe)
            {
                // A minion with a route walks it first; one flagged for a route that has no points
                // goes straight to idling.
                if (initialMoveTo) 
                {
                    if (initialMovePoint != null)
                        yield return StartCoroutine(ChaingunInitialMoveTo());
                    else 
                        yield return StartCoroutine(ChaingunChillOut());
                }

                // Either mode continues into ChaingunChillOut.
                if (staticCoverMode)
                    yield return StartCoroutine(ChaingunChillOut());	
                else
                    yield return StartCoroutine(ChaingunChillOut());	
            }
            
            // Polls twice a second while spawnMe is false.
            yield return new WaitForSeconds(.5f);
        }
    }

    /// <summary>
    /// Idles with the weapon down and checks sight every 0.2 s; each visible check runs a full
    /// attack and resumes polling when that attack ends.
    /// </summary>
    IEnumerator ChaingunChillOut()
    {
        //Starts idling
        ChaingunIdle();
        weaponUp = false;

        DELETEME.text = "CHILL OUT";
        while(true) {
			
			if (CanSeeTarget())
            {
                yield return StartCoroutine(ChaingunAttackPlayer());		
			}
			
			yield return new WaitForSeconds(.2f);			
		}
    }

    IEnumerator ChaingunAttackPlayer()
    {
        // Holds the last seen position, so turning aims where the target was.
        Vector3 lastVisiblePlayerPosition = target.position;

        bool shootAnyway = false;
		bool waitForPlayer = false;

        while(true) {
			
            DELETEME.text = "ATTACKPLAYER";
            //if it saw the player
			if (CanSeeTarget())
            {		
				isAttackingPlayer = true;

                //if somehow the target was lost
				if(target == null)
					yield return 0;
	
				//if player is already too far away
                if(PlayerIsTooFarAway())
                    yield return StartCoroutine(ChaingunChillOut());
	
				//get the last player position so ai turns towards where the player last was
				lastVisiblePlayerPosition = target.position;
				
				//move towards, really only for seekers
				if (RotateTowards(lastVisiblePlayerPosition))
					WalkForward();
	
				//get stuff, like hey, where are you?
				Vector3 forward = transform.TransformDirection(Vector3.forward);
				Vector3 targetDirection = lastVisiblePlayerPosition - transform.position;
                // Remove the Y, since we want a horizontal angle
                targetDirection.y = 0;
		    	
				//angle is the angle between where target is, and where ai is facing	    	
				//distnace is general distance
				float angle = Vector3.Angle(targetDirection, forward); 	
				// Distance uses the full 3D positions, unlike the angle.
				float distance = Vector3.Distance(transform.position, target.position);
                
				//check distance to potentially attack player
				if(distance < attackRange || shootAnyway)
				{
					if(angle < shootAngle)
					{
                        // Returns only after the gun has been fully lowered, after which the
                        // attack loop checks sight again.
                        yield return StartCoroutine(ChaingunnerShoot());
					}
				} 
			} else
            {
                isAttackingPlayer = false;
                // Losing sight ends the attack and hands control back to ChaingunChillOut's
                // polling.
                break;
            }

			yield return 0;
		}
		yield return 0;
	}

    /// <summary>
    /// Runs once per frame until liftLowerBounce falls back to lowerGunTime; timePlayerOutOfSight
    /// is local, so each call starts its blind-fire timer at zero.
    /// </summary>
    IEnumerator ChaingunnerShoot()
    {
        float timePlayerOutOfSight = 0f;
        ShootingState shootingState = ShootingState.LiftingGun;

        while (true)
        {
            // Walk towards the player unless you're close, then walk away
            bool isWalkingBackwards = false;
            bool isWalking;

            // No walking while raising, lowering or paused, or for the cutscene minion.
            if (shootingState == ShootingState.LiftingGun || shootingState == ShootingState.LoweringGun ||
                shootingState == ShootingState.PauseShooting || cutsceneHomie)
            {
                isWalking = false;
            }
            else if (Vector3.Distance(this.transform.position, target.position) < pointBlankRange)
            {
                isWalking = false;
                if (Vector3.Distance(this.transform.position, target.position) < 5f)
                    isWalking = isWalkingBackwards = WalkAwayFromPlayer();
            }
            else
            {
                // Returns false when the way is blocked, so the standing shoot animation is used
                // instead.
                isWalking = WalkTowardsPlayer();
            }

            iTween.LookUpdate(gameObject, target.position, 4.25f);
            // Keeps only the yaw from the look tween so the body stays upright.
            transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);

            DELETEME.text = "S " + shootingState.ToString();

            bool canSeeTarget = CanSeeTarget();

            // The value grows while the target is visible or the gun is lifting, and shrinks only
            // while lowering out of sight; in other states it holds.
            if (canSeeTarget || shootingState == ShootingState.LiftingGun)
                liftLowerBounce += Time.deltaTime;
            else if (!canSeeTarget && shootingState == ShootingState.LoweringGun)
                liftLowerBounce -= Time.deltaTime;

            liftLowerBounce = Mathf.Clamp(liftLowerBounce, lowerGunTime, liftGunTime);

            // gun is fully lowered, stop attacking
            if (liftLowerBounce == lowerGunTime)
            {
                ChaingunIdle();
                barrelSource.Stop();
                break;
            }

            // Checked before the sight branch, so on the frame the raise completes a visible
            // target moves the state straight on to ShootingInSight.
            if (shootingState == ShootingState.LiftingGun && liftLowerBounce == liftGunTime)
                shootingState = ShootingState.PauseShooting;

            if (shootingState == ShootingState.PauseShooting)
            {
                barrelSource.clip = barrelSpinningLoop;
                if (!barrelSource.isPlaying)
                    barrelSource.Play();
                // The pause holds the ready pose with the barrel spinning and every muzzle flash
                // off.
                ChaingunWeaponReady();
                muzzleFlashOne.enabled = false;
                muzzleFlashTwo.enabled = false;
                muzzleLightFlash.enabled = false;
            }

            if (canSeeTarget)
            {
                timePlayerOutOfSight = 0f;
                if (liftLowerBounce == liftGunTime)
                {
                    shootingState = ShootingState.ShootingInSight;
                    // In-sight fire ignores timeBetweenBullets, so one bullet spawns each frame.
                    MakeBullet(false);
                    if (!gunfire.isPlaying)
                        gunfire.Play();
                    if (isWalking)
                        ChaingunWalkShoot(!isWalkingBackwards);
                    else
                        ChaingunStandShoot();
                }
                else if (shootingState == ShootingState.LoweringGun)
                {
                    // The target was seen again mid-lowering, so the gun starts rising from its
                    // current height.
                    shootingState = ShootingState.LiftingGun;
                }
            }
            else
            {
                timePlayerOutOfSight += Time.deltaTime;

                // keep shooting at the cover for a while, then pause
                if (shootingState == ShootingState.ShootingOutOfSight && timePlayerOutOfSight > timeToAttackPlayerBehindCover)
                {
                    gunfire.Stop();
                    timePlayerOutOfSight = 0f;
                    shootingState = ShootingState.PauseShooting;
                    ChaingunWeaponReady();
                }

                // One more second out of sight while paused starts lowering the gun.
                if (shootingState == ShootingState.PauseShooting && timePlayerOutOfSight > 1f)
                {
                    gunfire.Stop();
                    timePlayerOutOfSight = 0f;
                    shootingState = ShootingState.LoweringGun;
                }

                // On the first frame without sight, fire switches to the throttled blind mode and
                // continues in the same frame.
                if (shootingState == ShootingState.ShootingInSight)
                    shootingState = ShootingState.ShootingOutOfSight;

                if (shootingState == ShootingState.ShootingOutOfSight)
                {
                    if (!gunfire.isPlaying)
                        gunfire.Play();
                    MakeBullet(true);
                    if (isWalking)
                        ChaingunWalkShoot(!isWalkingBackwards);
                    else
                        ChaingunStandShoot();
                }
            }

            // While lifting or lowering, firing stops and the raise animation follows
            // liftLowerBounce.
            if (shootingState == ShootingState.LiftingGun || shootingState == ShootingState.LoweringGun)
            {
                gunfire.Stop();
                barrelSource.clip = barrelSpinningLoop;
                if (!barrelSource.isPlaying)
                    barrelSource.Play();
                ChaingunRaiseLowerWeapon();
            }

            yield return 0;
        }
        yield return 0;
    }

    /// <summary>
    /// Sphere-casts 0.65 units wide for 3 units from 0.7 above the feet toward the target, ignoring
    /// layers 10, 19, 23, 24 and 29. Any hit blocks the move; otherwise the minion steps along its
    /// facing, which LookUpdate keeps turned toward the target.
    /// </summary>
    bool WalkTowardsPlayer()
    {
        RaycastHit hit;
        Vector3 normalizedDirection = Vector3.Normalize(target.position - (transform.position + new Vector3(0f, 0.7f, 0f)));
        int layerMask = ~((1 << 10) | (1 << 19) | (1 << 23) | (1 << 24) | (1 << 29));
        bool blocked = Physics.SphereCast(transform.position + new Vector3(0f, 0.7f, 0f), 0.65f, normalizedDirection, out hit, 3f, layerMask);
        if (blocked)
            return false;

        SimpleMove(transform.TransformDirection(Vector3.forward * walkAndShootSpeed));
        return true;
    }

    bool WalkAwayFromPlayer()
    {
        // Always reports walking; with walkAndShootSpeed 1 it retreats at 3.5.
        SimpleMove(transform.TransformDirection(Vector3.back * walkAndShootSpeed * 3.5f));
        return true;
    }

    void MakeBullet(bool waitForInterval)
    {
        // Flashes toggle on every call, even when the bullet is throttled, so they flicker on
        // alternate frames.
        muzzleFlashOne.enabled = !muzzleFlashOne.enabled;
        muzzleFlashTwo.enabled = !muzzleFlashTwo.enabled;
        muzzleLightFlash.enabled = !muzzleLightFlash.enabled;

        if (waitForInterval && Time.time - lastShootTime < timeBetweenBullets)
            return;

        lastShootTime = Time.time;

        // Aims the barrel at the target, then clamps each local angle so the shot stays within 20°
        // on x and z and 5° on y of the barrel's parent. For example, x 30 becomes 20 and x 300
        // becomes 340.
        barrelLocation.LookAt(target);

        Vector3 rot = barrelLocation.transform.localEulerAngles;

        //clamps x, every shot
        if (rot.x > 180f)
        {
            rot.x = Mathf.Clamp(rot.x, 340f, 360f);
        }
        else
        {
            rot.x = Mathf.Clamp(rot.x, 0f, 20f);
        }

        //clamps y, every shot
        if (rot.y > 180f)
        {
            rot.y = Mathf.Clamp(rot.y, 355f, 360f);
        }
        else
        {
            rot.y = Mathf.Clamp(rot.y, 0f, 5f);
        }

        //clamps z, every shot
        if (rot.z > 180f)
        {
            rot.z = Mathf.Clamp(rot.z, 340f, 360f);
        }
        else
        {
            rot.z = Mathf.Clamp(rot.z, 0f, 20f);
        }

        barrelLocation.transform.localEulerAngles = rot;

        // The bullet manager's transform holds the barrel pose plus a random cone offset, and its
        // forward becomes the bullet direction.
        bulletManager.transform.position = barrelLocation.position;
        bulletManager.transform.rotation = barrelLocation.rotation;
        bulletManager.transform.Rotate(BulletManager.RandomCone(cone));
        bulletManager.SpawnBullet(bulletManager.transform.position, bulletManager.transform.forward, 3f, 2.5f, 0f, 0f, true);
    }

    /// <summary>
    /// Repeats until reachedInitial. Each pass claims the AutoWayPoint closest to the current
    /// initial point, releases the previous claim, and follows a path there. ChaingunFollowPath
    /// advances moveCount and starts nested runs of this coroutine.
    /// </summary>
    public virtual IEnumerator ChaingunInitialMoveTo()
	{
		while(!reachedInitial)
		{
			AutoWayPoint targetPoint = AutoWayPoint.FindClosest(initialMovePoint[moveCount].transform.position);
			
			DELETEME.text = "Moving to initial";
			//queue
			if (targetPoint != prevWayPoint && prevWayPoint != null) {
				prevWayPoint.claimant = null;
			}
			
			if (targetPoint != null) {
				targetPoint.claimant = this;
			}	
	          
			// The route starts at the first initial point when no waypoint is current.
			if(curWayPoint == null)
	            curWayPoint = initialMovePoint[0];
	
	        path = PathFinder.FindPath(
	            transform.position,
	            curWayPoint,
	            prevWayPoint,
	            targetPoint);
	
	        yield return StartCoroutine(ChaingunFollowPath());
        
	        // Spotting the target, unless told to ignore it, ends the route, restores the saved
	        // run speed, claims cover in static mode and goes to idling.
	        if (CanSeeTarget() && ! ignorePlayerTilAllowed) {
	            reachedInitial = true;
				speed = savedRunSpeed;
				
                if (staticCoverMode && coverPoint == null) 
				{
					coverPoint = AutoWayPoint.FindCoverPoint(transform.position, this);
					coverPoint.claimant = this;
				}
				
	            yield return StartCoroutine(ChaingunChillOut());
	        }
		}
		
		// After the route, a static minion only claims cover, while the others go to idling.
		if (staticCoverMode) {
			if (coverPoint == null) 
			{
				coverPoint = AutoWayPoint.FindCoverPoint(transform.position, this);
				coverPoint.claimant = this;
			}
		} else {
			yield return StartCoroutine(ChaingunChillOut());
		}

    }

    /// <summary>
    /// Moves point by point along path. Each point is claimed while current and released on leaving
    /// it, and prevWayPoint is kept as the tail for the next path search.
    /// </summary>
    IEnumerator ChaingunFollowPath()
	{
		DELETEME.text ="FOLLOWfgING PATH";
        bool done = false;
        if(curWayPoint != null) {
            prevWayPoint = curWayPoint;

            if (curWayPoint.claimant == this) {
                curWayPoint.claimant = null;
            }
        }
		
        // A missing or empty path ends at once.
        if(path == null || path.points.Count == 0)
            done = true;
        else { 
            curWayPoint = path.points[0] as AutoWayPoint;
            curWayPoint.claimant = this;
        }
			
        while (! done) {
			
			//since you don't know where the end path is, if an inital move is in progress, 
			//check if it's reached, otherwsie continue to follow path coroutinely
			if (initialMoveTo && AtPoint(initialMovePoint[moveCount].transform.position))
			{
				if(this.loopType==1)
				{
					// loopType 1 stops at the last initial point.
					if (moveCount >= initialMovePoint.Length - 1)
					{
						initialMoveTo = false;
						reachedInitial = true;
						
						yield return StartCoroutine(ChaingunInitialMoveTo());
					}
					else 
					{						
						moveCount++;
						yield return StartCoroutine(ChaingunInitialMoveTo());
					}
				}
				
				else if(this.loopType==2)
				{
					// loopType 2 wraps from the last point back to index 0.
					if (moveCount >= initialMovePoint.Length - 1)
					{
						moveCount = 0;
						yield return StartCoroutine(ChaingunInitialMoveTo());
					}
					else 
					{						
						moveCount++;
						yield return StartCoroutine(ChaingunInitialMoveTo());
					}
				}
				
				else if(this.loopType==3)
				{
					//first exit condition
					if (moveCount >= initialMovePoint.Length - 1)
					{
						// loopType 3 ping-pongs. With 3 points it visits 0, 1, 2, 1, 0, 1,
						// reversing at each end through loopInvert.
						moveCount--;
						loopInvert = true;
						
						yield return StartCoroutine(ChaingunInitialMoveTo());
					}
					//second exit condition
					else if (moveCount == 0)
					{
						moveCount++;
						loopInvert = false;	
						
						yield return StartCoroutine(ChaingunInitialMoveTo());
					}
					else 
					{
						if(loopInvert)							
							moveCount--;
						else
							moveCount++;						
						yield return StartCoroutine(ChaingunInitialMoveTo());
					}						

				}				
				
				else
				{
					// Any other loopType stops at the last point like type 1, and also lets the
					// minion see the player again.
					if (moveCount >= initialMovePoint.Length - 1)
					{
						initialMoveTo = false;
						reachedInitial = true;	
						ignorePlayerTilAllowed = false;
						
						yield return StartCoroutine(ChaingunInitialMoveTo());
					}
					else 
					{						
						moveCount++;
						yield return StartCoroutine(ChaingunInitialMoveTo());
					}
				}
			}

			if(PlayerIsTooFarAway())
			{
				// Waits while the player is too far away before continuing along the path.
				yield return StartCoroutine(WaitForPlayerToComeInRange());
			}
			
            DELETEME.text ="FOLLOWING PATH FUCK";
			// The path advances only while the target is within checkDist. A chaser with
			// minDistance 15 and a target 20 units away just yields each frame.
			checkDist = 0f;
            if (initialMoveTo && ! reachedInitial) //now implemented for all minionAI types
                checkDist = 1000f;
			//for seekers..
			else if (seeker)
				checkDist = 1000f;
			//for chasers..
            //try to get within minDistance from player
			else 				
				checkDist = minDistance;
			
            if (Vector3.Distance(transform.position, target.position) < checkDist)
            {
                Vector3 waypointPosition = curWayPoint.transform.position;
				
                if (AtPoint(waypointPosition))
                {
                    path.DebugDraw();

                    // When no points are left, the path ends and the current claim is released; an
                    // unfinished initial route falls back to idling.
                    if (path.points.Count == 0) //if no more waypoints, quit
                    {
                        done = true;
                        if (curWayPoint != null) {
                            curWayPoint.claimant = null;
                        }
                        if (initialMoveTo && ! reachedInitial)
                        {
                            yield return StartCoroutine(ChaingunChillOut());
                        }
                    }
                    else
                    {

                        if (curWayPoint.claimant == this) {
                            curWayPoint.claimant = null;
                        }

                        prevWayPoint = curWayPoint; //remember tail end of graph

                        // Each point is removed from the path list as it becomes current.
                        curWayPoint = path.points[0] as AutoWayPoint;
                        path.points.RemoveAt(0);
                        yield return 0;
                    }
                }

                // Walks with the weapon down toward the position read before advancing.
                ChaingunWalkWeaponDown();
                MoveTowards(waypointPosition);
                yield return 0;
            }
            else
                yield return 0;
        }
    }

	public void StopCutscene() {
		cutsceneHomie = false;
	}

    #region Anims
    void ChaingunIdle()
    {
        animation.CrossFade("idleLoop");
    }

    void ChaingunRaiseLowerWeapon()
    {
        // With liftGunTime 1 and liftLowerBounce 0.5, the clip sits at its midpoint; lowering
        // scrubs the same clip backward.
        float curAnimValue = liftLowerBounce / liftGunTime;

        if (!animation.IsPlaying("raiseWeapon"))
            animation.CrossFade("raiseWeapon");

        animation["raiseWeapon"].normalizedTime = curAnimValue;
    }

    void ChaingunDieAnim()
    {
        animation.CrossFade("death");
    }

    void ChaingunStandShoot()
    {
        animation.CrossFade("standShootLoop");
    }

    void ChaingunWalkShoot(bool walkForwards)
    {
        // A negative speed plays the walk cycle backward, 1.5 times faster, for retreating.
        animation["walkShootLoop"].speed = walkForwards ? 1f : -1.5f;
        animation.CrossFade("walkShootLoop");
    }

    void ChaingunWalkWeaponDown()
    {
        animation.CrossFade("walkWeaponDownLoop");
    }

    void ChaingunWeaponReady()
    {
        animation.CrossFade("weaponReadyLoop");
    }
    #endregion
}
