/*
 * Runs a boss chase through three trigger points as one coroutine. ActivatedTrigger sets a flag.
 * Routine waits on that flag, moves the boss to the trigger with iTween (FinishedItween clears
 * waitingForItween), fires a fanned plasma sweep and leaves along an exit path. At the third point
 * it raises forcefields and sends in two LaserOrb bots, the second after TriggerLaserBotEnter. It
 * waits until both bots are destroyed, drops the forcefields and destroys itself. Checkpoint
 * values skip finished sections. Update faces the boss toward the player when flagged and fades
 * the forcefield cutoff back up after BeenShot.
 */
using UnityEngine;
using System.Collections;

public class BrainAlleyChase : MonoBehaviour {
	
	private PlayerRelativeControlDSLockon player;
	
	private Hashtable ht = new Hashtable();
	
	public float toTriggerSpeed = 3f;
			
	public Transform playerTarget;
	
	public GameObject forcefield;
		
	public float pathSpeed = 6f;
	
	
	//0
	
	private bool[] triggerActive;

	public PlayMakerFSM triggerFsm0;
	public Transform triggerGoto0;
	//throwing thingsToThrow a thing at the player
	public AlleyThrowThing[] thingsToThrow0;
	public Transform[] thingsToThrowPositions0;
	
	public Transform[] triggerExitPath0;
	
	public GameObject[] forcefields0;
	
	public PlayMakerFSM triggerFsm1;
	public Transform triggerGoto1;
	
	
	//1
	public AlleyThrowThing[] thingsToThrow1;
	public Transform[] thingsToThrowPositions1;
	
	public Transform[] triggerExitPath1;
	
	public GameObject[] forcefields1;
	
	public PlayMakerFSM triggerFsm2;
	public Transform triggerGoto2;
	
	public Transform[] triggerExitPath2;
	
	public GameObject backForcefield2;
	
	public GameObject[] forcefields2;
	
	private bool triggerBot0;
	public LaserOrb bot0;
	public LaserOrb bot1;

	public GameObject interrogationMinion;
	
	public Transform botGoto0;
	
	public Transform botGoto1;
	
	private bool waitingForItween;
	
	private BrainAnimation brainAnimation;
	
	private bool lookingAtPlayer;
	
	public AudioClip[] clips;
	
	public Transform PUTSIDHERE;
	
	public GameObject plasma;
	
	public Transform hand;

	private float alphaCutoff;

	private int plasmaToFire;

	void Start () {
		brainAnimation = GetComponent<BrainAnimation>();
		playerTarget = GameObject.FindGameObjectWithTag("PlayerTarget").transform;
		// Indices 0 to 2 match the argument ActivatedTrigger receives.
		triggerActive = new bool[3];
		for (int i = 0; i < 3; i++) {
			triggerActive[i] = false;
		}
		player = GameObject.Find("Player").GetComponent<PlayerRelativeControlDSLockon>();
		StartCoroutine(Routine());
	}
	
	// Update is called once per frame
	void Update () {
		if (lookingAtPlayer) {
			transform.LookAt(player.transform.position);
			transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
		}
		
		alphaCutoff += Time.deltaTime * 0.5f;
		alphaCutoff = Mathf.Clamp(alphaCutoff, 0f, 1f);
		forcefield.renderer.material.SetFloat("_Cutoff", alphaCutoff);
	}
	
	public void TriggerLaserBotEnter () {
		triggerBot0 = true;
	}	
	
	public void SpawnInform (GameObject g) {
		interrogationMinion = g;
	}
	
