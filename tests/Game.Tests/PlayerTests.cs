/*
 * Builds a test level scene and drives the player through it to check movement, cover, lock-on,
 * damage, death and respawn. PlayerRig resets the game's static settings, then registers
 * BuildLevel as the scene's builder and loads it. While building, it stores the player, weapons,
 * health, adrenaline, reticle, lock-on finder, wall and checkpoints in its fields, so the tests
 * read these after every load. Each test in PlayerTests loads the level, steps frames through
 * StandIn with touches, pad keys or direct calls, and asserts on the player's components. Press
 * wraps one timed key press followed by a frame.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>The level scene the player tests share: the player with its cameras, HUD, weapons, health and adrenaline wired as a level holds them.</summary>
public abstract class PlayerRig : World
{
	protected const string LevelName = "TestLevel";
	protected PlayerRelativeControlDSLockon player;
	protected WeaponManager2 weapons;
	protected HPCharacter hp;
	protected AdrenalineManager adrenaline;
	protected ReticleManager reticle;
	protected LockonFinder finder;
	protected GameObject wall;
	/// <summary>
	/// The two spawn points BuildLevel places at z 0 and z 50; a continue from checkpoint 1 is
	/// expected to put the player at z 50.
	/// </summary>
	protected Transform[] checkpoints;

	/// <summary>
	/// Clip names, one per space, that BuildLevel adds to the player's Animation as 0.5-second
	/// clips so every IsPlaying check has a clip to find; a doubled space would add a clip with an
	/// empty name.
	/// </summary>
	const string SidClips = "adrenalineShotNormal adrenalineShot_Crouched_Weak adrenalineShot_Standing_Weak combatIdle crouchIdle_M16 crouchIdle_Pistol " +
		"crouchIdle_Shotgun crouchIdle_Uzi crouchWalk_M16 crouchWalk_Pistol crouchWalk_Shotgun crouchWalk_Uzi death freakOut freakOutStart hitFromBack " +
		"hitFromFront idle idleM16 idlePistol_Uzi idleShotgun jump pistolAim pistolCrouchShoot reloadGrenade_Launcher reloadM16 reloadPistol reloadShotgun " +
		"reloadShotgun_Cock reloadUzi rollBackwards rollForward rollLeft rollRight runBackwards_Hold_Pistol_Uzi runBackwards_M16_Shotty runBackwards_Shoot_M16 " +
		"runBackwards_Shoot_Pistol runBackwards_Shoot_Shotgun runBackwards_Shoot_Uzi runM16_Shotgun runPistol_Uzi runShoot_M16 runShoot_Pistol runShoot_Shotgun " +
		"runShoot_Uzi standShoot_M16 standShoot_Pistol standShoot_Shotgun standShoot_ShotgunUpper standShoot_Uzi strafeLeft_M16 strafeLeft_and_Right_holdPistol_Uzi " +
		"strafeLeft_and_Right_shootPistol strafeLeft_and_Right_shootUzi strafeRight_M16 strafeShotgun strutWalkRifle throwGrenade turnFrom_Jump turnTo_Jump walk " +
		"walkShoot_M16 weakIdle_Crouched weakIdle_Standing hitFront hitBack";

	/// <summary>Registers the level and loads it, as a fresh start (checkpoint -1) or a continue from a saved checkpoint.</summary>
	protected void LoadLevel(int lastCheckpoint = -1)
	{
		// These are statics, so they keep their values from earlier tests and earlier loads; every
		// load sets them again, so each test starts from a fresh scene on Normal difficulty with
		// the shotgun and Uzi unlocked.
		MultiResUIHandler.inCutscene = false;
		MultiResUIHandler.isPaused = false;
		MultiResUIHandler.leftFingerId = MultiResUIHandler.rightFingerId = -1;
		GameSaveState.inStoryMode = true;
		GameSaveState.lastCheckpoint = lastCheckpoint;
		GameSaveState.unlockedShotgun = 1;
		GameSaveState.unlockedUzi = 1;
		GameSaveState.unlockedGrenadeTrail = 0;
		GameSaveState.autoLockToggle = 1;
		GameSaveState.invertToggle = 0;
		GameSaveState.lookSensitivity = 0.5f;
		ChievoManager.gameDifficulty = ChievoManager.Difficulty.Normal;
		UpgradeManager.Initialize();
		// BuildLevel stays registered under LevelName, so a later LoadLevel of the same name, such
		// as the reload after a death, runs it again and points the fields at the new scene's
		// objects.
		StandIn.RegisterScene(LevelName, BuildLevel);
		Application.LoadLevel(LevelName);
	}

	/// <summary>
	/// Makes the level's objects in dependency order: the ground, checkpoints and level info, then
	/// the managers, the cameras and GUI the player looks up, and last the player itself.
	/// </summary>
	void BuildLevel()
	{
		Make<BoxCollider>("Ground", c => { c.size = new Vector3(400f, 1f, 400f); c.transform.position = new Vector3(0f, -0.5f, 0f); });
		checkpoints = new Transform[] { new GameObject("Checkpoint0").transform, new GameObject("Checkpoint1").transform };
		checkpoints[0].position = new Vector3(0f, 1f, 0f);
		checkpoints[1].position = new Vector3(0f, 1f, 50f);
		Make<LevelInfo>("00LevelInfo", l => { l.levelID = 3; l.checkpoints = checkpoints; });
		LevelScoreboard();
		Make<ScoringManager>("ScoringManager", s => {
			s.scoreboard = GameObject.Find("Scoreboard").GetComponent<Scoreboard>();
			s.maxScorePopups = 0;
			s.scorePopupPrefab = StandIn.NewPrefab("ScorePopup").AddComponent<ScorePopup>();
			s.scoreDisplay = Text("Score");
			s.scoreDisplayAdrenaline = Text("FrenzyScore");
		});
		// With all three caps at zero, the manager has no room for spawned minions, so only the
		// enemies a test makes are present.
		Make<MinionManager>("MinionManager", m => m.maxMinionCount = m.maxRocketMinionCount = m.maxChaingunCount = 0);
		// A checkpoint-0 object marked deleteIfPassed; the respawn test expects it to be present
		// at checkpoint 0 and gone after a continue from checkpoint 1.
		Make<CheckpointObject>("Crate", c => { c.checkpoint = 0; c.deleteIfPassed = true; c.checkpointTransforms = new Transform[0]; });
		Make<BulletManager>("BulletManager", b => {
			GameObject tracer = StandIn.NewPrefab("Tracer");
			TracerBullet t = tracer.AddComponent<TracerBullet>();
			t.myLine = tracer.AddComponent<LineRenderer>();
			t.startPoint = Child(tracer, "Start").transform;
			t.lineDrawPoint = Child(tracer, "Head").transform;
			b.tracerPrefab = t;
		});
		// The player finds this camera by name further down, so it has to exist before the player
		// is built.
		Make<Camera>("ParentCamera", c => { c.tag = "MainCamera"; c.gameObject.AddComponent<MobileBloom>(); });
		Make<Camera>("SpriteManagerCamera").transform.position = new Vector3(0f, 0f, -10f);
		new GameObject("DistTarget");
		UIManager gui = Make<UIManager>("newGUI");
		reticle = Make<ReticleManager>("Reticle", r => r.transform.parent = gui.transform);
		// The wall starts 200 units behind the spawn, out of every line of sight; the lock-on test
		// moves it between the player and a target.
		wall = Make<BoxCollider>("Wall", c => { c.size = new Vector3(10f, 10f, 1f); c.transform.position = new Vector3(0f, 1f, -200f); }).gameObject;

		GameObject p = new GameObject("Player");
		// The player is built inactive and switched on at the end, so none of its components wake
		// before every field below has been assigned.
		p.active = false;
		p.tag = "Player";
		p.AddComponent<CharacterController>();
		p.AddComponent<AudioSource>();
		p.AddComponent<FlexibleJoystick>();
		p.AddComponent<MegaJoystick>();
		p.AddComponent<Swipe>();
		p.AddComponent<CheckpointObject>();
		Child(p, "TorsoCenter");
		Child(p, "Lockon").AddComponent<LockonManager>();
		GameObject zone = Child(p, "LockonFinder");
		finder = zone.AddComponent<LockonFinder>();
		SphereCollider sphere = zone.AddComponent<SphereCollider>();
		sphere.isTrigger = true;
		// A 40-unit trigger sphere, so targets placed 20 units ahead fall inside the lock-on
		// finder's zone.
		sphere.radius = 40f;
		hp = Hero(p);
		weapons = Weapons(p);
		adrenaline = p.AddComponent<AdrenalineManager>();
		adrenaline.adrenalineMeter = Child(p, "Meter").AddComponent<TextMesh>();
		adrenaline.adrenalineJuice = Child(p, "Juice").transform;
		adrenaline.adrenalineJuice.gameObject.AddComponent<MeshRenderer>();
		adrenaline.adrenalineSquirt = Child(p, "Squirt").AddComponent<ParticleEmitter>();
		player = p.AddComponent<PlayerRelativeControlDSLockon>();
		player.cameraPivot = Child(p, "Pivot").AddComponent<RotationConstraint>();
		player.cameraPivot.transform.localPosition = new Vector3(0f, 0.6f, 0f);
		// The camera rides over the right shoulder, in front of the body, so its look ray does not hit the player.
		player.mainCamera = Child(player.cameraPivot.gameObject, "MainCameraSpot").transform;
		player.mainCamera.localPosition = new Vector3(0.6f, 0f, 0.6f);
		player.lockonCamera = Child(p, "LockonCameraSpot").transform;
		player.lockonCamera.localPosition = new Vector3(0.6f, 0.6f, 0.6f);
		player.swapCamera = new GameObject("SwapCamera").AddComponent<SwappingCamera>().transform;
		player.myCamera = GameObject.Find("ParentCamera").GetComponent<Camera>();
		player.blackCamera = new GameObject("BlackCamera").AddComponent<Camera>();
		player.deathCam = new GameObject("DeathCam").AddComponent<Camera>();
		player.deathCam.enabled = false;
		player.deathCam.gameObject.AddComponent<DeathCamera>();
		player.questArrow = Child(p, "QuestArrow").AddComponent<QuestArrow>();
		player.questArrow.gameObject.AddComponent<MeshRenderer>();
		player.crouchDown = Child(p, "CrouchDown").AddComponent<MeshRenderer>();
		player.crouchUp = Child(p, "CrouchUp").AddComponent<MeshRenderer>();
		player.lockonFinder = finder;
		GameObject sid = Child(p, "Sid");
		Animation anim = sid.AddComponent<Animation>();
		// Each name becomes a separate clip, added under its own name.
		foreach (string clip in SidClips.Split(' '))
			anim.AddClip(Clip(clip, 0.5f), clip);
		player.sidAnimation = sid.AddComponent<SidAnimation>();
		p.active = true;
	}

	/// <summary>
	/// Returns a TextMesh on a new object that also has a MeshRenderer, for the scoring display
	/// fields.
	/// </summary>
	static TextMesh Text(string name)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<MeshRenderer>();
		return go.AddComponent<TextMesh>();
	}

	/// <summary>
	/// Adds the hero's health component with a scoring component, five hidden edge splatters and a
	/// health graphic whose progress bar lives on a separate prefab.
	/// </summary>
	HPCharacter Hero(GameObject p)
	{
		HPCharacter hero = p.AddComponent<HPCharacter>();
		hero.isCharacterHero = true;
		hero.scoring = p.AddComponent<Scoring>();
		hero.splatterTop = Splatter(p, "SplatTop");
		hero.splatterTopLeft = Splatter(p, "SplatTopLeft");
		hero.splatterTopRight = Splatter(p, "SplatTopRight");
		hero.splatterBottomLeft = Splatter(p, "SplatBottomLeft");
		hero.splatterBottomRight = Splatter(p, "SplatBottomRight");
		GameObject bar = StandIn.NewPrefab("HealthBar");
		bar.AddComponent<MeshRenderer>();
		GameObject graphic = Child(p, "HealthGraphic");
		graphic.AddComponent<MeshRenderer>();
		hero.healthGraphic = graphic.AddComponent<HealthGraphicManager2>();
		hero.healthGraphic.progBar = bar.AddComponent<UIProgressBar>();
		return hero;
	}

	/// <summary>
	/// The splatter's renderer starts off, so a test can tell a hit from the fact that the renderer
	/// becomes enabled.
	/// </summary>
	static EdgeSplatter Splatter(GameObject p, string name)
	{
		GameObject go = Child(p, name);
		go.AddComponent<MeshRenderer>().enabled = false;
		return go.AddComponent<EdgeSplatter>();
	}

	/// <summary>
	/// Gives the player five weapons on one rack in front of the right shoulder, plus the HUD parts
	/// and the thrown-grenade prefab.
	/// </summary>
	WeaponManager2 Weapons(GameObject p)
	{
		WeaponManager2 w = p.AddComponent<WeaponManager2>();
		GameObject rack = Child(p, "Weapons");
		rack.transform.localPosition = new Vector3(0.3f, 0.5f, 0.6f);
		M16 m16 = Gun<M16>(rack, "Machine Gun");
		m16.grenadeAttachment = m16.gameObject.AddComponent<MeshRenderer>();
		m16.bulletCasings = m16.gameObject.AddComponent<ParticleEmitter>();
		M16Launcher launcher = Gun<M16Launcher>(rack, "Grenade Launcher");
		launcher.launcherAttachment = launcher.gameObject.AddComponent<MeshRenderer>();
		launcher.timeBetweenShots = 1f;
		launcher.projectile = StandIn.NewPrefab("LauncherGrenade");
		launcher.projectile.AddComponent<SphereCollider>().radius = 0.1f;
		launcher.projectile.AddComponent<Rigidbody>().useGravity = false;
		LauncherGrenade shell = launcher.projectile.AddComponent<LauncherGrenade>();
		shell.force = 2000f;
		shell.splodeyPrefab = StandIn.NewPrefab("LauncherExplosion");
		Shotgun shotgun = Gun<Shotgun>(rack, "Shotgun");
		shotgun.emitter = shotgun.gameObject.AddComponent<ParticleEmitter>();
		shotgun.bulletCasings = shotgun.emitter;
		Uzi uzi = Gun<Uzi>(rack, "Uzi");
		uzi.bulletCasings = uzi.gameObject.AddComponent<ParticleEmitter>();
		uzi.cone = 1f;
		// The slot order is fixed at pistol 0, M16 1, launcher 2, shotgun 3 and Uzi 4; the five
		// icons follow the same order, and the lock-on test reads the pistol's reticles through
		// index 0.
		w.weapons = new Weapon[] { Gun<Weapon>(rack, "Pistol"), m16, launcher, shotgun, uzi };
		w.weaponIcons = new MeshRenderer[5];
		for (int i = 0; i < 5; i++)
			w.weaponIcons[i] = Child(p, "Icon" + i).AddComponent<MeshRenderer>();
		w.ammoCount = Child(p, "AmmoCount").AddComponent<TextMesh>();
		w.grenadeText = Child(p, "GrenadeCount").AddComponent<TextMesh>();
		w.grenadeIcon = Child(p, "GrenadeIcon").AddComponent<MeshRenderer>();
		w.fireButton = Child(p, "FireButton").AddComponent<UIButton>();
		w.grenadeSpawnPoint = Child(p, "GrenadeSpawn").transform;
		w.grenadeSpawnPoint.localPosition = new Vector3(0f, 1f, 1f);
		GameObject grenade = StandIn.NewPrefab("Grenade");
		grenade.AddComponent<SphereCollider>().radius = 0.1f;
		grenade.AddComponent<Rigidbody>();
		w.grenadePrefab = grenade.AddComponent<Grenade>();
		w.grenadePrefab.force = 300f;
		w.grenadePrefab.splodeyPrefab = StandIn.NewPrefab("Explosion");
		return w;
	}

	/// <summary>
	/// Shared setup for a gun of type T: an audio source, a mesh, one muzzle flash, four reticle
	/// buttons, a barrel and the same base stats for every gun, which the caller then overrides
	/// where needed.
	/// </summary>
	static T Gun<T>(GameObject rack, string name) where T : Weapon
	{
		GameObject go = Child(rack, name);
		go.AddComponent<AudioSource>();
		T gun = go.AddComponent<T>();
		gun.gunMesh = Child(go, "Mesh").AddComponent<MeshRenderer>();
		gun.muzzleFlashes = new MeshRenderer[] { Child(go, "Flash").AddComponent<MeshRenderer>() };
		gun.reticles = new UIButton[4];
		for (int i = 0; i < 4; i++)
		{
			GameObject r = Child(go, "Reticle" + i);
			r.AddComponent<MeshRenderer>();
			gun.reticles[i] = r.AddComponent<UIButton>();
		}
		gun.barrelLocation = Child(go, "Barrel").transform;
		gun.baseDamage = 20f;
		gun.fallOffDistance = 35f;
		gun.timeBetweenShots = 0.1f;
		gun.reloadTime = 1f;
		gun.tracerLength = 1f;
		return gun;
	}

	/// <summary>An enemy soldier stand-in: health, score, a body to hit and a lock-on point.</summary>
	protected static HPCharacter Baddude(Vector3 position, float health = 50f)
	{
		HPCharacter target = Make<HPCharacter>("Baddude", h => {
			h.health = h.maxHealth = health;
			h.scoring = h.gameObject.AddComponent<Scoring>();
			h.scoring.baseScore = 100;
			h.gameObject.AddComponent<KillCommand>();
			h.gameObject.AddComponent<LockonObject>().centerTarget = h.transform;
			h.gameObject.AddComponent<BoxCollider>().size = new Vector3(1f, 2f, 1f);
		});
		target.gameObject.tag = "baddudes";
		target.transform.position = position;
		return target;
	}

	/// <summary>
	/// Holds the key down for the given time, one fifteenth of a second by default, then releases
	/// it; the last frame lets the game see the release before the test goes on.
	/// </summary>
	protected static void Press(string button, float seconds = 1f / 15f)
	{
		StandIn.Key(button, true);
		StandIn.Run(seconds);
		StandIn.Key(button, false);
		StandIn.Frame();
	}
}

/// <summary>J16 player control, J19 lock-on, J21 health, death and respawn.</summary>
public class PlayerTests : PlayerRig
{
	[Fact]
	public void J16_PlayerControl()
	{
		LoadLevel();
		// Half a second lets the player land and finish starting up, so start is its resting
		// position.
		StandIn.Run(0.5f);
		Vector3 start = player.transform.position;

		// A thumb on the left half pushed up runs forward; one on the right half dragged right turns the player,
		// while a second finger resting on either half leaves each stick with the first.
		StandIn.Touch(0, new Vector2(100f, 100f), TouchPhase.Began);
		// Fingers 0 and 1 land first, on the left (x 100) and right (x 800) halves; fingers 2 and
		// 3 land a frame later and should be ignored by both sticks.
		StandIn.Touch(1, new Vector2(800f, 300f), TouchPhase.Began);
		StandIn.Frame();
		StandIn.Touch(2, new Vector2(600f, 500f), TouchPhase.Began);
		StandIn.Touch(3, new Vector2(300f, 500f), TouchPhase.Began);
		StandIn.Run(0.1f);
		StandIn.Touch(0, new Vector2(100f, 250f), TouchPhase.Moved);
		StandIn.Touch(1, new Vector2(900f, 300f), TouchPhase.Moved);
		StandIn.Run(1f);
		// A 150-pixel push up is expected to hold the stick at its full value of 1.
		Assert.Equal(1f, player.flexibleJoystick.joystick.y);
		Assert.True(player.sidAnimation.animation.IsPlaying("runPistol_Uzi"));
		Assert.True(player.transform.position.z - start.z > 3f);
		Assert.True(player.transform.eulerAngles.y > 10f);
		// The right stick still follows finger 1, not the later finger 2 that landed on the same
		// half.
		Assert.Equal(1, player.megaJoystick.lastFingerId);
		StandIn.Touch(0, new Vector2(100f, 250f), TouchPhase.Ended);
		StandIn.Touch(1, new Vector2(900f, 300f), TouchPhase.Ended);
		StandIn.Touch(2, new Vector2(600f, 500f), TouchPhase.Ended);
		StandIn.Touch(3, new Vector2(300f, 500f), TouchPhase.Ended);
		// All four fingers are lifted and given time to clear, so the pad section starts with no
		// sticks held.
		StandIn.Run(0.2f);

		// The pad: stick held right and A rolls right; select crouches into cover; Turn180 spins round.
		float yaw = player.transform.eulerAngles.y;
		StandIn.Axis("Horizontal", 1f);
		Press("joystick button 0");
		// rolling holds 2 for a roll to the right; after a second it returns to 0, and the roll
		// has carried the player more than 3 units along x.
		Assert.Equal(2, player.rolling);
		Assert.True(player.sidAnimation.animation.IsPlaying("rollRight"));
		StandIn.Axis("Horizontal", 0f);
		StandIn.Run(1f);
		Assert.Equal(0, player.rolling);
		Assert.True(player.transform.position.x > start.x + 3f);
		Press("joystick button 6");
		Assert.True(player.inCover);
		Assert.True(player.crouchDown.enabled);
		player.Turn180();
		StandIn.Run(1f);
		// Yaw is compared modulo 360 with no decimal places, so a start yaw of 200 expects 20.
		Assert.Equal((yaw + 180f) % 360f, player.transform.eulerAngles.y, 0);
		Assert.False(Logged("Exception"));
	}

	[Fact]
	public void WalkingKeepsTheLegsAndTheWeaponsOwnReload()
	{
		LoadLevel();
		// Set after LoadLevel because LoadLevel calls UpgradeManager.Initialize, which comes
		// before it.
		UpgradeManager.hasGrenadeLauncher = true;
		StandIn.Run(1f);
		StandIn.Touch(0, new Vector2(100f, 100f), TouchPhase.Began);
		StandIn.Frame();
		// A 10-pixel push keeps the left stick held, so the player walks through the presses that
		// follow.
		StandIn.Touch(0, new Vector2(100f, 110f), TouchPhase.Moved);
		Animation anim = player.sidAnimation.animation;

		// Walking with the launcher after a shot plays the launcher's reload.
		Press("joystick button 3");
		Press("joystick button 3");
		Press("joystick button 5");
		// RunUntil gives up after two seconds, so the assert fails instead of the test running on
		// if the reload never starts.
		Assert.True(StandIn.RunUntil(() => weapons.reloading, 2f));
		StandIn.Frame();
		Assert.True(anim.IsPlaying("reloadGrenade_Launcher"));

		// Walking with the shotgun while it racks keeps the run pose.
		Press("joystick button 3");
		Press("joystick button 5");
		StandIn.Run(1f);
		Press("joystick button 2");
		Assert.True(StandIn.RunUntil(() => weapons.shotgunCocking, 2f));
		StandIn.Frame();
		Assert.True(anim.IsPlaying("runM16_Shotgun") && !anim.IsPlaying("idlePistol_Uzi"));
		StandIn.Touch(0, new Vector2(100f, 110f), TouchPhase.Ended);
	}

	[Fact]
	public void RollNeedsAStickDirectionAndCoverToggles()
	{
		LoadLevel();
		StandIn.Run(0.2f);
		// Without a stick direction the roll does not start, so rolling stays 0.
		player.RollRight();
		Assert.Equal(0, player.rolling);

		// The second call toggles the first back out of cover and shows the crouch-up button.
		player.CrouchButton();
		player.CrouchButton();
		Assert.False(player.inCover);
		Assert.True(player.crouchUp.enabled);
	}

	[Fact]
	public void J19_LockOn()
	{
		LoadLevel();
		// Placed 1.5 units right, at head height, 20 units ahead, inside the finder's 40-unit
		// sphere and in front of the camera.
		HPCharacter target = Baddude(new Vector3(1.5f, 1.6f, 20f));
		Vector3 home = reticle.transform.localPosition;
		StandIn.Run(1f);

		// The start swaps the view to the lock-on spot and back; auto-lock hovers the reticle over the target in the view.
		Assert.Same(player.mainCamera, player.myCamera.transform.parent);
		Assert.NotEqual(home, reticle.transform.localPosition);
		Assert.Equal(Color.red, weapons.weapons[0].reticles[0].color);

		// The lock-on button picks the nearest target; hiding it behind a wall drops the hover.
		player.GetComponentInChildren<LockonManager>().NewLockon();
		// With only one target in range, the nearest is that target.
		Assert.Same(target.GetComponent<LockonObject>(), finder.GetNearest());
		// Two more targets at x -2.5 and -6.5, so left is the next target to the left of the first
		// and the next target to the right of farLeft.
		LockonObject left = Baddude(new Vector3(-2.5f, 1.6f, 20f)).GetComponent<LockonObject>();
		LockonObject farLeft = Baddude(new Vector3(-6.5f, 1.6f, 20f)).GetComponent<LockonObject>();
		// A short run lets the finder's trigger register the two new targets before the neighbour
		// queries.
		StandIn.Run(0.1f);
		Assert.Same(left, finder.GetLeft(target.GetComponent<LockonObject>()));
		Assert.Same(left, finder.GetRight(farLeft));
		// The wall now stands at z 8, between the player near z 0 and the first target at z 20.
		wall.transform.position = new Vector3(1f, 1f, 8f);
		StandIn.Run(0.2f);
		Assert.Equal(home, reticle.transform.localPosition);
		Assert.Equal(Color.white, weapons.weapons[0].reticles[0].color);
		Assert.False(Logged("Exception"));
	}

	[Fact]
	public void LockOnIgnoresTargetsOutsideTheConeOrWithAutoLockOff()
	{
		LoadLevel();
		// The target sits 15 units to the right and only 2 ahead, so while the player faces +z it
		// is outside the lock-on cone.
		Baddude(new Vector3(15f, 1f, 2f));
		Vector3 home = reticle.transform.localPosition;
		StandIn.Run(0.5f);
		Assert.Equal(home, reticle.transform.localPosition);

		// A yaw of 80 turns the player almost toward +x, so the target is now ahead; with
		// auto-lock switched off, the reticle is still expected to stay home.
		player.transform.eulerAngles = new Vector3(0f, 80f, 0f);
		GameSaveState.autoLockToggle = 0;
		StandIn.Run(0.3f);
		Assert.Equal(home, reticle.transform.localPosition);
	}

	[Fact]
	public void J21_HealthDeathAndRespawn()
	{
		// The death reload goes through betweenscene, which the assertion after the death expects
		// to be the loaded level.
		InBuild("betweenscene");
		LoadLevel();
		StandIn.Run(0.2f);
		// A fresh start loads with checkpoint -1, and the level is expected to record checkpoint 0
		// once it is running.
		Assert.Equal(0, GameSaveState.lastCheckpoint);

		// An enemy shot from ahead splatters the top edge; a health pickup heals it back.
		BulletManager bullets = GameObject.Find("BulletManager").GetComponent<BulletManager>();
		// The bullet starts 10 units ahead of the player and travels toward it along Vector3.back.
		bullets.SpawnBullet(new Vector3(0f, 1f, 10f), Vector3.back, 1f, 30f, 35f, 0f, true);
		StandIn.Frame();
		Assert.Equal(69.5f, hp.health);
		Assert.True(hp.splatterTop.renderer.enabled);
		Assert.True(GameObject.Find("HealthBar14").renderer.enabled);
		// The pickup's trigger is placed on the player, so it is collected within the next 0.1
		// seconds.
		Make<PlayerHealth>("Health", h => {
			h.amount = 25;
			h.gameObject.AddComponent<AudioSource>();
			h.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		}).transform.position = player.transform.position;
		StandIn.Run(0.1f);
		// 69.5 plus the pickup's 25 gives 94.5.
		Assert.Equal(94.5f, hp.health);

		// The level's second checkpoint is saved; falling into a kill zone dies, the death camera takes over and the level reloads there.
		GameSaveState.SetLastCheckpoint(1);
		// The crate still stands because the level was started from checkpoint 0.
		Assert.NotNull(GameObject.Find("Crate"));
		// The pit's trigger is placed on the player, so the player falls into it in the next
		// frames.
		Make<KillZ>("Pit", k => k.gameObject.AddComponent<BoxCollider>().isTrigger = true).transform.position = player.transform.position;
		StandIn.Run(0.2f);
		Assert.True(hp.dead && player.isDead);
		Assert.True(player.deathCam.enabled);
		Assert.True(player.sidAnimation.animation.IsPlaying("death"));
		StandIn.Run(3.1f);
		Assert.Equal("betweenscene", Application.loadedLevelName);
		Assert.Equal(LevelName, LevelTransition.levelToLoad);
		Assert.Equal(1, P31Prefs.GetInt("DeathsThisLevel", 0));

		// The loading scene's part: it loads the level the transition asked for.
		Application.LoadLevel(LevelTransition.levelToLoad);
		StandIn.Run(0.2f);
		// Checkpoint 1 was placed at z 50.
		Assert.Equal(50f, player.transform.position.z, 2);
		Assert.Equal(1, CheckpointManager.currentCheckpoint);
		// The crate belongs to checkpoint 0, which the continue from checkpoint 1 counts as
		// passed, so it is deleted.
		Assert.Null(GameObject.Find("Crate"));
		Assert.Equal(1, ScoringManager.deathsThisLevel);
		Assert.Equal(100f, hp.health);
	}

	[Fact]
	public void DamageRulesArmourIntervalGodModeAndHealing()
	{
		// No LoadLevel here: one enemy tests HPCharacter's own damage rules, with no level around
		// it.
		HPCharacter target = Baddude(new Vector3(0f, 0f, 0f), 100f);
		target.scoring.baseScore = 0;
		target.armor = 0.25f;
		target.damageInterval = 1f;
		// One frame lets the enemy start up before it takes damage.
		StandIn.Frame();
		target.ApplyDamage(10f);
		target.ApplyDamage(10f);
		Assert.Equal(92f, target.health);

		target.godMode = true;
		// 1.2 seconds passes the one-second damageInterval, so the next hit is not held back by
		// it.
		StandIn.Run(1.2f);
		target.ApplyDamage(10f);
		// 92 plus 50 would be 142; the asserted 100 shows that healing stops at maxHealth.
		target.Heal(50f);
		Assert.Equal(100f, target.health);

		target.ApplyDamage(666f);
		// Once health has reached 0, healing is expected to leave it at 0.
		target.Heal(50f);
		Assert.Equal(0f, target.health);
		// The dead flag is checked only after a frame has run.
		StandIn.Frame();
		Assert.True(target.dead);

		// A grenade that does not finish a chain explosive takes its damage once.
		HPCharacter car = Baddude(new Vector3(0f, 0f, 10f), 100f);
		car.isChainExplosive = true;
		car.GrenadeDamage(new float[] { 0f, 0f, 10f, 30f, 4f, 2f });
		Assert.Equal(70f, car.health);
	}

	[Fact]
	public void HealthPickupIsRefusedAtFullHealthAndReturnsAtACheckpoint()
	{
		LoadLevel();
		StandIn.Run(0.2f);
		// The pickup has a MeshRenderer so the test can see whether it is shown.
		PlayerHealth pickup = Make<PlayerHealth>("Health", h => {
			h.amount = 25;
			h.gameObject.AddComponent<AudioSource>();
			h.gameObject.AddComponent<BoxCollider>().isTrigger = true;
			h.gameObject.AddComponent<MeshRenderer>();
		});
		pickup.transform.position = player.transform.position;
		StandIn.Run(0.1f);
		// The player is at full health, so the pickup is refused and stays visible.
		Assert.True(pickup.renderer.enabled);

		hp.ApplyDamage(40f);
		// Moving the pickup away for one frame and back makes the player enter its trigger a
		// second time.
		pickup.transform.position = new Vector3(0f, 1f, 30f);
		StandIn.Frame();
		pickup.transform.position = player.transform.position;
		StandIn.Run(0.1f);
		Assert.Equal(84.5f, hp.health);
		Assert.False(pickup.renderer.enabled);
		// Resetting to the checkpoint shows the collected pickup again.
		pickup.ResetToCheckpoint();
		Assert.True(pickup.renderer.enabled);
	}
}
