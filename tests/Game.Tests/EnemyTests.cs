/*
 * Builds small Unity scenes in code to exercise enemy soldiers and laserbots. Arena lays out the
 * floor, the player and the waypoints. Pool and Soldier assemble the pooled minion and chaingunner
 * prefabs with their corpses. SpawnPoint, FightAtTrigger and ShootAt bring soldiers into a fight
 * and kill them. A test must call Arena before Pool, because Soldier fills its drop slots from the
 * ammo prefab that Arena creates, and Pool before any spawn point, which takes its prefab from
 * Pool. Arena also resets static game state such as difficulty and the current checkpoint, since
 * that state outlives a single test.
 */
using UnityEngine;
using Xunit;

/// <summary>J25–J26: enemy soldiers from their spawn points and pool, and laserbots.</summary>
public class EnemyTests : World
{
	/// <summary>
	/// Clip names for the basic minion, the chaingunner and both corpse prefabs; Clips registers
	/// each clip under its own name.
	/// </summary>
	static readonly string[] minionClips = { "animBackwardDeath", "animCrouchIdle", "animCrouchShoot", "animForwardDeath", "animIdle", "animRun",
		"animStandAim", "animStandShoot", "animStrafeLeft", "animStrafeRight", "animWalk" };
	static readonly string[] chaingunClips = { "idleLoop", "raiseWeapon", "standShootLoop", "walkShootLoop", "weaponReadyLoop", "death" };
	static readonly string[] corpseClips = { "animForwardDeath", "animBackwardDeath", "animExplosionFront", "animExplosionRear", "death" };

	GameObject player;
	HPCharacter hero;
	BulletManager bullets;
	MinionManager manager;
	GameObject minionPrefab, chaingunPrefab, ammoPrefab;
	/// <summary>
	/// One shared clip is every soldier's only talking noise, so tests can find it by reference in
	/// an AudioSource's played list.
	/// </summary>
	readonly AudioClip talk = new AudioClip { name = "radioChatter", length = 1f };

	static void Clips(GameObject go, string[] names)
	{
		Animation animation = go.AddComponent<Animation>();
		foreach (string name in names)
			animation.AddClip(Clip(name), name);
	}

	/// <summary>
	/// The child is placed by local position, so its offset moves with the parent.
	/// </summary>
	static GameObject At(GameObject parent, string name, Vector3 localPosition)
	{
		GameObject go = Child(parent, name);
		go.transform.localPosition = localPosition;
		return go;
	}

	// Floor, camera, waypoints and their box, the bullet manager and the player with its hero health.
	void Arena(params Vector3[] waypoints)
	{
		// These statics persist between tests in one process, so each Arena puts difficulty,
		// checkpoint and adrenaline mode back to a known start.
		ChievoManager.gameDifficulty = ChievoManager.Difficulty.Normal;
		CheckpointManager.currentCheckpoint = 0;
		AdrenalineManager.inAdrenalineMode = false;
		// A 200 by 200 slab, 1 high and centred 0.5 below the origin, so its top face sits at y 0.
		BoxCollider floor = new GameObject("Floor").AddComponent<BoxCollider>();
		floor.size = new Vector3(200f, 1f, 200f);
		floor.transform.position = new Vector3(0f, -0.5f, 0f);
		Make<Camera>("ParentCamera");
		bullets = Make<BulletManager>("BulletManager");

		hero = Make<HPCharacter>("Player", hp => {
			hp.isCharacterHero = true;
			hp.health = hp.maxHealth = 1000f;
			// All five splatter slots point at one EdgeSplatter, which gets the single
			// MeshRenderer.
			hp.splatterTopLeft = hp.splatterTopRight = hp.splatterBottomLeft = hp.splatterBottomRight = hp.splatterTop =
				At(hp.gameObject, "Splatter", Vector3.zero).AddComponent<EdgeSplatter>();
			hp.splatterTop.gameObject.AddComponent<MeshRenderer>();
			hp.gameObject.AddComponent<CharacterController>();
			// Only its saved weapons matter to the drops; disabled, it skips the weapon setup.
			WeaponManager2 weapons = hp.gameObject.AddComponent<WeaponManager2>();
			weapons.enabled = false;
			weapons.weapons = new Weapon[5];
			for (int i = 0; i < 5; i++)
				weapons.weapons[i] = At(hp.gameObject, "Weapon" + i, Vector3.zero).AddComponent<Weapon>();
			weapons.weapons[1].isAvailable = true;
		});
		player = hero.gameObject;
		player.tag = "Player";
		// The player starts at z -20, well away from the soldiers' spawn points at z 12, until a
		// test moves it.
		player.transform.position = new Vector3(0f, 1f, -20f);
		At(player, "PlayerTarget", Vector3.zero).tag = "PlayerTarget";
		// What the level's LevelInfo does on waking: kills are credited to the player's weapon.
		ChievoManager.InitOnPlayerStart();

		GameObject box = new GameObject("WaypointBox");
		box.AddComponent<BoxCollider>().size = new Vector3(60f, 10f, 60f);
		// Waypoints are created inactive and switched on only after the WaypointBoxManager and its
		// box exist, so their activation never runs before either is in the scene; the 60 by 10 by
		// 60 box around the origin covers every waypoint the tests pass in.
		GameObject[] points = new GameObject[waypoints.Length];
		for (int i = 0; i < points.Length; i++)
		{
			points[i] = new GameObject("Waypoint" + i);
			points[i].active = false;
			points[i].AddComponent<AutoWayPoint>();
			points[i].transform.position = waypoints[i];
		}
		Make<WaypointBoxManager>("WaypointBoxManager", w => w.waypointBoxes = new[] { box.GetComponent<BoxCollider>() });
		foreach (GameObject point in points)
			point.active = true;
		// Soldier puts this prefab in every drop slot, so it must exist before Pool runs.
		ammoPrefab = StandIn.NewPrefab("MachineGunAmmo");
	}

