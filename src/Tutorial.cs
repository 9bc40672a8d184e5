/*
 * Runs a step-by-step tutorial as one coroutine, while OnGUI draws the prompt for whichever step
 * flag is set. The coroutine hides HUD objects, then waits for each flag to be cleared, either by
 * a GUI button or by its own checks: walking below x 404, looking at a target, defeating two
 * targets, and opening the objectives folder. Between steps it runs camera fades and teleports the
 * player. Each fade reports back through ItweenFinished. Terminate restores controls and HUD, then
 * destroys this object.
 */
using UnityEngine;
using System.Collections;

public class Tutorial : MonoBehaviour {
	bool tutorialPrompt;
	bool leftScreenPrompt;
	bool rightScreenPrompt;
	bool shootyPrompt;
	bool pistolPrompt;
	bool objPrompt;
	bool endPrompt;
	
	PlayerRelativeControlDSLockon player;
	
	/// <summary>
	/// Set before each fade and cleared by ItweenFinished; the coroutine polls it every frame.
	/// </summary>
	bool tweening;
	public Transform sidDownStairsPoint;
	public GameObject fakeBadman;
	public Transform fakeBadmanPopUp;
	public Transform fakeBadmanPopDown;
	public HPCharacter fakeRealBadman;
	public HPCharacter fakeRealBadman2;
	public Transform sidShootPoint;
	public Transform sidEndPoint;
	
	GameObject dock;
	GameObject pauseButton;
	GameObject shootButton;
	GameObject turnSid;
	