	IEnumerator Routine () {
		// From checkpoint 0 the first encounter plays; otherwise its trigger is disabled and the
		// boss is placed at the fourth node of the first exit path.
		if (GameSaveState.lastCheckpoint == 0) {
			while (!triggerActive[0]) {
				yield return new WaitForSeconds(0.1f);
			}
			
			MoveToTrigger(triggerGoto0);
			
	        // Only the move tween has an oncomplete callback, so this waits for movement and not
	        // for the 0.3 s rotation.
	        while (waitingForItween) {
	            yield return 0;
	        }
			
			lookingAtPlayer = true;
			
			audio.PlayOneShot(clips[0]);
			
			plasmaToFire = 8;
			
			yield return StartCoroutine(LaserSweep());
			
			yield return new WaitForSeconds(1.75f);
			
			lookingAtPlayer = false;
			
			brainAnimation.AnimBack();
			
			MoveOnPath(triggerExitPath0, 90f);
			
			PUTSIDHERE.SendMessage("FakeTrigger", SendMessageOptions.DontRequireReceiver);
			
			while (waitingForItween) {
	            yield return 0;
	        }
			
			brainAnimation.AnimIdle();
		} else {
			triggerFsm0.enabled = false;
			transform.position = triggerExitPath0[3].position;
		}
		
		if (CheckpointManager.currentCheckpoint != 3) {
			while (!triggerActive[1]) {
				yield return new WaitForSeconds(0.1f);
			}
			
			MoveToTrigger(triggerGoto1);
			
	        while (waitingForItween) {
	            yield return 0;
	        }
			
			lookingAtPlayer = true;
			
			audio.PlayOneShot(clips[2]);
			
			yield return new WaitForSeconds(0.1f);
			
			plasmaToFire = 10;
			
			yield return StartCoroutine(LaserSweep());
			
			yield return new WaitForSeconds(1.5f);
			
			yield return new WaitForSeconds(0.75f);
			
			lookingAtPlayer = false;
			
			brainAnimation.AnimBack();
			
			MoveOnPath(triggerExitPath1, 90f);
			
			// Trigger 2 can cut the exit path short; the boss is then snapped to the path's fourth
			// node.
			while (waitingForItween && !triggerActive[2]) {
	            yield return 0;
	        }
			
			iTween.Stop(gameObject);
			
			transform.position = triggerExitPath1[3].position;
			transform.rotation = triggerExitPath1[3].rotation;
			
			
			brainAnimation.AnimIdle();
			
			while (!triggerActive[2]) {
				yield return 0;
			}
			
			backForcefield2.active = true;
			
			yield return new WaitForSeconds(1f);
			
			foreach (GameObject forceField in forcefields2) {
				forceField.active = true;
			}
			
			MoveToTrigger(triggerGoto2);
			
	        while (waitingForItween) {
	            yield return 0;
	        }
			
			lookingAtPlayer = true;
			
			brainAnimation.AnimLiftObjects();
			
			yield return new WaitForSeconds(1.5f);
			
			bot0.MiniBossEnter(botGoto0);
			
			while (!triggerBot0) {
				yield return 0;
			}
			
			bot1.MiniBossEnter(botGoto1);
			yield return new WaitForSeconds(1f);
			
			lookingAtPlayer = true;
			
			MoveOnPath(triggerExitPath2);
			
			
			// A destroyed LaserOrb compares as false in Unity, so this loops until both bots are
			// gone.
			while (bot0 || bot1) {
				yield return 0;	
			}
			
			backForcefield2.active = false;
			foreach (GameObject forceField in forcefields2) {
				forceField.active = false;
			}
		} else {
			triggerFsm1.enabled = false;
			triggerFsm2.enabled = false;
			Destroy(bot0.gameObject);
			Destroy(bot1.gameObject);
			
			
			
		}
		
		Destroy(gameObject);
        yield return 0;
	}
	
	IEnumerator LaserSweep () {
		brainAnimation.PhaserSweep();
		
		// The first shot comes about a third of the way into the sweep clip.
		float delay = animation["phaserSweep"].length / 2.999f;
				
		yield return new WaitForSeconds(delay);
		
		int x = plasmaToFire;
		
		while (x > 0) {
			hand.LookAt(playerTarget);
			
			// With 8 shots, x runs from 8 down to 1, so the offsets run from 3 to -4 and the
			// angles from 16.5° to -22°, sweeping across the player.
			float shotRotation = x - 5;
			
			hand.Rotate(0, shotRotation * 5.5f, 0);
				
			GameObject clone = (GameObject)Instantiate(plasma, hand.position, hand.rotation);
			// Keeps the spawned plasma from colliding with the boss that fired it.
			Physics.IgnoreCollision(gameObject.collider, clone.collider);
			PlasmaOrb cloneOrb = clone.GetComponent<PlasmaOrb>();
			
			cloneOrb.damageToPlayer = 2;
			cloneOrb.speed = 20f;
			
			yield return new WaitForSeconds(0.07f);
			x--;
		}
		yield return 0;
	}

