/*
 * The first qualifying player entry teleports the player to sidGoTo and switches to myCamera. It
 * then tweens the camera, animates a vortex effect and fades out before loading the mirror or
 * boiler level.
 */
using UnityEngine;
using System.Collections;

public class LobbyPortraitTrigger : MonoBehaviour {
	
	public Camera myCamera;
	private bool triggered;
	public Transform cameraGoTo;
	public Transform sidGoTo;
	
	public VortexEffect vortex;
	
	public bool isMirrorLevel;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerEnter(Collider collider){
		bool usableTrigger = false;
		
		// The trigger works only for a level not yet beaten whose piece has not been collected;
		// isMirrorLevel picks which level's state is checked.
		if(isMirrorLevel && GameSaveState.beatenMirrorLevel == 0 && !MultiResUIHandler.gotMirrorPiece){usableTrigger=true;}
		if(!isMirrorLevel && GameSaveState.beatenBoilerLevel == 0 && !MultiResUIHandler.gotBoilerPiece){usableTrigger=true;}
		
		if(!triggered && collider.tag == "Player" && usableTrigger){
			triggered = true;
			myCamera.enabled = true;
			vortex.enabled = true;
			
			collider.transform.position = sidGoTo.position;
			collider.transform.rotation = sidGoTo.rotation;
			
			collider.gameObject.BroadcastMessage("DisableAllCameras", SendMessageOptions.DontRequireReceiver);
			MultiResUIHandler.inCutscene = true;
			GameObject.Find("SpriteManagerCamera").GetComponent<Camera>().enabled = false;
			collider.gameObject.SendMessage("Freeze");
			
			// Timeline: the camera moves and rotates from 2 s to 7 s, and the vortex values run
			// from 3 s to 10 s. The fade starts at 7 s and ends at 10.5 s, when it calls
			// LoadPictureLevel.
			Hashtable ht = new Hashtable();
			ht.Add("position", cameraGoTo.position);
			ht.Add("time", 5);
			ht.Add("delay",2);
			iTween.MoveTo(myCamera.gameObject, ht);
			ht.Clear();
			
			ht.Add("rotation", cameraGoTo.eulerAngles);
			ht.Add("time", 5);
			ht.Add("delay",2);
			ht.Add("oncompletetarget",this.gameObject);
			iTween.RotateTo(myCamera.gameObject, ht);
			
			ht.Clear();
			
			ht.Add("delay",3);
			ht.Add("from", 0.0f);
			ht.Add("to", 1.0f);
			ht.Add("time", 7);
			ht.Add("onupdatetarget",this.gameObject);
			ht.Add("onupdate","ProcessValues");
			
			iTween.ValueTo(gameObject, ht);
			
			ht.Clear();
			
			ht.Add("delay",7);
			ht.Add("amount",1);
			ht.Add("time", 3.5f);
			ht.Add("oncompletetarget",this.gameObject);
			ht.Add("oncomplete","LoadPictureLevel");
			ht.Add("easetype","linear");
			
			iTween.CameraFadeAdd(MultiResUIHandler.cameraFade);	
			iTween.CameraFadeTo(ht);
		}
	}
	
	/// <summary>
	/// val runs from 0 to 1. At val 0.5 the angle is 180, each radius is 0.375 and the field of
	/// view is 32.5, down from 40.
	/// </summary>
	public void ProcessValues(float val){
		vortex.angle = Mathf.Lerp(0.0f, 1.0f, val) * 360.0f;
		
		vortex.radius.x = Mathf.Lerp(0.0f, 1.0f, val) * 0.75f;
		vortex.radius.y = Mathf.Lerp(0.0f, 1.0f, val) * 0.75f;
		
		myCamera.fieldOfView = 40.0f - Mathf.Lerp(0.0f, 1.0f, val) * 15.0f;
	}
	
	/// <summary>
	/// The cutscene flag is cleared before the scene changes.
	/// </summary>
	public void LoadPictureLevel(){
		MultiResUIHandler.inCutscene = false;
		if(isMirrorLevel){
			LevelTransition.LoadLevel("Mirror_Room_5");}
		else{
			LevelTransition.LoadLevel("BoilerRoom2_Sounds");
		}
	}
}