	/// <summary>
	/// Builds a soldier prefab. With chaingun set it uses ChaingunMinion, its own clip set, a
	/// muzzle light and barrel audio; otherwise it uses MinionAI with MinionAIAnimation and a
	/// pickup drop. The corpse becomes deadModelPrefab, and resetType tells the pool which category
	/// an instance goes back to.
	/// </summary>
	GameObject Soldier(string name, bool chaingun, GameObject corpse)
	{
		GameObject p = StandIn.NewPrefab(name);
		p.tag = "baddudes";
		p.layer = GenericEnemyAI.LAYER_MINIONS;
		p.AddComponent<CharacterController>().center = new Vector3(0f, 1f, 0f);
		Clips(p, chaingun ? chaingunClips : minionClips);
		if (!chaingun)
			p.AddComponent<MinionAIAnimation>();
		HPCharacter hp = p.AddComponent<HPCharacter>();
		hp.health = hp.maxHealth = 100f;
		hp.scoring = p.AddComponent<Scoring>();
		// ChaingunMinion is held in a MinionAI variable and cast back below, so it must derive
		// from MinionAI.
		MinionAI ai = chaingun ? p.AddComponent<ChaingunMinion>() : p.AddComponent<MinionAI>();
		ai.type = chaingun ? MinionAI.MinionType.Chaingunner : MinionAI.MinionType.Basic;
		ai.resetType = chaingun ? MinionManager.ObjectType.chaingunner : MinionManager.ObjectType.minion;
		ai.death = At(At(p, "DeathRig", Vector3.zero), "Death", Vector3.zero).AddComponent<AudioSource>();
		ai.hurt = At(At(p, "HurtRig", Vector3.zero), "Hurt", Vector3.zero).AddComponent<AudioSource>();
		ai.gunfire = At(p, "Gunfire", Vector3.zero).AddComponent<AudioSource>();
		ai.DELETEME = At(p, "State", Vector3.zero).AddComponent<TextMesh>();
		ai.eyeLocation = At(p, "Eye", new Vector3(0f, 1.6f, 0f)).transform;
		ai.barrelLocation = At(p, "Barrel", new Vector3(0.3f, 1.3f, 0.5f)).transform;
		ai.muzzleFlashOne = At(p, "Flash1", Vector3.zero).AddComponent<MeshRenderer>();
		ai.muzzleFlashTwo = At(p, "Flash2", Vector3.zero).AddComponent<MeshRenderer>();
		ai.deadModelPrefab = corpse;
		ai.talkingNoises = new[] { talk };
		ai.debugNoises = new string[0];
		ai.minDistance = 50f;
		ai.cone = 0f;
		if (chaingun)
		{
			ChaingunMinion gunner = (ChaingunMinion)ai;
			gunner.skinRenderers = new Renderer[0];
			gunner.muzzleLightFlash = At(p, "FlashLight", Vector3.zero).AddComponent<Light>();
			gunner.barrelSource = At(p, "Barrels", Vector3.zero).AddComponent<AudioSource>();
		}
		else
		{
			// Three identical ammo slots and a drop rate of 1 let J25 look for
			// MachineGunAmmo(Clone), whichever slot the drop picks.
			EnemyPickupDrop drop = p.AddComponent<EnemyPickupDrop>();
			drop.ammoDropType = new[] { ammoPrefab, ammoPrefab, ammoPrefab };
			drop.ammoDropRate = 1f;
		}
		return p;
	}

