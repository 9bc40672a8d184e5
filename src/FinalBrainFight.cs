/*
 * Runs a timed final boss fight as a state machine that Update drives. When the countdown runs out
 * and the player is alive, the outro cutscene plays. Awake either activates the intro cutscene at
 * checkpoint 0, or skips it and calls InitFight, which records the starting countdown and enters
 * Idle. Idle waits a random time, then asks DecideNextAction for the next move: summoning minions
 * through portals, summoning and throwing a gas tank at the player, or sweeping a chest laser
 * across the player's turret. The minion and tank actions finish by tweening to a hover point,
 * whose iTween callback either hovers again or returns to Idle; the laser returns to Idle
 * directly.
 */
using UnityEngine;
using System.Collections;

public class FinalBrainFight : MonoBehaviour
{
	public Transform blocker;
	public Transform blockerGoto;
	PlayerRelativeControlDSLockon player;
	MinionManager minionManager;
	[HideInInspector]
	public Transform playerTarget;
	public GameObject parentForcefield;
	public GameObject forcefield;
	HPCharacter hp;
	float maxHp;
	float curHP;

	public BossHealthBar bossHealth;

	/// <summary>
	/// Forcefield shader cutoff, kept in 0..1. BeenShot drops it to 0 and Update raises it by 0.5
	/// per second, so it climbs back to 1 two seconds after the last hit.
	/// </summary>
	float alphaCutoff;

	BrainAnimation brainAnim;
	public Transform cutsceneLaserTarget;
	public GameObject chargeChestLaser;
	public GameObject fireChestLaser;
	public Transform laseringSpot;
	public BrainChestLaser spawnedBCL;
	Vector3 laserTarget;


	/// <summary>
	/// Turret the current chest laser sweep targets; it gets DestroyedByLaser once the sweep angle
	/// reaches 15.
	/// </summary>
	MountableTurret markedForDeath;
	float chargedStartTime;
	bool charged;
	bool fired;
	bool readyToFireChestLaser;
	public float chestLaserSpeed;
	/// <summary>
	/// Laser sweep angle in degrees. The gameplay sweep counts up from 0 to 30 at 25 per second;
	/// the cutscene sweep counts down from 105 to below 30 at 50 per second.
	/// </summary>
	float chestRot;

	public enum FinalBossState
	{
		Idle,
		HoverToPoint,
		SummonTank,
		ThrowTank,
		ChestLaserFire,
		SummonBros,
		SummonBots,
		Taunt,
		CutsceneFireLaser
	}
	/// <summary>
	/// Serves both as the result of DecideNextAction and as memory of the previous choice, so
	/// neither random action is picked twice in a row.
	/// </summary>
	public enum LastFinalBossAction
	{
		Nothing,
		TankThrow,
		ChestLaser,
		SummonBros,
		SummonBots,
		Taunt,
		
	}

	public FinalBossState state;
	public LastFinalBossAction lastAction;

	public GameObject introCutscene;
	public GameObject outroCutscene;

	bool fightStarted;

	public TextMesh countdownTimerDisplay;

	/// <summary>
	/// Set as the total fight length. InitFight copies it to initialCountdownTime, and Update
	/// subtracts frame time from it.
	/// </summary>
	public float remainingFightDuration;
	public float chargeDuration = 3.5f;
	float initialCountdownTime;

	public MountableTurret playersCurrentTurret;

	public EnemyPortal[] portals;
	public EnemyPortal[] rocketPortals;
	public GasTank[] gasTanks;
	GasTank selectedGasTank;

	bool tankSummoned;
	bool lookAtPlayer;

	/// <summary>
	/// Starts at 0, so the first HoverToPoint never picks the back-left quadrant.
	/// </summary>
	int lastQuadrant;

	public Transform[] hoverPointsBackLeft;
	public Transform[] hoverPointsBackRight;
	public Transform[] hoverPointsFrontLeft;
	public Transform[] hoverPointsFrontRight;

	float timeStartedIdle;
	float timeToIdle = 4f;

	public float minIdleTime;
	public float maxIdleTime;

	float summonBroStartTime;
	float lastBroSummonedTime;
	int brosToSummonThisPhase;

	public int maxMinionCount = 2;

	float summonedGasTankTime;

