/*
 * Runs the Jupiter lobby scene. On load it reads saved progress flags to choose which cutscene
 * plays, where the player is dropped, which lights and fragment pieces are shown, and which
 * objective is displayed. The boiler and mirror cutscenes, the elevator-down sequence and the
 * lobby-piece reveal are chains of iTween tweens whose oncomplete and onupdate callbacks call back
 * into this class by method name, so renaming a callback breaks its chain. Several tweens move or
 * rotate this object to where it already is, which makes them plain timers. Progress lives in
 * GameSaveState statics mirrored to P31Prefs, and MultiResUIHandler.inCutscene is raised and
 * lowered around each sequence.
 */
using UnityEngine;
using System.Collections;

public class JupiterLobbyManager : MonoBehaviour
{
	public GameObject DELETEME1;
	public GameObject DELETEME2;
	public Light boilerPortraitLight;
	public Light mirrorPortraitLight;
	
	public GameObject boilerPiece;
	public Light boilerLight1;
	public Light boilerLight2;
	
	public GameObject mirrorPiece;
	public Light mirrorLight1;
	public Light mirrorLight2;
	
	public GameObject lobbyPiece;
	public Light lobbyLight1;
	public Light lobbyLight2;
	
	/// <summary>
	/// Nodes that iTween follows with MoveTo's "path" option, from element 0, where each fragment
	/// piece is placed first; OnDrawGizmos draws them in the editor.
	/// </summary>
	public Transform emblemPedestal;
	
	public Transform playerDropEntrance;
	public Transform playerDropMirror;
	public Transform playerDropBoiler;
	
	/// <summary>
	/// End pose for both exit cameras, which also decides where the player's swap camera starts
	/// once control is handed back.
	/// </summary>
	public Camera mirrorExitCamera;
	public Camera boilerExitCamera;
	public Transform emblemCameraGoTo;
	
	public Transform[] boilerPiecePath;
	public Transform[] mirrorPiecePath;
	
	public Camera elevatorDownCamera;
	public Transform elevatorDownCameraGoTo;
	
	public GameObject elevatorDoorLeft;
	public GameObject elevatorDoorRight;
	
	public Camera lobbyPieceCamera;
	public Transform lobbyPieceCameraGoTo;
	public Transform lobbyPieceSpawn;
	public Transform lobbyPieceGoTo;
	
	/// <summary>
	/// Each is told to LobbySpawn when the minion fight begins.
	/// </summary>
	public MinionSpawnPoint[] spawners;
	
	public GameObject goToOfficeTrigger;
	
	public Light elevatorLight;
	
	/// <summary>
	/// Looked up by name in Start before any cutscene runs, since every cutscene and hand-off
	/// method uses it.
	/// </summary>
	GameObject myPlayer;
	
	/// <summary>
	/// Filled by SpawnDudes with the MinionAI objects found just after spawning; Update reads it
	/// only while fightingMinions is true, so it is never read before it is set.
	/// </summary>
	MinionAI[] dudesWotNeedToBeDead;
	public GameObject laserBotWotNeedsDead;
	bool fightingMinions = false;
	
	/// <summary>
	/// Set in Start when one or two fragments are held, and read by BoilerFinished and
	/// MirrorFinished to mark and show sub-objective 2 of objective 2.
	/// </summary>
	bool printFragmentObjective = false;
	
	public GameObject brainIntroStuff;
	
	public PlayMakerFSM elevatorDownCutscene;
	
	public Animation elevatorDoors;
	
