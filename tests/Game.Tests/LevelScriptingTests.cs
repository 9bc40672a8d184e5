/*
 * Tests hazards, destructibles and level scripting by placing a tagged player and trigger volumes
 * in a scene and stepping frames. Walker and Gunner build the player, Volume makes trigger boxes,
 * Breakable and Car make damageable props that are wired before activation, and Door makes a door
 * with its switches. WalkTo moves the player and steps one frame so enter events fire. The
 * assertions then depend on elapsed time, on distances against the damage radii, and on whether a
 * ResetToCheckpoint message re-arms an object.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>J28 hazards and destructibles, J29 level scripting: what the player's walk through triggers sets off.</summary>
public class LevelScriptingTests : LevelWorld
{

	/// <summary>
	/// Only the tag and a CharacterController are given, which is all the trigger volumes in these
	/// tests need to see the player.
	/// </summary>
	static GameObject Walker(Vector3 position)
	{
		GameObject player = new GameObject("Player");
		player.tag = "Player";
		player.AddComponent<CharacterController>();
		player.transform.position = position;
		return player;
	}

	/// <summary>
	/// A trigger box of default size centred on the position, so the player counts as inside only
	/// when placed close to it.
	/// </summary>
	static GameObject Volume(string name, Vector3 position)
	{
		GameObject go = new GameObject(name);
		go.transform.position = position;
		go.AddComponent<BoxCollider>().isTrigger = true;
		return go;
	}

	static void WalkTo(GameObject player, Vector3 position)
	{
		player.transform.position = position;
		StandIn.Frame();
	}

	static HPCharacter Breakable<T>(string name, Vector3 position, float health, System.Action<T> wire = null) where T : KillCommand
	{
		GameObject go = new GameObject(name);
		// Components added while the object is inactive do not start until it is activated, so
		// every field set by wire is in place when they first run.
		go.active = false;
		go.tag = "baddudes";
		go.transform.position = position;
		go.AddComponent<BoxCollider>();
		go.AddComponent<MeshRenderer>();
		HPCharacter hp = go.AddComponent<HPCharacter>();
		hp.health = hp.maxHealth = health;
		hp.scoring = go.AddComponent<Scoring>();
		T kill = go.AddComponent<T>();
		if (wire != null)
			wire(kill);
		go.active = true;
		return hp;
	}

	static HPCharacter Car(Vector3 position)
	{
		// Health of 50 means the 60-damage hit in the tests sets it off; a car within the 5-unit
		// outer radius of another is caught by its blast.
		return Breakable<ExplodingCar>("Car", position, 50f, car => {
			GameObject husk = Child(car.gameObject, "Husk");
			car.huskMesh = husk.AddComponent<MeshRenderer>();
			car.huskMesh.enabled = false;
			car.otherDisableRenderers = new MeshRenderer[0];
			car.explosionPrefab = StandIn.NewPrefab("Explosion");
			car.innerDamageRadius = 2f;
			car.outerDamageRadius = 5f;
			car.damage = 250f;
		});
	}

	static bool Exploded(HPCharacter car)
	{
		// The husk mesh is turned on when the car blows, so its renderer serves as the explosion
		// flag.
		return car.GetComponent<ExplodingCar>().huskMesh.enabled;
	}

	// A kill by the player's gun is credited to the weapon in hand, which the level looks up on the player.
	static void Gunner()
	{
		// Standing at z = -50, the player is also inside the steam trigger made later in J28, so
		// it fires as soon as it exists.
		GameObject player = Walker(new Vector3(0f, 0f, -50f));
		WeaponManager2 weapons = player.AddComponent<WeaponManager2>();
		weapons.enabled = false;
		weapons.weapons = new Weapon[] { Child(player, "M16").AddComponent<Weapon>() };
		ChievoManager.InitOnPlayerStart();
	}

	[Fact]
	public void J28_HazardsAndDestructibles()
	{
		Gunner();
		HPCharacter car = Car(Vector3.zero);
		HPCharacter crate = Breakable<DestructiveObject>("Crate", new Vector3(3f, 0f, 0f), 20f, d => {
			d.destroyedObjectPrefab = StandIn.NewPrefab("CrateHusk");
			d.kill = true;
		});
		HPCharacter minion = Breakable<KillCommand>("Minion", new Vector3(4f, 0f, 0f), 300f);
		StandIn.Frame();

		// One 60-damage hit on the car is the only damage dealt; the crate 3 units away and the
		// minion 4 away are hit by its blast alone.
		car.BroadcastMessage("ApplyDamage", 60f);
		StandIn.Run(0.3f);

		Assert.True(Exploded(car));
		Assert.False(car.renderer.enabled);
		Assert.True(car.godMode);
		Assert.NotNull(GameObject.Find("Explosion(Clone)"));
		Assert.True(crate == null);
		Assert.NotNull(GameObject.Find("CrateHusk(Clone)"));
		Assert.Equal(300f - 83f, minion.health);

		// The player sets off a steam vent: it blows and hurts while it grows, then stops.
		SteamVolume steam = Make<SteamVolume>("Steam", s => s.gameObject.AddComponent<ParticleEmitter>().emit = false);
		steam.transform.position = new Vector3(0f, 0f, -70f);
		Volume("SteamTrigger", new Vector3(0f, 0f, -50f)).AddComponent<SteamVolumeTrigger>().mySteamVolume = steam;
		StandIn.Frame();
		Assert.True(steam.damaging && steam.particleEmitter.emit);
		// The vent is expected to stop emitting by 4.2 seconds but to keep damaging until a second
		// later.
		StandIn.Run(4.2f);
		Assert.False(steam.particleEmitter.emit);
		StandIn.Run(1f);
		Assert.False(steam.damaging);
		Assert.DoesNotContain(StandIn.Log, l => l.Contains("Exception") || l.Contains("no receiver"));
	}

	[Fact]
	public void ChainExplosionsGoOffOneAfterAnother()
	{
		HPCharacter first = Car(Vector3.zero);
		HPCharacter second = Car(new Vector3(4f, 0f, 0f));
		HPCharacter third = Car(new Vector3(8f, 0f, 0f));
		// Cars are 4 units apart, inside the 5-unit outer radius, so each blast reaches the next;
		// the one at x = 30 stays out of reach with its full 50 health.
		HPCharacter farAway = Car(new Vector3(30f, 0f, 0f));
		Gunner();
		StandIn.Frame();

		first.BroadcastMessage("ApplyDamage", 60f);
		StandIn.Frame();
		Assert.True(Exploded(first));
		// The neighbour does not go off in the same frame as the first car; the chain takes up to
		// half a second.
		Assert.False(Exploded(second));

		StandIn.Run(0.5f);
		Assert.True(Exploded(second));
		Assert.True(Exploded(third));
		Assert.False(Exploded(farAway));
		Assert.Equal(50f, farAway.health);
	}

	[Fact]
	public void PlasmaOrbHurtsCharactersItPassesAndStopsAtAnythingElse()
	{
		HPCharacter baddie = Breakable<KillCommand>("Baddie", new Vector3(0f, 0f, 5f), 100f);
		new GameObject("Wall").AddComponent<BoxCollider>().transform.position = new Vector3(0f, 0f, 12f);
		PlasmaOrb orb = Make<PlasmaOrb>("PlasmaBall(Clone)", o => {
			o.gameObject.AddComponent<SphereCollider>().isTrigger = true;
			// A trigger collider only reports contacts when one side has a rigidbody; kinematic
			// keeps physics from moving the orb itself.
			o.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		});

		// The orb has passed the baddie at z = 5 but not the wall at z = 12 after 0.4 seconds, and
		// is gone after 0.3 seconds more.
		StandIn.Run(0.4f);
		Assert.Equal(100f - 75.5f, baddie.health);
		Assert.False(orb == null);

		StandIn.Run(0.3f);
		Assert.True(orb == null);
	}

	[Fact]
	public void J29_LevelScripting()
	{
		GameObject player = Walker(new Vector3(0f, 0f, -10f));
		BGMTrigger music = Make<BGMTrigger>("Music", m => {
			m.gameObject.AddComponent<BoxCollider>().isTrigger = true;
			m.gameObject.AddComponent<AudioSource>();
			m.intro = new AudioClip { name = "Intro", length = 1f };
			m.loopSong = new AudioClip { name = "Loop", length = 20f };
		});
		DoorTriggerCheck door = Door(new Vector3(0f, 0f, 10f), new Vector3(5f, 0f, 10f));
		Make<SoundKillTrigger>("Silence", k => {
			k.gameObject.AddComponent<BoxCollider>().isTrigger = true;
			k.gameObject.AddComponent<AudioSource>();
			k.externalSource = music.audio;
			k.transform.position = new Vector3(0f, 0f, 30f);
		});

		WalkTo(player, Vector3.zero);
		// The 1-second intro plays first and is expected to be replaced by the looping track by
		// 1.5 seconds.
		Assert.Equal("Intro", music.audio.clip.name);
		Assert.True(music.audio.isPlaying);
		StandIn.Run(1.5f);
		Assert.Equal("Loop", music.audio.clip.name);
		Assert.True(music.audio.loop);

		// Flipping the first switch alone must not open the door; it opens only once the second is
		// flipped too.
		WalkTo(player, new Vector3(0f, 0f, 10f));
		Assert.False(door.animation.isPlaying);
		WalkTo(player, new Vector3(5f, 0f, 10f));
		Assert.True(door.animation.isPlaying);
		Assert.True(door.cutsceneCam.enabled);

		WalkTo(player, new Vector3(0f, 0f, 30f));
		Assert.False(music.audio.isPlaying);
	}

	static bool Frozen(PlayerRelativeControlDSLockon player)
	{
		// The frozen flag is private, so it is read by reflection.
		return (bool)typeof(PlayerRelativeControlDSLockon).GetField("isFrozen", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(player);
	}

	[Fact]
	public void FreezeVolumeLetsGoOnceAndTheCraneSceneHoldsThePlayerToItsEnd()
	{
		PlayerRelativeControlDSLockon player = null;
		Animation crane = null;
		Camera craneCamera = null;
		Scene(() => {
			player = Player(new Vector3(0f, 0f, -10f));
			Volume("Freeze", Vector3.zero).AddComponent<FreezePlayer>().playerFreezeTime = 1f;
			crane = new GameObject("Crane").AddComponent<Animation>();
			crane.clip = Clip("Swing", 14f);
			craneCamera = With<Camera>("CraneCamera");
			craneCamera.enabled = false;
			PlayAnimOnTrigger scene = Volume("CraneTrigger", new Vector3(0f, 0f, 20f)).AddComponent<PlayAnimOnTrigger>();
			scene.myanimations = new[] { crane };
			scene.mycamera = craneCamera;
		});
		GameObject body = player.gameObject;
		WalkTo(body, Vector3.zero);
		Assert.True(Frozen(player));
		// The 1-second freeze has ended by 1.2 seconds, and the volume lets go of the player after
		// that.
		StandIn.Run(1.2f);
		Assert.False(Frozen(player));

		WalkTo(body, new Vector3(0f, 0f, 20f));
		StandIn.Frame();
		Assert.True(Frozen(player));
		Assert.True(crane.isPlaying && craneCamera.enabled && MultiResUIHandler.inCutscene);
		Assert.False(GameObject.Find("SpriteManagerCamera").camera.enabled);

		// The crane clip lasts 14 seconds; once it ends the player is freed and the scene's camera
		// and cutscene flag are handed back.
		StandIn.Run(14f);
		Assert.False(Frozen(player));
		Assert.False(craneCamera.enabled || MultiResUIHandler.inCutscene);
		Assert.True(GameObject.Find("SpriteManagerCamera").camera.enabled);
		NoExceptions();
	}

	DoorTriggerCheck Door(params Vector3[] switches)
	{
		DoorTriggerCheck door = Make<DoorTriggerCheck>("Door", d => {
			d.gameObject.AddComponent<Animation>().clip = Clip("Open", 3f);
			// One flag per switch, indexed by the switchnumber each FlippedSwitch gets below.
			d.switchestriggered = new bool[switches.Length];
			d.cutsceneCam = new GameObject("CutsceneCam").AddComponent<Camera>();
			d.cutsceneCam.enabled = false;
			d.cutsceneCam.gameObject.AddComponent<Animation>().clip = Clip("Pan", 3f);
			d.cutsceneAnimations = new Animation[0];
		});
		for (int i = 0; i < switches.Length; i++)
		{
			GameObject s = Volume("Switch" + i, switches[i]);
			s.AddComponent<Animation>().clip = Clip("Flip");
			FlippedSwitch flipped = s.AddComponent<FlippedSwitch>();
			flipped.switchnumber = i;
			flipped.mydoor = door;
		}
		return door;
	}

	[Fact]
	public void DoorOpensOnlyWhenEverySwitchIsFlippedSinceTheCheckpoint()
	{
		GameObject player = Walker(new Vector3(0f, 0f, -10f));
		DoorTriggerCheck door = Door(new Vector3(0f, 0f, 10f), new Vector3(5f, 0f, 10f));
		// Switch 0 is flipped and the player steps off so switch 1 can be entered alone later.
		WalkTo(player, new Vector3(0f, 0f, 10f));
		WalkTo(player, Vector3.zero);

		// Resetting the door and both switches clears switch 0's flip, so the next flip of switch
		// 1 must not open the door.
		foreach (GameObject go in new[] { door.gameObject, GameObject.Find("Switch0"), GameObject.Find("Switch1") })
			go.SendMessage("ResetToCheckpoint");
		WalkTo(player, new Vector3(5f, 0f, 10f));
		Assert.False(door.animation.isPlaying);

		// Flipping switch 0 again now completes the set since the reset, and the door opens.
		WalkTo(player, new Vector3(0f, 0f, 10f));
		Assert.True(door.animation.isPlaying);
	}

	[Fact]
	public void AnimationTriggersFireOnceUntilResetToCheckpointRearmsThem()
	{
		GameObject player = Walker(new Vector3(0f, 0f, -10f));
		Animation lift = new GameObject("Lift").AddComponent<Animation>();
		lift.clip = Clip("Rise", 2f);
		Make<AnimationTriggers>("LiftTrigger", t => {
			t.gameObject.AddComponent<BoxCollider>().isTrigger = true;
			t.animations = new[] { lift };
		});

		WalkTo(player, Vector3.zero);
		Assert.True(lift.IsPlaying("Rise"));
		WalkTo(player, new Vector3(0f, 0f, -10f));
		StandIn.Run(3f);
		// Re-entering after 3 seconds must not restart the 2-second clip, so its time is still
		// past 2.
		WalkTo(player, Vector3.zero);
		Assert.True(lift["Rise"].time > 2f);

		// The reset stops the lift and re-arms the trigger, so the next entry starts the clip
		// again near zero.
		GameObject.Find("LiftTrigger").SendMessage("ResetToCheckpoint");
		Assert.False(lift.isPlaying);
		WalkTo(player, new Vector3(0f, 0f, -10f));
		WalkTo(player, Vector3.zero);
		Assert.True(lift.IsPlaying("Rise"));
		Assert.True(lift["Rise"].time < 0.5f);
	}

	[Fact]
	public void SoundKillFadeStopsTheTrackAndRestoresItsVolume()
	{
		GameObject player = Walker(new Vector3(0f, 0f, -10f));
		AudioSource track = new GameObject("Track").AddComponent<AudioSource>();
		track.clip = new AudioClip { name = "Battle", length = 60f };
		track.volume = 0.8f;
		track.Play();
		Make<SoundKillTrigger>("FadeOut", k => {
			k.gameObject.AddComponent<BoxCollider>().isTrigger = true;
			k.gameObject.AddComponent<AudioSource>();
			k.externalSource = track;
			k.fade = true;
			k.playType = SoundCueTrigger.SOUND_TYPE.ONCE;
		});

		WalkTo(player, Vector3.zero);
		StandIn.Run(0.4f);
		Assert.True(track.isPlaying);
		// Partway through the fade the track still plays at a lowered volume, between 0.3 and 0.5
		// from its starting 0.8.
		Assert.InRange(track.volume, 0.3f, 0.5f);

		StandIn.Run(1f);
		Assert.False(track.isPlaying);
		// Once the fade is over the track is stopped and its volume set back to 0.8 for later use.
		Assert.Equal(0.8f, track.volume);
	}

	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	public void LevelManagersSetUpTheLevelByCheckpoint(int checkpoint)
	{
		CheckpointManager.currentCheckpoint = checkpoint;
		Oil1Manager.playedIntroCutscene = false;
		GameObject intro = new GameObject("IntroPlaymaker");
		intro.active = false;
		Oil1Manager oil = Make<Oil1Manager>("Oil1Manager", m => {
			m.introPlaymucker = intro;
			m.elevator2 = new GameObject("Elevator2");
			m.elevatorTrigger2 = new GameObject("ElevatorTrigger2");
		});
		PlayMakerFSM city2Fsm = Make<PlayMakerFSM>("City2Manager", f => {
			// The test reads the FSM's first bool variable later as SkipChildren, so that variable
			// is requested here.
			f.FsmVariables.GetFsmBool("SkipChildren");
			f.gameObject.AddComponent<City2Manager>();
		});
		StandIn.Frame();

		// At checkpoint 0 the intro object and the second elevator trigger are turned on, while
		// City2's skip flag is set only at checkpoint 1; both runs record the rig levels as
		// started.
		Assert.Equal(checkpoint == 0, intro.active);
		Assert.Equal(checkpoint == 0, oil.elevatorTrigger2.active);
		Assert.Equal(checkpoint == 1, city2Fsm.FsmVariables.BoolVariables[0].Value);
		Assert.Equal(1, P31Prefs.GetInt("StartedRigLevels", 0));
	}
}