	/// <summary>
	/// A corpse prefab whose CharacterHusk resetType returns it to the matching pool category.
	/// </summary>
	static GameObject Corpse(string name, MinionManager.ObjectType type)
	{
		GameObject p = StandIn.NewPrefab(name);
		p.AddComponent<CharacterHusk>().resetType = type;
		Clips(p, corpseClips);
		return p;
	}

	/// <summary>
	/// Creates both corpses, then both soldier prefabs, then the MinionManager that pools them,
	/// with the given number of basic soldiers, no rocket soldiers and one chaingunner; tests find
	/// the pooled instances among the manager's children.
	/// </summary>
	void Pool(int minions = 2)
	{
		GameObject deadMinion = Corpse("DeadMinion", MinionManager.ObjectType.minionCorpse);
		GameObject deadChaingunner = Corpse("DeadChaingunner", MinionManager.ObjectType.chaingunnerCorpse);
		minionPrefab = Soldier("Minion", false, deadMinion);
		chaingunPrefab = Soldier("Chaingunner", true, deadChaingunner);
		manager = Make<MinionManager>("MinionManager", m => {
			m.minionPrefab = minionPrefab;
			m.deadMinionPrefab = deadMinion;
			m.chaingunMinionPrefab = chaingunPrefab;
			m.deadChaingunPrefab = deadChaingunner;
			m.maxMinionCount = minions;
			m.maxRocketMinionCount = 0;
			m.maxChaingunCount = 1;
		});
	}

	/// <summary>
	/// Makes a spawn point that waits to be told, because spawnInstantly is false. It belongs to
	/// the given checkpoint and is turned 180 degrees about y, so a soldier at z 12 faces back
	/// toward the player at lower z.
	/// </summary>
	static MinionSpawnPoint SpawnPoint(GameObject prefab, int checkpoint, Vector3 position)
	{
		return Make<MinionSpawnPoint>("SpawnPoint", s => {
			s.objectToSpawn = prefab;
			s.spawnInstantly = false;
			s.minionName = "";
			CheckpointObject c = s.gameObject.AddComponent<CheckpointObject>();
			c.checkpoint = checkpoint;
			c.checkpointTransforms = new Transform[0];
			s.transform.position = position;
			s.transform.eulerAngles = new Vector3(0f, 180f, 0f);
		});
	}

	void ShootAt(Vector3 target)
	{
		// Fires from half a unit above the player straight at the target, then runs 0.1 s so the
		// bullet can travel and hit before the caller asserts.
		Vector3 from = player.transform.position + Vector3.up * 0.5f;
		bullets.SpawnBullet(from, (target - from).normalized, 3f, 500f, 10f, 0f, false);
		StandIn.Run(0.1f);
	}

	/// <summary>
	/// Places a checkpoint-1 spawn point 12 units ahead and lists it in a 4-unit trigger box on
	/// layer 10 at the origin. After one frame the spawn point already holds an active soldier. The
	/// player then moves to the origin, inside the box and 12 units from the soldier, and the fight
	/// runs for the given seconds.
	/// </summary>
	MinionAI FightAtTrigger(GameObject prefab, float seconds)
	{
		MinionSpawnPoint point = SpawnPoint(prefab, 1, new Vector3(0f, 0.1f, 12f));
		Make<SpawnTrigger>("SpawnTrigger", t => {
			BoxCollider box = t.gameObject.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = new Vector3(4f, 4f, 4f);
			t.gameObject.layer = 10;
			t.transform.position = new Vector3(0f, 1f, 0f);
			t.spawnsToTrigger = new[] { point.gameObject };
		});
		StandIn.Frame();
		// spawnedObjects holds untyped entries, hence the cast to GameObject.
		MinionAI ai = ((GameObject)point.spawnedObjects[0]).GetComponent<MinionAI>();
		Assert.True(ai.isActive);
		player.transform.position = new Vector3(0f, 1f, 0f);
		StandIn.Run(seconds);
		return ai;
	}