	private void Start()
	{
		//if we've beaten all the objectives, the elevator will be lit up.
		if(GameSaveState.beatLobbyMinions == 1)
		{
			elevatorLight.enabled = true;
		}
		//let's turn off this light, since it's a baked light
		else
		{
			elevatorLight.enabled = false;
		}
		
		// Must run before the cutscene calls below, which move and freeze this object.
		myPlayer = GameObject.Find("Player");
		
		if(MultiResUIHandler.gotBoilerPiece)
		{
			BoilerPieceCutscene();
		}
		else if(MultiResUIHandler.gotMirrorPiece)
		{
			MirrorPieceCutscene();
		}
		//else, we're just coming in through the elevators
		else
		{
			//we want to drop the player in close to the elevator
			myPlayer.transform.position = playerDropEntrance.position;
			myPlayer.transform.rotation = playerDropEntrance.rotation;
		}
		
		if(GameSaveState.beatenBoilerLevel == 1)
		{
			// A boiler level already beaten parks its piece at this manager's position, the same
			// point the lobby piece is tweened to at the end of its reveal.
			boilerPiece.transform.position = transform.position;
			//and let's not show the boiler portrait light
			boilerPortraitLight.enabled = false;
		}
		
		if(GameSaveState.beatenMirrorLevel == 1)
		{
			mirrorPiece.transform.position = transform.position;
			mirrorPortraitLight.enabled = false;
		}
		
		if(GameSaveState.beatLobbyMinions == 1)
		{
			lobbyPiece.transform.position = transform.position;
			// Replays the opening that LobbyFinished played, so the doors are open again on every
			// later visit.
			elevatorDoors.Play("LobbyElevatorOpen");
		}
		
		// fightingLobbyMinions is persisted as 1 in SpawnDudes and reset to 0 in LobbyFinished, so
		// reloading mid-fight restarts the fight.
		if(GameSaveState.fightingLobbyMinions == 1)
		{
			SpawnDudes();
		}
		
		//check to see if we should display any objectives
		if(ObjectiveManager.objectives[2].subObjectives[2].objectiveStatus == 1 &&
			ObjectiveManager.objectives[2].subObjectives[3].objectiveStatus == 0 &&
			MultiResUIHandler.gotBoilerPiece == false &&
			MultiResUIHandler.gotMirrorPiece == false)
		{
			// Sub-objective 2 done and 3 not yet done, with no fragment being carried in:
			// redisplay the current objective. Otherwise sub-objective 0 still at 0 means a first
			// visit, which marks objective 2 and its sub-objective 0, activates the intro objects
			// and saves.
			ObjectiveManager.DisplayObjective(2, 2);
		}
		else if(ObjectiveManager.objectives[2].subObjectives[0].objectiveStatus == 0)
		{
			ObjectiveManager.SetObjective(2, -1, 1);
			ObjectiveManager.SetObjective(2, 0, 1);
			brainIntroStuff.SetActiveRecursively(true);
			ObjectiveManager.Save();
		}
		else if(ObjectiveManager.objectives[2].subObjectives[3].objectiveStatus == 1)
		{
			ObjectiveManager.DisplayObjective(2, 3);
		}
		
		//count how many fragments we've got
		int fragmentCount = 0;
		if(MultiResUIHandler.gotBoilerPiece)
		{
			fragmentCount += 1;
		}
		if(MultiResUIHandler.gotMirrorPiece)
		{
			fragmentCount += 1;
		}
		if(GameSaveState.beatLobbyMinions == 1)
		{
			fragmentCount += 1;
		}
		// Example: arriving with the boiler piece after beating the lobby minions gives 2, so the
		// boiler hand-off will mark sub-objective 2; all three sets sub-objective 3 here instead.
		if(fragmentCount == 1 || fragmentCount == 2)
		{
			printFragmentObjective = true;
		}
		if(fragmentCount == 3)
		{
			ObjectiveManager.SetObjective(2, 3, 1);
			ObjectiveManager.DisplayObjective(2, 3);
		}
	}
	
	private void Update()
	{
		// Polled every frame during the fight, because minions report death only by going inactive
		// or being destroyed.
		if(fightingMinions == true)
		{
			//count how many dudes are already dead
			int dudesDead = 0;
			// Pooled minions are not destroyed but go inactive when they die.
			for (int i = 0; i < dudesWotNeedToBeDead.Length; i += 1)
			{
				//if this dude is NOT still alive...
				if (!dudesWotNeedToBeDead[i] || !dudesWotNeedToBeDead[i].isActive)
				{
					dudesDead += 1;
				}
			}
			//if the laserbot's dead, say we have one less dude to worry about
			if (!laserBotWotNeedsDead)
			{
				dudesDead += 1;
			}
			//if we've beat all the guys, let's release the player and stop all this nonsense
			if (dudesDead == 3)
			{
				fightingMinions = false;
				Hashtable hash = new Hashtable();
				//it's convenient to just put the jupiter lobby manager on top of the player's viewing angle, since we'll
				//move him in the last cutscene and this will reset it
				hash.Add("rotation", transform.rotation);
				hash.Add("time", 2);
				hash.Add("oncompletetarget", gameObject);
				hash.Add("oncomplete", "CameraToLobbyShot");
				// The target is this object's current rotation, so the tween mostly acts as a
				// two-second timer before CameraToLobbyShot.
				iTween.RotateTo(gameObject, hash);
				hash.Clear();
			}
		}
	}
	
