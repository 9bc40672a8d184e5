/*
 * Builds each alley fight by hand inside Scene, then drives it with StandIn's frame clock and
 * checks the state the game code leaves behind: boss states, shield and subtitle objects, player
 * health, achievement counters, checkpoints and the next level. CrateBoss, Brain and Chase are the
 * rigs; the smaller helpers make their parts, and the rigs hand back the components the tests act
 * on. Objects wired after creation are switched inactive first and active again once every field
 * is set, so nothing on them wakes half built. Every wait is a RunUntil bounded in seconds, and
 * most tests finish with NoExceptions.
 */
using UnityEngine;
using Xunit;

/// <summary>J31 and J32: the alley chase, the crate-throwing mini boss with its truck dodge, and the brain boss fight.</summary>
public class AlleyBossTests : LevelWorld
{
	static GameObject PlayerTarget(Vector3 position)
	{
		GameObject target = Child(GameObject.Find("Player"), "PlayerTarget");
		target.tag = "PlayerTarget";
		target.transform.position = position;
		return target;
	}

	static EdgeSplatter Splatter(Component player, string name)
	{
		GameObject go = Child(player.gameObject, name);
		// The renderer starts disabled; one such child fills each of the hero's five splatter
		// slots.
		go.AddComponent<MeshRenderer>().enabled = false;
		return go.AddComponent<EdgeSplatter>();
	}

	static Animation Animated(GameObject go, params string[] clips)
	{
		Animation anim = go.AddComponent<Animation>();
		// Each name serves as both the clip and its key, so any listed name can be played.
		foreach (string name in clips)
			anim.AddClip(Clip(name), name);
		return anim;
	}

	static EvilCrate Crate(string name, Vector3 position, BrainMiniBoss boss, bool lockon)
	{
		return Make<EvilCrate>(name, c => {
			c.transform.position = position;
			c.gameObject.AddComponent<BoxCollider>();
			c.gameObject.AddComponent<MeshRenderer>();
			Animated(c.gameObject, "fall");
			// Ten health and a dead model named DeadCrate, which J31 later finds as
			// DeadCrate(Clone) once the crate breaks.
			Hp(c.gameObject, 10f).deadModelPrefab = StandIn.NewPrefab("DeadCrate");
			// Only the truck crate is made without a lock-on target.
			if (lockon)
				c.gameObject.AddComponent<LockonObject>();
			// Each crate's hover point is one unit above where it starts.
			c.hoverPosition = Point("CrateHover", position + Vector3.up);
			c.toHoverTime = 1f;
			c.brainBro = boss;
			c.sidCutscenePos = Point("SidCutscene", new Vector3(0f, 0f, -5f));
		});
	}

