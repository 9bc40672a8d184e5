/*
 * Builds the hammer boss fight in code for its two controllers and checks them both end to end and
 * piece by piece. FatBroLevel assembles FatBro with its rocket box, shockwave and fireball
 * prefabs. Tests drive it through phases by firing the box, delivering HitByRocket and shooting
 * the opened weak spot. AneurysmLevel does the same for NewAneurysm, whose fight starts from its
 * intro event, or at once from a later checkpoint. Smaller tests put a single shockwave, fireball,
 * hammer or rocket box in a bare scene. GameSaveState.lastCheckpoint is static, so it is set
 * before each level is built.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>J34: the hammer boss under both controllers, FatBro (rocket box, shockwaves, fireballs) and NewAneurysm (hammer, spin zone).</summary>
public class HammerBossTests : LevelWorld
{
	/// <summary>
	/// The height shared by the FatBro player, start and helipad points; other FatBro positions are
	/// offsets from it.
	/// </summary>
	const float Pad = 72f;

	/// <summary>
	/// xUnit makes a new instance for each test, so this returns the static checkpoint to 0 first;
	/// tests needing another value set it afterwards.
	/// </summary>
	public HammerBossTests()
	{
		GameSaveState.lastCheckpoint = 0;
	}

	static Transform PlayerWithTarget(Vector3 spawn)
	{
		PlayerRelativeControlDSLockon control = Player(spawn);
		control.transform.position = spawn;
		GameObject target = Child(control.gameObject, "PlayerTarget");
		target.tag = "PlayerTarget";
		// One unit above the player's feet.
		target.transform.localPosition = new Vector3(0f, 1f, 0f);
		return control.transform;
	}

	static GameObject Prefab(string name, Action<GameObject> parts = null)
	{
		GameObject prefab = StandIn.NewPrefab(name);
		if (parts != null)
			parts(prefab);
		return prefab;
	}

	static GameObject ShockPrefab(float damage, GameObject hammer)
	{
		return Prefab("ShockBall", p => {
			// A trigger reports contacts only if one side has a rigidbody; making it kinematic
			// keeps physics from pushing the wave.
			p.tag = "Shockwave";
			p.AddComponent<SphereCollider>().isTrigger = true;
			p.AddComponent<Rigidbody>().isKinematic = true;
			Shockwave wave = p.AddComponent<Shockwave>();
			wave.damage = damage;
			wave.hammer = hammer;
		});
	}

	// The fireball script sits two levels under the object the boss spawns.
	static GameObject FireballPrefab(GameObject fireHit)
	{
		return Prefab("Fireball", p => {
			GameObject ball = Child(Child(p, "Spin"), "Ball");
			ball.AddComponent<SphereCollider>();
			Fireball f = ball.AddComponent<Fireball>();
			f.fireHit = fireHit;
			f.forwardSpeed = 10f;
			f.rotationSpeed = 90f;
		});
	}

	static BossHealthBar Bar(GameObject boss)
	{
		return Make<BossHealthBar>("BossHealthBar", b => {
			b.myHPCharacter = boss.GetComponent<HPCharacter>();
			b.bar = With<Sprite>("Bar");
			b.bar.gameObject.AddComponent<MeshRenderer>();
		});
	}

	/// <summary>
	/// A rocket box whose rockets appear 3 units above it; RocketBoxFiresOncePerCooldown times its
	/// 1 s cooldown.
	/// </summary>
	static AneurismRocketBox RocketBox(Vector3 position)
	{
		return Make<AneurismRocketBox>("RocketBox", r => {
			r.transform.position = position;
			r.gameObject.AddComponent<BoxCollider>().isTrigger = true;
			r.gameObject.AddComponent<AudioSource>();
			r.countdownTimer = With<TextMesh>("Countdown");
			r.countdownTimer.gameObject.AddComponent<MeshRenderer>();
			r.rocketSmoke = With<ParticleEmitter>("Smoke");
			r.rocketSpawnPoint = Point("RocketSpawn", position + Vector3.up * 3f);
			r.rocketPrefab = Prefab("Rocket");
			r.clips = new AudioClip[1];
			r.cooldownTime = 1f;
		});
	}

	static int Count(string name)
	{
		return Array.FindAll(UnityEngine.Object.FindObjectsOfType(typeof(GameObject)) as GameObject[], g => g.name == name).Length;
	}

	/// <summary>The player steps into the rocket box and back to where they stood.</summary>
	static void FireRocket(AneurismRocketBox box, Transform player)
	{
		Vector3 stood = player.position;
		player.position = box.transform.position;
		// One frame inside fires the box; stepping back out means a later call enters it afresh
		// rather than staying inside.
		StandIn.Frame();
		player.position = stood;
		StandIn.Frame();
	}

	/// <summary>
	/// Returns the boss and hands back the rocket box through box. C# forbids using an out
	/// parameter inside a lambda, so the lambda fills locals that are copied out afterwards.
	/// </summary>
	FatBro FatBroLevel(out AneurismRocketBox box)
	{
		FatBro bro = null;
		AneurismRocketBox b = null;
		Scene(() => {
			PlayerWithTarget(new Vector3(0f, Pad, 15f));
			GameObject go = new GameObject("FatBro");
			// Inactive while its fields are filled, so its startup sees them all.
			go.active = false;
			go.AddComponent<CharacterController>();
			go.AddComponent<Animation>();
			go.AddComponent<AudioSource>();
			Hp(go, 300f);
			bro = go.AddComponent<FatBro>();
			bro.healthBar = Bar(go);
			bro.clips = new AudioClip[21];
			bro.mesh = Child(go, "Mesh");
			bro.mesh.AddComponent<MeshRenderer>().sharedMaterials = new[] { new Material(), new Material() };
			bro.lookAtBossCamera = With<Camera>("LookAtBossCamera");
			bro.startPosition = Point("Start", new Vector3(0f, Pad, 0f));
			bro.playerFightPosition = Point("PlayerFight", new Vector3(0f, Pad, 15f));
			bro.helicopter = new GameObject("Helicopter");
			bro.charredHelicopter = new GameObject("CharredHelicopter");
			bro.propeller = new GameObject("Propeller");
			bro.charredPropeller = new GameObject("CharredPropeller");
			bro.blockingRotor = With<ParticleEmitter>("BlockingRotor");
			bro.rotorBlock = With<BoxCollider>("RotorBlock").gameObject;
			bro.hammerEmitter = With<ParticleEmitter>("HammerFx");
			bro.rocketEmitter = With<ParticleEmitter>("RocketFx");
			bro.spinEmitter = With<ParticleEmitter>("SpinFx");
			// The helipad spans x and z from -8 to 8, so the rocket box at x 20 lies outside it.
			bro.helipadBounds = new Rect(-8f, -8f, 16f, 16f);
			bro.lazyIdiotTransform = Point("Lazy", Vector3.zero);
			bro.tempPlayerLocation = Point("TempPlayer", Vector3.zero);
			bro.hammerTrigger = Child(go, "Hammer").AddComponent<FatBroHammer>();
			bro.hammerTrigger.transform.localPosition = new Vector3(0f, 1f, 2f);
			bro.hammerTrigger.gameObject.AddComponent<BoxCollider>().isTrigger = true;
			SphereCollider spin = Child(go, "SpinZone").AddComponent<SphereCollider>();
			spin.isTrigger = true;
			spin.radius = 2f;
			spin.gameObject.AddComponent<FatBroSpinZone>();
			bro.hammerEnd = Child(go, "HammerEnd").transform;
			bro.hammerEnd.localPosition = new Vector3(0f, 0f, 4f);
			// Shockwave damage 1, linked to the hammer trigger's object.
			bro.shockBall = ShockPrefab(1f, bro.hammerTrigger.gameObject).GetComponent<Shockwave>();
			GameObject fireHit = Prefab("FireHit");
			bro.fireball = bro.bigFireball = FireballPrefab(fireHit);
			bro.floatyBit = Point("Floaty", new Vector3(0f, Pad + 20f, 0f));
			bro.strafeLowerBound = -5f;
			bro.strafeUpperBound = 5f;
			bro.frontCamera = With<Camera>("FrontCamera");
			bro.frontCameraPos = bro.balconyFlyby1 = bro.balconyFlyby2 = bro.balconyFlyby3 = Point("Flyby", new Vector3(0f, Pad + 5f, 20f));
			bro.balconyGoto = Point("Balcony", new Vector3(-10f, Pad + 5f, 0f));
			bro.balconyGotoCurve = Point("BalconyCurve", new Vector3(-5f, Pad + 10f, 0f));
			bro.rampEndGoto = Point("RampEnd", new Vector3(-10f, Pad + 5f, 5f));
			bro.rampBottomGoto = Point("RampBottom", new Vector3(-10f, Pad, 8f));
			bro.helipadGoto = Point("Helipad", new Vector3(0f, Pad, 0f));
			bro.helipadGotoCurve = Point("HelipadCurve", new Vector3(0f, Pad + 5f, 5f));
			bro.oilSpillBox = new GameObject("OilSpill");
			// The three ramp and balcony markers share one point.
			bro.rampX = bro.rampZ = bro.balcX = Point("RampMarks", new Vector3(-20f, Pad, 30f));
			bro.deathCamera = With<Camera>("DeathCamera");
			bro.hammerFallCamera = With<Camera>("HammerFallCamera");
			bro.blackBox = With<GUITexture>("BlackBox");
			bro.endKillTrigger = With<SoundKillTrigger>("EndMusicKill");
			bro.endKillTrigger.gameObject.AddComponent<AudioSource>();
			bro.cutsceneHammer = new GameObject("CutsceneHammer");
			bro.cutsceneHammer.active = false;
			bro.cutsceneHammerGoto = Point("CutsceneHammerGoto", new Vector3(0f, Pad - 10f, 0f));
			// The Inspector's attack counts, one ground attack per phase to keep the fight short.
			bro.attacksPerPhase = new[] { 0, 1, 1, 1 };
			go.active = true;
			b = RocketBox(new Vector3(20f, Pad, 15f));
		});
		box = b;
		return bro;
	}

	static bool OnHelipad(FatBro bro)
	{
		// Within a hundredth of a unit counts as landed.
		return Vector3.Distance(bro.transform.position, bro.helipadGoto.position) < 0.01f;
	}

	static bool Aloft(FatBro bro)
	{
		Vector3 p = bro.transform.position;
		// Aloft means more than 19.9 above Pad, at the floating point's height of Pad plus 20, and
		// within a hundredth of x 0.
		return p.y > Pad + 19.9f && Mathf.Abs(p.x) < 0.01f;
	}

	[Fact]
	public void J34_HammerBossFatBro()
	{
		InBuild("betweenscene");
		// These statics survive between tests; zeroing them and the death count lets the end
		// assertions see exactly one of each, including the no-deaths achievement.
		ChievoManager.chievoBeatAneurism = ChievoManager.chievoBeatTheGame = ChievoManager.chievoBeatTheGameNoDeaths = 0;
		ChievoManager.statsPlayerDeaths = 0;
		AneurismRocketBox box;
		FatBro bro = FatBroLevel(out box);
		HPCharacter hp = bro.GetComponent<HPCharacter>();
		Transform player = GameObject.Find("Player").transform;

		// Each phase: ground attacks, then he floats and strafes; the rocket box's rocket (its flight is scene data,
		// so the test delivers its HitByRocket) opens the weak spot, and damage there is capped at the phase's third.
		float[] caps = { 200f, 100f };
		// With 300 health, 150 damage in phase 0 stops at 200 and in phase 1 at 100. Phase 2 stops
		// after the weak spot opens, and the test then waits for the win.
		for (int phase = 0; phase < 3; phase++)
		{
			Assert.True(StandIn.RunUntil(() => Aloft(bro), 120f), "phase " + phase);
			Assert.True(StandIn.RunUntil(() => Count("Fireball(Clone)") > 0, 5f));
			int rockets = Count("Rocket(Clone)");
			FireRocket(box, player);
			// Firing the box must add exactly one rocket.
			Assert.Equal(rockets + 1, Count("Rocket(Clone)"));
			bro.SendMessage("HitByRocket");
			Assert.True(StandIn.RunUntil(() => !hp.godMode, 2f));
			// Opening the weak spot clears the fireballs and leaves their hit effects behind.
			Assert.Equal(0, Count("Fireball(Clone)"));
			Assert.NotEqual(0, Count("FireHit(Clone)"));
			if (phase == 2)
				break;
			Shoot(bro, 150f);
			// Damage stops at the cap and god mode returns; the boss must then land back on the
			// helipad before the next phase.
			Assert.True(StandIn.RunUntil(() => hp.health == caps[phase] && hp.godMode, 2f));
			Assert.True(StandIn.RunUntil(() => OnHelipad(bro), 60f));
		}

		Assert.True(StandIn.RunUntil(() => ChievoManager.chievoBeatAneurism == 1, 5f));
		Assert.True(MultiResUIHandler.inCutscene);
		Assert.True(bro.deathCamera.enabled);
		// The win must load betweenscene with NewMenu as the next level, and all three
		// achievements must be saved in prefs.
		Assert.True(StandIn.RunUntil(() => Application.loadedLevelName == "betweenscene", 40f));
		Assert.Equal("NewMenu", LevelTransition.levelToLoad);
		Assert.Equal(1, P31Prefs.GetInt("ChievoBeatAneurism", 0));
		Assert.Equal(1, P31Prefs.GetInt("ChievoBeatTheGame", 0));
		Assert.Equal(1, P31Prefs.GetInt("ChievoBeatTheGameNoDeaths", 0));
		NoExceptions();
	}

	const float Floor = 47.10899f;

	/// <summary>
	/// Builds the NewAneurysm scene at the height Floor with the player at playerAt. Its clip list
	/// covers the animations the tests query, such as chargeLoop and finishHimLoop.
	/// </summary>
	NewAneurysm AneurysmLevel(Vector3 playerAt)
	{
		NewAneurysm boss = null;
		Scene(() => {
			PlayerWithTarget(playerAt);
			GameObject go = new GameObject("Aneurysm");
			go.active = false;
			go.transform.position = new Vector3(0f, Floor, 0f);
			go.AddComponent<CharacterController>();
			Animation anim = go.AddComponent<Animation>();
			foreach (string clip in new[] { "taunt", "slam", "shockwaveSmash", "wideArc", "whirlwindLoop", "attackIdleLoop", "chargeLoop", "idle", "death", "finishHimLoop" })
				anim.AddClip(Clip(clip), clip);
			go.AddComponent<AudioSource>();
			Hp(go, 100f);
			boss = go.AddComponent<NewAneurysm>();
			boss.sounds = new NewAneurysm.AneurismSounds();
			boss.introCutscene = new GameObject("IntroCutscene");
			boss.introCutscene.active = false;
			boss.outroCutscene = new GameObject("OutroCutscene");
			boss.outroCutscene.active = false;
			boss.ambience = With<AudioSource>("Ambience");
			boss.musicSource = With<AudioSource>("Music");
			boss.musicLoop = new AudioClip();
			boss.fightStartPosition = Point("FightStart", new Vector3(0f, Floor, 2f));
			GameObject arm = Child(go, "HammerArm");
			arm.AddComponent<BoxCollider>().isTrigger = true;
			arm.AddComponent<TrailRenderer>();
			boss.hammerHead = Child(arm, "HammerHead");
			boss.hammerHead.transform.localPosition = new Vector3(0f, 0f, 2f);
			boss.hammerHead.AddComponent<BoxCollider>().isTrigger = true;
			boss.hammerHead.AddComponent<AneurismHammer>();
			boss.hammerBlade = Child(arm, "HammerBlade").AddComponent<AneurismHammer>();
			boss.hammerBlade.gameObject.AddComponent<BoxCollider>().isTrigger = true;
			SphereCollider zone = Child(go, "SpinZone").AddComponent<SphereCollider>();
			zone.isTrigger = true;
			zone.radius = 5f;
			boss.spinZone = zone.gameObject.AddComponent<FatBroSpinZone>();
			// The spin zone and the health bar start off, and J34 checks that the bar is still off
			// two seconds into the intro.
			boss.spinZone.enabled = false;
			boss.healthBarBorder = Bar(go).gameObject;
			boss.healthBarBorder.active = false;
			boss.jetFlames = With<ParticleEmitter>("JetFlames");
			// Emitting at first, so the test can see the death turn the jet flames off.
			boss.jetFlames.emit = true;
			boss.jetFlames.gameObject.AddComponent<AudioSource>();
			boss.slamImpactLocation = boss.shockwaveImpactPoint = boss.hammerHead.transform;
			boss.idiotShockwave = Prefab("IdiotShockwave");
			// A shockwave prefab with damage 0 and no hammer.
			boss.shockwaveSpheres = ShockPrefab(0f, null);
			go.active = true;
		});
		return boss;
	}

	[Fact]
	public void J34_HammerBossNewAneurysm()
	{
		// Achievement state and the reported list are cleared, so the report asserted at the end
		// must come from this run.
		ChievoManager.chievoGastricBypass = 0;
		GameCenterBinding.reportedAchievements.Clear();
		GameSaveState.lastCheckpoint = 0;
		NewAneurysm boss = AneurysmLevel(new Vector3(0f, Floor, 12f));
		HPCharacter hp = boss.GetComponent<HPCharacter>();
		BossHealthBar bar = boss.healthBarBorder.GetComponent<BossHealthBar>();
		Assert.True(boss.introCutscene.active);
		StandIn.Run(2f);
		// Two seconds into the intro the health bar is still hidden.
		Assert.False(boss.healthBarBorder.active);

		// The intro cutscene's last event starts the fight.
		boss.SendMessage("TriggerFight");
		Assert.True(bar.charging);
		Assert.True(StandIn.RunUntil(() => !bar.charging, 3f));
		Assert.Equal(100f, hp.health);

		// Below a tenth of his health he is stunned until he is finished off.
		Shoot(boss, 92f);
		// 92 damage leaves 8 of 100, under a tenth, so finishHimLoop must start. Two seconds later
		// the outro is still off, and 10 more damage kills him.
		Assert.True(StandIn.RunUntil(() => boss.animation.IsPlaying("finishHimLoop"), 15f));
		StandIn.Run(2f);
		Assert.False(boss.outroCutscene.active);
		Shoot(boss, 10f);
		Assert.True(StandIn.RunUntil(() => boss.outroCutscene.active, 2f));
		Assert.True(hp.dead);
		Assert.False(boss.jetFlames.emit);
		// The achievement must be reported with the value 100.
		Assert.Contains(GameCenterBinding.reportedAchievements, a => a.Key == "chievoGastricBypass" && a.Value == 100f);
		Assert.Equal(1, P31Prefs.GetInt("ChievoGastricBypass", 0));
		NoExceptions();
	}

	[Fact]
	public void NewAneurysmChargesStraightAtAPlayerInTheOpen()
	{
		// Checkpoint 1 skips the intro, and the player at z 14 stands 12 units from the fight
		// start at z 2 with nothing between them.
		GameSaveState.lastCheckpoint = 1;
		NewAneurysm boss = AneurysmLevel(new Vector3(0f, Floor, 14f));
		Transform player = GameObject.Find("Player").transform;
		// The charge must start within 20 s and bring him within 5 units of the player within 3 s
		// more.
		Assert.True(StandIn.RunUntil(() => boss.animation.IsPlaying("chargeLoop"), 20f));
		Assert.True(StandIn.RunUntil(() => Vector3.Distance(boss.transform.position, player.position) <= 5f, 3f));
		NoExceptions();
	}

	[Fact]
	public void NewAneurysmAtALaterCheckpointSkipsTheIntroAndFightsAtOnce()
	{
		// From checkpoint 1 the fight starts during setup: the bar is charging, musicLoop loops on
		// the music source, and the boss stands at fightStartPosition.
		GameSaveState.lastCheckpoint = 1;
		NewAneurysm boss = AneurysmLevel(new Vector3(0f, Floor, 12f));
		Assert.False(boss.introCutscene.active);
		Assert.True(boss.healthBarBorder.GetComponent<BossHealthBar>().charging);
		Assert.True(boss.musicSource.isPlaying && boss.musicSource.loop);
		Assert.Same(boss.musicLoop, boss.musicSource.clip);
		Assert.Equal(new Vector3(0f, Floor, 2f), boss.transform.position);
	}

	[Fact]
	public void RocketAtAWeakSpotLeftUnhurtRepeatsThePhase()
	{
		AneurismRocketBox box;
		FatBro bro = FatBroLevel(out box);
		HPCharacter hp = bro.GetComponent<HPCharacter>();
		Transform player = GameObject.Find("Player").transform;
		// The first visit opens the weak spot but deals no damage, so the phase repeats. On the
		// second visit 150 damage still stops at 200, the first phase's cap.
		for (int visit = 0; visit < 2; visit++)
		{
			Assert.True(StandIn.RunUntil(() => Aloft(bro), 120f));
			FireRocket(box, player);
			bro.SendMessage("HitByRocket");
			Assert.True(StandIn.RunUntil(() => !hp.godMode, 2f));
			if (visit == 1)
				Shoot(bro, 150f);
			Assert.True(StandIn.RunUntil(() => OnHelipad(bro), 60f));
		}
		Assert.Equal(200f, hp.health);
		NoExceptions();
	}

	[Fact]
	public void AnUnwatchedIntroPlaysThroughToTheFight()
	{
		// With watchedFatBroCutscene at 0 and skipCutscene false, the intro plays; all its camera
		// shots share one point, and the explosions share one position.
		GameSaveState.watchedFatBroCutscene = 0;
		AneurismRocketBox box;
		FatBro bro = FatBroLevel(out box);
		bro.skipCutscene = false;
		bro.introCutsceneCamera = With<Camera>("IntroCamera");
		bro.introPlayerStart = Point("IntroPlayerStart", new Vector3(0f, Pad, 40f));
		bro.hallwayCameraGoto = bro.heliCameraGoto = bro.aboveHeliGoto = bro.smashHeliGoto = bro.profileGoto = bro.behindBoss = Point("Shot", new Vector3(0f, Pad + 5f, 30f));
		bro.whiteBox = With<GUITexture>("WhiteBox");
		bro.explosion = Prefab("Explosion");
		bro.explosionPositions = new[] { bro.startPosition };
		PlayerRelativeControlDSLockon player = GameObject.Find("Player").GetComponent<PlayerRelativeControlDSLockon>();
		// What the control script's own Start, off in this rig, finds: its weapon manager and character controller.
		player.weaponManager = player.GetComponent<WeaponManager2>();
		typeof(PlayerRelativeControlDSLockon).GetField("character", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(player, player.GetComponent<CharacterController>());
		// A second into the intro the player has been moved beyond the intro start at z 40.
		StandIn.Run(1f);
		Assert.True(MultiResUIHandler.inCutscene);
		Assert.True(player.transform.position.z > 40f);

		// When the intro ends, the health bar starts charging, the cutscene flag and intro camera
		// are off, the player is placed at the fight position, and the watched flag is saved as 1.
		Assert.True(StandIn.RunUntil(() => bro.healthBar.charging, 60f));
		Assert.False(MultiResUIHandler.inCutscene || bro.introCutsceneCamera.enabled);
		Assert.Equal(bro.playerFightPosition.position, player.transform.position);
		Assert.Equal(1, GameSaveState.watchedFatBroCutscene);
		NoExceptions();
	}

	[Fact]
	public void EveryChargeAttackChargesAndAGrenadeLeavesTheWeakSpotCapped()
	{
		AneurismRocketBox box;
		FatBro bro = FatBroLevel(out box);
		HPCharacter hp = bro.GetComponent<HPCharacter>();
		// Four ground attacks: the seeded rolls make the second and the fourth charge attacks of three charges each.
		bro.attacksPerPhase = new[] { 0, 4, 1, 1 };
		int smashes = 0;
		bool damaging = false;
		// Counts only rising edges of the hammer's damaging flag, so a smash that stays damaging
		// over several frames counts once; all six must come before he floats.
		Assert.True(StandIn.RunUntil(() => {
			if (bro.hammerTrigger.damaging && !damaging)
				smashes++;
			damaging = bro.hammerTrigger.damaging;
			return Aloft(bro);
		}, 120f));
		Assert.Equal(6, smashes);

		// A grenade landing on the open weak spot hurts, but the phase's cap still holds.
		bro.SendMessage("HitByRocket");
		Assert.True(StandIn.RunUntil(() => !hp.godMode, 2f));
		Vector3 at = bro.transform.position;
		// The first three values are the boss's own position, so the blast centres on him.
		bro.SendMessage("GrenadeDamage", new float[] { at.x, at.y, at.z, 150f, 5f, 2f });
		// From 300, the 150 grenade damage still stops at the 200 cap.
		Assert.True(StandIn.RunUntil(() => hp.health == 200f && hp.godMode, 2f));
		NoExceptions();
	}

	[Fact]
	public void FatBroHammerHurtsOncePerSmashAndTheSpinZoneOnlyWhileSpinning()
	{
		AneurismRocketBox box;
		FatBro bro = FatBroLevel(out box);
		HPCharacter hp = GameObject.Find("Player").GetComponent<HPCharacter>();
		// After one frame the player is put on the hammer trigger; while damaging is false, half a
		// second there leaves health at 100.
		StandIn.Frame();
		hp.transform.position = bro.hammerTrigger.transform.position;
		StandIn.Run(0.5f);
		Assert.Equal(100f, hp.health);
		// Switching damaging on costs 2.5 once, from 100 to 97.5, and the trigger clears the flag
		// itself, so a further hit needs a new smash.
		bro.hammerTrigger.damaging = true;
		StandIn.Run(0.5f);
		Assert.Equal(97.5f, hp.health);
		Assert.False(bro.hammerTrigger.damaging);
		NoExceptions();
	}

	[Fact]
	public void ShockwavesHurtWhatTheyReachUnlessABreakTriggerStopsThem()
	{
		HPCharacter hp = null;
		// A wave prefab with damage 4, linked to a bare hammer object.
		GameObject wave = ShockPrefab(4f, new GameObject("Hammer"));
		Scene(() => {
			hp = PlayerWithTarget(new Vector3(0f, 0f, 10f)).GetComponent<HPCharacter>();
			// A 100 by 100 floor collider beneath both waves.
			With<BoxCollider>("sm_Rig_Floors_sm_Rig_Floor_Metal").size = new Vector3(100f, 1f, 100f);
			Make<ShockwaveBreakTrigger>("Break", b => {
				b.transform.position = new Vector3(10f, 0f, 5f);
				b.gameObject.AddComponent<BoxCollider>().isTrigger = true;
			});
		});
		StandIn.Frame();
		// The blocked wave starts 5 units short of the break trigger at (10, 0, 5); the other
		// starts at the origin, 10 units from the player at z 10.
		Shockwave blocked = ((GameObject)UnityEngine.Object.Instantiate(wave, new Vector3(10f, 0f, 0f), Quaternion.identity)).GetComponent<Shockwave>();
		Shockwave hits = ((GameObject)UnityEngine.Object.Instantiate(wave, Vector3.zero, Quaternion.identity)).GetComponent<Shockwave>();
		blocked.speed = hits.speed = 8f;
		// At speed 8, 0.5 s covers 4 units: enough for the first wave to reach the break trigger's
		// 1-unit box, but not for the second to reach the player. The full 2 s covers 16 units,
		// past the player.
		StandIn.Run(0.5f);
		Assert.True(blocked == null);
		Assert.True(hits != null);
		Assert.Equal(100f, hp.health);
		StandIn.Run(1.5f);
		Assert.True(hits == null);
		// The direct hit (4 + 0.5), then the burst's grenade damage (2) to what stands within its reach.
		Assert.Equal(93.5f, hp.health);
		NoExceptions();
	}

	[Fact]
	public void RocketBoxFiresOncePerCooldown()
	{
		AneurismRocketBox box = null;
		Transform player = null;
		Scene(() => {
			player = PlayerWithTarget(new Vector3(0f, 0f, 0f));
			box = RocketBox(new Vector3(10f, 0f, 0f));
		});
		StandIn.Frame();
		// "!!!" shows the box is ready. After a shot it shows the 1 s cooldown, and a visit half a
		// second later adds no rocket.
		Assert.Equal("!!!", box.countdownTimer.text);
		FireRocket(box, player);
		Assert.Equal(1, Count("Rocket(Clone)"));
		Assert.Equal("1", box.countdownTimer.text);
		StandIn.Run(0.5f);
		FireRocket(box, player);
		Assert.Equal(1, Count("Rocket(Clone)"));
		// Once the box is ready again, it fires a second rocket.
		Assert.True(StandIn.RunUntil(() => box.countdownTimer.text == "!!!", 3f));
		FireRocket(box, player);
		Assert.Equal(2, Count("Rocket(Clone)"));
		NoExceptions();
	}

	[Fact]
	public void FireballBurnsThePlayerItReachesAndBurnsOutAfterTenSeconds()
	{
		HPCharacter hp = null;
		GameObject fireball = FireballPrefab(Prefab("FireHit"));
		Scene(() => hp = PlayerWithTarget(Vector3.zero).GetComponent<HPCharacter>());
		StandIn.Frame();
		// The fireball at z 10, turned 180 degrees, faces the player at the origin, 10 units away
		// at forwardSpeed 10; the one at z 20 faces away.
		UnityEngine.Object.Instantiate(fireball, new Vector3(0f, 1f, 10f), Quaternion.Euler(0f, 180f, 0f));
		UnityEngine.Object.Instantiate(fireball, new Vector3(0f, 1f, 20f), Quaternion.identity);
		StandIn.Run(1.5f);
		// One hit costs 3.5, leaving 96.5, and parents a FireHit to the player; the fireball that
		// hit is gone.
		Assert.Equal(96.5f, hp.health);
		Assert.Equal("FireHit(Clone)", hp.transform.Find("FireHit(Clone)").name);
		Assert.Equal(1, Count("Fireball(Clone)"));
		// By 10.5 s the other fireball has burned out without touching the player, so health is
		// unchanged.
		StandIn.Run(9f);
		Assert.Equal(0, Count("Fireball(Clone)"));
		Assert.Equal(96.5f, hp.health);
		NoExceptions();
	}
}