	/// <summary>
	/// Plays when the player returns carrying the boiler piece. Timeline in seconds: portrait light
	/// off at about 4.6, piece travels its path and spins from 4 to 14, camera moves from 6 to 12
	/// and turns from 6 to 16, lights shrink from 12 to 14, and BoilerFinished runs at about 17.6.
	/// </summary>
	private void BoilerPieceCutscene()
	{
		myPlayer.transform.position = playerDropBoiler.position;
		myPlayer.transform.rotation = playerDropBoiler.rotation;
		
		boilerExitCamera.enabled = true;
		// Player cameras and the sprite camera are switched off and the player frozen, so only
		// boilerExitCamera renders while the piece flies.
		myPlayer.BroadcastMessage("DisableAllCameras", SendMessageOptions.DontRequireReceiver);
		MultiResUIHandler.inCutscene = true;
		//make sure we're off universal cameras
		GameObject.Find("SpriteManagerCamera").GetComponent<Camera>().enabled = false;
		myPlayer.SendMessage("Freeze");
		
		boilerLight1.enabled = true;
		boilerLight2.enabled = true;
		
		Hashtable hash = new Hashtable();
		hash.Add("path", boilerPiecePath);
		hash.Add("delay", 4);
		hash.Add("time", 10);
		hash.Add("easetype", iTween.EaseType.easeInOutQuad);
		boilerPiece.transform.position = boilerPiecePath[0].position;
		// Fixes the starting yaw so the spin toward -2160 starts from the same orientation on
		// every run.
		boilerPiece.transform.eulerAngles = new Vector3(0, 1200, 0);
		iTween.MoveTo(boilerPiece.gameObject, hash);
		hash.Clear();
		
		hash.Add("rotation", new Vector3(0, -2160, 0));
		hash.Add("delay", 4);
		hash.Add("time", 10);
		hash.Add("easetype", iTween.EaseType.easeInOutQuad);
		iTween.RotateTo(boilerPiece.gameObject, hash);
		hash.Clear();
		
		hash.Add("position", emblemCameraGoTo.position);
		hash.Add("delay", 6);
		hash.Add("time", 6);
		hash.Add("easetype", iTween.EaseType.easeInOutQuad);
		iTween.MoveTo(boilerExitCamera.gameObject, hash);
		hash.Clear();
		
		// A Transform as the rotation target makes the camera turn to that transform's
		// orientation.
		hash.Add("rotation", emblemCameraGoTo);
		hash.Add("delay", 6);
		hash.Add("time", 10);
		hash.Add("easetype", iTween.EaseType.easeInOutQuad);
		iTween.RotateTo(boilerExitCamera.gameObject, hash);
		hash.Clear();
		
		hash.Add("from", 0);
		hash.Add("to", 1);
		hash.Add("delay", 12);
		hash.Add("time", 2);
		hash.Add("onupdatetarget", gameObject);
		hash.Add("onupdate", "BoilerLightUpdate");
		iTween.ValueTo(gameObject, hash);
		hash.Clear();
		
		// Moves this object onto its own position; only the delay matters, so BoilerFinished fires
		// at 17.5 plus 0.1 seconds.
		hash.Add("position", transform.position);
		hash.Add("delay", 17.5f);
		hash.Add("time", 0.1f);
		hash.Add("oncomplete", "BoilerFinished");
		hash.Add("oncompletetarget", gameObject);
		iTween.MoveTo(gameObject, hash);
		hash.Clear();
		
		hash.Add("rotation", transform.rotation);
		hash.Add("delay", 4.5f);
		hash.Add("time", 0.1f);
		hash.Add("oncomplete", "BoilerPortraitLightOff");
		hash.Add("oncompletetarget", gameObject);
		iTween.RotateTo(gameObject, hash);
	}
	
	/// <summary>
	/// Called each frame by the ValueTo with progress from 0 to 1; range goes 10 to 0, e.g.
	/// progress 0.5 gives 5.
	/// </summary>
	private void BoilerLightUpdate(float progress)
	{
		//0 = full, 1 = nothin.
		boilerLight1.range = Mathf.Lerp(10, 0, progress);
		boilerLight2.range = Mathf.Lerp(10, 0, progress);
	}
	