	float gasTankDestroyedTime = -1f;

	/// <summary>
	/// Not changed in this class; DecideNextAction needs it to reach 20 before choosing the chest
	/// laser.
	/// </summary>
	public float accumulatedTimeInTurret;

	bool summonedFirstDudes;

	/// <summary>
	/// Counts the gasTanks entries that still exist. Unity's bool conversion is false for destroyed
	/// objects, so exploded tanks drop out of the count.
	/// </summary>
	public int TanksLeft
	{
		get
		{
			int tanksLeft = 0;
			foreach (GasTank g in gasTanks)
			{
				if (g)
				{
					tanksLeft++;
				}
			}
			return tanksLeft;
		}
	}
	/// <summary>
	/// Runs from 1 at the start toward 0 at the end; for example, 120 seconds left of 300 gives
	/// 0.4. It is only read after InitFight has set a nonzero denominator.
	/// </summary>
	public float FightPercentageLeft
	{
		get
		{
			return remainingFightDuration / initialCountdownTime;
		}
	}

	/// <summary>
	/// Any checkpoint past 0 moves the blocker, activates the intro object with its PlayMakerFSM
	/// disabled so only its audio plays, and starts the fight at once. At checkpoint 0, InitFight
	/// is not called here.
	/// </summary>
	void Awake()
	{

		alphaCutoff = 1f;
		hp = GetComponent<HPCharacter>();
		curHP = hp.health;
		maxHp = hp.maxHealth;
		brainAnim = GetComponent<BrainAnimation>();
		playerTarget = GameObject.FindGameObjectWithTag("PlayerTarget").transform;
		player = GameObject.Find("Player").GetComponent<PlayerRelativeControlDSLockon>();
		minionManager = GameObject.Find("MinionManager").GetComponent<MinionManager>();

		if (CheckpointManager.currentCheckpoint == 0)
		{
			introCutscene.SetActiveRecursively(true);
		}
		else
		{
			blocker.position = blockerGoto.position;
			blocker.rotation = blockerGoto.rotation;
			introCutscene.active = true;
			introCutscene.GetComponent<PlayMakerFSM>().enabled = false;
			introCutscene.audio.Play();
				InitFight();
		}
		// Assigning the array back to layerCullDistances is needed for the new cull distance of
		// layer 10 to take effect.
		CameraDepthManager cd = GameObject.Find("ParentCamera").GetComponent<CameraDepthManager>();
		cd.distances[10] = 200;
		cd.camera.layerCullDistances = cd.distances;
	}

	public void BeenShot()
	{
		alphaCutoff = 0f;
	}

	/// <summary>
	/// Until this sets fightStarted, Update runs only the forcefield fade and the cutscene laser.
	/// </summary>
	public void InitFight()
	{
		blocker.position = blockerGoto.position;
		blocker.rotation = blockerGoto.rotation;
		brainAnim.AnimLiftTwoHands();
		fightStarted = true;
		EnterIdle();
		lookAtPlayer = true;
		initialCountdownTime = remainingFightDuration;
	}

	public void FinishedFightFade()
	{
		MinionAI[] minions = FindObjectsOfType(typeof(MinionAI)) as MinionAI[];
		foreach (MinionAI minion in minions)
		{
			Destroy(minion.gameObject);
		}
	}

	void Update()
	{
		alphaCutoff += Time.deltaTime * 0.5f;
		alphaCutoff = Mathf.Clamp(alphaCutoff, 0f, 1f);
		forcefield.renderer.material.SetFloat("_Cutoff", alphaCutoff);

		// Runs before the fightStarted check, so the cutscene laser can play before the fight
		// begins.
		if (state == FinalBossState.CutsceneFireLaser)
		{
			HandleCutsceneLaser();
		}

		if (!fightStarted)
			return;

		remainingFightDuration -= Time.deltaTime;
		countdownTimerDisplay.text = Scoreboard.SecondsToTime((int)remainingFightDuration);

		// The minion cap rises to 3 below 90% remaining and to 4 below 40%, and is never lowered
		// again.
		if (FightPercentageLeft < 0.9f)
		{
			maxMinionCount = 3;
		}
		if (FightPercentageLeft < 0.4f)
		{
			maxMinionCount = 4;
		}


		// Clearing fightStarted stops the countdown and state handling from the next frame on;
		// this frame still reaches the dispatch below.
		if (remainingFightDuration <= 0 && !player.isDead)
		{
			fightStarted = false;
			ChievoManager.SetTheEnd();
			outroCutscene.SetActiveRecursively(true);
			countdownTimerDisplay.text = "0:00";
			if (spawnedBCL)
			{
				Destroy(spawnedBCL.gameObject);
			}

		}

		// HoverToPoint has no handler because the iTween completion callback moves it on.
		if (state == FinalBossState.Idle)
		{
			HandleIdle();
		}
		else if (state == FinalBossState.SummonBros)
		{
			HandleSummonBros();
		}
		else if (state == FinalBossState.SummonTank)
		{
			HandleSummonTank();
		}
		else if (state == FinalBossState.ThrowTank)
		{
			HandleThrowTank();
		}
		else if (state == FinalBossState.ChestLaserFire)
		{
			HandleFireLaser();
		}

	}

