/*
 * Builds lobby levels from code and plays the emblem flow. A piece trigger scene comes first, then
 * the lobby with its manager, minion pool, spawners and elevator. Tests check saved flags in
 * GameSaveState and P31Prefs, objective statuses, and which objects switch on at each stage. Small
 * helpers make trigger boxes, disabled cameras, lights and a pooled minion, and Lobby assembles
 * the whole scene and hands back its manager. Pool must run before Spawner, because Spawner reads
 * the minion prefab from the MinionManager object it finds by name.
 */
using UnityEngine;
using Xunit;

/// <summary>J35: emblem pieces picked up in their levels, the lobby's cutscenes, minion fight and elevator, and its portraits.</summary>
public class LobbyTests : LevelWorld
{
	/// <summary>
	/// Every clip the minion prefab gets, each added under its own name.
	/// </summary>
	static readonly string[] minionClips = { "animBackwardDeath", "animCrouchIdle", "animCrouchShoot", "animForwardDeath", "animIdle", "animRun",
		"animStandAim", "animStandShoot", "animStrafeLeft", "animStrafeRight", "animWalk" };

	/// <summary>
	/// A 2-unit trigger box at the given spot; callers resize it or add the component that reacts
	/// to it.
	/// </summary>
	static GameObject Trigger(string name, Vector3 position)
	{
		GameObject go = new GameObject(name);
		go.transform.position = position;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(2f, 2f, 2f);
		return go;
	}

	/// <summary>
	/// Cameras start off, so a cutscene shows up as its camera being enabled.
	/// </summary>
	static Camera Cam(string name)
	{
		Camera camera = With<Camera>(name);
		camera.enabled = false;
		return camera;
	}

	static Light Lamp(string name)
	{
		return With<Light>(name);
	}

	// A pooled soldier as the level's minion manager holds it; corpse and audio rigs placeholders.
	static void Pool(int count)
	{
		Make<BulletManager>("BulletManager");
		// A 60 by 60 box centred at z 30 spans z 0 to 60, which covers both waypoints at z 35 and
		// the spawners at z 40.
		BoxCollider box = Trigger("WaypointBox", new Vector3(0f, 0f, 30f)).GetComponent<BoxCollider>();
		box.size = new Vector3(60f, 10f, 60f);
		Make<WaypointBoxManager>("WaypointBoxManager", w => w.waypointBoxes = new[] { box });
		With<AutoWayPoint>("Waypoint").transform.position = new Vector3(-4f, 1f, 35f);
		With<AutoWayPoint>("Waypoint").transform.position = new Vector3(4f, 1f, 35f);
		GameObject corpse = StandIn.NewPrefab("DeadMinion");
		// Marked as a corpse so the manager can tell it apart from live minions.
		corpse.AddComponent<CharacterHusk>().resetType = MinionManager.ObjectType.minionCorpse;
		corpse.AddComponent<Animation>();
		GameObject p = StandIn.NewPrefab("Minion");
		p.tag = "baddudes";
		p.AddComponent<CharacterController>();
		Animation animation = p.AddComponent<Animation>();
		foreach (string clip in minionClips)
			animation.AddClip(Clip(clip), clip);
		p.AddComponent<MinionAIAnimation>();
		// 100 hit points, so the 1000 damage shot in the hub test kills outright.
		Hp(p, 100f);
		MinionAI ai = p.AddComponent<MinionAI>();
		ai.resetType = MinionManager.ObjectType.minion;
		ai.death = Child(Child(p, "DeathRig"), "Death").AddComponent<AudioSource>();
		ai.hurt = Child(Child(p, "HurtRig"), "Hurt").AddComponent<AudioSource>();
		ai.gunfire = Child(p, "Gunfire").AddComponent<AudioSource>();
		ai.DELETEME = Child(p, "State").AddComponent<TextMesh>();
		ai.eyeLocation = Child(p, "Eye").transform;
		ai.barrelLocation = Child(p, "Barrel").transform;
		ai.deadModelPrefab = corpse;
		// Empty arrays instead of null, so code that walks them finds nothing to do.
		ai.talkingNoises = new AudioClip[0];
		ai.debugNoises = new string[0];
		ai.canDropPickup = false;
		Make<MinionManager>("MinionManager", m => {
			m.minionPrefab = p;
			m.deadMinionPrefab = corpse;
			m.maxMinionCount = count;
			// Rocket and chaingun counts are zero, so count caps plain minions only.
			m.maxRocketMinionCount = m.maxChaingunCount = 0;
		});
	}