	private void BoilerPortraitLightOff()
	{
		boilerPortraitLight.enabled = false;
	}
	
	/// <summary>
	/// Persists the boiler win in both the static flag and P31Prefs. With the mirror level also
	/// beaten, the sum is 2 and the elevator FSM takes over; otherwise control goes back to the
	/// player.
	/// </summary>
	private void BoilerFinished()
	{
		boilerExitCamera.enabled = false;
		MultiResUIHandler.inCutscene = false;
		GameSaveState.beatenBoilerLevel = 1;
		P31Prefs.SetInt("BeatenBoilerLevel", 1);
		MultiResUIHandler.gotBoilerPiece = false;
		//if we've beaten both levels, let's begin the elevator cutscene
		if(GameSaveState.beatenMirrorLevel + GameSaveState.beatenBoilerLevel == 2)
		{
			elevatorDownCutscene.enabled = true;
		}
		//otherwise, just let us play around for a while
		else
		{
			GameObject.Find("SpriteManagerCamera").GetComponent<Camera>().enabled = true;
			// The swap camera is placed at the exit camera's end pose so the hand-off continues
			// from the last cutscene frame.
			myPlayer.GetComponent<PlayerRelativeControlDSLockon>().swapCamera.transform.position = emblemCameraGoTo.position;
			myPlayer.GetComponent<PlayerRelativeControlDSLockon>().swapCamera.transform.rotation = emblemCameraGoTo.rotation;
			
			myPlayer.GetComponent<PlayerRelativeControlDSLockon>().swapFromCutscene = true;
			myPlayer.GetComponent<PlayerRelativeControlDSLockon>().SwapCamera();
			if(printFragmentObjective == true)
			{
				ObjectiveManager.SetObjective(2, 2, 1);
				ObjectiveManager.DisplayObjective(2, 2);
				ObjectiveManager.Save();
			}
		}
	}
	
	/// <summary>
	/// Same sequence and timings as BoilerPieceCutscene, driven by the mirror objects and ending in
	/// MirrorFinished.
	/// </summary>
	private void MirrorPieceCutscene()
	{
		myPlayer.transform.position = playerDropMirror.position;
		myPlayer.transform.rotation = playerDropMirror.rotation;
		
		mirrorExitCamera.enabled = true;
		myPlayer.BroadcastMessage("DisableAllCameras", SendMessageOptions.DontRequireReceiver);
		MultiResUIHandler.inCutscene = true;
		//make sure we're off universal cameras
		GameObject.Find("SpriteManagerCamera").GetComponent<Camera>().enabled = false;
		myPlayer.SendMessage("Freeze");
		
		mirrorLight1.enabled = true;
		mirrorLight2.enabled = true;
		
		Hashtable hash = new Hashtable();
		hash.Add("path", mirrorPiecePath);
		hash.Add("delay", 4);
		hash.Add("time", 10);
		hash.Add("easetype", iTween.EaseType.easeInOutQuad);
		mirrorPiece.transform.position = mirrorPiecePath[0].position;
		mirrorPiece.transform.eulerAngles= new Vector3(0, 1200, 0);
		iTween.MoveTo(mirrorPiece.gameObject, hash);
		hash.Clear();
		
		hash.Add("rotation", new Vector3(0, -2160, 0));
		hash.Add("delay", 4);
		hash.Add("time", 10);
		hash.Add("easetype", iTween.EaseType.easeInOutQuad);
		iTween.RotateTo(mirrorPiece.gameObject, hash);
		hash.Clear();
		
		hash.Add("position", emblemCameraGoTo.position);
		hash.Add("delay", 6);
		hash.Add("time", 6);
		hash.Add("easetype", iTween.EaseType.easeInOutQuad);
		iTween.MoveTo(mirrorExitCamera.gameObject, hash);
		hash.Clear();
		
		hash.Add("rotation", emblemCameraGoTo);
		hash.Add("delay", 6);
		hash.Add("time", 10);
		hash.Add("easetype", iTween.EaseType.easeInOutQuad);
		iTween.RotateTo(mirrorExitCamera.gameObject, hash);
		hash.Clear();
		
		hash.Add("from", 0);
		hash.Add("to", 1);
		hash.Add("delay", 12);
		hash.Add("time", 2);
		hash.Add("onupdatetarget", gameObject);
		hash.Add("onupdate", "MirrorLightUpdate");
		iTween.ValueTo(gameObject, hash);
		hash.Clear();
		
		hash.Add("position", transform.position);
		hash.Add("delay", 17.5f);
		hash.Add("time", 0.1f);
		hash.Add("oncomplete", "MirrorFinished");
		hash.Add("oncompletetarget", gameObject);
		iTween.MoveTo(gameObject, hash);
		hash.Clear();
		
		hash.Add("rotation", transform.rotation);
		hash.Add("delay", 4.5f);
		hash.Add("time", 0.1f);
		hash.Add("oncomplete", "MirrorPortraitLightOff");
		hash.Add("oncompletetarget", gameObject);
		iTween.MoveTo(gameObject, hash);
	}
	
