/*
 * Builds boss fights as loaded levels and plays them forward in StandIn's simulated time, then
 * checks the checkpoint, save and achievement state they leave. LevelWorld is the shared rig.
 * Scene registers a build callback and loads it, so everything wakes together. Player assembles
 * the player with a disabled control script, alongside the cameras, scoreboard and level info.
 * Small helpers make points, paths and health components. BossTests builds JortsBro with his
 * manager and triggers, or Hemi on three ledges, and drives each fight by moving the player,
 * sending SetEngaged, and sending ApplyDamage to pipes and bosses.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The level rig the boss and lobby scripts run in: a player, the HUD cameras and the level info.</summary>
public abstract class LevelWorld : World
{
	/// <summary>Builds the objects as one scene, so they wake together as a loaded level's do.</summary>
	protected static void Scene(Action build)
	{
		// The callback runs as part of the load, so callers get what it creates through locals
		// that the callback assigns.
		StandIn.RegisterScene("Level", build);
		Application.LoadLevel("Level");
	}

	protected static Transform Point(string name, Vector3 position)
	{
		Transform t = new GameObject(name).transform;
		t.position = position;
		return t;
	}

	protected static Transform[] Path(string name, params Vector3[] points)
	{
		// Makes one same-named transform per point, in argument order; the jump paths below give
		// start, apex and landing.
		return Array.ConvertAll(points, p => Point(name, p));
	}

	protected static T With<T>(string name) where T : Component
	{
		return new GameObject(name).AddComponent<T>();
	}

	protected static HPCharacter Hp(GameObject go, float health)
	{
		HPCharacter hp = go.AddComponent<HPCharacter>();
		// Health and maxHealth are set equal so the object starts full, and the Scoring component
		// is added and linked from the same object.
		hp.health = hp.maxHealth = health;
		hp.scoring = go.AddComponent<Scoring>();
		return hp;
	}

	/// <summary>
	/// The player with its control script in place but switched off: the tests stand in for the player's input, and the
	/// bosses only send it messages and hand the camera back through it. The swap camera is given to it as its Start would.
	/// </summary>
	protected static PlayerRelativeControlDSLockon Player(Vector3 spawn)
	{
		new GameObject("TorsoCenter");
		StandIn.RegisterResource("ObjectiveTextPrefab", StandIn.NewPrefab("ObjectiveText"));
		With<Camera>("SpriteManagerCamera");
		With<Camera>("ParentCamera");
		LevelScoreboard();
		Transform checkpoint = Point("Checkpoint", spawn);
		// Both checkpoint slots point at the spawn, so checkpoint 0 and checkpoint 1 respawn at
		// the same place.
		Make<LevelInfo>("00LevelInfo", l => l.checkpoints = new[] { checkpoint, checkpoint });

		GameObject player = new GameObject("Player");
		// The player stays inactive while its parts are added and wired, so no component wakes
		// with a field still unset. It is activated only at the end.
		player.active = false;
		player.tag = "Player";
		player.AddComponent<CharacterController>();
		Hp(player, 100f);
		player.AddComponent<CheckpointObject>();
		WeaponManager2 weapons = player.AddComponent<WeaponManager2>();
		weapons.enabled = false;
		weapons.weapons = new[] { With<Weapon>("Pistol") };
		weapons.weapons[0].reticles = new UIButton[0];
		GameObject sid = new GameObject("Sid");
		sid.active = false;
		sid.AddComponent<Animation>();
		GameObject arrow = new GameObject("QuestArrow");
		arrow.AddComponent<MeshRenderer>();
		SwappingCamera swap = With<SwappingCamera>("SwapCamera");
		PlayerRelativeControlDSLockon control = player.AddComponent<PlayerRelativeControlDSLockon>();
		control.enabled = false;
		control.myCamera = With<Camera>("Camera");
		control.mainCamera = Child(player, "MainCamera").transform;
		control.lockonCamera = Child(player, "LockonCamera").transform;
		control.swapCamera = swap.transform;
		control.sidAnimation = sid.AddComponent<SidAnimation>();
		control.questArrow = arrow.AddComponent<QuestArrow>();
		control.reticleManager = Make<ReticleManager>("Reticle", r => r.weaponManager = weapons);
		// swappy is non-public, so reflection is the only way in. If the field is renamed,
		// GetField returns null and SetValue throws.
		typeof(PlayerRelativeControlDSLockon).GetField("swappy", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(control, swap);
		player.active = true;
		return control;
	}

	protected static void Shoot(Component target, float damage)
	{
		// SendMessage reaches every component on the target's GameObject that has an ApplyDamage
		// method, which is how both HPCharacter and the boss scripts hear a hit.
		target.SendMessage("ApplyDamage", damage);
	}

	protected static void NoExceptions()
	{
		Assert.DoesNotContain(StandIn.Log, l => l.Contains("Exception"));
	}
}

/// <summary>J30: the boiler boss under both of its controllers, JortsBro (with its manager and start trigger) and Hemi.</summary>
public class BossTests : LevelWorld
{
	FlashingPipe Pipe(int number, GameObject boss)
	{
		// Each pipe has 10 health, two material slots, audio and an emitter. A 20-point shot is
		// enough to blow it, and bossMan is null for Hemi's pipes.
		return Make<FlashingPipe>("Pipe" + number, p => {
			Hp(p.gameObject, 10f);
			p.gameObject.AddComponent<MeshRenderer>().sharedMaterials = new[] { new Material(), new Material() };
			p.gameObject.AddComponent<AudioSource>();
			p.emitter = p.gameObject.AddComponent<ParticleEmitter>();
			p.clips = new AudioClip[1];
			p.bossMan = boss;
		});
	}

	Gear Gear(Vector3 position)
	{
		// The gear sits exactly on its own pickup point and gets a Target child.
		return Make<Gear>("Gear", g => {
			Child(g.gameObject, "Target");
			g.pickupPoint = Point("Pickup", position);
			g.transform.position = position;
		});
	}

	JortsBro JortsBro(out JortsBroManager manager)
	{
		JortsBro bro = null;
		JortsBroManager m = null;
		Scene(() => {
			Player(Vector3.zero);
			new GameObject("PUTIDIOTTARGETSHERE");
			With<BoxCollider>("Floor").size = new Vector3(200f, 1f, 200f);
			GameObject go = new GameObject("JortsBro");
			// JortsBro is built inactive, like the player, and activated only after every
			// reference is set.
			go.active = false;
			go.AddComponent<CharacterController>();
			go.AddComponent<Animation>();
			go.AddComponent<AudioSource>();
			Hp(go, 6f);
			go.AddComponent<KillCommand>();
			bro = go.AddComponent<JortsBro>();
			bro.bossHealthBar = Make<BossHealthBar>("BossHealthBar", b => {
				b.myHPCharacter = go.GetComponent<HPCharacter>();
				b.bar = With<Sprite>("Bar");
				b.bar.gameObject.AddComponent<MeshRenderer>();
			});
			bro.redGuiTex = With<GUITexture>("RedFade");
			// The three JortsBro ledges are at z 10, 30 and 50. Ledge0's jump lands at (0, 5, 10),
			// ledge 1's at z 30 and ledge 2's at z 50; the gears are at those depths, and the
			// death spot matches the last ledge.
			bro.jumpToLedge1Points = Path("Ledge1", Vector3.zero, new Vector3(0f, 10f, 20f), new Vector3(0f, 5f, 30f));
			bro.jumpToLedge2Points = Path("Ledge2", Vector3.zero, new Vector3(0f, 10f, 40f), new Vector3(0f, 5f, 50f));
			bro.pipes = new FlashingPipe[4];
			for (int i = 0; i < 4; i++)
				bro.pipes[i] = Pipe(i, go);
			bro.handJoint = Child(go, "Hand").transform;
			bro.firstLedgeGears = new[] { Gear(new Vector3(2f, 5f, 10f)), Gear(new Vector3(-2f, 5f, 10f)) };
			bro.secondLedgeGears = new[] { Gear(new Vector3(2f, 5f, 30f)), Gear(new Vector3(-2f, 5f, 30f)) };
			bro.thirdLedgeGears = new[] { Gear(new Vector3(2f, 5f, 50f)) };
			bro.throwPositions = Path("Throw", Vector3.zero, Vector3.zero, Vector3.zero);
			bro.upperGate = With<Animation>("UpperGate");
			bro.upperGate.AddClip(Clip("open"), "open");
			bro.lowerGate = With<Animation>("LowerGate");
			bro.lowerGate.AddClip(Clip("open"), "open");
			bro.deathCamera = With<Camera>("DeathCamera").gameObject.AddComponent<GrayscaleEffect>();
			bro.broDeathLocation = Point("DeathSpot", new Vector3(0f, 5f, 50f));
			bro.broDeathLocationGoTo = Point("DeathGoTo", new Vector3(0f, 0f, 55f));
			bro.broDeathLocationGoTo.gameObject.AddComponent<Light>().enabled = false;
			bro.broDeathLocationGoTo.gameObject.AddComponent<ParticleEmitter>();
			bro.broDeathCamera0 = Point("DeathCam0", Vector3.zero);
			bro.broDeathCamera1 = Point("DeathCam1", Vector3.zero);
			bro.myMesh = go.AddComponent<SkinnedMeshRenderer>();
			bro.PUTSIDHERE = Point("Music", Vector3.zero);
			bro.PUTSIDHEREEndMusic = Point("EndMusic", Vector3.zero);
			bro.clips = new AudioClip[5];
			go.active = true;

			m = Make<JortsBroManager>("JortsBroManager", jm => {
				jm.gameObject.AddComponent<AudioSource>();
				jm.jortsBro = bro;
				jm.bossIntro = Make<BossIntro>("BossIntro", b => Child(b.gameObject, "Card"));
				jm.cellDoor = new GameObject("CellDoor");
				jm.cellDoorGoTo = Point("CellDoorGoTo", new Vector3(0f, 0f, 3f));
				jm.cellDoorKickCamera = With<Camera>("KickCamera");
				jm.cellDoorKickCamera.gameObject.AddComponent<Animation>();
				jm.cellDoorKickCameraBlur = jm.cellDoorKickCamera.gameObject.AddComponent<MotionBlur>();
				// The intro camera flies along these four nodes.
				jm.flybyNodes = Path("Flyby", new Vector3(0f, 5f, -10f), new Vector3(5f, 5f, 0f), new Vector3(5f, 5f, 5f), new Vector3(0f, 5f, 5f));
				jm.dustEmitters = new ParticleEmitter[0];
				jm.jumpToLedge0Points = Path("Ledge0", new Vector3(0f, 0f, 5f), new Vector3(0f, 8f, 8f), new Vector3(0f, 5f, 10f));
			});
			Make<JortsBroStartTrigger>("StartTrigger", t => {
				t.gameObject.AddComponent<BoxCollider>().isTrigger = true;
				t.hallGate = new GameObject("HallGate");
				// The hall gate starts inactive so the start trigger has something to change.
				t.hallGate.active = false;
				t.manager = m;
			});
			Make<MiddlePlatformTrigger>("MiddlePlatform", t => {
				t.gameObject.AddComponent<BoxCollider>().isTrigger = true;
				// Placed at z 100, far from the spawn; the fight test moves the player here to
				// advance the second phase.
				t.transform.position = new Vector3(0f, 0f, 100f);
				t.myBro = bro;
			});
		});
		manager = m;
		return bro;
	}

	[Fact]
	public void J30_BoilerBoss()
	{
		// With the cutscene unwatched, no checkpoint saved and story mode on, the full intro
		// plays: the door kick, then the card, then the jump to the first ledge.
		GameSaveState.watchedJortsBroCutscene = 0;
		GameSaveState.inStoryMode = true;
		GameSaveState.lastCheckpoint = -1;
		CheckpointManager.currentCheckpoint = 0;
		JortsBroManager manager;
		JortsBro bro = JortsBro(out manager);
		GameObject door = manager.cellDoor;
		GameObject card = manager.bossIntro.transform.Find("Card").gameObject;

		StandIn.Frame();
		Assert.False(card.active);
		Assert.True(StandIn.RunUntil(() => card.active, 40f));
		Assert.True(StandIn.RunUntil(() => bro.landedOnFirstPlatform, 20f));
		// Unity's overloaded == is what reports a destroyed door as null.
		Assert.True(door == null);
		Assert.Equal(1, GameSaveState.watchedJortsBroCutscene);

		// Each ledge's pipe starts flashing after a throw; the player shoots it to steam him off the ledge.
		Assert.True(StandIn.RunUntil(() => bro.pipes[0].flashing, 30f));
		Shoot(bro.pipes[0], 20f);
		Assert.True(StandIn.RunUntil(() => bro.upperGate.isPlaying, 30f));
		// Moving the player onto the middle platform trigger is what lets the fight go on to pipe
		// 1.
		GameObject.Find("Player").transform.position = new Vector3(0f, 0f, 100f);
		Assert.True(StandIn.RunUntil(() => bro.pipes[1].flashing, 30f));
		Shoot(bro.pipes[1], 20f);
		// The last ledge has two pipes, and both must be blown.
		Assert.True(StandIn.RunUntil(() => bro.pipes[2].flashing && bro.pipes[3].flashing, 30f));
		Shoot(bro.pipes[2], 20f);
		Shoot(bro.pipes[3], 20f);

		// Winning saves checkpoint 1 on level 5, in both CheckpointManager and P31Prefs. It also
		// hides the boss mesh and leaves cutscene mode.
		Assert.True(StandIn.RunUntil(() => GameSaveState.lastCheckpoint == 1, 30f));
		Assert.Equal(1, CheckpointManager.currentCheckpoint);
		Assert.Equal(1, P31Prefs.GetInt("LastCheckpoint", 0));
		Assert.Equal(5, GameSaveState.lastLevel);
		Assert.False(bro.myMesh.enabled);
		Assert.False(MultiResUIHandler.inCutscene);
		NoExceptions();
	}

	[Fact]
	public void LaterVisitSkipsTheDoorKickAndABeatenBossIsGone()
	{
		// With the cutscene already watched, the door is gone after the first frame and the first
		// ledge is reached within 4 s, not after the long intro.
		GameSaveState.watchedJortsBroCutscene = 1;
		GameSaveState.lastCheckpoint = 0;
		JortsBroManager manager;
		JortsBro bro = JortsBro(out manager);
		StandIn.Frame();
		Assert.True(manager.cellDoor == null);
		Assert.True(StandIn.RunUntil(() => bro.landedOnFirstPlatform, 4f));

		// Checkpoint 1 marks the boss as beaten, so a fresh build removes him on its first frame.
		GameSaveState.lastCheckpoint = 1;
		bro = JortsBro(out manager);
		StandIn.Frame();
		Assert.True(bro == null);
	}

	/// <summary>Hemi as the level holds him, before the trigger engages him: ledges 1 to 3 along z, pipes 0 to 3, no gears.</summary>
	Hemi HemiBoss(float health)
	{
		Hemi hemi = null;
		Scene(() => {
			Player(new Vector3(0f, 0f, -10f));
			With<GUIText>("HDebugText");
			With<BoxCollider>("Floor").size = new Vector3(200f, 1f, 200f);
			GameObject go = new GameObject("Hemi");
			go.active = false;
			go.AddComponent<CharacterController>();
			Animation anim = go.AddComponent<Animation>();
			foreach (string clip in new[] { "chestslap", "lunge", "lungepunch" })
				anim.AddClip(Clip(clip), clip);
			Hp(go, health).masterNeedsToBeInformed = true;
			hemi = go.AddComponent<Hemi>();
			hemi.healthBar = Make<BossHealthBar>("BossHealthBar", b => {
				b.myHPCharacter = go.GetComponent<HPCharacter>();
				b.bar = With<Sprite>("Bar");
				b.bar.gameObject.AddComponent<MeshRenderer>();
			});
			hemi.swipeIndicator = new GameObject("SwipeIndicator");
			hemi.swipey = With<Swipe>("Swipe").gameObject;
			hemi.lungeTarget = Point("LungeTarget", Vector3.zero);
			// Ledge 1 is at (0, 5, 10), ledge 2 at x 10 and ledge 3 at x -10, all at the same
			// height and depth. Each path runs from one ledge over an apex at y 8 to another.
			Vector3 ledge1 = new Vector3(0f, 5f, 10f), ledge2 = new Vector3(10f, 5f, 10f), ledge3 = new Vector3(-10f, 5f, 10f);
			hemi.jumpToLedge0FromGroundPoints = Path("Ledge0", Vector3.zero, new Vector3(0f, 8f, 5f), ledge1);
			hemi.jumpToLedge0From1Points = Path("Ledge0From1", ledge2, new Vector3(5f, 8f, 10f), ledge1);
			hemi.jumpToLedge0From2Points = Path("Ledge0From2", ledge3, new Vector3(-5f, 8f, 10f), ledge1);
			hemi.jumpToLedge1From0Points = Path("Ledge1From0", ledge1, new Vector3(5f, 8f, 10f), ledge2);
			hemi.jumpToLedge1From2Points = Path("Ledge1From2", ledge3, new Vector3(0f, 8f, 10f), ledge2);
			hemi.jumpToLedge2From0Points = Path("Ledge2From0", ledge1, new Vector3(-5f, 8f, 10f), ledge3);
			hemi.jumpToLedge2From1Points = Path("Ledge2From1", ledge2, new Vector3(0f, 8f, 10f), ledge3);
			hemi.pipes = new GameObject[4];
			for (int i = 0; i < 4; i++)
				hemi.pipes[i] = Pipe(i, null).gameObject;
			// All three gear fields share a single empty array, so no gear code has anything to
			// act on.
			hemi.firstLedgeGears = hemi.secondLedgeGears = hemi.thirdLedgeGears = new Gear[0];
			go.active = true;
		});
		return hemi;
	}

	[Fact]
	public void J30_BoilerBossHemi()
	{
		ChievoManager.chievoBeatHemo = 0;
		ChievoManager.chievoHemoPipesLeft = 0;
		Hemi hemi = HemiBoss(100f);
		FlashingPipe pipe = hemi.pipes[0].GetComponent<FlashingPipe>();
		// Until SetEngaged arrives he only shows the waiting text.
		StandIn.Run(1f);
		Assert.Equal("Starting soon", GameObject.Find("HDebugText").guiText.text);

		// The level's trigger engages him; he charges his bar and jumps onto the first ledge, where pipe 0 steams him.
		hemi.SendMessage("SetEngaged", true);
		StandIn.Run(3.5f);
		// This 1-point hit is what sets pipe 0 flashing.
		Shoot(hemi, 1f);
		Assert.True(pipe.flashing);
		Shoot(pipe, 20f);
		Assert.True(StandIn.RunUntil(() => ChievoManager.chievoBeatHemo == 1, 10f));
		Assert.True(hemi.GetComponent<HPCharacter>().dead);
		// Beating him records the achievement both in ChievoManager and through P31Prefs.
		Assert.Equal(1, ChievoManager.chievoHemoPipesLeft);
		Assert.Equal(1, P31Prefs.GetInt("ChievoBeatHemo", 0));
		NoExceptions();
	}

	static bool Frozen(GameObject player)
	{
		// Reads the control script's private isFrozen flag. A renamed field makes GetField return
		// null, and the read then throws.
		return (bool)typeof(PlayerRelativeControlDSLockon).GetField("isFrozen", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(player.GetComponent<PlayerRelativeControlDSLockon>());
	}

	/// <summary>Engaged and shot once, so the pipes flash; in the stand-in's fixed random run his first lunge leaves ledge 2 for ledge 1.</summary>
	Hemi HemiAtFirstLunge(float health)
	{
		Hemi hemi = HemiBoss(health);
		hemi.SendMessage("SetEngaged", true);
		StandIn.Run(3.5f);
		Shoot(hemi, 1f);
		// The debug text switching to Lunge marks the lunge, and the player must be frozen during
		// it.
		Assert.True(StandIn.RunUntil(() => GameObject.Find("HDebugText").guiText.text == "Lunge", 30f));
		Assert.True(Frozen(GameObject.Find("Player")));
		return hemi;
	}

	[Fact]
	public void HemiKilledMidLungeStillDiesAndLetsThePlayerGo()
	{
		ChievoManager.chievoBeatHemo = 0;
		Hemi hemi = HemiAtFirstLunge(100f);
		// A pipe shot while he is mid-lunge must still kill him, and must also release the frozen
		// player.
		Shoot(hemi.pipes[1].transform, 20f);
		Assert.True(StandIn.RunUntil(() => ChievoManager.chievoBeatHemo == 1, 10f));
		Assert.False(Frozen(GameObject.Find("Player")));
		NoExceptions();
	}

	[Fact]
	public void HemiLandedFromALungeIsSteamedOnceByHisNewLedgesPipe()
	{
		// 1000 health keeps him alive, so the pipe damage can be measured.
		Hemi hemi = HemiAtFirstLunge(1000f);
		HPCharacter hp = hemi.GetComponent<HPCharacter>();
		// Waits until he lands within 0.01 of ledge 1 at (0, 5, 10), where pipe 0 is his new
		// ledge's pipe.
		Assert.True(StandIn.RunUntil(() => Vector3.Distance(hemi.transform.position, new Vector3(0f, 5f, 10f)) < 0.01f, 10f));
		float before = hp.health;
		Shoot(hemi.pipes[0].transform, 20f);
		StandIn.Frame();
		// In one frame, the burst takes steamBurstDamage plus a further 0.5 off his health.
		Assert.Equal(before - hemi.steamBurstDamage - 0.5f, hp.health);

		// A checkpoint reset revives the pipe's health, but a blown pipe bursts only once.
		hemi.pipes[0].SendMessage("ResetToCheckpoint");
		Shoot(hemi.pipes[0].transform, 20f);
		StandIn.Frame();
		Assert.Equal(before - hemi.steamBurstDamage - 0.5f, hp.health);
		NoExceptions();
	}
}
