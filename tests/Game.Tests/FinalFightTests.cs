/*
 * Builds the final brain fight in code and checks it two ways. The first is a full run from the
 * intro cutscene through portal spawns, a thrown gas tank and the countdown to the outro and its
 * achievement. The second starts from a later checkpoint, where sitting in a turret draws the
 * chest laser and the player's death stops the ending. Arena sets the static checkpoint,
 * achievement and time-scale state before building the scene, and keeps the brain object inactive
 * until every field is filled.
 */
using UnityEngine;
using Xunit;

/// <summary>J33: the timed final brain fight with its portals, gas tanks, turrets and chest laser.</summary>
public class FinalFightTests : LevelWorld
{
	FinalBrainFight brain;
	PlayerRelativeControlDSLockon player;
	GasTank tank;
	MountableTurret turret;
	EnemyPortal portal;

	/// <summary>
	/// A trigger box of the given size; the turret uses one, so the player mounts it by standing
	/// inside.
	/// </summary>
	static GameObject Box(string name, Vector3 position, Vector3 size)
	{
		GameObject go = new GameObject(name);
		go.transform.position = position;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = size;
		return go;
	}

	void Arena(int checkpoint, float seconds)
	{
		// The checkpoint decides the start: 0 plays the intro, while 1 begins with the blocker
		// already moved and the intro graph off.
		GameSaveState.lastCheckpoint = checkpoint;
		ChievoManager.chievoTheEnd = 0;
		// The time scale is static, and the turret test asserts it is still 1 after the player
		// dies, so each run starts from 1.
		Time.timeScale = 1f;
		Scene(() => {
			player = Player(new Vector3(0f, 0f, -10f));
			player.gameObject.layer = 10;
			player.gameObject.AddComponent<KillCommand>();
			player.transform.position = new Vector3(0f, 0f, -10f);
			Child(player.gameObject, "PlayerTarget").tag = "PlayerTarget";
			GameObject.Find("ParentCamera").AddComponent<CameraDepthManager>();
			// Every pool limit is zero, so a portal spawn fails and logs the ran-out message J33
			// waits for.
			Make<MinionManager>("MinionManager", m => m.maxMinionCount = m.maxRocketMinionCount = m.maxChaingunCount = 0);

			portal = Make<EnemyPortal>("Portal", p => {
				p.transform.position = new Vector3(10f, 0f, 0f);
				p.gameObject.AddComponent<BoxCollider>().enabled = false;
				CheckpointObject c = p.gameObject.AddComponent<CheckpointObject>();
				c.checkpoint = 5;
				c.checkpointTransforms = new Transform[0];
				// The portal's spawn point waits to be told instead of spawning at once.
				p.gameObject.AddComponent<MinionSpawnPoint>().spawnInstantly = false;
				p.spawnParticles = new[] { Child(p.gameObject, "Particles") };
				p.spawnParticles[0].AddComponent<MeshRenderer>();
				p.particlePrefab = StandIn.NewPrefab("PortalFlash");
			});
			GameObject tankRig = new GameObject("TankRig");
			tankRig.transform.position = new Vector3(-10f, 0f, 10f);
			tank = Child(tankRig, "GasTank").AddComponent<GasTank>();
			// Hp gives the tank 10 health; its 20 damage over the inner and outer radii of 2 and 5
			// is what hurts the player in J33.
			Hp(tank.gameObject, 10f);
			tank.damage = 20f;
			tank.innerDamageRadius = 2f;
			tank.outerDamageRadius = 5f;
			tank.explosionParticle = StandIn.NewPrefab("Explosion");
			turret = Box("Turret", new Vector3(0f, 0f, -20f), new Vector3(2f, 2f, 2f)).AddComponent<MountableTurret>();

			GameObject go = new GameObject("Brain_007");
			// Kept inactive until the last line, so its startup runs with every field below
			// already set.
			go.active = false;
			go.transform.position = new Vector3(0f, 0f, 20f);
			go.AddComponent<Animation>();
			Hp(go, 1000f);
			go.AddComponent<BrainAnimation>();
			brain = go.AddComponent<FinalBrainFight>();
			brain.blocker = Point("Blocker", Vector3.zero);
			brain.blockerGoto = Point("BlockerGoTo", new Vector3(0f, 0f, 30f));
			brain.forcefield = Child(go, "Forcefield");
			brain.forcefield.AddComponent<MeshRenderer>();
			brain.introCutscene = new GameObject("Intro");
			brain.introCutscene.active = false;
			brain.introCutscene.AddComponent<PlayMakerFSM>();
			brain.introCutscene.AddComponent<AudioSource>();
			brain.outroCutscene = new GameObject("Outro");
			brain.outroCutscene.active = false;
			brain.countdownTimerDisplay = With<TextMesh>("Countdown");
			brain.remainingFightDuration = seconds;
			// One second of idle between actions lets the brain cycle through portals and the tank
			// throw within the test's time limits.
			brain.minIdleTime = brain.maxIdleTime = 1f;
			// One portal serves both ordinary and rocket spawns.
			brain.portals = brain.rocketPortals = new[] { portal };
			brain.gasTanks = new[] { tank };
			brain.hoverPointsBackLeft = Path("BackLeft", new Vector3(-5f, 0f, 25f));
			brain.hoverPointsBackRight = Path("BackRight", new Vector3(5f, 0f, 25f));
			brain.hoverPointsFrontLeft = Path("FrontLeft", new Vector3(-5f, 0f, 15f));
			brain.hoverPointsFrontRight = Path("FrontRight", new Vector3(5f, 0f, 15f));
			brain.cutsceneLaserTarget = Point("LaserTarget", new Vector3(0f, 0f, 0f));
			BrainChestLaser laser = Child(go, "ChestLaser").AddComponent<BrainChestLaser>();
			laser.laserShoot = Child(laser.gameObject, "Beam");
			brain.laseringSpot = laser.transform;
			go.active = true;
		});
	}