	/// <summary>
	/// Same mapping as BoilerLightUpdate: progress 0.25 gives range 7.5.
	/// </summary>
	private void MirrorLightUpdate(float progress)
	{
		//0 = full, 1 = nothin.
		mirrorLight1.range = Mathf.Lerp(10, 0, progress);
		mirrorLight2.range = Mathf.Lerp(10, 0, progress);
	}
	
	private void MirrorPortraitLightOff()
	{
		mirrorPortraitLight.enabled = false;
	}
	
	/// <summary>
	/// Mirror counterpart of BoilerFinished; whichever of the two finishes second starts the
	/// elevator cutscene.
	/// </summary>
	private void MirrorFinished()
	{
		mirrorExitCamera.enabled = false;
		MultiResUIHandler.inCutscene = false;
		GameSaveState.beatenMirrorLevel = 1;
		P31Prefs.SetInt("BeatenMirrorLevel", 1);
		MultiResUIHandler.gotMirrorPiece = false;
		//if we've beaten both levels, let's begin the elevator cutscene
		if(GameSaveState.beatenMirrorLevel + GameSaveState.beatenBoilerLevel == 2)
		{
			elevatorDownCutscene.enabled = true;
		}
		//otherwise, just let us play around for a while
		else
		{
			GameObject.Find("SpriteManagerCamera").GetComponent<Camera>().enabled = true;
			myPlayer.GetComponent<PlayerRelativeControlDSLockon>().swapCamera.transform.position = emblemCameraGoTo.position;
			myPlayer.GetComponent<PlayerRelativeControlDSLockon>().swapCamera.transform.rotation = emblemCameraGoTo.rotation;
			myPlayer.GetComponent<PlayerRelativeControlDSLockon>().swapFromCutscene = true;
			
			myPlayer.GetComponent<PlayerRelativeControlDSLockon>().SwapCamera();
			if(printFragmentObjective == true)
			{
				ObjectiveManager.SetObjective(2, 2, 1);
				ObjectiveManager.DisplayObjective(2, 2);
				ObjectiveManager.Save();
			}
		}
	}
	
	/// <summary>
	/// Three tweens started together act as a timeline: doors open when the camera arrives at 7
	/// seconds, FinishCutscene returns control at 10, and SpawnDudes starts the fight at 10.5.
	/// </summary>
	private void ElevatorDownCutscene()
	{
		MultiResUIHandler.inCutscene = true;
		//turn the camera on
		elevatorDownCamera.enabled = true;
		
		Hashtable hash = new Hashtable();
		hash.Add("position", elevatorDownCameraGoTo.position);
		hash.Add("time", 7);
		hash.Add("easetype", iTween.EaseType.easeInOutQuad);
		hash.Add("oncompletetarget", gameObject);
		hash.Add("oncomplete", "OpenElevatorDoors");
		iTween.MoveTo(elevatorDownCamera.gameObject, hash);
		hash.Clear();
		
		hash.Add("rotation", transform.rotation);
		hash.Add("time", 10);
		hash.Add("oncompletetarget", gameObject);
		hash.Add("oncomplete", "FinishCutscene");
		iTween.RotateTo(gameObject, hash);
		hash.Clear();
		
		hash.Add("rotation", elevatorDownCameraGoTo.rotation);
		hash.Add("time", 10.5f);
		hash.Add("oncompletetarget", gameObject);
		hash.Add("oncomplete", "SpawnDudes");
		iTween.RotateTo(elevatorDownCameraGoTo.gameObject, hash);
	}
	