	public void DismountPlayerOnOutro()
	{
		if (selectedGasTank)
		{
			// The tank is moved through its parent, so the parent is what gets destroyed.
			Destroy(selectedGasTank.transform.parent.gameObject);
		}
		if (playersCurrentTurret)
		{
			playersCurrentTurret.DismountTurret();
		}
	}

	void LateUpdate()
	{
		if (lookAtPlayer)
		{
			// Runs after animation; pitch and roll are zeroed so the boss only turns about the
			// vertical axis.
			transform.LookAt(player.transform.position);
			transform.eulerAngles = new Vector3(0f, transform.eulerAngles.y, 0f);
		}
	}

	/// <summary>
	/// The first call always summons minions. After that, the chest laser wins when the player has
	/// spent 20 seconds in a turret and less than 70% of the fight is left. Otherwise a coin flip
	/// picks minions or a tank. Nothing is returned when the picked action repeats the last one or
	/// is blocked, and HandleIdle then keeps its expired timer and decides again next frame.
	/// </summary>
	LastFinalBossAction DecideNextAction()
	{
		// don't head straight into action
		if (!summonedFirstDudes)
		{
			summonedFirstDudes = true;
			return LastFinalBossAction.SummonBros;
		}

		// turret related options
		if (playersCurrentTurret && accumulatedTimeInTurret >= 20f && FightPercentageLeft < 0.7f)
		{
			return LastFinalBossAction.ChestLaser;
		}

		int action = Random.Range(0, 2);
		if (action == 0 && lastAction != LastFinalBossAction.SummonBros)
		{
			// The strict check against cap minus one means each summon phase spawns at least two
			// minions; with cap 3 and 0 active, 0 < 2 passes and three are summoned.
			if (minionManager.numberActive < maxMinionCount - 1)
			{
				return LastFinalBossAction.SummonBros;
			}
		}
		else if (action == 1 && lastAction != LastFinalBossAction.TankThrow)
		{
			if (TanksLeft > 0)
			{
				return LastFinalBossAction.TankThrow;
			}
		}

		return LastFinalBossAction.Nothing;
	}

	void EnterIdle()
	{
		// Ignored during the cutscene laser, which is why HandleCutsceneLaser sets Idle before
		// calling this.
		if (state != FinalBossState.CutsceneFireLaser)
		{
			brainAnim.AnimIdle();
			lookAtPlayer = true;
			state = FinalBossState.Idle;
			timeToIdle = UnityEngine.Random.Range(minIdleTime, maxIdleTime);
			timeStartedIdle = Time.time;
		}
	}

