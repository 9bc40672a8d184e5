using UnityEngine;
using System.Collections;

/**
 * TRIGGERED SPECIFICALLY FOR THE BOILER/MIRROR PUZZLES, SPAWNS THEIR LITTLE SYMBOLS
 */

public class PieceTrigger : MonoBehaviour
{
	public Camera myCamera; // reference to camera that looks at player after getting piece
	public ObjectRotator piece; // reference to piece itself (the object)
	public Transform sidGoTo; // point that Sidney will go to to get the object

	// particle emitters that will emit emblem groups, assigned before opening specific door
	public ParticleEmitter emblemParticles; 
	public bool isMirrorLevel;

	private bool triggered = false;

	public GUITexture whiteBox;

	void OnTriggerEnter( Collider collider )
	{
		// turning player around and starting cutscene, activating emitters
		if(collider.tag == "Player" && !triggered)
		{
			// Set before anything else so a second Player contact during the cutscene cannot
			// restart the tweens or the camera fade.
			triggered = true;
			// turning player around to face object
			collider.transform.position = sidGoTo.position;
			collider.transform.rotation = sidGoTo.rotation;
			// disabling other cameras
			collider.gameObject.BroadcastMessage( "DisableAllCameras", SendMessageOptions.DontRequireReceiver );
			MultiResUIHandler.inCutscene = true;

			// Looked up by name each time, so the scene must hold an object called
			// SpriteManagerCamera with a Camera, or this line throws.
			GameObject.Find ("SpriteManagerCamera").GetComponent<Camera>().enabled = false;
			collider.gameObject.SendMessage ("Freeze");
			myCamera.enabled = true;
			emblemParticles.enabled = true;
			// One Hashtable is reused for both tweens and cleared in between, so keys from the
			// spin tween do not leak into the fade.
			Hashtable argz = new Hashtable();
			argz.Add( "delay", 0 );
			argz.Add( "from", 0f );
			argz.Add( "to", 1f );
			argz.Add( "time", 10 );
			argz.Add( "onupdatetarget", gameObject );
			argz.Add ("onupdate", "SpinFaster" );
			iTween.ValueTo( gameObject, argz );
			argz.Clear();

			// The fade starts at 7 s and runs 5 s, so the lobby loads about 12 s after entry, 2 s
			// after the 10 s spin tween ends.
			argz.Add( "delay", 7 );
			argz.Add( "amount", 1 );
			argz.Add( "time", 5f );
			argz.Add( "oncompletetarget", gameObject );
			argz.Add( "oncomplete", "LoadLobbyLevel" );
			argz.Add( "easetype", "linear" );
			iTween.CameraFadeAdd( whiteBox.texture as Texture2D );
			iTween.CameraFadeTo( argz );
		}
	}

	public void SpinFaster( float val )
	{
		// Lerp(0, 1, val) is just val for val in 0..1, so the spin speed climbs from 36 to 1666
		// and particle size from 0.25 to 2.75.
		piece.ySpeed = 36 + Mathf.Lerp( 0, 1, val ) * 1630;
		emblemParticles.minSize = 0.25f + Mathf.Lerp( 0, 1, val ) * 2.5f;
		emblemParticles.maxSize = 0.25f + Mathf.Lerp( 0, 1, val ) * 2.5f;
	}

	public void LoadLobbyLevel()
	{
		// The checkpoint is reset to 0 before the lobby loads, so the player does not resume at a
		// checkpoint of the finished level.
		CheckpointManager.currentCheckpoint = 0;
		GameSaveState.SetLastCheckpoint( 0 );
		MultiResUIHandler.inCutscene = false;
		// Both branches load the same lobby; they differ only in the objective indices and which
		// piece flag is set.
		if(isMirrorLevel)
		{
			ObjectiveManager.SetObjective(4, -1, 3);
			MultiResUIHandler.gotMirrorPiece = true; // kind of remundant because INGAMEMENU existing now
			LevelTransition.LoadLevel( "JupiterLobby4" );
		}
		else
		{
			ObjectiveManager.SetObjective(3, -1, 3);
			ObjectiveManager.SetObjective(3, 0, 3);
			MultiResUIHandler.gotBoilerPiece = true;
			LevelTransition.LoadLevel( "JupiterLobby4" );
		}
	}
}