	[Fact]
	public void J25_EnemySoldiers()
	{
		// Two waypoints, 4 units either side of x 0 at z 10, give the soldier places to move
		// between.
		Arena(new Vector3(-4f, 1f, 10f), new Vector3(4f, 1f, 10f));
		Pool();
		// After eleven seconds of fighting the test expects damage to the hero, at least one play
		// of the chatter clip and one active soldier.
		MinionAI ai = FightAtTrigger(minionPrefab, 11f);

		Assert.True(hero.health < 1000f);
		Assert.Contains(manager.GetComponentsInChildren<AudioSource>(), a => a.played.Contains(talk));
		Assert.Equal(1, manager.numberActive);

		Vector3 fell = ai.transform.position;
		// Aimed one unit above the soldier's origin, at the centre of its character controller.
		ShootAt(ai.transform.position + Vector3.up);

		// The dead soldier goes back to the pool: inactive, moved to the fixed parking position
		// the test checks, and no longer counted. A pooled husk stands where the soldier fell, and
		// an ammo pickup has been dropped.
		Assert.False(ai.isActive);
		Assert.Equal(new Vector3(888f, 888f, 888f), ai.transform.position);
		Assert.Equal(0, manager.numberActive);
		CharacterHusk body = System.Array.Find(manager.GetComponentsInChildren<CharacterHusk>(), h => h.isActive);
		Assert.Equal(fell, body.transform.position);
		Assert.NotNull(GameObject.Find("MachineGunAmmo(Clone)"));
		// After 7.5 s the husk is expected back in the pool too, parked at its own position.
		StandIn.Run(7.5f);
		Assert.False(body.isActive);
		Assert.Equal(new Vector3(889f, 889f, 889f), body.transform.position);
		Assert.False(Logged("Exception"));
	}

	[Fact]
	public void J25_ChaingunMinion()
	{
		Arena(new Vector3(-4f, 1f, 10f), new Vector3(4f, 1f, 10f));
		Pool();
		MinionAI ai = FightAtTrigger(chaingunPrefab, 3f);

		Assert.True(hero.health < 1000f);
		ShootAt(ai.transform.position + Vector3.up);

		Assert.False(ai.isActive);
		Assert.Equal(new Vector3(1666f, 1666f, 1666f), ai.transform.position);
		// The husk taken from the pool must be the chaingunner kind, chosen by the corpse prefab's
		// resetType.
		Assert.Contains(manager.GetComponentsInChildren<CharacterHusk>(), h => h.isActive && h.resetType == MinionManager.ObjectType.chaingunnerCorpse);
		Assert.False(Logged("Exception"));
	}

	[Fact]
	public void MatingCallsComeFromEveryActiveSoldierInRangeAndFromNoOther()
	{
		// No waypoints here; of three pooled minions, two are spawned and the third stays parked
		// as a control.
		Arena();
		Pool(minions: 3);
		MinionAI[] pool = manager.GetComponentsInChildren<MinionAI>();
		MinionSpawnPoint[] points = { SpawnPoint(minionPrefab, 1, new Vector3(-3f, 0.1f, 12f)), SpawnPoint(minionPrefab, 1, new Vector3(3f, 0.1f, 12f)) };
		foreach (MinionSpawnPoint point in points)
			point.Init();
		MinionAI first = ((GameObject)points[0].spawnedObjects[0]).GetComponent<MinionAI>(), second = ((GameObject)points[1].spawnedObjects[0]).GetComponent<MinionAI>();
		MinionAI parked = System.Array.Find(pool, m => !m.isActive);
		// Counts plays of the shared talk clip on a soldier's death AudioSource, where the test
		// expects the chatter to sound.
		System.Func<MinionAI, int> talks = m => m.death.played.FindAll(c => c == talk).Count;

		StandIn.Run(40f);
		Assert.True(talks(first) > 0 && talks(second) > 0);
		// Once the second soldier is shot, only the first should keep adding to its count; the
		// second's count freezes at the value taken here.
		ShootAt(second.transform.position + Vector3.up);
		int firstBefore = talks(first), secondBefore = talks(second);
		StandIn.Run(40f);

		Assert.True(talks(first) > firstBefore);
		Assert.Equal(secondBefore, talks(second));
		Assert.Equal(0, talks(parked));
		Assert.False(Logged("broke!"));

		// Out of hearing, nobody talks.
		player.transform.position = new Vector3(0f, 1f, -150f);
		// The next 40 s must add nothing now that the player is 162 units behind the soldiers'
		// line at z 12.
		firstBefore = talks(first);
		StandIn.Run(40f);
		Assert.Equal(firstBefore, talks(first));
	}