	void HandleIdle()
	{
		if (Time.time - timeStartedIdle > timeToIdle)
		{
			LastFinalBossAction newAction = DecideNextAction();
			// once done being idle
			if (newAction == LastFinalBossAction.SummonBros)
			{
				lastAction = LastFinalBossAction.SummonBros;
				state = FinalBossState.SummonBros;
				summonBroStartTime = Time.time;
				brosToSummonThisPhase = maxMinionCount - minionManager.numberActive;
				Muse.Log("summoning " + brosToSummonThisPhase + " bros!");
			}
			else if (newAction == LastFinalBossAction.TankThrow)
			{
				lastAction = LastFinalBossAction.TankThrow;
				state = FinalBossState.SummonTank;
				summonedGasTankTime = Time.time;
				Muse.Log("summoning a tank yall");
			}
			else if (newAction == LastFinalBossAction.ChestLaser)
			{
				// Clones the laseringSpot object as the laser beside the original, with its beam
				// inactive. HandleFireLaser does nothing until laserShoot becomes active.
				spawnedBCL = ((GameObject)Instantiate(laseringSpot.gameObject, laseringSpot.position, laseringSpot.rotation)).GetComponent<BrainChestLaser>(); ;
				spawnedBCL.transform.parent = laseringSpot.parent;
				spawnedBCL.laserShoot.SetActiveRecursively(false);
				lookAtPlayer = false;
				chestRot = 0f;

				laserTarget = playersCurrentTurret.transform.position;
				laserTarget.y += 1f;

				if (playersCurrentTurret)
				{
					markedForDeath = playersCurrentTurret;
					playersCurrentTurret.LaserWarning();
				}
				state = FinalBossState.ChestLaserFire;
			}
		}
	}

	/// <summary>
	/// Rerolls until the quadrant differs from the last one. Quadrants 0 to 3 map to back-left,
	/// back-right, front-left and front-right, and a random point is taken from that array.
	/// </summary>
	void HoverToPoint()
	{
		int quadrant = Random.Range(0, 4);
		while (quadrant == lastQuadrant)
		{
			quadrant = Random.Range(0, 4);
		}
		lastQuadrant = quadrant;

		Vector3 target = Vector3.zero;
		if (lastQuadrant == 0)
		{
			target = hoverPointsBackLeft[Random.Range(0, hoverPointsBackLeft.Length)].position;
		}
		if (lastQuadrant == 1)
		{
			target = hoverPointsBackRight[Random.Range(0, hoverPointsBackRight.Length)].position;
		}
		if (lastQuadrant == 2)
		{
			target = hoverPointsFrontLeft[Random.Range(0, hoverPointsFrontLeft.Length)].position;
		}
		if (lastQuadrant == 3)
		{
			target = hoverPointsFrontRight[Random.Range(0, hoverPointsFrontRight.Length)].position;
		}

		Hashtable args = new Hashtable();
		args.Add("position", target);
		args.Add("time", 2f);
		args.Add("delay", 0.5f);
		args.Add("easetype", iTween.EaseType.easeInOutQuad);
		args.Add("oncompletetarget", gameObject);
		args.Add("oncomplete", "HoveredToPoint");
		iTween.MoveTo(gameObject, args);
		state = FinalBossState.HoverToPoint;
	}

	public void HoveredToPoint()
	{
		// One chance in four of hovering again instead of idling.
		if (Random.Range(0, 4) == 0)
		{
			HoverToPoint();
		}
		else
		{
			EnterIdle();
		}
	}

	void HandleSummonBros()
	{
		// Waits 1.5 seconds, then spawns one minion per second; three minions appear at roughly
		// 1.5, 2.5 and 3.5 seconds.
		if (Time.time - summonBroStartTime > 1.5f && Time.time - lastBroSummonedTime > 1f)
		{
			SpawnPortalBro();
			brosToSummonThisPhase--;
			lastBroSummonedTime = Time.time;
			if (brosToSummonThisPhase == 0)
			{
				HoverToPoint();
			}
		}
	}

	void HandleSummonTank()
	{
		// The tank is picked and raised at 1.5 seconds and thrown at 6 seconds if it still exists.
		// Throwing resets the timer, and HandleThrowTank then waits for the tank to be destroyed.
		if (Time.time - summonedGasTankTime > 6f)
		{
			tankSummoned = false;
			if (selectedGasTank)
			{
				state = FinalBossState.ThrowTank;
				summonedGasTankTime = Time.time;
				selectedGasTank.Throw();
				brainAnim.AnimThrowLeft();
			}
			else
			{
				HoverToPoint();
			}
		}
		else if (Time.time - summonedGasTankTime > 1.5f && !tankSummoned)
		{
			tankSummoned = true;
			SummonGasTank();
		}
	}

	void HandleThrowTank()
	{
		if (!selectedGasTank)
		{
			Muse.Log("fruck");
			HoverToPoint();
		}
	}