	/// <summary>The container cutscene hands the fight to the mini boss; the crates are wired before the boss wakes.</summary>
	static AlleyContainerCutscene CrateBoss(bool endMode, out BrainMiniBoss boss, out EvilCrate[] crates)
	{
		// Lambdas can't capture out parameters, so Scene fills these locals and they are copied
		// out after it returns.
		BrainMiniBoss b = null;
		// Sixteen lock-on crates plus the truck crate in the last slot.
		EvilCrate[] c = new EvilCrate[17];
		AlleyContainerCutscene cutscene = null;
		Scene(() => {
			PlayerRelativeControlDSLockon player = Player(Vector3.zero);
			player.gameObject.AddComponent<FlexibleJoystick>().enabled = false;
			HPCharacter hero = player.GetComponent<HPCharacter>();
			hero.isCharacterHero = true;
			hero.splatterTop = Splatter(player, "Top");
			hero.splatterTopLeft = Splatter(player, "TopLeft");
			hero.splatterTopRight = Splatter(player, "TopRight");
			hero.splatterBottomLeft = Splatter(player, "BottomLeft");
			hero.splatterBottomRight = Splatter(player, "BottomRight");
			PlayerTarget(new Vector3(0f, 1f, 0f));
			MultiResUIHandler.talkingTime = With<GUITexture>("TalkingTime");
			b = Make<BrainMiniBoss>("BrainMiniBoss", m => {
				m.transform.position = new Vector3(0f, 5f, 20f);
				Child(m.gameObject, "State").AddComponent<TextMesh>();
				// J31 passes true and the other crate tests false.
				m.ENDMODETEST = endMode;
				m.gameObject.AddComponent<CheckpointObject>().checkpointTransforms = new Transform[0];
				m.hoverPositions = new[] { Point("Hover0", new Vector3(1f, 5f, 20f)) };
				m.laserBros = new LaserbotSpawnPoint[3];
				for (int i = 0; i < 3; i++)
					m.laserBros[i] = Make<LaserbotSpawnPoint>("Laserbots" + i, l => l.spawnInstantly = false);
				// The boss gets the array while it is still empty; the crates created below fill
				// that same array, so the boss sees them.
				m.thingsToThrow = c;
			});
			// Crates line up along z 15 from x -8 to x 7, one unit apart.
			for (int i = 0; i < 16; i++)
				c[i] = Crate("Crate" + i, new Vector3(i - 8f, 0f, 15f), b, true);
			// Nearer than the others, at z 18, and with no lock-on.
			c[16] = Crate("TruckCrate", new Vector3(0f, 0f, 18f), b, false);
			cutscene = Make<AlleyContainerCutscene>("ContainerCutscene", a => {
				Animated(a.gameObject, "container");
				a.myCamera = With<Camera>("ContainerCamera");
				a.theBrainBro = b;
			});
			GameObject truckCamera = new GameObject("TruckThrowCamera");
			// Kept inactive until the dodge is fully wired.
			truckCamera.active = false;
			// The throw camera hangs under a turned rig, so its world position carries rounding.
			truckCamera.transform.parent = Point("TruckCameraRig", new Vector3(3.3f, 1.7f, -2.9f));
			// The camera was parented while at the origin, so its local position is (-3.3, -1.7,
			// 2.9); turning the rig afterwards swings it around the rig instead of keeping it at
			// the origin.
			truckCamera.transform.parent.eulerAngles = new Vector3(0f, 37f, 0f);
			truckCamera.AddComponent<Camera>().enabled = false;
			Animated(truckCamera, "truckThrow");
			AlleyTruckDodge dodge = truckCamera.AddComponent<AlleyTruckDodge>();
			dodge.swipey = With<Swipe>("Swipe");
			dodge.TEMPTRANSFORM = Point("DodgeSpot", new Vector3(3f, 0f, -5f));
			dodge.lookAtBrain = Point("LookAtBrain", new Vector3(0f, 2f, -10f));
			dodge.theBrainBro = b;
			dodge.brainGoTo = Point("BrainGoTo", new Vector3(0f, 8f, 30f));
			truckCamera.active = true;
		});
		boss = b;
		crates = c;
		return cutscene;
	}

	/// <summary>The container animation's events: the camera cut, then the shake that hands control back.</summary>
	static void PlayContainerCutscene(AlleyContainerCutscene cutscene)
	{
		// One frame first, then the two events by hand in animation order: EnableCamera must
		// already have set the cutscene flag before Shake.
		StandIn.Frame();
		cutscene.EnableCamera();
		Assert.True(MultiResUIHandler.inCutscene);
		cutscene.Shake();
	}