	[Fact]
	public void PointBlankShotsLeaveLaterDamageAsSetAndABurstsLoopingGunfireStopsWithTheFight()
	{
		Arena(new Vector3(-4f, 1f, 10f), new Vector3(4f, 1f, 10f));
		// Waypoint0 at (-4, 1, 10) becomes a stationary peek-up cover spot and is given to the
		// spawn point as its default cover.
		AutoWayPoint cover = GameObject.Find("Waypoint0").GetComponent<AutoWayPoint>();
		cover.coverType = AutoWayPoint.CoverType.PeekUpStationary;
		Pool();
		MinionSpawnPoint point = SpawnPoint(minionPrefab, 1, new Vector3(0f, 0.1f, 12f));
		point.staticCoverMode = point.fuckShitUp = true;
		point.defaultCoverPoint = cover;
		// The player stands at z 10.5, between the cover line and the spawn point at z 12, point
		// blank for the soldier.
		player.transform.position = new Vector3(0f, 1f, 10.5f);
		point.LobbySpawn();
		MinionAI ai = ((GameObject)point.spawnedObjects[0]).GetComponent<MinionAI>();
		// A 0.2 s clip on the gunfire source gives a looping burst something to play.
		ai.gunfire.clip = new AudioClip { name = "gunfire", length = 0.2f };

		Assert.True(StandIn.RunUntil(() => ai.gunfire.loop, 3f));
		StandIn.Run(0.5f);
		// Half a second into the burst, baseDamage must still be 1.
		Assert.Equal(1, ai.baseDamage);
		// SidIsDead ends the fight and must stop the looping gunfire at once.
		manager.SidIsDead();
		Assert.False(ai.gunfire.isPlaying);

		// A level reset in mid-burst stops it too.
		manager.SendMessage("ResetAllActive");
		// The test keeps reading ai, so it relies on the same pooled soldier coming back after the
		// reset.
		point.LobbySpawn();
		Assert.True(StandIn.RunUntil(() => ai.gunfire.loop, 3f));
		manager.SendMessage("ResetAllActive");
		Assert.False(ai.gunfire.isPlaying);
	}

	[Fact]
	public void RespawnedSoldiersRandomizeTheirTuningFromTheirDesignEachTime()
	{
		Arena();
		Pool();
		// Each prefab's own MinionAI holds the design values, and every spawned copy must fall
		// within 25 percent of them either way; a design speed of 4 allows 3 to 5. Checking all 30
		// spawns against the prefab shows the randomising never drifts from copy to copy.
		foreach (GameObject prefab in new[] { minionPrefab, chaingunPrefab })
		{
			MinionAI design = prefab.GetComponent<MinionAI>();
			MinionSpawnPoint point = SpawnPoint(prefab, 1, new Vector3(0f, 0.1f, 12f));
			for (int i = 0; i < 30; i++)
			{
				point.LobbySpawn();
				// spawnedObjects grows by one per LobbySpawn, so entry i is this round's soldier.
				MinionAI ai = ((GameObject)point.spawnedObjects[i]).GetComponent<MinionAI>();
				Assert.InRange(ai.speed, design.speed * 0.75f, design.speed * 1.25f);
				Assert.InRange(ai.runSpeed, design.runSpeed * 0.75f, design.runSpeed * 1.25f);
				Assert.InRange(ai.dontComeCloserRange, design.dontComeCloserRange * 0.75f, design.dontComeCloserRange * 1.25f);
				Assert.InRange(ai.delayShootTime, design.delayShootTime * 0.75f, design.delayShootTime * 1.25f);
				Assert.InRange(ai.delayAttackTime, design.delayAttackTime * 0.75f, design.delayAttackTime * 1.25f);
				// Returning the soldier to the pool each round keeps the small pool from running
				// out over 30 spawns.
				manager.SendMessage("ResetAllActive");
			}
		}
	}