	void HandleFireLaser()
	{
		if (spawnedBCL.laserShoot.active)
		{
			if (markedForDeath)
			{
				// Slows time to 0.7 while the marked turret is in danger, and restores it
				// otherwise.
				if (markedForDeath.state == MountableTurret.TurretState.InDanger)				
				{
					Time.timeScale = 0.7f;
				}
				else
				{
					Time.timeScale = 1f;
				}
			}

			brainAnim.ShootChestPhaser();
			spawnedBCL.laserShoot.transform.LookAt(laserTarget);
			spawnedBCL.laserShoot.transform.Rotate(0f, 105f, 0f);
			// The beam yaw goes from 105 down to 75 over about 1.2 seconds; from 15 degrees on,
			// which is about 0.6 seconds in, the turret is told every frame that the laser
			// destroyed it.
			if (chestRot <= 30f)
			{
				spawnedBCL.laserShoot.transform.LookAt(laserTarget);
				spawnedBCL.laserShoot.transform.Rotate(0f, 105f - chestRot, 0f);
				if (chestRot >= 15f && markedForDeath)
				{
					markedForDeath.DestroyedByLaser();
				}
				chestRot += 25f * Time.deltaTime;
			}
			else
			{
				EnterIdle();
				Destroy(spawnedBCL.gameObject);

			}
		}
	}

	void HandleCutsceneLaser()
	{
		if (!spawnedBCL)
			return;
		if (spawnedBCL.laserShoot.active)
		{
			brainAnim.ShootChestPhaser();
			spawnedBCL.laserShoot.transform.LookAt(laserTarget);
			spawnedBCL.laserShoot.transform.Rotate(0f, 30f, 0f);
			// From 105 at 50 per second, the sweep lasts about 1.5 seconds before the laser is
			// removed.
			if (chestRot >= 30f)
			{
				spawnedBCL.laserShoot.transform.LookAt(laserTarget);
				spawnedBCL.laserShoot.transform.Rotate(0f, 30f + chestRot, 0f);
				chestRot -= 50f * Time.deltaTime;
			}
			else
			{
				state = FinalBossState.Idle;
				EnterIdle();
				Destroy(spawnedBCL.gameObject);

			}
		}
	}
	/// <summary>
	/// Aims at the cutscene target from 105 degrees; the state switch lets Update drive the sweep
	/// even before fightStarted.
	/// </summary>
	void CutsceneFireLaser()
	{
		lookAtPlayer = false;
		spawnedBCL = ((GameObject)Instantiate(laseringSpot.gameObject, laseringSpot.position, laseringSpot.rotation)).GetComponent<BrainChestLaser>(); ;
		spawnedBCL.transform.parent = laseringSpot.parent;
		spawnedBCL.laserShoot.SetActiveRecursively(false);
		laserTarget = cutsceneLaserTarget.position;
		chestRot = 105f;
		state = FinalBossState.CutsceneFireLaser;
	}

	void SummonGasTank()
	{
		// Draws random slots until it hits a tank that still exists; the HP component is then
		// enabled, and the tank is lifted 4 units above the boss over 7 seconds.
		while (!selectedGasTank)
		{
			selectedGasTank = gasTanks[Random.Range(0, gasTanks.Length)];
		}
		selectedGasTank.hpCharacter.enabled = true;
		iTween.MoveTo(selectedGasTank.transform.parent.gameObject, transform.position + Vector3.up * 4f, 7f);		
	}

	void SpawnPortalBro()
	{
		// Rocket portals are chosen 15% of the time, or 35% when the player is in a turret. Each
		// pick tries up to 1000 random portals until one spawns an enemy.
		float chance = 0.15f;
		if (player.inTurret)
		{
			chance = 0.35f;
		}
		if (Random.Range(0f, 1f) < chance)
		{
			for (int i = 0; i < 1000; i++)
			{
				int portalIndex = UnityEngine.Random.Range(0, rocketPortals.Length);
				if (rocketPortals[portalIndex].SpawnEnemy())
					break;
			}
		}
		else
		{
			for (int i = 0; i < 1000; i++)
			{
				int portalIndex = UnityEngine.Random.Range(0, portals.Length);
				if (portals[portalIndex].SpawnEnemy())
					break;
			}
		}

	}

	public void TankHitPlayer()
	{
	}
}