	[Fact]
	public void J31_AlleyChaseAndCrateBoss()
	{
		InBuild("betweenscene");
		// Story mode with checkpoint 1, so the win is seen clearing the checkpoint to -1 both in
		// memory and in saved prefs.
		GameSaveState.inStoryMode = true;
		GameSaveState.SetLastCheckpoint(1);
		BrainMiniBoss boss;
		EvilCrate[] crates;
		PlayContainerCutscene(CrateBoss(true, out boss, out crates));
		PlayerRelativeControlDSLockon player = GameObject.Find("Player").GetComponent<PlayerRelativeControlDSLockon>();

		// A shot crate breaks: its dead model takes its place and the crate is parked out of sight.
		Assert.True(StandIn.RunUntil(() => boss.bossState == BrainMiniBoss.BRAIN_STATE.GRABBING, 5f));
		// Twenty damage against the crate's ten health.
		Shoot(crates[0], 20f);
		StandIn.Frame();
		Assert.NotNull(GameObject.Find("DeadCrate(Clone)"));
		Assert.False(crates[0].GetComponent<MeshRenderer>().enabled);

		// The last batch wakes the crate without a lock-on: at its hover point it starts the truck throw.
		Assert.True(StandIn.RunUntil(() => !boss.enabled, 30f));
		Assert.False(MultiResUIHandler.inCutscene);
		// Time slowed below half marks the truck throw; the left-to-right swipe then has to bring
		// it back to full speed within a second.
		Assert.True(StandIn.RunUntil(() => Time.timeScale < 0.5f, 15f));
		// (0, 0, -5) is the crates' sidCutscenePos, not the dodge spot at (3, 0, -5).
		Assert.Equal(new Vector3(0f, 0f, -5f), player.transform.position);
		StandIn.Swipe(new Vector2(100f, 300f), new Vector2(400f, 300f), 0.1f);
		Assert.True(StandIn.RunUntil(() => Time.timeScale == 1f, 1f));
		Assert.True(StandIn.RunUntil(() => Application.loadedLevelName == "betweenscene", 40f));
		Assert.Equal("CityPark_EndLevel_32_pt2", LevelTransition.levelToLoad);
		Assert.Equal(-1, GameSaveState.lastCheckpoint);
		Assert.Equal(-1, P31Prefs.GetInt("LastCheckpoint", 0));
		// Unity-style == null also holds for a destroyed object, so this checks the player went
		// with the old scene.
		Assert.True(player == null);
		NoExceptions();
	}

	/// <summary>
	/// Shared by the brain fight and the chase rig.
	/// </summary>
	static readonly string[] brainClips = { "idle", "idleHoverBack", "hoverBack", "liftFrontObjects", "throwLeft", "throwRight", "liftObjectsTwoHands",
		"phaserStart", "phaserLoop", "phaserSweep", "vulnerable", "hitByTransformer", "shootChestPhaser" };

	static GameObject Transformer(string name, Vector3 position)
	{
		GameObject go = new GameObject(name);
		// Inactive while its HPCharacter and bomb are set up, as with the brain itself.
		go.active = false;
		go.transform.position = position;
		go.AddComponent<BoxCollider>();
		Hp(go, 10f).isTransformer = true;
		TransformerBomb bomb = go.AddComponent<TransformerBomb>();
		bomb.splodeyShockyPrefab = StandIn.NewPrefab("SplodeyShocky");
		// The blast comes from the transformer's own position.
		bomb.splodeySpot = go.transform;
		bomb.sparks = Child(go, "Sparks");
		go.active = true;
		return go;
	}