	[Fact]
	public void SpawnPointsSkipPassedCheckpointsAndGiveUpWhenThePoolIsEmpty()
	{
		Arena();
		Pool(minions: 1);
		// With the current checkpoint at 2, the point for checkpoint 1 counts as passed, and the
		// pool holds one minion for the other two.
		CheckpointManager.currentCheckpoint = 2;
		MinionSpawnPoint passed = SpawnPoint(minionPrefab, 1, new Vector3(0f, 0.1f, 12f));
		MinionSpawnPoint first = SpawnPoint(minionPrefab, 2, new Vector3(3f, 0.1f, 12f));
		MinionSpawnPoint second = SpawnPoint(minionPrefab, 3, new Vector3(-3f, 0.1f, 12f));

		// Init order matters: first takes the single minion, so second, for checkpoint 3, finds
		// the pool empty and logs the message asserted below.
		passed.Init();
		first.Init();
		second.Init();

		Assert.Empty(passed.spawnedObjects);
		Assert.Single(first.spawnedObjects);
		Assert.Empty(second.spawnedObjects);
		Assert.True(Logged("didn't get spawned cause minion manager ran out of dudes"));
	}

	[Fact]
	public void ControlRoomOpensOnceItsFourGuardsAreDown()
	{
		Arena();
		Pool(minions: 4);
		PlayMakerFSM room = Make<PlayMakerFSM>("ControlRoomManager", f => {
			// The lookup is made for its effect; the test then reads BoolVariables[0] as this
			// GuardsDown flag.
			f.FsmVariables.GetFsmBool("GuardsDown");
			f.gameObject.AddComponent<ControlRoomManager>();
		});
		MinionSpawnPoint[] guards = new MinionSpawnPoint[4];
		for (int i = 0; i < 4; i++)
		{
			// Guards stand 3 units apart at x -4.5, -1.5, 1.5 and 4.5, and all report to the
			// control room object.
			guards[i] = SpawnPoint(minionPrefab, 1, new Vector3(i * 3f - 4.5f, 0.1f, 12f));
			guards[i].objectToInform = room.gameObject;
			guards[i].Init();
		}
		StandIn.Frame();
		// One frame in, with all four up, the flag is still false; it must turn true only once the
		// fourth guard is shot.
		Assert.False(room.FsmVariables.BoolVariables[0].Value);

		foreach (MinionSpawnPoint guard in guards)
			ShootAt(((GameObject)guard.spawnedObjects[0]).transform.position + Vector3.up);
		Assert.True(room.FsmVariables.BoolVariables[0].Value);
	}

	[Fact]
	public void PathFinderTakesTheShortestRouteAroundAWall()
	{
		// The wall is built before Arena, so it already stands when the waypoints are switched on.
		// It is 1 thick and runs from z -6 to 6 through the origin, between Waypoint0 at x -5 and
		// Waypoint1 at x 5.
		BoxCollider wall = new GameObject("Wall").AddComponent<BoxCollider>();
		wall.size = new Vector3(1f, 4f, 12f);
		wall.transform.position = new Vector3(0f, 1f, 0f);
		Arena(new Vector3(-5f, 1f, 0f), new Vector3(5f, 1f, 0f), new Vector3(0f, 1f, 8f), new Vector3(0f, 1f, -15f));
		AutoWayPoint start = AutoWayPoint.FindClosest(new Vector3(-5f, 1f, 0f));
		AutoWayPoint end = AutoWayPoint.FindClosest(new Vector3(5f, 1f, 0f));

		// Going round the north end via Waypoint2 at z 8 takes about 9.4 plus 9.4, or 18.9 units.
		// Going round the south via Waypoint3 at z -15 takes about 15.8 twice, or 31.6. So the
		// route must pass Waypoint2.
		MUSEPath path = PathFinder.FindPath(new Vector3(-5f, 1f, 0f), start, null, end);

		// The wall must keep the two end waypoints from being linked directly.
		Assert.DoesNotContain(end, start.connected.ToArray());
		Assert.Equal(new[] { "Waypoint0", "Waypoint2", "Waypoint1" }, System.Array.ConvertAll(path.points.ToArray(), p => ((AutoWayPoint)p).name));
	}