	private void OpenElevatorDoors()
	{
		elevatorDoorLeft.animation.Play();
		elevatorDoorRight.animation.Play();
	}
	
	/// <summary>
	/// Spawners run first so that FindObjectsOfType, which returns active objects only, picks up
	/// the freshly spawned minions.
	/// </summary>
	private void SpawnDudes()
	{
		//trigger all the spawnpoints
		foreach(MinionSpawnPoint spawner in spawners)
		{
			spawner.LobbySpawn();
		}
		
		dudesWotNeedToBeDead = FindObjectsOfType(typeof(MinionAI)) as MinionAI[];
		// Activated after the search, so the laser bot is tracked only through its own field and
		// counted by Update once destroyed.
		laserBotWotNeedsDead.SetActiveRecursively(true);
		
		fightingMinions = true;
		GameSaveState.fightingLobbyMinions = 1;
		P31Prefs.SetInt("FightingLobbyMinions", 1);
	}
	
	/// <summary>
	/// Hands the player's swap camera the elevator camera's pose before the swap, as the piece
	/// cutscenes do with emblemCameraGoTo.
	/// </summary>
	private void FinishCutscene()
	{
		MultiResUIHandler.inCutscene = false;
		elevatorDownCamera.enabled = false;
		GameObject.Find("SpriteManagerCamera").GetComponent<Camera>().enabled = true;
		myPlayer.GetComponent<PlayerRelativeControlDSLockon>().swapCamera.transform.position = elevatorDownCamera.transform.position;
		myPlayer.GetComponent<PlayerRelativeControlDSLockon>().swapCamera.transform.rotation = elevatorDownCamera.transform.rotation;
		
		myPlayer.GetComponent<PlayerRelativeControlDSLockon>().swapFromCutscene = true;
		myPlayer.GetComponent<PlayerRelativeControlDSLockon>().SwapCamera();
	}
	
	/// <summary>
	/// Reached two seconds after Update counts three kills. The lobby piece grows from 0.5 to about
	/// 2.45, spins and moves to lobbyPieceGoTo between 2 and 7 seconds, while the lights rise from
	/// 2 to 6 and then call CameraToLobbyPartTwo.
	/// </summary>
	private void CameraToLobbyShot()
	{
		myPlayer.BroadcastMessage("DisableAllCameras", SendMessageOptions.DontRequireReceiver);
		MultiResUIHandler.inCutscene = true;
		//make sure we're off universal cameras
		GameObject.Find("SpriteManagerCamera").GetComponent<Camera>().enabled = false;
		myPlayer.SendMessage("Freeze");
		
		lobbyPieceCamera.enabled = true;
		
		// Scale and position are reset first so the grow-and-move tweens start from the spawn
		// point at half size.
		lobbyPiece.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		lobbyPiece.transform.position = lobbyPieceSpawn.position;
		
		lobbyLight1.enabled = true;
		lobbyLight2.enabled = true;
		
		Hashtable hash = new Hashtable();
		hash.Add("scale", new Vector3(2.448515f, 2.448515f, 2.448515f));
		hash.Add("delay", 2);
		hash.Add("time", 5);
		iTween.ScaleTo(lobbyPiece, hash);
		hash.Clear();
		
		hash.Add("rotation", new Vector3(0, 2160, 0));
		hash.Add("delay", 2);
		hash.Add("time", 17);
		iTween.RotateTo(lobbyPiece, hash);
		hash.Clear();
		
		hash.Add("position", lobbyPieceGoTo.position);
		hash.Add("delay", 2);
		hash.Add("time", 5);
		iTween.MoveTo(lobbyPiece, hash);
		hash.Clear();
		
		hash.Add("from", 0);
		hash.Add("to", 1);
		hash.Add("delay", 2);
		hash.Add("time", 4);
		hash.Add("onupdatetarget", gameObject);
		hash.Add("onupdate", "LobbyLightStartup");
		hash.Add("oncomplete", "CameraToLobbyPartTwo");
		hash.Add("oncompletetarget", gameObject);
		iTween.ValueTo(gameObject, hash);
		hash.Clear();
	}
	