	/// <summary>The brain as the level holds it, shielded, with two transformers beside it; start picks the trigger that engages it.</summary>
	static BrainFight Brain(bool crateAwaken)
	{
		BrainFight fight = null;
		Scene(() => {
			Player(Vector3.zero);
			PlayerTarget(new Vector3(0f, 1f, 0f));
			GameObject go = new GameObject("Brain_Final1");
			go.active = false;
			go.transform.position = new Vector3(0f, 3f, 20f);
			go.AddComponent<BoxCollider>();
			Animated(go, brainClips);
			HPCharacter hp = Hp(go, 2500f);
			hp.godMode = true;
			hp.masterNeedsToBeInformed = true;
			go.AddComponent<BrainAnimation>();
			fight = go.AddComponent<BrainFight>();
			// The brain sits at (0, 3, 20): Transformer0 is three units to its side, Transformer1
			// thirty away.
			fight.transformers = new[] { Transformer("Transformer0", new Vector3(3f, 0f, 20f)), Transformer("Transformer1", new Vector3(-30f, 0f, 20f)) };
			fight.parentForcefield = new GameObject("ParentForcefield");
			fight.forcefield = Child(fight.parentForcefield, "Forcefield");
			fight.forcefield.AddComponent<MeshRenderer>();
			fight.bossHealth = Make<BossHealthBar>("BossHealthBar", b => {
				b.myHPCharacter = hp;
				b.bar = With<Sprite>("Bar");
				b.bar.gameObject.AddComponent<MeshRenderer>();
			});
			// Only two waypoints; BrainOutOfWaypointsFiresTheChestLaser depends on them running
			// out.
			fight.waypoints = Path("Waypoint", new Vector3(10f, 3f, 20f), new Vector3(-10f, 3f, 20f));
			fight.projectiles = new[] { With<BrainThrow>("Junk").gameObject };
			fight.truck = Make<Truck>("Truck", t => {
				t.gameObject.AddComponent<AudioSource>();
				t.gameObject.AddComponent<Rigidbody>().isKinematic = true;
				t.gameObject.AddComponent<BoxCollider>();
				t.path = Path("TruckPath", new Vector3(0f, 0f, 30f), new Vector3(0f, 10f, 30f), new Vector3(0f, 1f, 0f));
			}).gameObject;
			fight.truckThrowPoint = Point("TruckThrowPoint", new Vector3(0f, 3f, 30f));
			fight.plasma = StandIn.NewPrefab("PlasmaBall");
			fight.plasma.AddComponent<SphereCollider>().isTrigger = true;
			fight.plasma.AddComponent<PlasmaOrb>();
			fight.hand = Child(go, "Hand").transform;
			fight.laseringSpot = Point("LaseringSpot", Vector3.zero);
			fight.chargeChestLaser = new GameObject("ChargeChestLaser");
			fight.fireChestLaser = new GameObject("FireChestLaser");
			fight.chatFsm = new GameObject("ChatFsm");
			// chatFsm and hintSubtitle start inactive; the tests read their turning active as the
			// win and the chest laser.
			fight.chatFsm.active = false;
			fight.endingFsm = With<PlayMakerFSM>("EndingFsm");
			fight.shieldExplode = StandIn.NewPrefab("ShieldExplode");
			fight.hintSubtitle = new GameObject("HintSubtitle");
			fight.hintSubtitle.active = false;
			go.active = true;

			// The trigger is left at the origin, where the player already stands, so the fight
			// engages without moving anyone.
			GameObject trigger = new GameObject("FightTrigger");
			trigger.AddComponent<BoxCollider>().isTrigger = true;
			if (crateAwaken)
				trigger.AddComponent<AlleyCrateAwaken>();
			else
				trigger.AddComponent<AlleyBrainFightTrigger>().brain = go;
		});
		return fight;
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void J32_BrainBoss(bool crateAwaken)
	{
		// Achievement counters are static, so they are zeroed before each run.
		ChievoManager.chievoBeatBrain = ChievoManager.chievoSpeedBrain = ChievoManager.chievoJumpman = 0;
		GameSaveState.SetLastCheckpoint(1);
		BrainFight brain = Brain(crateAwaken);
		HPCharacter hp = brain.GetComponent<HPCharacter>();
		Assert.True(StandIn.RunUntil(() => brain.engaged, 4f));
		StandIn.Run(2.2f);
		// After 2.2 seconds engaged the brain still has all 2500 health.
		Assert.Equal(2500f, hp.health);

		// The player shoots the transformer beside the brain: its blast breaks the shield.
		Shoot(brain.transformers[0].GetComponent<HPCharacter>(), 20f);
		StandIn.Run(0.2f);
		Assert.False(brain.parentForcefield.active);
		Assert.False(brain.bossHealth.shielded);
		Shoot(brain, 1000f);
		Assert.True(StandIn.RunUntil(() => ChievoManager.chievoBeatBrain == 1, 10f));
		Assert.True(brain.parentForcefield.active);
		Assert.True(brain.chatFsm.active);
		// The 1000-damage shot is enough to win, yet health still reads the full 2500.
		Assert.Equal(2500f, hp.health);
		Assert.Equal(1, ChievoManager.chievoSpeedBrain);
		Assert.Equal(1, ChievoManager.chievoJumpman);
		Assert.Contains(GameCenterBinding.reportedAchievements, a => a.Key == "chievoBeatBrain");

		Assert.True(StandIn.RunUntil(() => !brain.engaged, 10f));
		Assert.Contains("TruckPickedUp", brain.endingFsm.Fsm.SentEvents);
		StandIn.Run(3f);
		Assert.True(brain.truck.transform.position.y > 1f);

		// Lifted, the ending's graph lets the truck go: it falls onto the street.
		Make<BoxCollider>("Street", b => b.size = new Vector3(100f, 1f, 100f)).transform.position = new Vector3(0f, -0.5f, 30f);
		StandIn.Run(4f);
		brain.truck.SendMessage("SlideTruck");
		StandIn.Run(3f);
		Assert.Equal(0.5f, brain.truck.transform.position.y, 2);
		NoExceptions();
	}

	[Fact]
	public void LosingBothTransformersUnhurtFiresTheChestLaser()
	{
		GameSaveState.SetLastCheckpoint(1);
		BrainFight brain = Brain(true);
		Assert.True(StandIn.RunUntil(() => brain.engaged, 4f));
		// Moved thirty units off, mirroring Transformer1 at -30, so neither blast lands beside the
		// brain and the shield is never broken.
		brain.transformers[0].transform.position = new Vector3(30f, 0f, 20f);
		Shoot(brain.transformers[0].GetComponent<HPCharacter>(), 20f);
		Shoot(brain.transformers[1].GetComponent<HPCharacter>(), 20f);
		Assert.True(StandIn.RunUntil(() => brain.hintSubtitle.active, 6f));
		Assert.True(brain.parentForcefield.active);
		// The chest laser has killed the player.
		Assert.True(GameObject.Find("Player").GetComponent<HPCharacter>().health <= 0f);
		NoExceptions();
	}

	[Fact]
	public void BrainLiftsItsBundleAndThrowsItAtThePlayer()
	{
		GameSaveState.SetLastCheckpoint(1);
		BrainFight brain = Brain(false);
		HPCharacter player = GameObject.Find("Player").GetComponent<HPCharacter>();
		BrainThrow junk = brain.projectiles[0].GetComponent<BrainThrow>();
		junk.transform.position = new Vector3(4f, 0f, 10f);
		junk.gameObject.AddComponent<BoxCollider>().isTrigger = true;

		// The second waypoint lifts the junk to the brain's height; the first, in random order, fires plasma, so health is read once the junk is up.
		Assert.True(StandIn.RunUntil(() => junk.transform.position == new Vector3(4f, 3f, 10f), 40f));
		float before = player.health;
		Assert.True(StandIn.RunUntil(() => player.health < before, 5f));
		// The hit costs the junk's damage plus another 0.5.
		Assert.Equal(before - junk.damage - 0.5f, player.health);
		// Disengaged so the two-waypoint rig never asks for a third point.
		brain.engaged = false;
		// After its liveTime, with half a second to spare, the junk is destroyed.
		Assert.True(StandIn.RunUntil(() => junk == null, junk.liveTime + 0.5f));
		NoExceptions();
	}

	[Fact]
	public void BrainOutOfWaypointsFiresTheChestLaser()
	{
		GameSaveState.SetLastCheckpoint(1);
		BrainFight brain = Brain(false);
		// The rig's two waypoints run out before the twelfth visit: the next pick ends the fight as the twelfth would.
		Assert.True(StandIn.RunUntil(() => brain.hintSubtitle.active, 60f));
		NoExceptions();
	}

	[Fact]
	public void CrateBossThrowsItsFirstCrateAtThePlayer()
	{
		GameSaveState.SetLastCheckpoint(1);
		BrainMiniBoss boss;
		EvilCrate[] crates;
		PlayContainerCutscene(CrateBoss(false, out boss, out crates));
		HPCharacter player = GameObject.Find("Player").GetComponent<HPCharacter>();
		Assert.True(StandIn.RunUntil(() => boss.bossState == BrainMiniBoss.BRAIN_STATE.GRABBING, 5f));
		Assert.True(StandIn.RunUntil(() => player.health < 100f, 12f));
		// One crate hit takes 3.5 from the player's 100.
		Assert.Equal(96.5f, player.health);
		// Only the first crate has been used: it is hidden, the second still shows.
		Assert.False(crates[0].GetComponent<MeshRenderer>().enabled);
		Assert.True(crates[1].GetComponent<MeshRenderer>().enabled);
		NoExceptions();
	}

	[Fact]
	public void CrateBossResetMidGrabStartsOverWithOnlyTheFirstCrate()
	{
		GameSaveState.SetLastCheckpoint(1);
		BrainMiniBoss boss;
		EvilCrate[] crates;
		AlleyContainerCutscene cutscene = CrateBoss(false, out boss, out crates);
		PlayContainerCutscene(cutscene);
		Assert.True(StandIn.RunUntil(() => boss.bossState == BrainMiniBoss.BRAIN_STATE.GRABBING, 5f));
		// The boss is back to WAITING at once, before any frame runs.
		boss.SendMessage("ResetToCheckpoint");
		Assert.Equal(BrainMiniBoss.BRAIN_STATE.WAITING, boss.bossState);
		// The same cutscene object replays its events to restart the fight.
		PlayContainerCutscene(cutscene);
		Assert.True(StandIn.RunUntil(() => boss.bossState == BrainMiniBoss.BRAIN_STATE.PAUSE_BEFORE_MOVE, 15f));
		// Exactly one throw in the whole log: the grab cut short threw nothing, and the restart
		// threw only the first crate.
		Assert.Single(StandIn.Log, l => l == "throw");
		NoExceptions();
	}

	[Fact]
	public void TruckDodgeSwipeDodgesLeftAndKillsOnceWhenHit()
	{
		new GameObject("TorsoCenter");
		TruckDodgeSwipe dodge = Make<TruckDodgeSwipe>("TruckDodge", t => {
			t.mySwipe = With<Swipe>("Swipe");
			t.myFSM = With<PlayMakerFSM>("TruckFsm");
			t.truck = Point("Truck", new Vector3(0f, 0f, 50f));
		});
		// Swiped right to left across 300 pixels in 0.1 seconds, the leftward dodge.
		StandIn.Swipe(new Vector2(400f, 300f), new Vector2(100f, 300f), 0.1f);
		StandIn.Run(0.3f);
		Assert.Equal(new[] { "DODGED" }, dodge.myFSM.Fsm.SentEvents);
		// With the truck brought to three units away it counts as a hit; the event list gains one
		// PLAYERKILLED and no more.
		dodge.truck.position = new Vector3(0f, 0f, 3f);
		StandIn.Run(0.3f);
		Assert.Equal(new[] { "DODGED", "PLAYERKILLED" }, dodge.myFSM.Fsm.SentEvents);
	}

	BrainAlleyChase Chase(out BrainAlleyTrigger trigger)
	{
		BrainAlleyChase chase = null;
		BrainAlleyTrigger t0 = null;
		Scene(() => {
			Player(Vector3.zero);
			PlayerTarget(new Vector3(0f, 1f, 0f));
			GameObject go = new GameObject("BrainChase");
			go.active = false;
			go.transform.position = new Vector3(0f, 3f, 15f);
			go.AddComponent<BoxCollider>();
			go.AddComponent<AudioSource>();
			Animated(go, brainClips);
			go.AddComponent<BrainAnimation>();
			chase = go.AddComponent<BrainAlleyChase>();
			chase.forcefield = Child(go, "Forcefield");
			chase.forcefield.AddComponent<MeshRenderer>();
			chase.clips = new AudioClip[3];
			chase.hand = Child(go, "Hand").transform;
			chase.plasma = StandIn.NewPrefab("PlasmaBall");
			chase.plasma.AddComponent<SphereCollider>().isTrigger = true;
			chase.plasma.AddComponent<PlasmaOrb>();
			chase.PUTSIDHERE = Point("Music", Vector3.zero);
			chase.triggerGoto0 = Point("Goto0", new Vector3(0f, 1f, 10f));
			// Four exit points, the first equal to triggerGoto0, the last at (10, 3, 25).
			chase.triggerExitPath0 = Path("Exit0", new Vector3(0f, 1f, 10f), new Vector3(5f, 3f, 15f), new Vector3(8f, 3f, 20f), new Vector3(10f, 3f, 25f));
			// All three triggers share one exit path.
			chase.triggerExitPath1 = chase.triggerExitPath2 = chase.triggerExitPath0;
			chase.triggerFsm0 = With<PlayMakerFSM>("TriggerFsm0");
			chase.triggerFsm1 = With<PlayMakerFSM>("TriggerFsm1");
			chase.triggerFsm2 = With<PlayMakerFSM>("TriggerFsm2");
			// The minion bots never wake here: the chase only moves or removes them.
			chase.bot0 = new GameObject("Bot0").AddComponent<LaserOrb>();
			chase.bot1 = new GameObject("Bot1").AddComponent<LaserOrb>();
			chase.bot0.gameObject.active = chase.bot1.gameObject.active = false;
			go.active = true;
			t0 = Make<BrainAlleyTrigger>("Trigger0", t => {
				t.gameObject.AddComponent<BoxCollider>().isTrigger = true;
				// The trigger sits 15 units past the chase's start at z 15; the tests move the
				// player onto it.
				t.transform.position = new Vector3(0f, 0f, 30f);
				t.theBrainBro = chase;
			});
		});
		trigger = t0;
		return chase;
	}

	[Fact]
	public void AlleyChaseSweepsPlasmaAtTheFirstTriggerThenLeaves()
	{
		// Checkpoint 0 keeps the chase in the scene; the next test uses a checkpoint past it.
		GameSaveState.SetLastCheckpoint(0);
		BrainAlleyTrigger trigger;
		BrainAlleyChase chase = Chase(out trigger);
		HPCharacter player = GameObject.Find("Player").GetComponent<HPCharacter>();
		StandIn.Run(1f);
		// Unmoved for a second while the player is away from the trigger.
		Assert.Equal(new Vector3(0f, 3f, 15f), chase.transform.position);
		player.transform.position = trigger.transform.position;
		Assert.True(StandIn.RunUntil(() => player.health < 100f, 10f));
		// Its first plasma lands with the brain at triggerGoto0.
		Assert.Equal(chase.triggerGoto0.position, chase.transform.position);
		// Vector3 == is approximate, so the end point is matched despite float rounding on the
		// way.
		Assert.True(StandIn.RunUntil(() => chase.transform.position == chase.triggerExitPath0[3].position, 15f));
		Assert.NotNull(chase);
		NoExceptions();
	}

	[Fact]
	public void AlleyChasePastItsCheckpointRemovesItselfAndTheBots()
	{
		GameSaveState.SetLastCheckpoint(1);
		BrainAlleyTrigger trigger;
		BrainAlleyChase chase = Chase(out trigger);
		// Checkpoint 3 is past the chase, so it removes itself at start.
		CheckpointManager.currentCheckpoint = 3;
		// References taken before the run, since the chase's fields can't be read once it is
		// destroyed.
		LaserOrb bot = chase.bot0;
		PlayMakerFSM fsm = chase.triggerFsm1;
		StandIn.Run(0.2f);
		Assert.True(chase == null);
		Assert.True(bot == null);
		Assert.False(fsm.enabled);
		NoExceptions();
	}
}