	[Fact]
	public void J26_Laserbots()
	{
		// Patrol waypoints float 2.5 up at z 12, and a wall 40 wide and 10 high at z 35 stands
		// between the spawner at z 30 and the player at z 40.
		Arena(new Vector3(-6f, 2.5f, 12f), new Vector3(6f, 2.5f, 12f));
		BoxCollider wall = new GameObject("Wall").AddComponent<BoxCollider>();
		wall.size = new Vector3(40f, 10f, 1f);
		wall.transform.position = new Vector3(0f, 1f, 35f);
		GameObject deadModel = StandIn.NewPrefab("DeadLaserbot");
		GameObject laserBall = StandIn.NewPrefab("LaserBall");
		GameObject prefab = StandIn.NewPrefab("Laserbot");
		prefab.tag = "baddudes";
		prefab.AddComponent<AudioSource>();
		prefab.AddComponent<SphereCollider>().isTrigger = true;
		prefab.AddComponent<Rigidbody>().isKinematic = true;
		prefab.AddComponent<LockonObject>();
		HPCharacter hp = prefab.AddComponent<HPCharacter>();
		hp.health = hp.maxHealth = 50f;
		hp.scoring = prefab.AddComponent<Scoring>();
		LaserOrb orb = prefab.AddComponent<LaserOrb>();
		orb.leftBarrel = At(prefab, "LeftBarrel", new Vector3(-0.3f, 0f, 0.5f)).transform;
		orb.rightBarrel = At(prefab, "RightBarrel", new Vector3(0.3f, 0f, 0.5f)).transform;
		orb.jet = At(prefab, "Jet", Vector3.zero);
		orb.debugText = At(prefab, "State", Vector3.zero).AddComponent<TextMesh>();
		orb.hurt = orb.jet.AddComponent<AudioSource>();
		orb.deadModelPrefab = deadModel;
		orb.laserBall = laserBall;
		orb.speed = 3f;
		Transform entry = new GameObject("Entry").transform;
		entry.position = new Vector3(0f, 3f, 20f);
		AutoWayPoint[] patrol = System.Array.ConvertAll(new[] { "Waypoint0", "Waypoint1" }, n => GameObject.Find(n).GetComponent<AutoWayPoint>());
		LaserbotSpawnPoint spawner = Make<LaserbotSpawnPoint>("LaserbotSpawn", s => {
			s.objectToSpawn = orb;
			s.laserbotName = "";
			// The entry path runs from the spawner through the entry point at z 20 to the first
			// patrol point.
			s.entryPathPoints = new[] { s.transform, entry, patrol[0].transform };
			s.patrolPathPoints = patrol;
			s.transform.position = new Vector3(0f, 3f, 30f);
		});

		player.transform.position = new Vector3(0f, 1f, 40f);
		// While the player is behind the wall, the bot must still be moving after 4 s. Once the
		// player is at the origin, it must switch to Shooting within 10 s and produce a LaserBall
		// a second later.
		StandIn.Run(4f);
		LaserOrb bot = (LaserOrb)spawner.spawnedObjects[0];
		Assert.Equal(LaserOrb.State.Moving, bot.state);
		player.transform.position = new Vector3(0f, 1f, 0f);
		Assert.True(StandIn.RunUntil(() => bot.state == LaserOrb.State.Shooting, 10f));
		StandIn.Run(1f);
		Assert.NotNull(GameObject.Find("LaserBall(Clone)"));

		// A mat on the floor under it: the falling orb lands on both at once.
		BoxCollider mat = new GameObject("Mat").AddComponent<BoxCollider>();
		mat.size = new Vector3(20f, 0.2f, 20f);
		mat.transform.position = new Vector3(bot.transform.position.x, -0.1f, bot.transform.position.z);
		ShootAt(bot.transform.position);
		Assert.Equal(LaserOrb.State.Dying, bot.state);
		Assert.True(StandIn.RunUntil(() => bot == null, 4f));
		// Single shows one dead model results even though the orb touches floor and mat together.
		Assert.Single(System.Array.FindAll(Object.FindObjectsOfType(typeof(Transform)), t => t.name == "DeadLaserbot(Clone)"));
		Assert.False(Logged("Exception"));
	}
}