	/// <summary>
	/// Needs Pool first: a missing MinionManager object makes Find return null and GetComponent
	/// throw.
	/// </summary>
	static MinionSpawnPoint Spawner(Vector3 position)
	{
		return Make<MinionSpawnPoint>("Spawner", s => {
			s.spawnInstantly = false;
			s.objectToSpawn = GameObject.Find("MinionManager").GetComponent<MinionManager>().minionPrefab;
			s.minionName = "";
			CheckpointObject c = s.gameObject.AddComponent<CheckpointObject>();
			// A checkpoint object with no checkpoint transforms.
			c.checkpointTransforms = new Transform[0];
			s.transform.position = position;
		});
	}

	static JupiterLobbyManager Lobby()
	{
		JupiterLobbyManager lobby = null;
		Scene(() => {
			PlayerRelativeControlDSLockon player = Player(Vector3.zero);
			Child(player.gameObject, "PlayerTarget").tag = "PlayerTarget";
			Pool(2);
			Trigger("ElevatorFront", new Vector3(0f, 0f, -20f)).AddComponent<LobbyElevatorFrontTrigger>();
			lobby = Make<JupiterLobbyManager>("JupiterLobbyManager", m => {
				m.transform.position = new Vector3(0f, 2f, 30f);
				m.boilerPortraitLight = Lamp("BoilerPortrait");
				m.mirrorPortraitLight = Lamp("MirrorPortrait");
				m.boilerPiece = new GameObject("BoilerPiece");
				m.mirrorPiece = new GameObject("MirrorPiece");
				m.lobbyPiece = new GameObject("LobbyPiece");
				// One light fills all six piece-light fields.
				m.boilerLight1 = m.boilerLight2 = m.mirrorLight1 = m.mirrorLight2 = m.lobbyLight1 = m.lobbyLight2 = Lamp("PieceLight");
				m.elevatorLight = Lamp("ElevatorLight");
				// All three drop points are one object at z 5.
				m.playerDropEntrance = m.playerDropMirror = m.playerDropBoiler = Point("Drop", new Vector3(0f, 0f, 5f));
				m.boilerExitCamera = m.mirrorExitCamera = Cam("ExitCamera");
				m.emblemCameraGoTo = Point("EmblemCamera", new Vector3(0f, 3f, 25f));
				// The path ends at (0, 2, 30), the manager's own position, so a piece that flies
				// the whole path rests where the hub test expects it.
				m.boilerPiecePath = m.mirrorPiecePath = Path("PiecePath", new Vector3(-10f, 2f, 20f), new Vector3(-5f, 4f, 25f), new Vector3(0f, 2f, 30f));
				m.elevatorDownCamera = Cam("ElevatorCamera");
				m.elevatorDownCameraGoTo = Point("ElevatorCameraGoTo", new Vector3(0f, 3f, 40f));
				m.elevatorDoorLeft = With<Animation>("DoorLeft").gameObject;
				m.elevatorDoorLeft.animation.AddClip(Clip("open"), "open");
				m.elevatorDoorRight = With<Animation>("DoorRight").gameObject;
				m.elevatorDoorRight.animation.AddClip(Clip("open"), "open");
				m.lobbyPieceCamera = Cam("LobbyPieceCamera");
				m.lobbyPieceCameraGoTo = Point("LobbyPieceCameraGoTo", new Vector3(0f, 3f, 28f));
				m.lobbyPieceSpawn = Point("LobbyPieceSpawn", new Vector3(0f, 2f, 40f));
				m.lobbyPieceGoTo = Point("LobbyPieceGoTo", new Vector3(0f, 3f, 35f));
				m.spawners = new[] { Spawner(new Vector3(-6f, 0f, 40f)), Spawner(new Vector3(6f, 0f, 40f)) };
				m.goToOfficeTrigger = new GameObject("GoToOffice");
				// Starts inactive; the hub test watches it switch on at its stage, as with the two
				// objects below.
				m.goToOfficeTrigger.active = false;
				m.laserBotWotNeedsDead = new GameObject("Laserbot");
				m.laserBotWotNeedsDead.active = false;
				m.brainIntroStuff = new GameObject("BrainIntro");
				m.brainIntroStuff.active = false;
				m.elevatorDownCutscene = new GameObject("ElevatorCutscene").AddComponent<PlayMakerFSM>();
				// Disabled until the boiler piece is placed.
				m.elevatorDownCutscene.enabled = false;
				m.elevatorDoors = With<Animation>("ElevatorDoors");
				m.elevatorDoors.AddClip(Clip("LobbyElevatorOpen"), "LobbyElevatorOpen");
			});
		});
		return lobby;
	}