	/// <summary>
	/// Second stage, timed from its own start: camera moves and turns from 2 to 7 seconds, lights
	/// fade from 5 to 7, the piece returns to this object from 1 to 7, and LobbyFinished runs at
	/// 10.5.
	/// </summary>
	private void CameraToLobbyPartTwo()
	{
		Debug.Log("FUYDFVIJODE");
		Hashtable hash = new Hashtable();
		hash.Add("position", lobbyPieceCameraGoTo.position);
		hash.Add("delay", 2);
		hash.Add("time", 5);
		iTween.MoveTo(lobbyPieceCamera.gameObject, hash);
		hash.Clear();
		
		hash.Add("rotation", lobbyPieceCameraGoTo);
		hash.Add("delay", 2);
		hash.Add("time", 5);
		iTween.RotateTo(lobbyPieceCamera.gameObject, hash);
		hash.Clear();
		
		hash.Add("from", 0);
		hash.Add("to", 1);
		hash.Add("delay", 5);
		hash.Add("time", 2);
		hash.Add("onupdatetarget", gameObject);
		hash.Add("onupdate", "LobbyLightUpdate");
		iTween.ValueTo(gameObject, hash);
		hash.Clear();
		
		// A zero-distance move used as a 10.5-second timer for LobbyFinished.
		hash.Add("position", transform.position);
		hash.Add("time", 10.5f);
		hash.Add("oncomplete", "LobbyFinished");
		hash.Add("oncompletetarget", gameObject);
		iTween.MoveTo(gameObject, hash);
		hash.Clear();
		
		hash.Add("position", transform.position);
		hash.Add("delay", 1);
		hash.Add("time", 6);
		iTween.MoveTo(lobbyPiece.gameObject, hash);
		hash.Clear();
	}
	
	/// <summary>
	/// Ends the lobby reveal: control goes back from the lobby camera's pose, the office trigger is
	/// switched on, and the win is saved with the fight flag cleared, so Start later opens the
	/// doors and skips SpawnDudes.
	/// </summary>
	private void LobbyFinished()
	{
		//play the elevator open animation real quick
		elevatorDoors.Play("LobbyElevatorOpen");
		
		MultiResUIHandler.inCutscene = false;
		lobbyPieceCamera.enabled = false;
		GameObject.Find("SpriteManagerCamera").GetComponent<Camera>().enabled = true;
		myPlayer.GetComponent<PlayerRelativeControlDSLockon>().swapCamera.transform.position = lobbyPieceCamera.transform.position;
		myPlayer.GetComponent<PlayerRelativeControlDSLockon>().swapCamera.transform.rotation = lobbyPieceCamera.transform.rotation;
		myPlayer.GetComponent<PlayerRelativeControlDSLockon>().swapFromCutscene = true;
		
		myPlayer.GetComponent<PlayerRelativeControlDSLockon>().SwapCamera();
		
		//turn on our trigger to enter the office
		goToOfficeTrigger.active = true;
		
		elevatorLight.enabled = true;
		GameSaveState.beatLobbyMinions = 1;
		P31Prefs.SetInt("BeatLobbyMinions", 1);
		GameSaveState.fightingLobbyMinions = 0;
		P31Prefs.SetInt("FightingLobbyMinions", 0);
		ObjectiveManager.SetObjective(2, 3, 1);
		ObjectiveManager.DisplayObjective(2, 3);
	}
	
	private void LobbyLightUpdate(float progress)
	{
		//0 = full, 1 = nothin.
		lobbyLight1.range = Mathf.Lerp(10, 0, progress);
		lobbyLight2.range = Mathf.Lerp(10, 0, progress);
	}
	
	/// <summary>
	/// Inverse of LobbyLightUpdate: range climbs 0 to 10, so progress 0.25 gives 2.5.
	/// </summary>
	private void LobbyLightStartup(float progress)
	{
		//0 = full, 1 = nothin.
		lobbyLight1.range = Mathf.Lerp(0, 10, progress);
		lobbyLight2.range = Mathf.Lerp(0, 10, progress);
	}
	
    /// <summary>
    /// Editor-only drawing of both fragment paths, to check the node order that MoveTo follows.
    /// </summary>
    private void OnDrawGizmos()
    {
        iTween.DrawPathGizmos(boilerPiecePath, Color.green);
        iTween.DrawPathGizmos(mirrorPiecePath, Color.green);
    }
}
