/*
 * Runs a scripted cutscene the first time the player enters this trigger. First it removes minions
 * past z = 2740, swaps to the cutscene camera and freezes the player. Then it plays timed camera
 * tweens, animations and sounds, and hands the view back to the player's swap camera. Last, it
 * sends FakeTrigger to PUTSIDHERE. The single Hashtable ht is reused for every iTween call and
 * must be cleared between uses.
 */
using UnityEngine;
using System.Collections;

public class AlleyBusBlock : MonoBehaviour {

	public Animation[] thingsWotToDo;
	
	public Animation brainMesh;
	public Animation brainParent;	
	
	public RocketFanSpawner rocketSpawner;
	private bool triggered;
	
	private Camera myCam;		
	public Camera cutsceneCam;
	public Transform cameraZoomGoto;
	public Transform backupGoto;
	Hashtable ht = new Hashtable();
	
	private PlayerRelativeControlDSLockon player;
	
	private bool waitingForItween;
	
	public AudioClip[] clips;
	
	public Transform PUTSIDHERE;  
	// Use this for initialization
	void Start () {
		// The player is looked up twice, once by type and once by the "Player" object name; both
		// lookups must find the same object for the cutscene to work.
		player = (PlayerRelativeControlDSLockon)FindObjectOfType(typeof(PlayerRelativeControlDSLockon));
		myCam = GameObject.Find("Player").GetComponent<PlayerRelativeControlDSLockon>().myCamera;
	}
	
	
	
	public void OnTriggerEnter(Collider collider){
		if(!triggered){
			if(collider.tag=="Player"){
				triggered = true;	
				StartCoroutine(PlayThinger());
			}
		}
	}
	
	void ResetCamera(){
		myCam.transform.localEulerAngles = Vector3.zero;
	}
	
	IEnumerator PlayThinger(){
		// Only minions beyond z = 2740 are destroyed; minions nearer than that stay in the scene.
		MinionAI[] bros = FindObjectsOfType(typeof(MinionAI)) as MinionAI[];
		foreach(MinionAI bro in bros){
			if(bro.transform.position.z > 2740.0f){
				Destroy(bro.gameObject);
			}
		}
		cutsceneCam.enabled = true;
		player.BroadcastMessage("DisableAllCameras", SendMessageOptions.DontRequireReceiver);
		MultiResUIHandler.inCutscene = true;
		GameObject.Find("SpriteManagerCamera").GetComponent<Camera>().enabled = false;
		player.transform.eulerAngles = new Vector3(0.0f, 270.0f, 0.0f);
		player.SendMessage("Freeze", SendMessageOptions.DontRequireReceiver);	
		// The cutscene camera is enabled and the player is frozen before this wait, so the two
		// seconds pass on the fixed shot.
		yield return new WaitForSeconds(2.0f);
		
			ht.Add("position", cameraZoomGoto);
			ht.Add("time", 1.0f);
			ht.Add("easetype", iTween.EaseType.linear);
			iTween.MoveTo(cutsceneCam.gameObject, ht);
		// Hashtable.Add throws on a key that is already present, so ht has to be cleared before
		// the next tween reuses the keys.
		ht.Clear();
		ht.Add("rotation", cameraZoomGoto);
		ht.Add("time", 1.0f);
		ht.Add("easetype", iTween.EaseType.linear);
		iTween.RotateTo(cutsceneCam.gameObject, ht);
		ht.Clear();
		foreach(Animation anim in thingsWotToDo){
		    anim.Play();
		}
		brainMesh.CrossFade("liftFrontObjects");
		
		// clips must hold at least two entries, because clips[1] is played later.
		audio.PlayOneShot(clips[0]);
		brainMesh.CrossFadeQueued("idle", 0.2f, QueueMode.CompleteOthers);
		yield return new WaitForSeconds(1.0f);
		
		// This moves the object to the position it already has, with ignoretimescale set. That
		// makes it a two-second real-time timer that ends by calling iTweenFinish.
		ht.Add("position", transform.position);
		ht.Add("time", 2.0f);
		ht.Add("ignoretimescale", true);
		ht.Add("oncomplete", "iTweenFinish");
		ht.Add("oncompletetarget", this.gameObject);
		iTween.MoveTo(this.gameObject, ht);
		
		// The near-zero time scale all but freezes the game while the real-time tween runs. The
		// loop yields until iTweenFinish clears waitingForItween, and then normal speed is
		// restored.
		Time.timeScale = 0.0000001f;
		waitingForItween = true;
		while(waitingForItween){
			yield return 0;
		}
		Time.timeScale = 1.0f;
		ht.Clear();
		ht.Add("position", backupGoto);
			ht.Add("time", 2.0f);
			ht.Add("easetype", iTween.EaseType.linear);
			iTween.MoveTo(cutsceneCam.gameObject, ht);
		ht.Clear();
		ht.Add("rotation", backupGoto);
		ht.Add("time", 2.0f);
		ht.Add("easetype", iTween.EaseType.linear);
		iTween.RotateTo(cutsceneCam.gameObject, ht);
		yield return new WaitForSeconds(2.3f);
		
		brainMesh.CrossFade("throwRight");
		brainMesh.CrossFadeQueued("idle", 0.2f, QueueMode.CompleteOthers);
		yield return new WaitForSeconds(1.6f);
		ht.Clear();
		ht.Add("amount", new Vector3(10.0f,0.0f,10.0f));
		ht.Add("time", 1.0f);
		iTween.ShakeRotation(cutsceneCam.gameObject, ht);
		
		audio.PlayOneShot(clips[1]);
		yield return new WaitForSeconds(1.5f);
		brainParent.Play();
		ht.Clear();
		ht.Add("delay", 0.75f);
		ht.Add("y", -0.25f);
		ht.Add("time", 3);
		// iTween's RotateBy counts in whole turns, so y = -0.25 turns the camera 90 degrees over 3
		// seconds, starting after 0.75 seconds.
		iTween.RotateBy(cutsceneCam.gameObject, ht);
		
		brainMesh.CrossFade("hoverBack");
		yield return new WaitForSeconds(6.0f);
		// The brain object is gone after this. The UI, the sprite camera and the player camera are
		// restored in the following steps.
		Destroy(brainParent.gameObject);
		MultiResUIHandler.inCutscene = false;
		cutsceneCam.enabled = false;
		GameObject.Find("SpriteManagerCamera").GetComponent<Camera>().enabled = true;
		// The swap camera is placed at the cutscene camera's final pose before SwapCamera runs, so
		// the view continues from where the cutscene ended.
		player.swapCamera.transform.position = cutsceneCam.transform.position;
		player.swapCamera.transform.rotation = cutsceneCam.transform.rotation;
		player.swapFromCutscene = true;
		player.SwapCamera();
		PUTSIDHERE.SendMessage("FakeTrigger", SendMessageOptions.DontRequireReceiver);
		yield return 0;
	}
	
	/// <summary>
	/// iTween calls this by name through oncomplete, which is what releases the wait loop in
	/// PlayThinger.
	/// </summary>
	public void iTweenFinish(){
		waitingForItween = false;
	}
}