	[Fact]
	public void J35_LobbyHub()
	{
		InBuild("betweenscene");
		ObjectiveManager.Initialize(true);
		// The mirror level is beaten, the boiler and minion stages are not, and neither piece is
		// held.
		GameSaveState.beatenMirrorLevel = 1;
		GameSaveState.beatenBoilerLevel = GameSaveState.beatLobbyMinions = GameSaveState.fightingLobbyMinions = 0;
		MultiResUIHandler.gotBoilerPiece = MultiResUIHandler.gotMirrorPiece = false;

		// The boiler room's emblem: walking into its trigger spins the piece up and fades to the lobby.
		PieceTrigger piece = null;
		Scene(() => {
			Player(new Vector3(0f, 0f, -10f));
			piece = Make<PieceTrigger>("PieceTrigger", t => {
				t.gameObject.AddComponent<BoxCollider>().isTrigger = true;
				t.myCamera = Cam("PieceCamera");
				t.piece = With<ObjectRotator>("Piece");
				t.sidGoTo = Point("SidGoTo", new Vector3(0f, 0f, -1f));
				t.emblemParticles = With<ParticleEmitter>("Emblems");
				t.whiteBox = With<GUITexture>("WhiteBox");
			});
		});
		GameObject player = GameObject.Find("Player");
		// Moving the player onto the trigger at the origin starts the cutscene on the next frame
		// and snaps the player to sidGoTo at (0, 0, -1).
		player.transform.position = Vector3.zero;
		StandIn.Frame();
		Assert.True(MultiResUIHandler.inCutscene);
		Assert.Equal(new Vector3(0f, 0f, -1f), player.transform.position);
		Assert.True(StandIn.RunUntil(() => Application.loadedLevelName == "betweenscene", 15f));
		Assert.True(MultiResUIHandler.gotBoilerPiece);
		// The emblem sends the player back to a level whose name starts with JupiterLobby4.
		Assert.StartsWith("JupiterLobby4", LevelTransition.levelToLoad);
		Assert.Equal(3, ObjectiveManager.objectives[3].objectiveStatus);

		// Back in the lobby the piece flies to the pedestal; with both pieces in, the elevator comes down with minions.
		JupiterLobbyManager lobby = Lobby();
		// With the boiler piece held and the mirror beaten, the lobby starts the piece cutscene on
		// its first frame.
		StandIn.Frame();
		Assert.True(MultiResUIHandler.inCutscene);
		Assert.True(GameObject.Find("BrainIntro").active);
		// The piece cutscene ends with beatenBoilerLevel saved to prefs, the held flag cleared,
		// the elevator cutscene enabled and the piece on the pedestal.
		Assert.True(StandIn.RunUntil(() => GameSaveState.beatenBoilerLevel == 1, 20f));
		Assert.Equal(1, P31Prefs.GetInt("BeatenBoilerLevel", 0));
		Assert.False(MultiResUIHandler.gotBoilerPiece);
		Assert.True(lobby.elevatorDownCutscene.enabled);
		Assert.Equal(lobby.transform.position, lobby.boilerPiece.transform.position);
		// Stepping into the elevator front trigger at z -20 marks the sub-objective as DISPLAYING.
		GameObject.Find("Player").transform.position = new Vector3(0f, 0f, -20f);
		StandIn.Frame();
		Assert.Equal((int)Objective.Status.DISPLAYING, ObjectiveManager.objectives[2].subObjectives[1].objectiveStatus);

		// Sent as a message, the way the elevator cutscene would call it; this starts the minion
		// fight.
		lobby.SendMessage("ElevatorDownCutscene");
		Assert.True(StandIn.RunUntil(() => GameSaveState.fightingLobbyMinions == 1, 12f));
		Assert.Equal(1, P31Prefs.GetInt("FightingLobbyMinions", 0));
		Assert.True(lobby.laserBotWotNeedsDead.active);
		MinionAI[] dudes = Object.FindObjectsOfType(typeof(MinionAI)) as MinionAI[];
		// Pool(2) caps the fight at two minions, and both are active.
		Assert.Equal(2, dudes.Length);
		Assert.All(dudes, d => Assert.True(d.isActive));

		foreach (MinionAI dude in dudes)
			Shoot(dude, 1000f);
		// The laserbot (J26) destroys itself when it blows up.
		Object.Destroy(lobby.laserBotWotNeedsDead);
		Assert.True(StandIn.RunUntil(() => GameSaveState.beatLobbyMinions == 1, 25f));
		Assert.Equal(1, P31Prefs.GetInt("BeatLobbyMinions", 0));
		// The default of 1 makes a missing key fail, so FightingLobbyMinions must really be saved
		// as 0.
		Assert.Equal(0, P31Prefs.GetInt("FightingLobbyMinions", 1));
		Assert.True(lobby.goToOfficeTrigger.active);
		Assert.True(lobby.elevatorLight.enabled);
		Assert.True(lobby.elevatorDoors.IsPlaying("LobbyElevatorOpen"));
		Assert.Equal(1, ObjectiveManager.objectives[2].subObjectives[3].objectiveStatus);
		NoExceptions();
	}