	public ObjectiveTrigger fakeObjectiveTrigger;
	// Use this for initialization
	void Start () {
		player = GameObject.Find("Player").GetComponent<PlayerRelativeControlDSLockon>();
		dock = GameObject.Find("newGUI/Gunswap");
		pauseButton = GameObject.Find("PauseButton");
		shootButton = GameObject.Find("ShootButtonGraphic");
		turnSid = GameObject.Find("TurnSid");
		GameSaveState.UpdateObjective(0, 0);
		ObjectiveManager.Reset();
		StartCoroutine(TutorialRoutine());
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void ItweenFinished(){
		tweening = false;
	}
	
	IEnumerator TutorialRoutine(){
		// One Hashtable serves every fade and is cleared after each CameraFadeTo, since
		// Hashtable.Add throws on a key that is already present.
		Hashtable ht = new Hashtable();
		// Waits one second, then hides the dock, the pause and shoot buttons, and TurnSid.
		yield return new WaitForSeconds(1f);
		dock.SetActiveRecursively(false);
		pauseButton.SetActiveRecursively(false);
		shootButton.SetActiveRecursively(false);
		turnSid.active = false;
		tutorialPrompt = true;
		// OnGUI clears this flag. YES sets leftScreenPrompt; NO calls Terminate, whose Destroy
		// ends this coroutine along with the object.
		while(tutorialPrompt){
			yield return 0;
		}
		while(leftScreenPrompt){
			// The walking step completes on the first frame the player is below x = 404.
			if(player.transform.position.x < 404f){
				leftScreenPrompt = false;
				// Movement is switched off and the player frozen before fading out. After the fade
				// back in, the view joystick is on, the player stands at sidDownStairsPoint and is
				// unfrozen.
				player.flexibleJoystick.ResetJoystick();
				player.flexibleJoystick.enabled = false;
				player.flexibleJoystick.ResetJoystick();
				player.Freeze();
				yield return new WaitForSeconds(1f);
				iTween.CameraFadeAdd(MultiResUIHandler.cameraFade);
				// Amount 1 fades the screen to fully covered over 0.5 s; the matching fade after
				// the teleport uses amount 0 to reveal it.
				ht.Add("amount", 1f);
				ht.Add("time", 0.5f);
				ht.Add("easetype", iTween.EaseType.linear);
				ht.Add("oncomplete", "ItweenFinished");
				ht.Add("oncompletetarget", gameObject);
				iTween.CameraFadeTo(ht);
				tweening = true;
				ht.Clear();
				// iTween calls ItweenFinished on this gameObject through oncompletetarget, which
				// ends this wait.
				while(tweening){
					yield return 0;
				}
				player.megaJoystick.enabled = true;
				player.megaJoystick.ResetJoystick();
				rightScreenPrompt = true;
				player.transform.position = sidDownStairsPoint.position;
				player.transform.rotation = sidDownStairsPoint.rotation;
				iTween.CameraFadeAdd(MultiResUIHandler.cameraFade);
				ht.Add("amount", 0f);
				ht.Add("time", 0.5f);
				ht.Add("easetype", iTween.EaseType.linear);
				ht.Add("oncomplete", "ItweenFinished");
				ht.Add("oncompletetarget", gameObject);
				iTween.CameraFadeTo(ht);
				tweening = true;
				ht.Clear();
				while(tweening){
					yield return 0;
				}
				player.Unfreeze();
				turnSid.active = true;
				// Moves the dummy enemy into view for the look step.
				fakeBadman.transform.position = fakeBadmanPopUp.position;
			}
			yield return 0;
		}
		
		// Holds Time.time when the view first came within 3 degrees of the enemy; 0 means not
		// aimed.
		float gotInAngleTime = 0f;
		while(rightScreenPrompt){
			Debug.Log(Vector3.Angle(fakeBadman.transform.position - player.myCamera.transform.position, player.myCamera.transform.forward));
			// The camera's forward must stay within 3 degrees of the enemy direction for over a
			// second, and looking away resets the timer. If aiming starts at t = 10.0, the step
			// ends on the first frame after t = 11.0.
			if(Vector3.Angle(fakeBadman.transform.position - player.myCamera.transform.position, player.myCamera.transform.forward) < 3f){
				if(gotInAngleTime == 0f){
					gotInAngleTime = Time.time;
				}
				if(Time.time - gotInAngleTime > 1f){
					rightScreenPrompt = false;
					player.megaJoystick.ResetJoystick();
					player.megaJoystick.enabled = false;
					player.megaJoystick.ResetJoystick();
					yield return new WaitForSeconds(1f);
					iTween.CameraFadeAdd(MultiResUIHandler.cameraFade);
					ht.Add("amount", 1f);
					ht.Add("time", 0.5f);
					ht.Add("easetype", iTween.EaseType.linear);
					ht.Add("oncomplete", "ItweenFinished");
					ht.Add("oncompletetarget", gameObject);
					iTween.CameraFadeTo(ht);
					tweening = true;
					ht.Clear();
					while(tweening){
						yield return 0;
					}
					player.transform.position = sidShootPoint.position;
					player.transform.rotation = sidShootPoint.rotation;
					iTween.CameraFadeAdd(MultiResUIHandler.cameraFade);
					ht.Add("amount", 0f);
					ht.Add("time", 0.5f);
					ht.Add("easetype", iTween.EaseType.linear);
					ht.Add("oncomplete", "ItweenFinished");
					ht.Add("oncompletetarget", gameObject);
					iTween.CameraFadeTo(ht);
					tweening = true;
					ht.Clear();
					while(tweening){
						yield return 0;
					}
					// After the fade in, the first target is activated and the dock and shoot
					// button are shown, while the pause button stays hidden.
					fakeRealBadman.gameObject.SetActiveRecursively(true);
					shootyPrompt = true;
					dock.SetActiveRecursively(true);
					pauseButton.SetActiveRecursively(false);
					shootButton.SetActiveRecursively(true);
					player.megaJoystick.enabled = true;
					player.megaJoystick.ResetJoystick();
				}
			}else{
				gotInAngleTime = 0f;
			}
			yield return 0;
		}
		while(shootyPrompt){
			// Polls the first target's health. At zero or below, the target is destroyed, the
			// screen fades, and a second target is activated.
			if(fakeRealBadman.health <= 0){
				player.megaJoystick.ResetJoystick();
				player.megaJoystick.enabled = false;
				player.megaJoystick.ResetJoystick();
				shootyPrompt = false;
				Destroy(fakeRealBadman.gameObject);
				yield return new WaitForSeconds(1f);
				iTween.CameraFadeAdd(MultiResUIHandler.cameraFade);
				ht.Add("amount", 1f);
				ht.Add("time", 0.5f);
				ht.Add("easetype", iTween.EaseType.linear);
				ht.Add("oncomplete", "ItweenFinished");
				ht.Add("oncompletetarget", gameObject);
				iTween.CameraFadeTo(ht);
				tweening = true;
				ht.Clear();
				while(tweening){
					yield return 0;
				}
				player.transform.position = sidShootPoint.position;
				player.transform.rotation = sidShootPoint.rotation;
				iTween.CameraFadeAdd(MultiResUIHandler.cameraFade);
				ht.Add("amount", 0f);
				ht.Add("time", 0.5f);
				ht.Add("easetype", iTween.EaseType.linear);
				ht.Add("oncomplete", "ItweenFinished");
				ht.Add("oncompletetarget", gameObject);
				iTween.CameraFadeTo(ht);
				tweening = true;
				ht.Clear();
				while(tweening){
					yield return 0;
				}
				fakeRealBadman2.gameObject.SetActiveRecursively(true);
				player.megaJoystick.enabled = true;
				player.megaJoystick.ResetJoystick();
				// Empties the M16's ammo and clip, matching the pistol prompt's instruction to
				// swap weapons.
				pistolPrompt = true;
				((M16)Object.FindObjectOfType(typeof(M16))).currentAmmo = 0;
				((M16)Object.FindObjectOfType(typeof(M16))).leftInClip = 0;
			}
			yield return 0;
		}
		while(pistolPrompt){
			if(fakeRealBadman2.health <= 0f){
				player.megaJoystick.ResetJoystick();
				player.megaJoystick.enabled = false;
				player.megaJoystick.ResetJoystick();
				Destroy(fakeRealBadman2.gameObject);
				// After the second target falls, the M16 is refilled to 150 ammo with 30 in the
				// clip, before the fade.
				pistolPrompt = false;
				((M16)Object.FindObjectOfType(typeof(M16))).currentAmmo = 150;
				((M16)Object.FindObjectOfType(typeof(M16))).leftInClip = 30;
				yield return new WaitForSeconds(1f);
				iTween.CameraFadeAdd(MultiResUIHandler.cameraFade);
				ht.Add("amount", 1f);
				ht.Add("time", 0.5f);
				ht.Add("easetype", iTween.EaseType.linear);
				ht.Add("oncomplete", "ItweenFinished");
				ht.Add("oncompletetarget", gameObject);
				iTween.CameraFadeTo(ht);
				tweening = true;
				ht.Clear();
				while(tweening){
					yield return 0;
				}
				player.transform.position = sidEndPoint.position;
				player.transform.rotation = sidEndPoint.rotation;
				iTween.CameraFadeAdd(MultiResUIHandler.cameraFade);
				ht.Add("amount", 0f);
				ht.Add("time", 0.5f);
				ht.Add("easetype", iTween.EaseType.linear);
				ht.Add("oncomplete", "ItweenFinished");
				ht.Add("oncompletetarget", gameObject);
				iTween.CameraFadeTo(ht);
				tweening = true;
				ht.Clear();
				while(tweening){
					yield return 0;
				}
				// The pause button, hidden until now, returns for the objectives step.
				pauseButton.SetActiveRecursively(true);
			}
			yield return 0;
		}
		// Fires the objective trigger, then shows the objectives prompt seven seconds later.
		fakeObjectiveTrigger.FakeTrigger();
		yield return new WaitForSeconds(7f);
		objPrompt = true;
		// Waits while the game is paused or while objectiveOpenedFolder is still 0.
		while(MultiResUIHandler.isPaused || GameSaveState.objectiveOpenedFolder == 0){
			yield return 0;
		}
		objPrompt = false;
		endPrompt = true;
		// Cleared by the FINISH button in OnGUI.
		while(endPrompt){
			yield return 0;
		}
		player.flexibleJoystick.enabled = true;
		player.megaJoystick.enabled = true;
		player.megaJoystick.ResetJoystick();
		Terminate();
		yield return 0;
	}
	
	/// <summary>
	/// Each step clears its own flag before the next one is set, so one prompt shows at a time.
	/// </summary>
	void OnGUI () {
		if(tutorialPrompt){
			// Labels are 400 wide, centred horizontally and placed 150 pixels above the centre; on
			// 1024x768 that puts them at x 312, y 234.
			GUI.Label(new Rect((Screen.width / 2) - 200, (Screen.height / 2) - 150, 400, 40), "Welcome to M.U.S.E.\nWould you like to play a tutorial to orient yourself with the controls?");
			if(GUI.Button(new Rect((Screen.width / 2)-150, (Screen.height / 2) + 60, 100, 60), "YES")){
				player.flexibleJoystick.enabled = true;
				tutorialPrompt = false;
				leftScreenPrompt = true;
			}
			// NO skips the tutorial while the coroutine is still waiting on tutorialPrompt.
			if(GUI.Button(new Rect((Screen.width / 2)+50, (Screen.height / 2) + 60, 100, 60), "NO")){
				tutorialPrompt = false;
				Terminate();
			}
		}
		if(leftScreenPrompt){
			GUI.Label(new Rect((Screen.width / 2) - 200, (Screen.height / 2) - 150, 400, 60), "Touch and drag on the left half of\nthe screen to maneuver Agent Tripp around the battlefield.\nWalk down the stairs to continue.");
		}
		if(rightScreenPrompt){
			GUI.Label(new Rect((Screen.width / 2) - 200, (Screen.height / 2) - 150, 400, 100), "Touch and drag on the right half of\nthe screen to rotate your view. Try looking at the enemy to your right.\nYou can also quickly turn 180 degrees by tapping on Agent Tripp's back.");
		}
		if(shootyPrompt){
			GUI.Label(new Rect((Screen.width / 2) - 200, (Screen.height / 2) - 150, 400, 60), "Aim at your target to automatically lock on,then use the shoot button in the bottom right to fire.");
		}
		if(pistolPrompt){
			GUI.Label(new Rect((Screen.width / 2) - 200, (Screen.height / 2) - 150, 400, 100), "When your machine gun runs out of ammunition,you can swap to your sidearm for emergency situations. Tap the top right\nweapon dock to swap weapons.");
		}
		if(objPrompt){
			GUI.Label(new Rect((Screen.width / 2) - 200, (Screen.height / 2) - 150, 400, 60), "You can see your objectives list by pressing\nthe pause button and tapping on the folder. Do so now.");
		}
		if(endPrompt){
			GUI.Label(new Rect((Screen.width / 2) - 200, (Screen.height / 2) - 150, 400, 40), "Need to put objectives thing here.");
			if(GUI.Button(new Rect((Screen.width / 2)-50, (Screen.height / 2) + 60, 100, 60), "FINISH")){
				player.flexibleJoystick.enabled = true;
				player.megaJoystick.enabled = true;
				endPrompt = false;
			}
		}
	}
	
	/// <summary>
	/// Re-enables both joysticks and every HUD object hidden at start, then destroys the tutorial
	/// object and forces a garbage collection.
	/// </summary>
	void Terminate(){
		player.flexibleJoystick.enabled = true;
		player.megaJoystick.enabled = true;
		dock.SetActiveRecursively(true);
		pauseButton.SetActiveRecursively(true);
		shootButton.SetActiveRecursively(true);
		turnSid.active = true;
		Destroy(this.gameObject);
		System.GC.Collect();
	}
}