	[Fact]
	public void J33_FinalBrainFight()
	{
		Arena(0, 25f);
		HPCharacter hp = player.GetComponent<HPCharacter>();
		Camera parentCamera = GameObject.Find("ParentCamera").camera;
		Assert.True(brain.introCutscene.active);
		// The test expects a 200-unit cull distance for layer 10, the player's layer set in Arena.
		Assert.Equal(200f, parentCamera.layerCullDistances[10]);

		// The intro's graph fires the chest laser across the room, then starts the fight.
		brain.SendMessage("CutsceneFireLaser");
		BrainChestLaser cutsceneLaser = brain.spawnedBCL;
		Assert.True(StandIn.RunUntil(() => cutsceneLaser == null, 8f));
		brain.SendMessage("InitFight");
		Assert.Equal(brain.blockerGoto.position, brain.blocker.position);

		// Portal spawns must come first. Then the tank throw destroys the tank and hurts the
		// player. Last comes the countdown to zero and the outro, which records the achievement in
		// the static counter, the prefs and the reported list.
		Assert.True(StandIn.RunUntil(() => portal.spawningEnemy, 5f));
		Assert.NotNull(GameObject.Find("PortalFlash(Clone)"));
		Assert.True(StandIn.RunUntil(() => Logged("ran out of dudes"), 2f));

		Assert.True(StandIn.RunUntil(() => tank == null, 20f));
		Assert.Equal(FinalBrainFight.LastFinalBossAction.TankThrow, brain.lastAction);
		Assert.True(hp.health < 100f);
		Assert.NotNull(GameObject.Find("Explosion(Clone)"));

		Assert.True(StandIn.RunUntil(() => brain.outroCutscene.active, 25f));
		Assert.Equal("0:00", brain.countdownTimerDisplay.text);
		Assert.Equal(1, ChievoManager.chievoTheEnd);
		Assert.Equal(1, P31Prefs.GetInt("ChievoTheEnd", 0));
		Assert.Contains(GameCenterBinding.reportedAchievements, a => a.Key == "chievoTheEnd");
		NoExceptions();
	}

	[Fact]
	public void TurretCampingDrawsTheChestLaserAndATimerRunOutWhileDeadEndsNothing()
	{
		Arena(1, 40f);
		// Checkpoint 1 skips the intro: the blocker is already at its goto position and the
		// intro's graph is disabled.
		Assert.Equal(brain.blockerGoto.position, brain.blocker.position);
		Assert.False(brain.introCutscene.GetComponent<PlayMakerFSM>().enabled);

		// Standing in the turret's trigger box mounts the player within one frame.
		player.transform.position = turret.transform.position;
		StandIn.Frame();
		Assert.True(player.inTurret);
		Assert.True(player.GetComponent<HPCharacter>().onMountedTurret);
		Assert.Same(turret, brain.playersCurrentTurret);

		Assert.True(StandIn.RunUntil(() => turret.state == MountableTurret.TurretState.InDanger, 30f));
		// The turret must reach InDanger after at least 20 s of mounted time. The chest laser then
		// destroys it within 6 s, dismounting and killing the player.
		Assert.True(brain.accumulatedTimeInTurret >= 20f);
		Assert.True(StandIn.RunUntil(() => turret == null, 6f));
		Assert.False(player.inTurret);
		Assert.Equal(0f, player.GetComponent<HPCharacter>().health);
		Assert.Equal(1f, Time.timeScale);

		// The rig's control script is off, so the test marks the death it would have played.
		player.isDead = true;
		// The fight timer keeps running through these 15 s, yet no outro and no achievement may
		// follow the death.
		StandIn.Run(15f);
		Assert.False(brain.outroCutscene.active);
		Assert.Equal(0, ChievoManager.chievoTheEnd);
		NoExceptions();
	}
}