	/// <summary>
	/// Boiler beaten, mirror not: stepping on the boiler portrait does nothing, while the mirror
	/// portrait runs its camera and loads Mirror_Room_5.
	/// </summary>
	[Fact]
	public void PortraitsOpenOnlyUnbeatenLevels()
	{
		InBuild("betweenscene");
		GameSaveState.beatenBoilerLevel = 1;
		GameSaveState.beatenMirrorLevel = 0;
		MultiResUIHandler.gotBoilerPiece = MultiResUIHandler.gotMirrorPiece = false;
		LobbyPortraitTrigger boiler = null, mirror = null;
		Scene(() => {
			Player(new Vector3(0f, 0f, -10f));
			boiler = Trigger("BoilerPortrait", new Vector3(-10f, 0f, 0f)).AddComponent<LobbyPortraitTrigger>();
			mirror = Trigger("MirrorPortrait", new Vector3(10f, 0f, 0f)).AddComponent<LobbyPortraitTrigger>();
			mirror.isMirrorLevel = true;
			foreach (LobbyPortraitTrigger t in new[] { boiler, mirror })
			{
				t.myCamera = Cam(t.name + "Camera");
				t.vortex = t.myCamera.gameObject.AddComponent<VortexEffect>();
				t.cameraGoTo = Point("CameraGoTo", new Vector3(0f, 2f, 5f));
				t.sidGoTo = Point("SidGoTo", new Vector3(0f, 0f, 3f));
			}
		});
		Transform player = GameObject.Find("Player").transform;
		player.position = boiler.transform.position;
		// A full second on the beaten portrait leaves its camera off and no cutscene running.
		StandIn.Run(1f);
		Assert.False(boiler.myCamera.enabled);
		Assert.False(MultiResUIHandler.inCutscene);

		player.position = mirror.transform.position;
		StandIn.Frame();
		Assert.True(mirror.myCamera.enabled);
		Assert.True(StandIn.RunUntil(() => Application.loadedLevelName == "betweenscene", 12f));
		Assert.Equal("Mirror_Room_5", LevelTransition.levelToLoad);
		// The cutscene flag is cleared again by the time betweenscene has loaded.
		Assert.False(MultiResUIHandler.inCutscene);
		NoExceptions();
	}
}