	IEnumerator FireTheLasers () {
		// Fires plasmaToFire aimed shots 0.35 s apart, each with a jitter of up to half a degree.
		int x = plasmaToFire;
		
		while (x > 0) {
			brainAnimation.ShootPhasers();
			
			hand.LookAt(playerTarget);
			
			hand.Rotate(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f), 0);
				
			GameObject clone = (GameObject)Instantiate(plasma, hand.position, hand.rotation);
			Physics.IgnoreCollision(gameObject.collider, clone.collider);
			PlasmaOrb cloneOrb = clone.GetComponent<PlasmaOrb>();
			
			cloneOrb.damageToPlayer = 1;
			cloneOrb.speed = 35f;
			
			yield return new WaitForSeconds(0.35f);
			x--;
		}
		yield return 0;
	}
	
	void OnDrawGizmos () {
		// The length and null checks stop gizmo drawing before paths are assigned in the editor.
		if (triggerExitPath0.Length > 0 && triggerExitPath0[0]) {
			iTween.DrawPathGizmos(triggerExitPath0, Color.green);
			iTween.DrawPathGizmos(triggerExitPath1, Color.green);
			iTween.DrawPathGizmos(triggerExitPath2, Color.green);
		}
	}
	
	private void MoveToTrigger (Transform t) {
		waitingForItween = true;
		
		// The shared table is reused for every tween, so it is cleared before each set of
		// arguments.
		ht.Clear();
		ht.Add("position", t);
		ht.Add("speed", toTriggerSpeed);
		ht.Add("easetype", iTween.EaseType.easeOutQuad);
		ht.Add("oncomplete", "FinishedItween");
		ht.Add("oncompletetarget", gameObject);
		iTween.MoveTo(gameObject, ht);
		
		ht.Clear();
		ht.Add("rotation", t);
		ht.Add("time", 0.3f);
		ht.Add("easetype", iTween.EaseType.linear);
		iTween.RotateTo(gameObject, ht);
	}
	
	/// <summary>
	/// Same as the path overload below, plus a 0.3 s turn to a fixed yaw.
	/// </summary>
	private void MoveOnPath (Transform[] path, float yRotation) {
		waitingForItween = true;
		
		ht.Clear();
		ht.Add("path", path);
		ht.Add("speed", pathSpeed);
		ht.Add("easetype", iTween.EaseType.linear);
		ht.Add("oncomplete", "FinishedItween");
		ht.Add("oncompletetarget", gameObject);
		iTween.MoveTo(gameObject, ht);
		
		ht.Clear();
		ht.Add("y", yRotation);
		ht.Add("time", 0.3f);
		ht.Add("easetype", iTween.EaseType.linear);
		iTween.RotateTo(gameObject, ht);
		
		ht.Clear();
	}
	
	private void MoveOnPath (Transform[] path) {
		waitingForItween = true;
		
		ht.Clear();
		ht.Add("path", path);
		ht.Add("speed", pathSpeed);
		ht.Add("easetype", iTween.EaseType.linear);
		ht.Add("oncomplete", "FinishedItween");
		ht.Add("oncompletetarget", gameObject);
		iTween.MoveTo(gameObject, ht);
	}
	
	public void FinishedItween () {
		waitingForItween = false;
	}
	
	/// <summary>
	/// t must be 0 to 2; any other value throws on the array.
	/// </summary>
	public void ActivatedTrigger (int t) {
		triggerActive[t] = true;
	}
	
	/// <summary>
	/// Update raises the cutoff back to 1 at 0.5 per second, so the forcefield fades back in over
	/// two seconds.
	/// </summary>
	public void BeenShot () {
		alphaCutoff = 0f;
	}
	
}
