/*
 * Drives one pooled enemy soldier. Awake caches the managers, the animation component and the
 * inspector tuning. SpawnMe randomizes that tuning and starts WaitForSpawn, which hands control
 * down a chain of nested coroutines: patrol, path following, cover, attack and shooting. Each
 * coroutine is started with yield return StartCoroutine, so its caller resumes only when it ends.
 * Update runs alongside and keeps the slow-motion material, the stuck flag and the seeker's
 * lost-sight timer that those coroutines read. Kill poses a husk, plays a death clip and calls
 * ResetMinion, which stops every coroutine and hands the body back to the MinionManager pool.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Kill is the override taken from KillCommand. Everything else runs from Unity messages (Awake,
/// Update, LateUpdate) and from the coroutine chain that SpawnMe starts.
/// </summary>
public class MinionAI : KillCommand
{
    /// <summary>
    /// Awake gives Basic a MinionAIAnimation and gives every other type a RocketMinionAnimation.
    /// SetWalkSpeed, AnimIdle and the strafe helpers forward only for Basic and Rocket, so a
    /// Chaingunner gets no calls through them.
    /// </summary>
    public enum MinionType { Basic, Rocket, Chaingunner }
    public MinionType type;

    public static bool inSlomo = false;

    public PlayMakerFSM onDeathFsm;

    public Material regularMaterial;
    public Material slomoMaterial;
    public SkinnedMeshRenderer myMesh;
    /// <summary>
    /// Records which material is on myMesh, so Update swaps materials once per change of adrenaline
    /// mode and not on every frame.
    /// </summary>
    protected bool usingSlomoMat = false;

    public AudioSource gunfire;

    public AudioSource hurt;
    public AudioClip hurt1;
    public AudioClip hurt2;
    public AudioClip hurt3;
    /// <summary>
    /// Chance from 0 to 1 that BeenShot plays a hurt clip once its 1.5 second cooldown has passed.
    /// At 0.5, roughly every second eligible hit is voiced.
    /// </summary>
    public float hurtSoundChance = 0.5f;
    /// <summary>
    /// Time of the last eligible hit. BeenShot updates it even when the roll fails, so the cooldown
    /// restarts either way.
    /// </summary>
    protected float lastHurtTime = 0;

    public AudioSource death;
    public AudioClip death1;
    public AudioClip death2;
    public AudioClip death3;

    /// <summary>
    /// The walking speed. MoveTowards uses it while not attacking, and MoveWhileShoot uses half of
    /// it.
    /// </summary>
    public float speed = 3.0f;
    public float strafeSpeed = 3.0f;
    /// <summary>
    /// The chase speed MoveTowards uses while isAttackingPlayer is set. SpawnMe randomizes it from
    /// the Awake value.
    /// </summary>
    public float runSpeed = 6.0f;
    /// <summary>
    /// Replaces speed for non-rocket types while InitialMoveTo walks the scripted route.
    /// </summary>
    public float moveAndBreakSpeed = 6.0f;
    /// <summary>
    /// SpawnMe sets this to runSpeed. InitialMoveTo overwrites it with the walking speed before
    /// swapping in moveAndBreakSpeed, and later restores speed from it.
    /// </summary>
    protected float savedRunSpeed = 0;
    /// <summary>
    /// The tuning values as set in the inspector, kept at Awake so each SpawnMe randomizes from them.
    /// </summary>
    protected float baseSpeed, baseRunSpeed, baseDontComeCloserRange, baseDelayShootTime, baseDelayAttackTime;
    public float rotationSpeed = 180;
    public Transform target;
    /// <summary>
    /// Sight limit for Basic minions. CanSeeTarget allows 10% more, so 40 lets the target be seen
    /// out to 44 units. CoverModeAttackPlayer keeps looping only while the target is inside this
    /// range.
    /// </summary>
    public float attackRange = 40.0f;
    /// <summary>
    /// Sight and fire limit for every non-Basic type. It gets the same 10% margin: 70 becomes 77
    /// units in CanSeeTarget and RocketLoFClear.
    /// </summary>
    public float rocketRange = 70.0f;
    /// <summary>
    /// AttackPlayer starts a volley only when the flat angle between facing and target is below
    /// this many degrees.
    /// </summary>
    public float shootAngle = 4.0f;
    public float dontComeCloserRange = 5.0f;

    public GameObject player;

    public TextMesh DELETEME;

    public Transform barrelLocation;
    public MeshRenderer muzzleFlashOne;
    public MeshRenderer muzzleFlashTwo;
    /// <summary>
    /// Frame of the last ShootMe. Update hides both muzzle flashes on any later frame, so each
    /// flash shows for a single frame.
    /// </summary>
    protected int lastShootFrame = 0;

    public Transform eyeLocation;
    public float delayShootTime = 0.35f;
    public float delayAttackTime = 0.35f;

    /// <summary>
    /// Patrol and FollowPath act only when the target is closer than this. PlayerIsTooFarAway
    /// compares the player against it, or against 1000 while an initial move is still pending.
    /// </summary>
    public float minDistance;
    /// <summary>
    /// When Patrol is closer than this to its current waypoint, it picks the next connected
    /// waypoint.
    /// </summary>
    public float pickNextWaypointDistance = 2f;

    public GameObject deadModelPrefab;

    public GameObject rocketPrefab;
    public GameObject rocketParticlePrefab;

    public bool waitForPlayer = false;


    /// <summary>
    /// The waypoint being walked to. It is claimed through its claimant field so other minions can
    /// see it is taken, and each state that leaves it releases the claim.
    /// </summary>
    protected AutoWayPoint curWayPoint;
    /// <summary>
    /// The waypoint just left. It is passed to PathFinder.FindPath along with the current one.
    /// </summary>
    protected AutoWayPoint prevWayPoint;
    protected Vector3 hitPos = Vector3.zero;
    protected float lastShot = -10;
    /// <summary>
    /// A sighting arms this flag and loads delayTickdown with delayAttackTime. When the countdown
    /// drops below zero, the minion attacks only if it can still see the target, which gives a
    /// reaction delay.
    /// </summary>
    protected bool readyToAttack = false;
    protected float delayTickdown = 0;
    protected bool updating = false;
    protected bool isAttackingPlayer = false;
    protected MUSEPath path;
    protected MinionSpawnPoint mySpawnPoint;

    protected bool isShooting = false;
    protected float timeLastShot = -1;
    /// <summary>
    /// Counts the shots TimedShoot has fired in the current volley. Shoot and CoverStrafeShoot loop
    /// on it and reset it to 0 when the volley ends.
    /// </summary>
    protected int timesShot = 0;

    protected CharacterController characterController;

    // dynamically calculate speed
    protected Vector3 lastPosition = Vector3.zero;
    /// <summary>
    /// Movement between the previous two Updates. Update uses it for the stuck test, and RStrafe
    /// sums it as distance travelled.
    /// </summary>
    protected Vector3 frameDisplacement = Vector3.zero;
    protected float timeLastDamaged = -1;
    /// <summary>
    /// Set by SimpleMove during a coroutine step and cleared at the end of Update. It lets the
    /// stuck test judge only frames in which a move was requested.
    /// </summary>
    protected bool tryingToMove = false;
    /// <summary>
    /// True when a move was requested but the body moved slower than 0.15 units per second.
    /// Strafing states use it to stop moving or to give up.
    /// </summary>
    protected bool stuck = false;

    /// <summary>
    /// Cover this minion has claimed. States drop it and go on the attack once IsInvalid reports it
    /// no longer covers against the player's direction.
    /// </summary>
    protected AutoWayPoint coverPoint;
    /// <summary>
    /// Chooses cover behaviour over plain patrol in WaitForSpawn and InitialMoveTo. WaitForSpawn
    /// clears it when rocketDontStrafe is set.
    /// </summary>
    public bool staticCoverMode = false;
    /// <summary>
    /// Gates Update and the WaitForSpawn loop. SpawnMe and BeenShot set it, and ResetMinion clears
    /// it.
    /// </summary>
    protected bool spawnMe = false;
    /// <summary>
    /// True once a rocket minion has raised its weapon. RShoot then skips the raise and its 0.75
    /// second wait.
    /// </summary>
    protected bool weaponUp = false;
    protected BulletManager bulletManager;
    /// <summary>
    /// Hide-time range that replaces shortHideDuration and longHideDuration when fuckShitUp is set.
    /// That flag also swaps the short cover volley for the 20 to 29 shot FuckShitUp burst.
    /// </summary>
    public float fuckShitUpShort = 1.5f;
    public float fuckShitUpLong = 2.5f;
    public bool fuckShitUp = false;

    // such amaze initial move to functionality
    public bool initialMoveTo = false;
    /// <summary>
    /// Scripted route walked before normal behaviour starts. moveCount indexes the current entry,
    /// and loopType decides what happens at each arrival in FollowPath.
    /// </summary>
    public AutoWayPoint[] initialMovePoint;
    protected int moveCount = 0;
    protected bool reachedInitial = false;
    protected float checkDist = 0;
    /// <summary>
    /// At each route point FollowPath does the following. Type 1 stops after the last point. Type 2
    /// wraps back to the first. Type 3 ping-pongs, for example 0,1,2,1,0,1 over three points. Any
    /// other value stops after the last point and clears ignorePlayerTilAllowed. SpawnMe sets that
    /// flag for type 4.
    /// </summary>
    public int loopType = 1;
    protected bool loopInvert = false;

    /// <summary>
    /// While set, InitialMoveTo and FollowPath do not switch to combat on sight, so the route is
    /// finished first.
    /// </summary>
    public bool ignorePlayerTilAllowed = false;



    /// <summary>
    /// Makes WaitForSpawn drop staticCoverMode. When a rocket's line of fire is blocked, RShoot and
    /// AttackPlayer then fall back to ChillOut instead of strafing.
    /// </summary>
    public bool rocketDontStrafe = false;


    // return just how old dude is away
    protected float distanceToPlayer;

    // minion manager shit
    protected MinionAIAnimation minionAnim;
    protected RocketMinionAnimation rocketAnim;
    public bool isActive = false;
    protected MinionManager manager;
    public MinionManager.ObjectType resetType;
    /// <summary>
    /// Pool slot handed back to MinionManager.ResetBody when the minion resets.
    /// </summary>
    protected int huskIndex;

    /// <summary>
    /// When set, Update starts a timer whenever the target is lost. The coroutines then wait
    /// seekDelay seconds from seekTimeEntry before running SeekPlayer. The default delay of 10000
    /// seconds keeps seeking off in practice.
    /// </summary>
    public bool seeker = false;
    protected float seekTimeEntry = 0;
    public float seekDelay = 10000f;
    protected bool couldSeeTarget = false;
    protected bool startSeeking = false;

    // rocket assault trooper
    public AudioClip rocketReloadSound;
    public AudioClip raiseSound;
    public AudioClip shootSound;
    protected bool rocketFired = false;
    /// <summary>
    /// Shots a rocket minion fires out of cover before it pauses and reloads. Starting from 2, the
    /// third shot triggers the 0.5 plus 3.25 second wait, and the count is then set back to 2.
    /// </summary>
    protected int rocketMinionFuckYouShots = 2;

    // talking noises
    public AudioClip[] talkingNoises;
    /// <summary>
    /// MatingCall logs one random entry from this array each time it is called.
    /// </summary>
    public string[] debugNoises;

    // shooting inaccuracy
    public float cone = 5f;
    /// <summary>
    /// Damage of each ShootMe bullet; a shot fired within 2 units of the target deals 4 instead.
    /// </summary>
    public int baseDamage = 1;

    // achievement stuff
    public bool canDropPickup = true;

    /// <summary>
    /// Moves the objects that hold the death and hurt sources under the manager, so they sit
    /// outside this body's hierarchy. Kill and BeenShot move them back to the body before playing.
    /// Gunfire stays a child of the minion.
    /// </summary>
    private void Awake()
    {
        // Requires scene objects named MinionManager and BulletManager. If either is absent, Find
        // returns null and the GetComponent call throws.
        manager = GameObject.Find("MinionManager").GetComponent<MinionManager>();
        death.transform.parent.parent = manager.transform;
        hurt.transform.parent.parent = manager.transform;

        gunfire.transform.parent = transform;

        if (type == MinionType.Basic)
        {
            minionAnim = GetComponent<MinionAIAnimation>();
        }
        else
        {
            rocketAnim = GetComponent<RocketMinionAnimation>();
        }

        bulletManager = GameObject.Find("BulletManager").GetComponent<BulletManager>();
        characterController = GetComponent<CharacterController>();
        baseSpeed = speed; baseRunSpeed = runSpeed; baseDontComeCloserRange = dontComeCloserRange; baseDelayShootTime = delayShootTime; baseDelayAttackTime = delayAttackTime;
        AnimIdle();

        // Looks up target and player by tag only when the inspector left them empty. If no tagged
        // object exists, the field stays null.
        if (target == null && GameObject.FindWithTag("PlayerTarget")) { target = GameObject.FindWithTag("PlayerTarget").transform; }
        if (player == null && GameObject.FindWithTag("Player")) { player = GameObject.FindWithTag("Player"); }

    }

    private void Update()
    {
        // Nothing here runs until SpawnMe or BeenShot sets spawnMe.
        if (spawnMe)
        {
            // The flashes are enabled by ShootMe and switched off on the first Update of a later
            // frame.
            if (Time.frameCount != lastShootFrame)
            {
                if (muzzleFlashOne) { muzzleFlashOne.enabled = false; }
                if (muzzleFlashTwo) { muzzleFlashTwo.enabled = false; }
            }

            // The slow-motion material goes on only after the adrenaline transition has finished
            // animating. The regular one comes back as soon as the mode ends.
            if (AdrenalineManager.inAdrenalineMode && !AdrenalineManager.isAnimating && !usingSlomoMat)
            {
                myMesh.material = slomoMaterial;
                usingSlomoMat = true;
            }

            if (!AdrenalineManager.inAdrenalineMode && usingSlomoMat)
            {
                myMesh.material = regularMaterial;
                usingSlomoMat = false;
            }

            // Speed is displacement over deltaTime. For example, 0.002 units in 0.016 seconds is
            // 0.125 units per second, below 0.15, so a requested move counts as stuck.
            frameDisplacement = transform.position - lastPosition;
            if (tryingToMove && (frameDisplacement.magnitude / Time.deltaTime < 0.15f)) { stuck = true; }
            else { stuck = false; }

            bool foundPlayer = CanSeeTarget();
            // For a seeker there are three cases. Losing a visible target starts the timer. Seeing
            // the target cancels it. Having no sight and no running timer also starts one, so a
            // minion that never saw the player still begins counting.
            if (seeker)
            {
                if (!foundPlayer && couldSeeTarget)
                {
                    startSeeking = true;
                    seekTimeEntry = Time.time;
                }
                else if (foundPlayer)
                {
                    startSeeking = false;
                }
                else if (!foundPlayer && !startSeeking)
                {
                    startSeeking = true;
                    seekTimeEntry = Time.time;
                }
            }
            couldSeeTarget = foundPlayer;

            // Stored after the stuck test so the next Update measures one frame of movement.
            // tryingToMove is cleared so only a fresh SimpleMove counts.
            lastPosition = transform.position; 
            tryingToMove = false;
        }
    }

    private void LateUpdate()
    {
        // A zero SimpleMove each frame still applies gravity, so the body settles even when no
        // coroutine is moving it.
        if (isActive)
        {
            characterController.SimpleMove(Vector3.zero);
        }
    }

    private void OnDrawGizmos()
    {
        if (curWayPoint != null)
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawLine(transform.position, curWayPoint.transform.position);
        }
    }

    public void SetSpawnPoint(MinionSpawnPoint spawnPoint)
    {
        mySpawnPoint = spawnPoint;
    }

    /// <summary>
    /// Randomizes the tuning values once per call, each from its inspector value kept at Awake, so
    /// respawns do not compound. Example: a speed of 3 ends up between 2.25 and 3.75.
    /// </summary>
    public virtual void SpawnMe()
    {
        spawnMe = true;

        speed = UnityEngine.Random.Range(baseSpeed * 0.75f, baseSpeed * 1.25f);
        runSpeed = UnityEngine.Random.Range(baseRunSpeed * 0.75f, baseRunSpeed * 1.25f);
        savedRunSpeed = runSpeed;
        dontComeCloserRange = UnityEngine.Random.Range(baseDontComeCloserRange * 0.75f, baseDontComeCloserRange * 1.25f);
        delayShootTime = UnityEngine.Random.Range(baseDelayShootTime * 0.75f, baseDelayShootTime * 1.25f);
        delayAttackTime = UnityEngine.Random.Range(baseDelayAttackTime * 0.75f, baseDelayAttackTime * 1.25f);

        // Route type 4 makes the minion ignore the player until the route is done. FollowPath
        // clears the flag at the last point.
        if (loopType == 4) { ignorePlayerTilAllowed = true; }

        // WaitForSpawn is the root of all behaviour coroutines, and ResetMinion stops it with
        // StopAllCoroutines.
        StartCoroutine(WaitForSpawn());
    }

    /// <summary>
    /// Counts as arrived within the capsule radius. A point up to 2 units above the body is
    /// flattened to its height first, so a point 1.5 above is judged flat while one 3 above is not.
    /// Points below keep their height.
    /// </summary>
    protected bool AtPoint(Vector3 p)
    {
        if (p.y > transform.position.y)
        {
            if (p.y - 2.0f < transform.position.y) { p.y = transform.position.y; }
        }
        if (Vector3.Distance(p, transform.position) < AutoWayPoint.kLineOfSightCapsuleRadius) { return true; }

        return false;
    }

    /// <summary>
    /// Returns false when the point is within 0.1 units horizontally, so AttackPlayer does not walk
    /// onto it. The turn rate is doubled and then multiplied by 4 until the initial route is done.
    /// At rotationSpeed 180 that is 360 degrees per second, or 1440 before reachedInitial.
    /// </summary>
    protected bool RotateTowards(Vector3 position)
    {
        Vector3 dir = position - transform.position;
        dir.y = 0;
        if (dir.magnitude < 0.1f) return false;
        float turnMultiplier = 1.0f;
        if (!reachedInitial) { turnMultiplier *= 4f; }

        transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(dir), rotationSpeed * Time.deltaTime * 2.0f * turnMultiplier);
        transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
        return true;
    }

    /// <summary>
    /// Turns toward target.position and moves along direction scaled by half of speed. A unit
    /// direction at speed 3 moves at 1.5 units per second.
    /// </summary>
    protected void MoveWhileShoot(Vector3 direction)
    {
        transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(target.position), rotationSpeed * Time.deltaTime);
        transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);

        direction *= speed / 2;
        SimpleMove(direction);
    }

    /// <summary>
    /// Stops and zeroes the walk animation inside half the capsule radius. Otherwise the body turns
    /// at rotationSpeed and moves forward at a speed scaled by how well it faces the goal. Facing
    /// 60 degrees off gives a factor of 0.5, and facing away gives 0, so it turns in place.
    /// </summary>
    protected void MoveTowards(Vector3 position)
    {
        Vector3 dir = position - transform.position;
        dir.y = 0;

        if (dir.magnitude < AutoWayPoint.kLineOfSightCapsuleRadius / 2f)
        {
            SetWalkSpeed(0);
            return;
        }

        transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(dir), rotationSpeed * Time.deltaTime);
        transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);

        Vector3 forward = transform.TransformDirection(Vector3.forward);
        float turnSpeedMultiplier = Vector3.Dot(forward, dir.normalized);
        // Speed reduction when not facing the target direction
        turnSpeedMultiplier = Mathf.Clamp01(turnSpeedMultiplier);




        if (isAttackingPlayer)
        {
            dir = forward * runSpeed * turnSpeedMultiplier;
        }
        else
        {
            dir = forward * speed * turnSpeedMultiplier;
        }
        SimpleMove(dir);

        if (isAttackingPlayer)
        {
            SetWalkSpeed(runSpeed * turnSpeedMultiplier);
        }
        else
        {
            SetWalkSpeed(speed * turnSpeedMultiplier);
        }
    }

    /// <summary>
    /// The local speed sits just under MinionAIAnimation.minimumRunSpeed. It is used both for the
    /// move and for the value passed to SetWalkSpeed.
    /// </summary>
    protected void WalkForward()
    {
        float speed = MinionAIAnimation.minimumRunSpeed - 0.01f;
        Vector3 forward = transform.TransformDirection(Vector3.forward);
        Vector3 dir = forward * speed;
        SimpleMove(dir);
        SetWalkSpeed(speed);
    }

    /// <summary>
    /// Every coroutine movement goes through here so that Update's stuck test knows a move was
    /// requested.
    /// </summary>
    protected void SimpleMove(Vector3 displacement)
    {
        tryingToMove = true;
        characterController.SimpleMove(displacement);
    }

    /// <summary>
    /// Picks the connection most in line with the current facing, using the dot product of
    /// directions. bestAngle starts at -10, below any dot product, so the first connection other
    /// than the current one is always taken. With no connections, the current waypoint comes back.
    /// prevWayPoint is set here as a side effect.
    /// </summary>
    protected AutoWayPoint PickNextWaypoint(AutoWayPoint currentWaypoint)
    {
        DELETEME.text = "PICK NEXT WAYPOINT";
        Vector3 forward = transform.TransformDirection(Vector3.forward);

        AutoWayPoint destination = currentWaypoint;
        prevWayPoint = currentWaypoint;
        float bestAngle = -10;

        foreach (AutoWayPoint currentConnection in currentWaypoint.connected)
        {
            Vector3 dir = Vector3.Normalize(currentConnection.transform.position - transform.position);
            float angle = Vector3.Dot(dir, forward);

            if (angle > bestAngle && currentConnection != currentWaypoint)
            {
                bestAngle = angle;
                destination = currentConnection;
            }
        }

        return destination;
    }

    /// <summary>
    /// Measures distance to the player object, not to target. The 1000 unit limit during an
    /// unfinished initial move keeps the route from pausing.
    /// </summary>
    protected bool PlayerIsTooFarAway()
    {
        if (initialMoveTo && !reachedInitial) { checkDist = 1000; }
        else { checkDist = minDistance; }

        return Vector3.Distance(transform.position, player.transform.position) > checkDist;
    }

    /// <summary>
    /// Kill poses a husk, frees claims, plays a clip, notifies listeners and then resets. The husk
    /// comes from the manager pool, and CopyTransformsRecurse copies this body's bone pose onto it
    /// before a death animation is chosen.
    /// </summary>
    public override void Kill()
    {
        if (deadModelPrefab != null)
        {
            CharacterHusk husk = manager.SpawnBody(deadModelPrefab, transform.position, transform.rotation).GetComponent<CharacterHusk>();
            CopyTransformsRecurse(transform, husk.transform);

            if (coverPoint != null) { coverPoint.claimant = null; }
            if (curWayPoint != null) { curWayPoint.claimant = null; }

            // For Basic minions, a shotgun kill wins and makes the husk face the player for a
            // front explosion. A recorded grenade position comes next. Otherwise a forward or
            // backward fall is picked at random.
            if (type == MinionType.Basic)
            {
                husk.animation.wrapMode = WrapMode.Once;
                Vector3 grenadePos = GetComponent<HPCharacter>().grenadeKillLocation;
                if (GetComponent<HPCharacter>().wasShotgunHit)
                {
                    husk.transform.LookAt(player.transform.position);
                    husk.transform.localEulerAngles = new Vector3(0, husk.transform.localEulerAngles.y, 0);
                    husk.animation.CrossFade("animExplosionFront");
                }
                else if (grenadePos != Vector3.zero)
                {
                    grenadePos.y = transform.position.y;
                    // The grenade is flattened to body height before comparing. A grenade directly
                    // behind gives 180 degrees and plays the rear explosion, while one ahead gives
                    // under 90 and plays the front one.
                    if (Vector3.Angle((grenadePos - transform.position), transform.forward) < 90f)
                    {
                        husk.animation.CrossFade("animExplosionFront");
                    }
                    else
                    {
                        husk.animation.CrossFade("animExplosionRear");
                    }
                }
                else
                {
                    if (UnityEngine.Random.Range(0, 2) == 0) { husk.animation.CrossFade("animForwardDeath"); }
                    else { husk.animation.CrossFade("animBackwardDeath"); }
                }
            }
            else if (type == MinionType.Rocket)
            {
                // A rocket minion that dies before ever firing reports ChievoManager.HomieDont.
                if (!rocketFired) { ChievoManager.HomieDont(); }
                if (UnityEngine.Random.Range(0, 2) == 0) { husk.animation.CrossFade("forwardDeath"); }
                else { husk.animation.CrossFade("backwardDeath"); }
            }
            else
            {
                if (UnityEngine.Random.Range(0, 2) == 0) { husk.animation.CrossFade("forwardDeath"); }
                else { husk.animation.CrossFade("backwardDeath"); }
            }
        }

        death.transform.parent.position = transform.position;
        // The integer Random.Range excludes its maximum, so this yields 0, 1 or 2, one per clip.
        int dyingNoise = UnityEngine.Random.Range(0, 3);
        if (dyingNoise == 0) { death.PlayOneShot(death1); }
        if (dyingNoise == 1) { death.PlayOneShot(death2); }
        if (dyingNoise == 2) { death.PlayOneShot(death3); }

        // Sent as a message, so a missing CalcDrop receiver on this object is allowed.
        if (canDropPickup) { gameObject.SendMessage("CalcDrop", SendMessageOptions.DontRequireReceiver); }
        // Marks this minion dead in the linked state machine through a bool variable named after
        // the GameObject with "_DEAD" appended.
        if (onDeathFsm) { onDeathFsm.Fsm.Variables.GetFsmBool(name + "_DEAD").Value = true; }
        if (coverPoint != null) { coverPoint.claimant = null; }
        if (curWayPoint) { curWayPoint.claimant = null; }
        gunfire.Stop();
        gunfire.loop = false;
        // Keeps the manager's active count in step. ResetMinion does not touch it, so a reset
        // outside Kill leaves the count unchanged.
        manager.numberActive--;
        ResetMinion();
    }

    /// <summary>
    /// Returns the body to the pool and clears per-life state. The tuning is randomized afresh by
    /// the next SpawnMe.
    /// </summary>
    public virtual void ResetMinion()
    {
        // Must come first so no running state coroutine keeps acting on the body once it is
        // pooled; a burst's looping gunfire stops with it.
        StopAllCoroutines();
        gunfire.Stop();
        gunfire.loop = false;

        HPCharacter charInfo = GetComponent<HPCharacter>();
        // Health is restored here, so the pooled body is full on its next spawn.
        charInfo.health = charInfo.maxHealth;

        initialMoveTo = false;
        initialMovePoint = new AutoWayPoint[0];

        // Hands the body back to the manager under its pool type and husk slot before the
        // remaining state is cleared.
        manager.ResetBody(transform, resetType, huskIndex);
        isActive = false;
        spawnMe = false;

        charInfo.dead = false;
        charInfo.grenadeKillLocation = Vector3.zero;
        charInfo.wasShotgunHit = false;

        if (type == MinionType.Basic)
        {
            // Restores the standing capsule, since CoverModeHide may have left it crouched.
            characterController.center = new Vector3(0, 0.65f, 0);
            characterController.height = 2;
        }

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
        checkDist = 0;
        // Seeking and its delay go back to their defaults, so a spawner must enable them again for
        // each life.
        seeker = false;
        seekDelay = 10000;
        couldSeeTarget = false;
        startSeeking = false;
        rocketFired = false;
    }

    /// <summary>
    /// Copies position and rotation for dst and then for each direct child of dst that has a
    /// same-named direct child under src, recursing down matched pairs. Children with no match keep
    /// their current pose, along with everything beneath them.
    /// </summary>
    public static void CopyTransformsRecurse(Transform src, Transform dst)
    {
        dst.position = src.position;
        dst.rotation = src.rotation;

        foreach (Transform child in dst)
        {
            // Match the transform with the same name
            var curSrc = src.Find(child.name);
            if (curSrc)
                CopyTransformsRecurse(curSrc, child);
        }
    }



    public bool CanSeeTarget()
    {
        // Casts from the eye. CoverStrafeShoot calls the overload with the barrel position
        // instead.
        return CanSeeTarget(eyeLocation.position);
    }

    /// <summary>
    /// Out of range (attack or rocket range plus 10%) returns false without a cast. Otherwise it
    /// linecasts to target and returns true only when the first hit is the player object, storing
    /// the hit point in hitPos.
    /// </summary>
    protected bool CanSeeTarget(Vector3 startPoint)
    {
        if (type == MinionType.Basic)
        {
            if (Vector3.Distance(transform.position, target.position) > attackRange * 1.1f) { return false; }
        }
        else
        {
            if (Vector3.Distance(transform.position, target.position) > rocketRange * 1.1f) { return false; }
        }

        RaycastHit raycastHit;
        int bulletLayerMask = (1 << 2) | // Ignore Raycast
                              (1 << 10) | // Trigger
                              (1 << 19) |
                              (1 << 24) |
                              (1 << 29);
        // The listed layers are inverted out of the mask, so the cast passes through them and can
        // hit anything else.
        bulletLayerMask = ~bulletLayerMask; // invert

        if (Physics.Linecast(startPoint, target.position, out raycastHit, bulletLayerMask))
        {
            hitPos = raycastHit.point;
            return (raycastHit.transform.gameObject == player);
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Sweeps a 0.1 radius sphere from the barrel toward the target over the full distance. A
    /// rocket is fired only when that sweep first touches the player. The mask also excludes layer
    /// 23, which CanSeeTarget does not.
    /// </summary>
    protected bool RocketLoFClear()
    {
        float distance = Vector3.Distance(transform.position, target.position);
        if (distance > rocketRange * 1.1f) { return false; }
        RaycastHit raycastHit;
        int spherecastLayerMask = (1 << 10) | // Trigger
                              (1 << 19) |
                              (1 << 23) |
                              (1 << 24) |
                              (1 << 29);
        spherecastLayerMask = ~spherecastLayerMask; // invert

        Vector3 direction = Vector3.Normalize(target.position - barrelLocation.position);
        float radius = 0.1f;

            if (Physics.SphereCast(barrelLocation.position, radius, direction, out raycastHit, distance, spherecastLayerMask))
        {
            hitPos = raycastHit.point;
            return (raycastHit.transform.gameObject == player);
        }
        else
        { return false; }
    }

    /// <summary>
    /// The -1 sentinel lets the first shot fire at once, after which shots fire at most every 0.4
    /// seconds. Called every frame from 10.0, it fires at 10.0, 10.4 and 10.8, one per call that
    /// passes the gap.
    /// </summary>
    protected void TimedShoot()
    {
        if (timeLastShot == -1)
        {
            timeLastShot = Time.time;
            ShootMe();
            timesShot++;
        }
        else if (Time.time - 0.4 >= timeLastShot)
        {
            timeLastShot = Time.time;
            ShootMe();
            timesShot++;
        }
    }

    /// <summary>
    /// Sets spawnMe, so a body that is shot starts its Update processing. The hurt clip plays at
    /// the body's position at most once per 1.5 seconds, subject to hurtSoundChance.
    /// </summary>
    public void BeenShot()
    {
        spawnMe = true;
        if (Time.time - lastHurtTime > 1.5f)
        {
            if (UnityEngine.Random.Range(0.0f, 1.0f) <= hurtSoundChance)
            {
                hurt.transform.parent.position = transform.position;
                int hurtNoise = UnityEngine.Random.Range(0, 3);
                if (hurtNoise == 0) { hurt.PlayOneShot(hurt1); }
                if (hurtNoise == 1) { hurt.PlayOneShot(hurt2); }
                if (hurtNoise == 2) { hurt.PlayOneShot(hurt3); }
            }
            lastHurtTime = Time.time;
        }
    }

    /// <summary>
    /// The root state loop. It optionally claims a cover point and drops the body onto the ground
    /// with a 10 unit downward Move. Then every 0.5 seconds after spawn it hands control to one
    /// behaviour coroutine and waits for it to return.
    /// </summary>
    public virtual IEnumerator WaitForSpawn()
    {
        DELETEME.text = "WAIT FOR SPAWN";
        if (rocketDontStrafe) { staticCoverMode = false; }
        if (staticCoverMode && !initialMoveTo && coverPoint == null)
        {
            coverPoint = AutoWayPoint.FindCoverPoint(this.transform.position, this);
            coverPoint.claimant = this;
        }
        characterController.Move(Vector3.down * 10);

        while (true)
        {
            if (spawnMe)
            {
                // After the initial route coroutine returns, the same pass continues into the
                // cover or patrol choice below.
                if (initialMoveTo) {
                    if (initialMovePoint != null)
                    {
                        yield return StartCoroutine(InitialMoveTo());
                    }
                    else
                    {
                        yield return StartCoroutine(CoverModePatrol());
                    }
                }
                if (staticCoverMode) {
                    if (type == MinionType.Rocket) { yield return StartCoroutine(RCoverMode()); }
                    else { yield return StartCoroutine(CoverModePatrol()); }
                }
                else if (type == MinionType.Rocket) { yield return StartCoroutine(ChillOut()); }
                else { yield return StartCoroutine(CoverModePatrol()); }
            }

            yield return new WaitForSeconds(0.5f);
        }
    }
    /// <summary>
    /// Polls the distance once a second until the player is within range, then returns to the
    /// caller.
    /// </summary>
    public virtual IEnumerator WaitForPlayerToComeInRange()
    {
        DELETEME.text = "WAIT FOR PLAYER TO COME IN RANGE";
        while (PlayerIsTooFarAway())
        { yield return new WaitForSeconds(1f); }
        yield return 0;
    }
    /// <summary>
    /// The rocket minion's idle loop. It checks sight every 0.2 seconds and attacks on a sighting.
    /// It has no exit, so a caller that yields on it resumes only if coroutines are stopped.
    /// </summary>
    IEnumerator ChillOut()
    {
        AnimIdle();
        weaponUp = false;
        DELETEME.text = "CHILL OUT";

        while (true)
        {
            if (CanSeeTarget())
            {
                yield return StartCoroutine(AttackPlayer());
            }

            yield return new WaitForSeconds(0.2f);
        }
    }
    /// <summary>
    /// Without a cover point this runs Patrol instead. Otherwise it loops: wait for the player,
    /// then peek-up cover alternates attack and crouched hiding, while strafe cover alternates
    /// strafing volleys and returning behind cover.
    /// </summary>
    IEnumerator CoverModePatrol()
    {
        if (coverPoint == null)
        {
            yield return StartCoroutine(Patrol());
        }

        while (true)
        {
            DELETEME.text = "COVER PATROL";

            if (PlayerIsTooFarAway())
            { yield return StartCoroutine(WaitForPlayerToComeInRange()); }

            if (!PlayerIsTooFarAway())
            {
                if (coverPoint.coverType == AutoWayPoint.CoverType.PeekUp || coverPoint.coverType == AutoWayPoint.CoverType.PeekUpStationary)
                {

                    if (seeker && startSeeking)
                    {
                        // Holds here until seekDelay seconds after the target was lost. With the
                        // target lost at 20 and a delay of 5, SeekPlayer starts at 25.
                        while (Time.time < seekDelay + seekTimeEntry)
                        { yield return 0; }
                        yield return StartCoroutine(SeekPlayer());
                    }
                    if (!fuckShitUp)
                    {
                        yield return StartCoroutine(CoverModeAttackPlayer());
                        yield return StartCoroutine(CoverModeHide(shortHideDuration, longHideDuration));
                    }
                    else
                    {
                        yield return StartCoroutine(CoverModeAttackPlayer());
                        yield return StartCoroutine(CoverModeHide(fuckShitUpShort, fuckShitUpLong));
                    }
                }
                else
                {
                    yield return StartCoroutine(CoverStrafeShoot());
                    yield return StartCoroutine(CoverStrafeHide());
                }
            }

            yield return 0;
        }
    }

    /// <summary>
    /// Repeats while the target is inside attackRange. Each pass either fires (a volley or the long
    /// burst) or waits 0.3 seconds. It then abandons invalid cover for AttackPlayer, or else
    /// crouches for a short hide.
    /// </summary>
    IEnumerator CoverModeAttackPlayer()
    {
        while (Vector3.Distance(transform.position, target.position) < attackRange)
        {
            DELETEME.text = "COVER ATTACK";


            if (CanSeeTarget())
            {

                transform.LookAt(player.transform.position);
                transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
                if (!fuckShitUp)
                {
                    yield return StartCoroutine(CoverModeShoot());
                }
                else
                {
                    yield return StartCoroutine(FuckShitUp());
                }
                transform.LookAt(player.transform.position);
                transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
            }
            else
            {
                if (seeker && startSeeking)
                {
                    while (Time.time < seekDelay + seekTimeEntry)
                    { yield return 0; }
                    yield return StartCoroutine(SeekPlayer());
                }
                yield return new WaitForSeconds(0.3f);
            }

            // The cover is judged by the direction from the minion to the player. An invalid point
            // is released before AttackPlayer so other minions can claim it.
            if (coverPoint != null && coverPoint.IsInvalid(player.transform.position - transform.position))
            {
                coverPoint.claimant = null;
                coverPoint = null;

                yield return StartCoroutine(AttackPlayer());
            }
            else
            {
                yield return StartCoroutine(CoverModeHide(shortHideDuration, longHideDuration));
            }
        }
    }

    /// <summary>
    /// Crouches, and after 0.5 seconds shrinks the capsule to height 1.35. It stays down for a
    /// random time between min and max, for example 0.5 to 1.5 seconds, and checks every 0.05
    /// seconds whether the cover has failed.
    /// </summary>
    IEnumerator CoverModeHide(float min, float max)
    {
        DELETEME.text = "COVER HIDE";

        minionAnim.AnimCrouchIdle();
        yield return new WaitForSeconds(0.5f);
        characterController.height = 1.35f;
        characterController.center = new Vector3(0, 0.5625f, 0);

        transform.LookAt(player.transform.position);
        transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);

        float endTime = Time.time + UnityEngine.Random.Range(min, max);
        while (Time.time < endTime)
        {
            yield return new WaitForSeconds(0.05f);

            if (coverPoint != null && coverPoint.IsInvalid(player.transform.position - transform.position))
            {
                coverPoint.claimant = null;
                coverPoint = null;
                characterController.center = new Vector3(0, 0.65f, 0);
                characterController.height = 2;
                // After the standing capsule is restored, the up then down Move lifts the body and
                // settles it back onto the ground.
                characterController.Move(Vector3.up * 0.5f);
                characterController.Move(Vector3.down);

                yield return StartCoroutine(AttackPlayer());
            }
        }
        transform.LookAt(player.transform.position);
        transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
        characterController.center = new Vector3(0, 0.65f, 0);
        characterController.height = 2;
        characterController.Move(Vector3.up * 0.5f);
        characterController.Move(Vector3.down);
    }

    /// <summary>
    /// Aims for delayShootTime, switches to the shoot pose and starts the gunfire sound. It then
    /// fires 3 to 5 shots 0.1 seconds apart, because the integer range excludes 6.
    /// </summary>
    IEnumerator CoverModeShoot()
    {
        DELETEME.text = "COVER SHOOT";

        minionAnim.AnimStandAim();
        yield return new WaitForSeconds(delayShootTime);
        minionAnim.AnimStandShoot();
        yield return new WaitForSeconds(0.15f);
        gunfire.Play();

        int shots = UnityEngine.Random.Range(3, 6);
        while (shots > 0)
        {
            HPCharacter hp = GetComponent<HPCharacter>();

            // A hit within the last 0.1 seconds cuts the volley short.
            if (hp.timeSinceDamaged < 0.1f)
            { break; }

            ShootMe();

            yield return new WaitForSeconds(0.1f);
            shots--;
        }

        minionAnim.AnimStandAim();
        yield return new WaitForSeconds(0.5f);
    }
    /// <summary>
    /// Walks sideways back to a spot 1.5 units behind the cover point's forward direction until
    /// within the capsule radius. It then holds for 2.5 to 3.5 seconds by default, leaving for an
    /// attack if the cover fails. The strafe animation side comes from the spot's local x.
    /// </summary>
    IEnumerator CoverStrafeHide()
    {
        if (coverPoint == null && type != MinionType.Rocket) { yield return StartCoroutine(Patrol()); }
        DELETEME.text = "STRAFE HIDE";

        Vector3 homePosition = coverPoint.transform.position - (coverPoint.transform.forward * 1.5f);
        Vector3 localDirection = transform.InverseTransformDirection(homePosition - transform.position);
        if (localDirection.x < 0) { AnimStrafeLeft(); }
        else { AnimStrafeRight(); }

        while (Vector3.Distance(homePosition, transform.position) > AutoWayPoint.kLineOfSightCapsuleRadius)
        {
            // A stuck non-rocket minion falls back to Patrol. Rockets keep pushing toward the
            // spot.
            if (stuck && type != MinionType.Rocket) { yield return StartCoroutine(Patrol()); }
            homePosition.y = transform.position.y;
            Vector3 movement = homePosition - transform.position;
            SimpleMove(movement.normalized * strafeSpeed);

            yield return 0;
        }
        if (type == MinionType.Rocket) { AnimIdle(); }
        else { minionAnim.AnimStandAim(); }

        if (seeker && startSeeking)
        {
            while (Time.time < seekDelay + seekTimeEntry)
            { yield return 0; }
            yield return StartCoroutine(SeekPlayer());
        }

        float endTime = Time.time + UnityEngine.Random.Range(shortStrafeHideDuration, longStrafeHideDuration);
        while (Time.time < endTime)
        {
            yield return new WaitForSeconds(0.2f);

            if (coverPoint != null && coverPoint.IsInvalid(player.transform.position - transform.position))
            {
                coverPoint.claimant = null;
                coverPoint = null;

                if (type != MinionType.Rocket) { yield return StartCoroutine(AttackPlayer()); }
                else
                {
                    yield return StartCoroutine(RShoot());
                }
            }
        }

        yield return 0;
    }

    public float shortHideDuration = 0.5f;
    public float longHideDuration = 1.5f;

    public float shortStrafeHideDuration = 2.5f;
    public float longStrafeHideDuration = 3.5f;

    /// <summary>
    /// Strafes in the cover type's direction while firing a volley of 3 to 6 shots, or fewer if
    /// hit. A cover type that is not a strafe type leaves the direction zero, so the minion stands
    /// still with the right-strafe animation.
    /// </summary>
    IEnumerator CoverStrafeShoot()
    {
        DELETEME.text = "C STRAFE SHOOT";
        if (coverPoint != null && coverPoint.IsInvalid(player.transform.position - transform.position))
        {
            coverPoint.claimant = null;
            coverPoint = null;
            yield return StartCoroutine(AttackPlayer());
        }

        Vector3 moveShootDirection = new Vector3(0, 0, 0);
        if (coverPoint.coverType == AutoWayPoint.CoverType.StrafeLeft) { moveShootDirection.x = -1; }
        else if (coverPoint.coverType == AutoWayPoint.CoverType.StrafeRight) { moveShootDirection.x = 1; }
        else if (coverPoint.coverType == AutoWayPoint.CoverType.StrafeEither)
        {
            if (UnityEngine.Random.Range(0, 2) == 0) { moveShootDirection.x = -1; }
            else { moveShootDirection.x = 1; }
        }

        moveShootDirection *= strafeSpeed;
        if (moveShootDirection.x < 0) { AnimStrafeLeft(); }
        else { AnimStrafeRight(); }
        moveShootDirection = transform.TransformDirection(moveShootDirection);

        int frames = 0;
        int shotsToTake = UnityEngine.Random.Range(3, 7);
        float nextLoSCheck = 0f;
        bool startShooting = false;
        bool gunSoundPlayed = false;
        // Each frame turns to the player and checks line of fire from the barrel, at most every
        // 0.1 seconds, until it is first clear. It stops or ends the strafe when stuck or more
        // than 3 units from cover, fires through TimedShoot once clear, and always plays the
        // gunfire sound on the first frame.
        while (timesShot < shotsToTake)
        {
            HPCharacter hp = GetComponent<HPCharacter>();

            if (hp.timeSinceDamaged < 0.1f)
            { break; }

            transform.LookAt(player.transform.position);
            transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
            if (Time.time > nextLoSCheck && !startShooting)
            {
                nextLoSCheck = Time.time + 0.1f;
                if (CanSeeTarget(barrelLocation.position))
                {
                    startShooting = true;
                }
            }
            
            if (!gunSoundPlayed)
            {
                gunfire.Play();
                gunSoundPlayed = true;
                Muse.Log("shoot!!!");
                
            }



            Vector3 localDisplacement = transform.TransformDirection(frameDisplacement);
            // frames > 0 skips the first frame, whose stuck flag reflects movement from before the
            // strafe began.
            if (frames > 0 && moveShootDirection != Vector3.zero && stuck)
            {
                // Once firing has started, a blocked strafe turns into a standing volley. Before
                // that, the strafe is simply abandoned.
                if (startShooting)
                {
                    DELETEME.text = "C STRAFE FUCK!!!";
                    moveShootDirection = Vector3.zero;
                    minionAnim.AnimStandShoot();
                }
                else
                {
                    break;
                }
            }




            frames++;

            if (Vector3.Distance(transform.position, coverPoint.transform.position) > 3f)
            {
                if (startShooting)
                {
                    DELETEME.text = "C STRAFE PISS!!!";
                    moveShootDirection = Vector3.zero;
                    minionAnim.AnimStandShoot();
                }
                else
                {
                    break;
                }
            }

            // The downward Move keeps a standing body grounded, since no SimpleMove is made that
            // frame.
            if (moveShootDirection != Vector3.zero) { SimpleMove(moveShootDirection); }
            else { characterController.Move(Vector3.down); }

            if (startShooting)
            {
                TimedShoot();
            }

            if (timesShot > shotsToTake)
            {
                isShooting = false;
                minionAnim.AnimStandAim();

                float timeStandAim = Time.time;

                while (Time.time - timeStandAim < 0.3f)
                {
                    SimpleMove(Vector3.zero);
                    yield return 0;
                }
            }
            yield return 0;
        }
        // Cleared so the next volley, from here or from Shoot, starts counting at zero.
        timesShot = 0;

        yield return 0;
    }

    /// <summary>
    /// A rocket cover loop that repeats a 2.5 unit strafe at 4 units per second, a rocket volley
    /// and a return behind cover. It stops when the cover fails or is missing. A missing point also
    /// turns staticCoverMode off, and the minion then attacks in the open.
    /// </summary>
    IEnumerator RCoverMode()
    {
        DELETEME.text = "ROCKET COVER";

        bool bail = false;
        while (!bail)
        {
            if (coverPoint == null || coverPoint.IsInvalid(player.transform.position - transform.position))
            {
                if (coverPoint != null)
                {
                    coverPoint.claimant = null;
                    coverPoint = null;
                }
                else
                {
                    staticCoverMode = false;
                }
                bail = true;
                break;
            }

            Vector3 direction = new Vector3(0, 0, 0);
            if (coverPoint.coverType == AutoWayPoint.CoverType.StrafeLeft) { direction.x = -4.0f; }
            else if (coverPoint.coverType == AutoWayPoint.CoverType.StrafeRight) { direction.x = 4.0f; }
            else if (coverPoint.coverType == AutoWayPoint.CoverType.StrafeEither)
            {
                if (UnityEngine.Random.Range(0, 2) == 0) { direction.x = -4.0f; }
                else { direction.x = 4.0f; }
            }

            yield return StartCoroutine(RStrafe(direction));
            yield return StartCoroutine(RShoot());
            yield return StartCoroutine(CoverStrafeHide());
        }

        coverPoint = null;
        yield return StartCoroutine(AttackPlayer());
    }

    /// <summary>
    /// Re-faces the player before each of 20 to 29 shots, 0.1 seconds apart, which gives roughly 2
    /// to 3 seconds of fire. The gunfire sound loops for the burst and is stopped at the end.
    /// </summary>
    public virtual IEnumerator FuckShitUp()
    {
        DELETEME.text = "Fucking shit up";
        minionAnim.AnimStandAim();
        yield return new WaitForSeconds(delayShootTime);
        minionAnim.AnimStandShoot();
        yield return new WaitForSeconds(0.15f);

        gunfire.Play();
        gunfire.loop = true;
        int shots = UnityEngine.Random.Range(20, 30);
        while (shots > 0)
        {
            transform.LookAt(player.transform.position);
            transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
            ShootMe();
            yield return new WaitForSeconds(0.1f);
            shots--;
        }
        gunfire.Stop();    
        gunfire.loop = false;
        minionAnim.AnimStandAim();

        yield return new WaitForSeconds(0.5f);
    }
    /// <summary>
    /// Walks the scripted route, one path per route point. FollowPath advances moveCount on arrival
    /// and starts a fresh InitialMoveTo, so the route unfolds as nested calls. Once the route is
    /// done, the minion moves on to cover or patrol by type.
    /// </summary>
    public virtual IEnumerator InitialMoveTo()
    {
        if (type != MinionType.Rocket)
        {
            // Non-rocket types walk the route at moveAndBreakSpeed. Their ordinary speed is parked
            // in savedRunSpeed until the route ends or the minion engages.
            savedRunSpeed = speed;
            speed = moveAndBreakSpeed;
        }
        

        while (!reachedInitial)
        {

            // Paths to the waypoint nearest the current route point and claims it. A previous
            // waypoint is released only when it differs from the new one.
            AutoWayPoint targetPoint = AutoWayPoint.FindClosest(initialMovePoint[moveCount].transform.position);
            DELETEME.text = "Moving to initial";

            if (targetPoint != prevWayPoint && prevWayPoint != null) { prevWayPoint.claimant = null; }
            if (targetPoint != null) { targetPoint.claimant = this; }
            // The first route point serves as the path's start when nothing is current yet.
            if (curWayPoint == null) { curWayPoint = initialMovePoint[0]; }

            path = PathFinder.FindPath(this.transform.position, curWayPoint, prevWayPoint, targetPoint);
            
            yield return StartCoroutine(FollowPath());

            // A sighting after a path leg ends the route unless ignorePlayerTilAllowed is set.
            // Rockets go to ChillOut, cover users go to CoverModePatrol, and the rest go to
            // AttackPlayer.
            if (CanSeeTarget() && !ignorePlayerTilAllowed)
            {
                reachedInitial = true;
                speed = savedRunSpeed;
                if (type == MinionType.Rocket)
                {
                    if (staticCoverMode && coverPoint == null)
                    {
                        coverPoint = AutoWayPoint.FindCoverPoint(this.transform.position, this);
                        coverPoint.claimant = this;
                    }
                    yield return StartCoroutine(ChillOut());

                }
                if (staticCoverMode || fuckShitUp) {
                    if (coverPoint == null) {
                        coverPoint = AutoWayPoint.FindCoverPoint (this.transform.position, this);
                        if (coverPoint.claimant == null) { coverPoint.claimant = this; }
                    }
                    yield return StartCoroutine(CoverModePatrol());
                }
                else { yield return StartCoroutine(AttackPlayer()); }
            }
        }

        if (type != MinionType.Rocket)
        {
            speed = savedRunSpeed;
        }
        

        if (type == MinionType.Rocket)
        {
            if (staticCoverMode)
            {
                if (coverPoint == null)
                {
                    coverPoint = AutoWayPoint.FindCoverPoint(this.transform.position, this);
                    coverPoint.claimant = this;
                }
                yield return StartCoroutine(RCoverMode());
            }
            else
            { yield return StartCoroutine(ChillOut()); }

        }


        if (staticCoverMode || fuckShitUp) {
            if (coverPoint == null) {
                coverPoint = AutoWayPoint.FindCoverPoint (this.transform.position, this);
                if (coverPoint.claimant == null) { coverPoint.claimant = this; }
            }
            yield return StartCoroutine(CoverModePatrol());
        }
        else { yield return StartCoroutine(Patrol()); }
    }
    /// <summary>
    /// Releases its own claim, then claims the waypoint closest to itself. Each frame it acts only
    /// when the target is within checkDist, for example 25 units against a minDistance of 30. It
    /// then advances waypoints, may seek, arms the attack delay and walks, or stands still while
    /// waitForPlayer is set.
    /// </summary>
    public virtual IEnumerator Patrol()
    {
        if (curWayPoint != null && curWayPoint.claimant == this) { curWayPoint.claimant = null; }

        curWayPoint = AutoWayPoint.FindClosest(transform.position);
        if (!curWayPoint) { Muse.Log("minion " + gameObject.name + " broke. going into panic mode"); while (!curWayPoint) { yield return new WaitForSeconds(1f); } }
        curWayPoint.claimant = this;



        while (true)
        {
            if (PlayerIsTooFarAway())
            { yield return StartCoroutine(WaitForPlayerToComeInRange()); }
            DELETEME.text = "PATROL";


            checkDist = 0;
            if (initialMoveTo && !reachedInitial) { checkDist = 1000; }
            else { checkDist = minDistance; }


            if (Vector3.Distance(transform.position, target.position) < checkDist)
            {
                Vector3 waypointPosition = curWayPoint.transform.position;
                if (Vector3.Distance(waypointPosition, transform.position) < pickNextWaypointDistance)
                {
                    prevWayPoint = curWayPoint;
                    curWayPoint = PickNextWaypoint(curWayPoint);
                    curWayPoint.claimant = this;
                    waypointPosition = curWayPoint.transform.position;
                }

                if (seeker && startSeeking)
                {
                    while (Time.time < seekDelay + seekTimeEntry)
                    { yield return 0; }
                    yield return StartCoroutine(SeekPlayer());
                }

                if (CanSeeTarget() && !readyToAttack)
                {
                    readyToAttack = true;
                    delayTickdown = delayAttackTime;
                }

                delayTickdown -= Time.deltaTime;

                // When the delay expires and the target is still visible, rockets go to ChillOut
                // and others attack. The flag is cleared first, so a lost sighting has to re-arm
                // it.
                if (delayTickdown < 0f && readyToAttack)
                {
                    readyToAttack = false;
                    if (CanSeeTarget())
                    {
                        if (type == MinionType.Rocket) { yield return StartCoroutine(ChillOut()); }
                        else { yield return StartCoroutine(AttackPlayer()); }
                    }
                }

                if (!waitForPlayer) { MoveTowards(waypointPosition); }
                else { SimpleMove(new Vector3(0, 0, 0)); }

                yield return 0;
            }
            else
            {
                yield return 0;
            }
        }
    }

    /// <summary>
    /// Walks path.points in order, claiming and releasing waypoints along the way. A null or empty
    /// path returns at once. Each arrival takes the next point off the front of the list, and the
    /// walk ends once the list is empty.
    /// </summary>
    IEnumerator FollowPath()
    {
        DELETEME.text = "FOLLOWfgING PATH";
        bool done = false;



        if (curWayPoint != null)
        {
            prevWayPoint = curWayPoint;
            if (curWayPoint.claimant == this) { curWayPoint.claimant = null; }
        }

        if (path == null || path.points.Count == 0) { done = true; }
        else
        {
            curWayPoint = (AutoWayPoint)path.points[0];
            curWayPoint.claimant = this;
        }

        while (!done)
        {
            // Reaching the current route point advances moveCount according to loopType and
            // restarts InitialMoveTo. With three points, type 2 goes 0,1,2,0 and type 3 goes
            // 0,1,2,1,0.
            if (initialMoveTo && AtPoint(initialMovePoint[moveCount].transform.position))
            {
                if (loopType == 1)
                {
                    if (moveCount >= initialMovePoint.Length - 1)
                    {
                        initialMoveTo = false;
                        reachedInitial = true;
                        yield return StartCoroutine(InitialMoveTo()); 
                    }
                    else
                    { 
                        moveCount += 1;
                        yield return StartCoroutine(InitialMoveTo()); 
                    }
                }
                else if (loopType == 2)
                {
                    if (moveCount >= initialMovePoint.Length - 1)
                    {
                        moveCount = 0;
                        yield return StartCoroutine(InitialMoveTo()); 
                    }
                    else
                    {
                        moveCount += 1;
                        yield return StartCoroutine(InitialMoveTo()); 
                    }
                }
                else if (loopType == 3)
                {

                    if (moveCount >= initialMovePoint.Length - 1)
                    {
                        moveCount -= 1;
                        loopInvert = true;
                        yield return StartCoroutine(InitialMoveTo()); 
                    }
                    else if (moveCount == 0)
                    {
                        moveCount += 1;
                        loopInvert = false;
                        yield return StartCoroutine(InitialMoveTo()); 
                    }
                    else
                    {
                        if (loopInvert)
                        { moveCount -= 1; }
                        else { moveCount += 1; }
                        yield return StartCoroutine(InitialMoveTo()); 
                    }

                }
                else
                {
                    if (moveCount >= initialMovePoint.Length - 1)
                    {
                        initialMoveTo = false;
                        reachedInitial = true;
                        ignorePlayerTilAllowed = false;
                        yield return StartCoroutine(InitialMoveTo()); 
                    }
                    else
                    { 
                        moveCount += 1;
                        yield return StartCoroutine(InitialMoveTo()); 
                    }
                }
            }

            if (PlayerIsTooFarAway())
            { yield return StartCoroutine(WaitForPlayerToComeInRange()); }

            DELETEME.text = "FOLLOWING PATH FUCK";
            checkDist = 0;
            // Seekers use a 1000 unit limit so a hunt is not dropped for distance. If the target
            // is beyond checkDist, the walk gives way to Patrol.
            if (initialMoveTo && !reachedInitial) { checkDist = 1000; }
            else if (seeker) { checkDist = 1000; }
            else { checkDist = minDistance; }

            if (Vector3.Distance(transform.position, target.position) < checkDist)
            {
                Vector3 waypointPosition = curWayPoint.transform.position;
                if (AtPoint(waypointPosition))
                {
                    path.DebugDraw();

                    if (path.points.Count == 0)
                    {
                        done = true;
                        if (curWayPoint != null) { curWayPoint.claimant = null; }
                        if (initialMoveTo && !reachedInitial)
                        {
                            if (type == MinionType.Rocket) { yield return StartCoroutine(ChillOut()); }
                            else { yield return StartCoroutine(Patrol()); }
                        }
                    }
                    else
                    {
                        if (curWayPoint.claimant == this) { curWayPoint.claimant = null; }
                        prevWayPoint = curWayPoint;
                        curWayPoint = (AutoWayPoint)path.points[0];
                        path.points.RemoveAt(0);

                        yield return 0;
                    }
                }
                
                // Arming here also needs the target within 15 units and the route to allow
                // engaging.
                if (CanSeeTarget() && !readyToAttack && !ignorePlayerTilAllowed && Vector3.Distance(transform.position, target.position) < 15)
                {
                    readyToAttack = true;
                    delayTickdown = delayAttackTime;
                }

                delayTickdown -= Time.deltaTime;

                if (delayTickdown < 0f && readyToAttack)
                {
                    readyToAttack = false;
                    // Engaging marks the route as reached and restores the walking speed before
                    // picking a combat state by type and cover settings.
                    if (CanSeeTarget())
                    {
                        reachedInitial = true;
                        speed = savedRunSpeed;
                        if (type == MinionType.Rocket)
                        {
                            if (staticCoverMode)
                            {
                                if (coverPoint == null)
                                {
                                    coverPoint = AutoWayPoint.FindCoverPoint(this.transform.position, this);
                                    coverPoint.claimant = this;
                                }
                                yield return StartCoroutine(RCoverMode());
                            }
                            else
                            { yield return StartCoroutine(ChillOut()); }

                        }

                        if (staticCoverMode || fuckShitUp) {
                            if (coverPoint == null) {
                                coverPoint = AutoWayPoint.FindCoverPoint (this.transform.position, this);
                                coverPoint.claimant = this;
                            }
                            yield return StartCoroutine(CoverModePatrol());
                        }
                        else { yield return StartCoroutine(AttackPlayer()); }
                    }
                }

                MoveTowards(waypointPosition);

                yield return 0;
            }
            else
            {
                yield return StartCoroutine(Patrol());
            }
        }
    }

    /// <summary>
    /// In one case of three it stands and fires three shots 0.1 seconds apart after delayShootTime.
    /// Otherwise it picks a sideways speed in the range -3 to 3 and fires through TimedShoot while
    /// strafing, and a speed within 0.5 of zero turns into a standing volley.
    /// </summary>
    IEnumerator Shoot()
    {

        DELETEME.text = "SHOOT";


        isShooting = true;

        bool isMovingWhileShooting = UnityEngine.Random.Range(0, 3) > 0;
        if (!isMovingWhileShooting)
        {
            minionAnim.AnimStandShoot();
            yield return new WaitForSeconds(delayShootTime);
            gunfire.Play();
            ShootMe(); yield return new WaitForSeconds(0.1f);
            ShootMe(); yield return new WaitForSeconds(0.1f);
            ShootMe(); yield return new WaitForSeconds(0.1f);

            minionAnim.AnimStandAim();
            yield return new WaitForSeconds(0.3f);
        }
        else
        {
            Vector3 moveShootDirection = new Vector3(UnityEngine.Random.Range(-6f, 6f), 0, 0);
            float moveShootSpeed = 1f;
            moveShootDirection *= moveShootSpeed / 2;
            if (moveShootDirection.x > 0.5) { AnimStrafeRight(); }
            else if (moveShootDirection.x < -0.5) { AnimStrafeLeft(); }
            else
            {
                minionAnim.AnimStandShoot();
                moveShootDirection = Vector3.zero;
            }

            // A moving volley gives up both waypoint claims, since the minion leaves its route.
            if (moveShootDirection != Vector3.zero)
            {
                if (curWayPoint != null && curWayPoint.claimant == this) { curWayPoint.claimant = null; }
                if (prevWayPoint != null && prevWayPoint.claimant == this) { prevWayPoint.claimant = null; }
                curWayPoint = prevWayPoint = null;
            }

            moveShootDirection = transform.TransformDirection(moveShootDirection);
            gunfire.Play();
            // TimedShoot paces these three shots 0.4 seconds apart, so a strafing volley lasts
            // about 0.8 seconds. A stuck strafe turns into standing fire.
            while (timesShot < 3)
            {
                transform.LookAt(player.transform.position);
                transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);

                if (stuck && moveShootDirection != Vector3.zero)
                {
                    moveShootDirection = Vector3.zero;
                    minionAnim.AnimStandShoot();
                }

                if (moveShootDirection != Vector3.zero)
                {
                    SimpleMove(moveShootDirection);
                }

                TimedShoot();

                if (timesShot >= 4)
                {
                    isShooting = false;
                    minionAnim.AnimStandAim();
                    yield return new WaitForSeconds(0.3f);
                }
                yield return 0;
            }
            timesShot = 0;
        }
    }

    /// <summary>
    /// Strafes sideways, facing the player, until the summed frame displacement reaches 2.5 units
    /// or the body gets stuck. Because the displacement comes from Update, each step counts the
    /// previous frame's movement.
    /// </summary>
    IEnumerator RStrafe(Vector3 direction)
    {
        DELETEME.text = "ROCKET STRAFE";
     
        weaponUp = false;
        if (direction.x < 0) { AnimStrafeLeft(); }
        else { AnimStrafeRight(); }
        direction = transform.TransformDirection(direction);

        float distance = 0;

        while (distance < 2.5f)
        {
            transform.LookAt(player.transform.position);
            transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
            Vector3 localDisplacement = transform.TransformDirection(frameDisplacement);

            if (stuck) { break; }

            distance += frameDisplacement.magnitude;
            SimpleMove(direction);
            yield return 0;
        }
        yield return 0;
    }

    /// <summary>
    /// Raises the weapon for up to 0.75 seconds while facing the target, then tries a rocket. If
    /// the sphere test is blocked it aborts, and out of cover it strafes left at 4 units per
    /// second, or drops to ChillOut if rocketDontStrafe is set. Out of cover, the free shot count
    /// sets the reload pause. In cover, up to two more rockets follow, with a reload after the
    /// last.
    /// </summary>
    IEnumerator RShoot()
    {
        DELETEME.text = "ROCKET SHOOT";

        // raise weapon to shoot
        if (!weaponUp)
        {
            rocketAnim.AnimRaiseWeapon();
            // All rocket sounds play through the death source.
            if (raiseSound) { death.PlayOneShot(raiseSound); }
        }
        float delayTime = 0.75f;
        while (delayTime > 0 && !weaponUp)
        {
            transform.LookAt(target);
            transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
            delayTime -= Time.deltaTime;
            yield return 0;
        }
        weaponUp = true;

        // fire a rocket
        death.PlayOneShot(shootSound);
        rocketAnim.AnimShoot();
        bool abort = false;
        // The shoot animation has already played by this point, so a blocked shot still shows the
        // firing motion.
        if (!RocketLoFClear())
        {
            abort = true;
            if (coverPoint == null && !rocketDontStrafe)
            {
                Vector3 strafeDir = new Vector3(-4f, 0f, 0f);
                yield return StartCoroutine(RStrafe(strafeDir));
            }
            else if (rocketDontStrafe)
            {
                yield return StartCoroutine(ChillOut());
            }
            else { yield return 0; }
        }
        else
        {
            gunfire.Play();
            if (!rocketFired)
            {
                rocketFired = true;
            }
            GameObject rocket = (GameObject)Instantiate(rocketPrefab, barrelLocation.transform.position, barrelLocation.transform.rotation);
            rocket.transform.LookAt(target);
            Instantiate(rocketParticlePrefab, barrelLocation.transform.position, barrelLocation.transform.rotation);
            // Out of cover, every third rocket is followed by a 0.5 second hold and a 3.25 second
            // reload, all while facing the target.
            if (coverPoint == null)
            {
                if (rocketMinionFuckYouShots > 0)
                {
                    rocketMinionFuckYouShots -= 1;
                }
                else
                {
                    // wait a sec, then reload to set up next shot
                    delayTime = 0.5f;
                    while (delayTime > 0 && !abort)
                    {
                        transform.LookAt(target);
                        transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
                        delayTime -= Time.deltaTime;
                        yield return 0;
                    }
                    rocketMinionFuckYouShots = 2;
                    rocketAnim.AnimReload();
                    if (rocketReloadSound) { death.PlayOneShot(rocketReloadSound); }
                    delayTime = 3.25f;
                    while (delayTime > 0 && !abort)
                    {
                        transform.LookAt(target);
                        transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
                        delayTime -= Time.deltaTime;
                        yield return 0;
                    }
                }
            }
        }
        // wait a sec, then reload for a second shot
        delayTime = 0.5f;
        while (delayTime > 0 && !abort)
        {
            transform.LookAt(target);
            transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
            delayTime -= Time.deltaTime;
            yield return 0;
        }
        // In cover, a second and third rocket follow 0.5 seconds apart, each checked for a clear
        // line of fire. A blocked check sets abort, which skips every remaining wait.
        if (coverPoint != null)
        {
            rocketAnim.AnimShoot();
            if (!RocketLoFClear() && !abort) { abort = true; yield return 0; }
            else if (!abort)
            {
                gunfire.Play();
                GameObject rocket = (GameObject)Instantiate (rocketPrefab, barrelLocation.transform.position, barrelLocation.transform.rotation);
                rocket.transform.LookAt(target);
                Instantiate (rocketParticlePrefab, barrelLocation.transform.position, barrelLocation.transform.rotation);
                delayTime = 0.5f;
                death.PlayOneShot(shootSound);
                while (delayTime > 0 && !abort)
                {
                    transform.LookAt(target);
                    transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
                    delayTime -= Time.deltaTime;
                    yield return 0;
                }
            }
        }
        // wait a sec, then reload to set up next shot
        if (coverPoint != null)
        {
            rocketAnim.AnimShoot();
            if (!RocketLoFClear() && !abort) { abort = true; yield return 0; }
            else if (!abort)
            {
                gunfire.Play();
                GameObject rocket = (GameObject)Instantiate (rocketPrefab, barrelLocation.transform.position, barrelLocation.transform.rotation);
                rocket.transform.LookAt(target);
                Instantiate (rocketParticlePrefab, barrelLocation.transform.position, barrelLocation.transform.rotation);
                delayTime = 0.5f;
                death.PlayOneShot(shootSound);
                while (delayTime > 0 && !abort)
                {
                    transform.LookAt(target);
                    transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
                    delayTime -= Time.deltaTime;
                    yield return 0;
                }
                rocketAnim.AnimReload();
                if (rocketReloadSound) { death.PlayOneShot(rocketReloadSound); }
                delayTime = 3.25f;
                while (delayTime > 0 && !abort)
                {
                    transform.LookAt(target);
                    transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
                    delayTime -= Time.deltaTime;
                    yield return 0;
                }
            }
        }
        yield return 0;
    }

    /// <summary>
    /// The open-ground combat loop, with no exit of its own. While it can see the target it turns,
    /// walks up and fires once the angle is under shootAngle within attackRange. When sight is
    /// lost, rockets go to cover or ChillOut, seekers wait and hunt, and others search the last
    /// seen position.
    /// </summary>
    public IEnumerator AttackPlayer()
    {
        Vector3 lastVisiblePlayerPosition = target.position;
        bool shootAnyway = false;
        // Cleared so that any later Patrol walks again instead of standing still.
        waitForPlayer = false;

        while (true)
        {
            DELETEME.text = "ATTACKPLAYER";
            if (CanSeeTarget())
            {
                isAttackingPlayer = true;
                if (target == null)
                {
                    yield return 0;
                }
                // A visible player beyond minDistance sends Basic minions back to Patrol and
                // rockets to a volley or ChillOut.
                if (PlayerIsTooFarAway())
                {
                    if (type == MinionType.Basic) { yield return StartCoroutine(Patrol()); }
                    else if (type == MinionType.Rocket && !rocketDontStrafe)
                    {
                        yield return StartCoroutine(RShoot());
                    }
                    else if (rocketDontStrafe)
                        {
                        yield return StartCoroutine(ChillOut());
                    }
                }

                lastVisiblePlayerPosition = target.position;
                if (RotateTowards(lastVisiblePlayerPosition))
                {
                    WalkForward();
                }
                Vector3 forward = transform.TransformDirection(Vector3.forward);
                Vector3 targetDirection = lastVisiblePlayerPosition - transform.position;
                targetDirection.y = 0;
                float angle = Vector3.Angle(targetDirection, forward);
                float distance = Vector3.Distance(transform.position, target.position);


                if (distance < attackRange || shootAnyway)
                {
                    if (angle < shootAngle)
                    {
                        if (type == MinionType.Rocket)
                        {
                            yield return StartCoroutine(RShoot());
                        }
                        else
                        {
                            yield return StartCoroutine(Shoot());
                        }
                    }
                }
            }
            else
            {
                isAttackingPlayer = false;
                if (type == MinionType.Rocket)
                {
                    if (staticCoverMode)
                    {
                        yield return StartCoroutine(RCoverMode());
                    }
                    else
                    { yield return StartCoroutine(ChillOut()); }
                }
                else if (startSeeking)
                {
                    while (Time.time < seekDelay + seekTimeEntry)
                    { yield return 0; }
                    yield return StartCoroutine(SeekPlayer());
                }
                else
                {
                    yield return StartCoroutine(SearchPlayer(lastVisiblePlayerPosition));
                }


                if (!CanSeeTarget())
                {
                    yield return 0;
                }
            }
            yield return 0;
        }
    }

    /// <summary>
    /// Repeats a path leg toward the waypoint nearest the target until the target is seen, then
    /// attacks. The waypoint nearest the target is claimed on each leg.
    /// </summary>
    IEnumerator SeekPlayer()
    {
        DELETEME.text = "SEEKPLAYER";
        bool seeking = false;
        while (!seeking)
        {
            AutoWayPoint targetPoint = AutoWayPoint.FindClosest(target.position);
            if (targetPoint != prevWayPoint && prevWayPoint != null) { prevWayPoint = null; }
            if (targetPoint != null) { targetPoint.claimant = this; }
            if (curWayPoint == null) { curWayPoint = AutoWayPoint.FindClosest(transform.position); }
            path = PathFinder.FindPath(this.transform.position, curWayPoint, prevWayPoint, targetPoint);

            yield return StartCoroutine(FollowPath());
            

            if (CanSeeTarget())
            {
                yield return StartCoroutine(AttackPlayer());
                seeking = true;
            }

            yield return 0;
        }



        yield return 0;
    }

    /// <summary>
    /// Chases the waypoint nearest the target for a 3 second budget, then patrols. The budget loses
    /// only one frame's deltaTime per pass while each pass runs a full path leg, so the search can
    /// last much longer than 3 seconds. It stops early when no waypoint exists.
    /// </summary>
    IEnumerator SearchPlayer(Vector3 position)
    {
        DELETEME.text = "SEARCHPLAYER";


        float timeout = 3.0f;
        while (timeout > 0f)
        {
            if (PlayerIsTooFarAway())
            { yield return StartCoroutine(WaitForPlayerToComeInRange()); }

            AutoWayPoint targetPoint = AutoWayPoint.FindClosest(target.position);
            if (!targetPoint)
            {
                Muse.LogWarning("dickballs" + gameObject.name);
                break;
            }
            if (targetPoint != prevWayPoint && prevWayPoint != null) { prevWayPoint.claimant = null; }
            if (targetPoint != null) { targetPoint.claimant = this; }
            if (curWayPoint == null) { curWayPoint = AutoWayPoint.FindClosest(transform.position); }
            path = PathFinder.FindPath(this.transform.position, curWayPoint, prevWayPoint, targetPoint);

            yield return StartCoroutine(FollowPath());

            if (CanSeeTarget()) { yield return StartCoroutine(AttackPlayer()); }
            timeout -= Time.deltaTime;

            yield return 0;
        }

        yield return StartCoroutine(Patrol());
    }

    // to be called when the dude is forced to stop shooting (this should be improved, we know)
    public void StopFuckingShooting()
    {
        // Stops every state coroutine and a burst's looping gunfire. The minion holds a pose
        // matching its cover type until something restarts it.
        StopAllCoroutines();
        gunfire.Stop();
        gunfire.loop = false;
        // A Basic minion in static cover crouches at peek-up cover and stands aiming at other
        // cover. In static cover with no point it gets no pose call. Every non-Basic type goes
        // idle through rocketAnim.
        if (type == MinionType.Basic)
        {
            if (staticCoverMode)
            {

                if (coverPoint != null)
                {
                    if (coverPoint.coverType == AutoWayPoint.CoverType.PeekUpStationary || coverPoint.coverType == AutoWayPoint.CoverType.PeekUp) { minionAnim.AnimCrouchIdle(); }
                    else { minionAnim.AnimStandAim(); }
                }
            }
            else { minionAnim.AnimStandAim(); }
        }
        else { rocketAnim.AnimIdle(); }

        
    }

    protected void ShootMe()
    {
        // Squared distance under 4 means within 2 units; only this shot deals 4.
        int damage = baseDamage;
        if (Vector3.SqrMagnitude(barrelLocation.position - target.position) < 4) { damage = 4; }

        // Points the barrel at the target and uses the BulletManager's transform to build the shot
        // direction. A random turn of up to cone degrees on each axis gives the spread.
        barrelLocation.LookAt(target);

        bulletManager.transform.position = barrelLocation.position;
        bulletManager.transform.rotation = barrelLocation.rotation;
        bulletManager.transform.Rotate(UnityEngine.Random.Range(-1 * cone, cone), UnityEngine.Random.Range(-1 * cone, cone), UnityEngine.Random.Range(-1 * cone, cone));
        bulletManager.SpawnBullet(bulletManager.transform.position, bulletManager.transform.forward, 3f, damage, 0f, 0f, true);
        // Recording the frame lets Update turn the flashes off on the following frame.
        lastShootFrame = Time.frameCount;
        if (muzzleFlashOne) { muzzleFlashOne.enabled = true; }
        if (muzzleFlashTwo) { muzzleFlashTwo.enabled = true; }
    }

    // call this to set my shit up for the action
    public void Initialize(Vector3 position, Quaternion rotation)
    {
        // Places the pooled body and marks it active, which lets LateUpdate apply gravity. SpawnMe
        // is still needed to start behaviour.
        transform.position = position;
        transform.rotation = rotation;
        isActive = true;
    }

    public void SetHuskIndex(int val)
    {
        // Stored for the ResetBody call made when the minion is pooled again.
        huskIndex = val;
    }

    protected void SetWalkSpeed(float val)
    {
        // Forwards to whichever animation component Awake cached for this type.
        if (type == MinionType.Basic) { minionAnim.SetSpeed(val); }
        else if (type == MinionType.Rocket) { rocketAnim.SetSpeed(val); }
    }

    protected void AnimIdle()
    {
        if (type == MinionType.Basic) { minionAnim.AnimIdle(); }
        else if (type == MinionType.Rocket) { rocketAnim.AnimIdle(); }
    }

    protected void AnimStrafeLeft()
    {
        if (type == MinionType.Basic) { minionAnim.AnimStrafeLeft(); }
        else if (type == MinionType.Rocket) { rocketAnim.AnimStrafeLeft(); }
    }

    protected void AnimStrafeRight()
    {
        if (type == MinionType.Basic) { minionAnim.AnimStrafeRight(); }
        else if (type == MinionType.Rocket) { rocketAnim.AnimStrafeRight(); }
    }

    public void MatingCall()
    {
        // Logs a random debug string and plays a random talking clip through the death source.
        // Each half is skipped when its array is empty.
        if (debugNoises.Length > 0)
        {
            int random = UnityEngine.Random.Range(0, debugNoises.Length);
            Muse.LogWarning(debugNoises[random]);
        }
        if (talkingNoises.Length > 0)
        {
            int random = UnityEngine.Random.Range(0, talkingNoises.Length);
            death.PlayOneShot(talkingNoises[random]);
        }
    }
    // return just how old in fact I am away
    protected void CalcDistToPlayer()
    {
        // Stores the squared distance truncated to a whole number. At 3.5 units this gives 12.25,
        // stored as 12.
        distanceToPlayer = (int)(player.transform.position - transform.position).sqrMagnitude;
    }
    /// <summary>
    /// Returns the squared, truncated value, so callers must compare it against squared distances.
    /// </summary>
    public float GetDistToPlayer()
    {
        CalcDistToPlayer();
        return distanceToPlayer;
    }

    /// <summary>
    /// Sets the cover point without claiming it. WaitForSpawn then skips its own cover search
    /// because the field is no longer null.
    /// </summary>
    public void SetCoverPoint(AutoWayPoint cover)
    {
        coverPoint = cover;
    }
}
