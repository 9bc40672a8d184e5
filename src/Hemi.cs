/*
 * Runs a boss fight across three ledges. Once engaged, the boss jumps from the ground to ledge 1.
 * It then loops through random actions: jumping between ledges, fetching and throwing gears from a
 * shuffled per-ledge list, or lunging at the player, who gets a timed swipe window to dodge.
 * Coroutines chain each step, and every awaited iTween move, rotate or look-to waits on the shared
 * waitingForItween flag, which the oncomplete callbacks ItweenOperationFinished and
 * ApplyGravityToBro clear. PipeWasBlown marks pipes as steaming; matched against currentPlatform,
 * those flags decide burst damage, periodic steam damage in Update and which ledges jumps avoid.
 * Kill stops all coroutines and restarts the action loop, which then plays the death sequence and
 * reports how many pipes were left intact.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Hemi: KillCommand {
	
	public BossHealthBar healthBar;
	public GUIText guiText;
	/// <summary>
	/// Indexed by pipe number: pipe 0 covers platform 1, pipe 1 covers platform 2, and pipes 2 and
	/// 3 both cover platform 3. TimeToDie reads one entry per element of pipes, so pipes may hold
	/// at most four entries.
	/// </summary>
	public bool[] isSteaming = new bool[4];
	
	public GameObject swipeIndicator;
	GameObject player;
	HPCharacter hp;
	CharacterController controller;
	/// <summary>
	/// Moved to the player's position, with a small pull-back, on each lunge and used as the end
	/// point of the lunge tween.
	/// </summary>
	public Transform lungeTarget;
	public GameObject swipey;
	private Swipe swipe;
	
	public Transform handJoint;
	public Vector3 smallGearInHandPosition;
	public Vector3 smallGearInHandAngle;
	public Vector3 bigGearInHandPosition;
	public Vector3 bigGearInHandAngle;
	/// <summary>
	/// Indexed by currentPlatform - 1, so it holds one throw point per ledge and is only valid once
	/// the boss stands on platform 1 to 3.
	/// </summary>
	public Transform[] throwPositions;
	
	private Gear[] availableGears;
	
	private int pickedUp;
	
	/// <summary>
	/// steamBurstDamage is dealt once when a pipe blows under the boss; steamTickDamage repeats
	/// every steamTimePerTick seconds while he stays on a steaming ledge.
	/// </summary>
	public int steamBurstDamage = 150;
	public int steamTickDamage = 5;
	public float steamTimePerTick = 3f;
	public ParticleEmitter burningFlesh;
	
	/// <summary>
	/// Jump paths for iTween. The names count ledges from 0 while currentPlatform counts from 1, so
	/// Ledge0 is platform 1. Element 0 is overwritten with the boss's position before each jump. In
	/// the from-ledge arrays, element 2 is the facing target and, for lunges, the landing point, so
	/// those arrays need at least three points.
	/// </summary>
	public Transform[] jumpToLedge0FromGroundPoints;
	public Transform[] jumpToLedge0From1Points;
	public Transform[] jumpToLedge0From2Points;
	public Transform[] jumpToLedge1From0Points;
	public Transform[] jumpToLedge1From2Points;
	public Transform[] jumpToLedge2From1Points;
	public Transform[] jumpToLedge2From0Points;
	
	/// <summary>
	/// Length in seconds of the dodge window, counted from swipeEntryTime.
	/// </summary>
	public float allowedTimeForSwipe = 1.15f;
	public GameObject[] pipes;
	
	/// <summary>
	/// Reordered at random by InitializeGears in Start, then thrown in array order, with the
	/// matching GearsThrown counter as the index.
	/// </summary>
	public Gear[] firstLedgeGears;
	public Gear[] secondLedgeGears;
	public Gear[] thirdLedgeGears;
	public Gear gearBeingHeld;
	public bool isBigGear;
	bool partyHasStarted;
	bool beenShot;
	bool engaged;
	/// <summary>
	/// Shared by every awaited tween: it is set true before the tween starts, cleared by
	/// ItweenOperationFinished or ApplyGravityToBro, and polled each frame, so only one awaited
	/// tween can be tracked at a time.
	/// </summary>
	bool waitingForItween;
	/// <summary>
	/// While true, Update calls SimpleMove(Vector3.zero) each frame so the CharacterController
	/// applies gravity; it is cleared during jump and lunge tweens so the path isn't fought.
	/// </summary>
	bool affectedByGravity;
	bool dead;
	public int meleeDamage = 6;
	
	/// <summary>
	/// True from launch to landing of a jump or lunge; it pauses steam ticks and holds TimeToDie
	/// back.
	/// </summary>
	bool isJumping;

	bool lookingForSwipe;
	bool swipeIsGood;
	
	/// <summary>
	/// Set after a completed jump and cleared after a lunge or gear throw.
	/// </summary>
	bool jumpedLast;
	
	/// <summary>
	/// 0 before the opening jump, then 1 to 3 for the ledge the boss stands on; it is updated only
	/// after landing.
	/// </summary>
	int currentPlatform;
	
	float timeLastSteamTick;
	
	float swipeEntryTime;
	
	/// <summary>
	/// Count of gears thrown from each ledge, which doubles as the index of that ledge's next gear.
	/// </summary>
	int firstLedgeGearsThrown;
	int secondLedgeGearsThrown;
	int thirdLedgeGearsThrown;
	
	/// <summary>
	/// Caches references, gives each pipe its index in pipes and this GameObject, and shuffles gear
	/// order.
	/// </summary>
	void Start () {
		swipe = swipey.GetComponent(typeof(Swipe)) as Swipe;
		
		player = GameObject.FindGameObjectWithTag("Player");
		guiText = GameObject.Find("HDebugText").guiText;
		guiText.text = "Starting soon";
		controller = GetComponent(typeof(CharacterController)) as CharacterController;
		
		StartCoroutine(GetThisPartyStarted());
		
		hp = GetComponent(typeof(HPCharacter)) as HPCharacter;
		
		for(int i = 0; i < pipes.Length; i++){
			pipes[i].BroadcastMessage("SetPipeNumber", i);
			pipes[i].BroadcastMessage("CallMeDaddy", gameObject);
		}
		
		InitializeGears();
	}
	
	void Update () {
		if(affectedByGravity){
			controller.SimpleMove(Vector3.zero);
		}
		// Drops the x and z components of the rotation quaternion, leaving rotation about the
		// vertical axis only, so tweens and LookAt calls can't tip the body.
		transform.rotation = new Quaternion(0f, transform.rotation.y, 0f, transform.rotation.w);
		
		if(!isJumping){
			// With the default 3 s, a tick lands on the first frame at least 3 s after the last
			// one; the timer restarts on every elapsed interval whether or not damage was dealt.
			if(Time.time > timeLastSteamTick + steamTimePerTick){
				if((currentPlatform == 1 && isSteaming[0]) || (currentPlatform == 2 && isSteaming[1])){
					if(burningFlesh != null){
						burningFlesh.emit = true;
					}
					hp.ApplyDamage(steamTickDamage);
				} else if ((currentPlatform == 3 && isSteaming[2] && !isSteaming[3]) || (currentPlatform == 3 && !isSteaming[2] && isSteaming[3])){
					if(burningFlesh != null){
						burningFlesh.emit = true;
					}
					hp.ApplyDamage(steamTickDamage);
				} else if((currentPlatform == 3 && isSteaming[2] && isSteaming[3])){
					if(burningFlesh != null){
						burningFlesh.emit = true;
					}
					hp.ApplyDamage((steamTickDamage * 2));	
				} else {
					if(burningFlesh != null){
						burningFlesh.emit = false;
					}
				}
				timeLastSteamTick = Time.time;
			}
		} else {
			// Mid-air the emitter is off and the tick timer isn't advanced, so a tick can fire
			// right after landing if the interval passed during flight.
			if(burningFlesh != null){
				burningFlesh.emit = false;
			}
		}
		
		if(lookingForSwipe){
			LookingForSwipe();
		}
	}
	
	/// <summary>
	/// Polls each frame until engaged (through SetEngaged or the l key), then shows and charges the
	/// health bar. It starts the opening jump without waiting for it, marks the fight started after
	/// 5 s and hands control to DanceMyMinions. The jump still reads partyHasStarted as false,
	/// which sends it down the ground path.
	/// </summary>
	IEnumerator GetThisPartyStarted(){
		
		while(!engaged){
			if(Input.GetKeyDown("l")){
				SetEngaged(true);
			}
			yield return 0;
		}
		
		if(guiText != null){
			guiText.text = "Starting the party";
		}
		healthBar.gameObject.SetActiveRecursively(true);
		healthBar.shielded = false;
		healthBar.Charge();
		
		if(guiText != null){
			guiText.text = "Chilling";
		}
		
		StartCoroutine(JumpToFirstLedge());
		
		yield return new WaitForSeconds(5);
		
		partyHasStarted = true;
		
		yield return StartCoroutine(DanceMyMinions());
		
		yield return 0;
	}
	
	/// <summary>
	/// Main loop: while alive and engaged, it runs one SelectNextAction per pass, and each pass
	/// also yields a frame. Once dead is set it plays TimeToDie and waits before looping. Because
	/// Kill stops all coroutines and restarts this one, the restart finds dead already true and
	/// goes straight to the death sequence.
	/// </summary>
	IEnumerator DanceMyMinions(){
		while(true){
			while(!dead){
				if(engaged){
					if(guiText != null){
						guiText.text = "Engaged the dance.";
					}
					if(!partyHasStarted){
						yield return StartCoroutine(GetThisPartyStarted());
					} else {
						yield return StartCoroutine(SelectNextAction());
					}
				} else {
					yield return 0;
				}
				yield return 0;
			}
			
			if(guiText != null){
				guiText.text = "Oh, FFS!";
			}
			
			if(dead){
				yield return StartCoroutine(TimeToDie());
			}
			
			yield return new WaitForSeconds(5665);
		}
	}
	
	IEnumerator SelectNextJump(){
		if(guiText != null){
			guiText.text = "Selecting new jump";
		}
		// Values run 1 to 9. Values 1 to 3 jump regardless of steam, while 4 to 9 jump only to a
		// ledge without steam and otherwise fall back to another action. A roll for the current
		// platform (4 to 9 map to ledges 1, 2, 3 in turn) re-rolls recursively after another
		// one-second wait.
		int next = Random.Range(1, 10);
		yield return new WaitForSeconds(1);
		
		// Example: on platform 2, next = 5 gives (4 % 3) + 1 = 2, the current ledge, so it
		// re-rolls; next = 7 gives 1, which jumps to ledge 1 unless pipe 0 is steaming.
		if((next - 1) % 3 + 1 == currentPlatform){
			yield return StartCoroutine(SelectNextJump());
		} else {
			if(next == 1){
				yield return StartCoroutine(JumpToFirstLedge());
				jumpedLast = true;
			}  else if(next == 2){
				yield return StartCoroutine(JumpToSecondLedge());
				jumpedLast = true;
			}  else if(next == 3){
				yield return StartCoroutine(JumpToThirdLedge());	
				jumpedLast = true;
			} else if (next == 4 || next == 7){
				if(isSteaming[0]){
					yield return StartCoroutine(SelectNextAction());
				} else {
					yield return StartCoroutine(JumpToFirstLedge());
					jumpedLast = true;
				}
			}  else if (next == 5 || next == 8){
				if(isSteaming[1]){
					yield return StartCoroutine(SelectNextAction());
				} else {
					yield return StartCoroutine(JumpToSecondLedge());
					jumpedLast = true;
				}
			} else if(next == 6 || next == 9){
				if(isSteaming[2] || isSteaming[3]){
					yield return StartCoroutine(SelectNextAction());
				} else {
					yield return StartCoroutine(JumpToThirdLedge());
					jumpedLast = true;
				}
			} else {
				yield return StartCoroutine(SelectNextAction());
			}
		}
		yield return 0;
	}
	
	IEnumerator SelectNextAction(){
		// Odds on a steam-free ledge: 0 lunges (1 in 12), 1 to 3 jump (3 in 12), 4 to 11 go for a
		// gear (8 in 12). On a steaming ledge the roll shifts to -6..5. Six values then do nothing
		// this pass, so DanceMyMinions rolls again next frame; original rolls 6 lunge, 7 to 9
		// jump, 10 and 11 fetch a gear.
		int action = Random.Range(0,12);
		
		if(CurrentPlatIsSteaming()){
			action = action - 6;
		}
		
		// The gear branch ends the pass, since the jump and lunge checks below can't match a value
		// of 4 or more.
		if(action >= 4){
			int gearsThrown = 0;
			Gear[] gears;
			if(currentPlatform == 1){
				gears = firstLedgeGears;
				gearsThrown = firstLedgeGearsThrown;
			} else if(currentPlatform == 2){
				gears = secondLedgeGears;
				gearsThrown = secondLedgeGearsThrown;
			} else {
				gears = thirdLedgeGears;
				gearsThrown = thirdLedgeGearsThrown;
			}
			
			// With this ledge's gears used up, the action is re-rolled recursively until it lands
			// on something other than a gear.
			if(gearsThrown == gears.Length){
				if(!jumpedLast){
					yield return StartCoroutine(SelectNextAction());
				} else {
					yield return StartCoroutine(SelectNextAction());
				}
			} else {
				yield return StartCoroutine(RotateToGear(SelectGear()));
			}
		}
		
		if(action > 0 && action < 4){
			yield return StartCoroutine(SelectNextJump());
		} else if(action == 0){
			yield return StartCoroutine(Lunge());
		}
		
		yield return 0;
	}
	
	/// <summary>
	/// Repeats SelectNextAction's ledge lookup; any currentPlatform other than 1 or 2, including 0,
	/// reads the third ledge's list.
	/// </summary>
	Gear SelectGear(){
		Gear nextGear;
		int gearsThrown = 0;
		Gear[] gears;
		if(currentPlatform == 1){
			gears = firstLedgeGears;
			gearsThrown = firstLedgeGearsThrown;
		} else if(currentPlatform == 2){
			gears = secondLedgeGears;
			gearsThrown = secondLedgeGearsThrown;
		} else {
			gears = thirdLedgeGears;
			gearsThrown = thirdLedgeGearsThrown;
		}
		
		if(gearsThrown == gears.Length){
			return null;
		} else {
			// The "GearsThrown" counters serve as the index of the next gear in the ledge's
			// shuffled array, so a null result means the ledge is exhausted.
			nextGear = gears[gearsThrown];
		}
		
		return nextGear;
	}
	
	/// <summary>
	/// Faces the player and freezes them during the chest slap, then tweens to a point near them
	/// and opens the swipe window. It punches, then jumps to a ledge chosen from the current one
	/// and unfreezes the player on landing.
	/// </summary>
	IEnumerator Lunge(){
		jumpedLast = false;
		yield return StartCoroutine(RotateToPlayer(.4f));
		player.BroadcastMessage("Freeze");
		AnimChestSlap();
		yield return new WaitForSeconds(animation["chestslap"].length + .25f);
		int nextPlat = 2;
		lungeTarget.position = player.transform.position;
		// A player 10 or more units away on an axis gets a target 2 units short on that axis:
		// player x 20 and boss x 5 differ by 15, so the target x becomes 18.
		if(player.transform.position.x - this.transform.position.x <= -10){
			lungeTarget.position = new Vector3(lungeTarget.position.x + 2f, lungeTarget.position.y,lungeTarget.position.z);
		}
		if(player.transform.position.x - this.transform.position.x >= 10){
			lungeTarget.position = new Vector3(lungeTarget.position.x - 2f, lungeTarget.position.y,lungeTarget.position.z);
		}
		if(player.transform.position.z - this.transform.position.z <= -10){
			lungeTarget.position = new Vector3(lungeTarget.position.x, lungeTarget.position.y,lungeTarget.position.z + 2f);;
		}
		if(player.transform.position.z - this.transform.position.z >= 10){
			lungeTarget.position = new Vector3(lungeTarget.position.x , lungeTarget.position.y,lungeTarget.position.z - 2f);
		}
		// This default serves platform 1 (and 0): element 2 of the path to Ledge1 from Ledge0
		// lands the boss on platform 2.
		Transform landLedge = jumpToLedge1From0Points[2];
		
		if(guiText != null){
			guiText.text = "Lunge";
		}
		
		if(currentPlatform == 2){
			landLedge = jumpToLedge0From1Points[2];
			nextPlat = 1;
		} else if(currentPlatform == 3){
			// Range(0, 2) returns 0 or 1, so from platform 3 each landing ledge is equally likely.
			int rand = Random.Range(0,2);
			if(rand == 1){
				landLedge = jumpToLedge0From2Points[2];
				nextPlat = 1;
			} else {
				landLedge = jumpToLedge1From2Points[2];
				nextPlat = 2;
			}
		}
		
		Transform[] path = new Transform[2];
		// path[0] is the boss's own transform, so the path starts where he stands; the same array
		// is reused for the return jump with only path[1] swapped.
		path[0] = transform;
		path[1] = lungeTarget;
		Hashtable ht = new Hashtable();
		waitingForItween = true;
		affectedByGravity = false;
		ht.Add("path", path);
		ht.Add("delay", .1f);
		ht.Add("easetype", iTween.EaseType.linear);
		ht.Add("time", .6f);
		ht.Add("oncompletetarget", gameObject);
		ht.Add("oncomplete", "ApplyGravityToBro");
		isJumping = true;
		AnimLunge();
		yield return new WaitForSeconds(animation["lunge"].length/3);
		iTween.MoveTo(gameObject, ht);
		yield return new WaitForSeconds(.5f);
		// The window opens 0.5 s after the tween is launched, inside its 0.1 s delay plus 0.6 s
		// flight, and Update then checks it each frame for allowedTimeForSwipe seconds.
		lookingForSwipe = true;
		swipeIsGood = false;
		
		swipeIndicator.active = true;
		swipeEntryTime = Time.time;
		
		while(waitingForItween){
			yield return 0;
		}
		// Hashtable.Add throws on a key that already exists, so the table is emptied before the
		// return-jump settings go in.
		ht.Clear();
		
		path[1] = landLedge;
		
		yield return StartCoroutine(MeleeAttack());
		yield return new WaitForSeconds(.5f);
		
		waitingForItween = true;
		affectedByGravity = false;
		
		transform.LookAt(landLedge);
		
		ht.Add("path", path);
		ht.Add("delay", .1f);
		ht.Add("easetype", iTween.EaseType.linear);
		ht.Add("time", 1.2f);
		ht.Add("oncompletetarget", gameObject);
		ht.Add("oncomplete", "ApplyGravityToBro");
		
		AnimJump();
		
		iTween.MoveTo(gameObject, ht);
		
		while(waitingForItween){
			yield return 0;
		}
		
		isJumping = false;
		// Landed: from here steam ticks and PipeWasBlown judge by the new ledge.
		currentPlatform = nextPlat;
		
		// The player is frozen from the chest slap until the return jump lands. If Kill's
		// StopAllCoroutines ends the lunge first, Kill sends Unfreeze itself.
		player.BroadcastMessage("Unfreeze");
		
		yield return new WaitForSeconds(.5f);
		yield return StartCoroutine(RotateToPlayer(.4f));
		yield return new WaitForSeconds(1.5f);
		yield return 0;
	}
	
	/// <summary>
	/// Cross-fades the punch clip and waits three quarters of the lungepunch clip's length; damage
	/// to the player comes from LookingForSwipe, not from here.
	/// </summary>
	IEnumerator MeleeAttack(){
		AnimPunch();
		yield return new WaitForSeconds(animation["lungepunch"].length * .75f);
		yield return 0;
	}
	
	/// <summary>
	/// A null gear, which is what SelectGear returns for an exhausted ledge, makes this a one-frame
	/// no-op; otherwise it turns toward the pickup point's rotation over 0.2 s and then walks
	/// there.
	/// </summary>
	IEnumerator RotateToGear(Gear theGear){
		if(theGear != null){
			AnimIdle();
			waitingForItween = true;
			Hashtable ht = new Hashtable();
			ht.Add("rotation", theGear.pickupPoint);
			ht.Add("easetype", iTween.EaseType.linear);
			ht.Add("time", .2f);
			ht.Add("oncompletetarget", gameObject);
			ht.Add("oncomplete", "ItweenOperationFinished");
			iTween.RotateTo(gameObject, ht);
			
			while(waitingForItween){
				yield return 0;
			}
			yield return StartCoroutine(WalkToGear(theGear));
			yield return 0;
		} else {
			yield return 0;
		}
	}
	
	IEnumerator WalkToGear(Gear theGear){
		Hashtable ht = new Hashtable();
		waitingForItween = true;
		AnimRunning();
		transform.LookAt(theGear.pickupPoint.position);
		// Zeroing x and z keeps the LookAt from tilting the body when the pickup point sits higher
		// or lower than the boss.
		transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
		ht.Add("position", theGear.pickupPoint.position);
		ht.Add("time", 1f);
		ht.Add("easetype", iTween.EaseType.linear);
		ht.Add("delay", .3f);
		ht.Add("oncompletetarget", gameObject);
		ht.Add("oncomplete", "ItweenOperationFinished");
		iTween.MoveTo(gameObject, ht);
		if(theGear != null){
			// PickupGear reads gearBeingHeld, so it must be set before that call.
			gearBeingHeld = theGear;	
		} else {
			Muse.LogWarning("Fuck!!!");
			yield return 0;
		}
		
		while(waitingForItween){
			yield return 0;
		}
		
		yield return StartCoroutine(PickupGear());
		yield return 0;
	}
	
	/// <summary>
	/// Used for big gears only: turns to the current ledge's throw point over 0.3 s, then
	/// WalkToThrowPosition moves there over 2 s after a 0.3 s delay.
	/// </summary>
	IEnumerator RotateToThrowPosition(){
		AnimTwoHandWalk();
		Hashtable ht = new Hashtable();
		waitingForItween = true;
		ht.Add("rotation", throwPositions[currentPlatform-1]);
		ht.Add("easetype", iTween.EaseType.linear);
		ht.Add("time", .3f);
		ht.Add("oncompletetarget", gameObject);
		ht.Add("oncomplete", "ItweenOperationFinished");
		iTween.RotateTo(gameObject, ht);
		while(waitingForItween){
			yield return 0;
		}
		yield return StartCoroutine(WalkToThrowPosition());
		yield return 0;
	}
	
	IEnumerator WalkToThrowPosition(){
		Hashtable ht = new Hashtable();
		waitingForItween = true;
		ht.Add("position", throwPositions[currentPlatform-1].position);
		ht.Add("time", 2f);
		ht.Add("easetype", iTween.EaseType.linear);
		ht.Add("delay", .3f);
		ht.Add("oncompletetarget", gameObject);
		ht.Add("oncomplete", "ItweenOperationFinished");
		iTween.MoveTo(gameObject, ht);
		
		while(waitingForItween){
			yield return 0;
		}
		
		yield return 0;
	}
	
	/// <summary>
	/// Big gears are lifted two-handed, carried to the ledge's throw position and thrown after
	/// turning to the player; small gears are thrown from where the boss stands. Each fixed wait
	/// lets the clip reach the frame where the gear is parented to handJoint with its configured
	/// offset, or released with Throw.
	/// </summary>
	IEnumerator PickupGear(){
		bool throwPending = true;
		while(throwPending){
			if(gearBeingHeld != null){
				if(gearBeingHeld.isBigGear){
					AnimTwoHandPickup();
					yield return new WaitForSeconds(1.142f);
					gearBeingHeld.transform.parent = handJoint;
					gearBeingHeld.transform.localPosition = bigGearInHandPosition;
					gearBeingHeld.transform.localEulerAngles = bigGearInHandAngle;
					yield return StartCoroutine(RotateToThrowPosition());
					yield return new WaitForSeconds(2f);
					yield return StartCoroutine(RotateToPlayer(.2f));
					AnimTwoHandThrow();
					yield return new WaitForSeconds(1.241666f);
					gearBeingHeld.Throw();
					yield return new WaitForSeconds(.75f);
					AnimIdle();
					throwPending = false;
				} else {
					AnimOneHandThrow();
					yield return new WaitForSeconds(.5833333f);
					gearBeingHeld.transform.parent = handJoint;
					gearBeingHeld.transform.localPosition = smallGearInHandPosition;
					gearBeingHeld.transform.localEulerAngles = smallGearInHandAngle;
					yield return StartCoroutine(RotateToPlayer(.75f));
					gearBeingHeld.Throw();
					yield return new WaitForSeconds(.35f);
					AnimIdle();
					throwPending = false;
				}
			} else {
				Debug.LogError("Fuckv2.0!!");
				yield return 0;
			}
		}
		jumpedLast = false;
		yield return new WaitForSeconds(1.5f);
		// The counter for the ledge the boss stands on advances only after the throw and the 1.5 s
		// recovery, which moves SelectGear on to that ledge's next gear.
		if(currentPlatform == 1){
			firstLedgeGearsThrown++;
		} else if(currentPlatform == 2){
			secondLedgeGearsThrown++;
		} else {
			thirdLedgeGearsThrown++;	
		}
		yield return 0;
	}
	
	/// <summary>
	/// Acts once, and only after engagement: sets and displays an objective, clears
	/// hp.masterNeedsToBeInformed and tells every pipe to start flashing.
	/// </summary>
	public void BeenShot(){
		if(!beenShot && engaged){
			beenShot = true;
			ObjectiveManager.SetObjective(3,0,1);
			ObjectiveManager.DisplayObjective(3,0);
			hp.masterNeedsToBeInformed = false;
			foreach(GameObject go in pipes){
				go.BroadcastMessage("EnableFlashing");
			}
		}
	}
	
	/// <summary>
	/// Marks the pipe as steaming wherever the boss is, but deals steamBurstDamage only if he
	/// stands on the ledge that pipe covers. Example: pipe 3 blowing on platform 3 deals 150 by
	/// default. Blowing while he is on platform 1 deals nothing now, though SelectNextJump then
	/// reaches ledge 3 only through a roll of 3.
	/// </summary>
	public void PipeWasBlown(int pipeNumber){
		isSteaming[pipeNumber] = true;
		if(currentPlatform == 1 && pipeNumber == 0){
			hp.ApplyDamage(steamBurstDamage);
			StartCoroutine(PipeBlown());
		} 
		if(currentPlatform == 2 && pipeNumber == 1){
			hp.ApplyDamage(steamBurstDamage);
			StartCoroutine(PipeBlown());
		}
		if((currentPlatform == 3 && pipeNumber == 2) || (currentPlatform == 3 && pipeNumber == 3)){
			Muse.LogWarning("OW!FUCK YOU!");
			hp.ApplyDamage(steamBurstDamage);
			StartCoroutine(PipeBlown());
		}
	}
	
	IEnumerator PipeBlown(){
		yield return 0;	
	}
	
	/// <summary>
	/// Stopping every coroutine also ends any pending wait on waitingForItween, so the restarted
	/// DanceMyMinions finds dead set and moves to TimeToDie.
	/// </summary>
	public override void Kill(){
		dead = true;
		StopAllCoroutines();
		// What the stopped jump or lunge would have undone: the jump flag and the lunge's freeze.
		isJumping = false;
		player.BroadcastMessage("Unfreeze");
		StartCoroutine(DanceMyMinions());
	}
	
	IEnumerator TimeToDie(){
		// Kill clears isJumping when it stops the coroutine that set it, so this wait ends.
		while(isJumping){
			yield return 0;
		}
		AnimIdle();
		yield return StartCoroutine(RotateToPlayer(.6f));
		AnimDeath();
		player.BroadcastMessage("CombatIdle", SendMessageOptions.DontRequireReceiver);
		yield return new WaitForSeconds(.25f);
		// Gravity is handed back so the body settles onto the ledge during the death clip.
		affectedByGravity = true;
		// Counts pipes not yet blown: with four pipes and two blown, BeatHemo receives 2.
		int pipesLeft = 0;
		for(int i = 0; i < pipes.Length; i++){
			if(!isSteaming[i]){
				pipesLeft++;
			}
		}
		ChievoManager.BeatHemo(pipesLeft);
		yield return 0;
	}
	
	/// <summary>
	/// Before the fight starts it takes the ground path, using the rotation of that path's second
	/// point; afterwards it picks the path from platform 2 or 3. Each path's first point is moved
	/// to the boss's current position so the flight starts where he stands.
	/// </summary>
	IEnumerator JumpToFirstLedge(){
		Hashtable ht = new Hashtable();
		if(guiText != null){
			guiText.text = "Jumping to ledge 1";
		}
		if(!partyHasStarted){
			if(guiText != null){
				guiText.text = "jumping for startup";
			}
			jumpToLedge0FromGroundPoints[0].position = this.transform.position;
			waitingForItween = true;
			affectedByGravity = false;
			transform.rotation = jumpToLedge0FromGroundPoints[1].rotation;
			ht.Add("path", jumpToLedge0FromGroundPoints);
			// The flight starts 0.5 s after the call, lasts 2 s and ends in ApplyGravityToBro.
			ht.Add("delay", .5);
			ht.Add("easetype", iTween.EaseType.linear);
			ht.Add("time", 2);
			ht.Add("oncompletetarget", gameObject);
			ht.Add("oncomplete", "ApplyGravityToBro");
			iTween.MoveTo(gameObject, ht);
			isJumping = true;
			AnimJump();
			AnimJumpAir();
		} else if(partyHasStarted && currentPlatform == 2){
			transform.LookAt(jumpToLedge0From1Points[2]);
			jumpToLedge0From1Points[0].position = this.transform.position;
			waitingForItween = true;
			affectedByGravity = false;
			ht.Add("path", jumpToLedge0From1Points);
			ht.Add("delay", .5);
			ht.Add("easetype", iTween.EaseType.linear);
			ht.Add("time", 2);
			ht.Add("oncompletetarget", gameObject);
			ht.Add("oncomplete", "ApplyGravityToBro");
			iTween.MoveTo(gameObject, ht);
			isJumping = true;
			AnimJump();
			AnimJumpAir();
		} else if(partyHasStarted && currentPlatform == 3){
			transform.LookAt(jumpToLedge0From2Points[2]);
			jumpToLedge0From2Points[0].position = this.transform.position;
			waitingForItween = true;
			affectedByGravity = false;
			ht.Add("path", jumpToLedge0From2Points);
			ht.Add("delay", .5);
			ht.Add("easetype", iTween.EaseType.linear);
			ht.Add("time", 2);
			ht.Add("oncompletetarget", gameObject);
			ht.Add("oncomplete", "ApplyGravityToBro");
			iTween.MoveTo(gameObject, ht);
			isJumping = true;
			AnimJump();
			AnimJumpAir();
		}
		while(waitingForItween){
			yield return 0;
		}
		// Setting the platform only after landing means a pipe blown mid-flight is judged against
		// the ledge being left.
		currentPlatform = 1;
		isJumping = false;
		AnimIdle();
		yield return new WaitForSeconds(.5f);
		yield return StartCoroutine(RotateToPlayer(.4f));
		yield return 0;
	}
	
	/// <summary>
	/// Same pattern as JumpToFirstLedge, with paths from platform 1 or 3 and platform 2 set on
	/// landing.
	/// </summary>
	IEnumerator JumpToSecondLedge(){
		Hashtable ht = new Hashtable();
		
		if(guiText != null){
			guiText.text = "Jumping to ledge 2";
		}
		
		if(currentPlatform == 1){
			transform.LookAt(jumpToLedge1From0Points[2]);
			jumpToLedge1From0Points[0].position = this.transform.position;
			waitingForItween = true;
			affectedByGravity = false;
			ht.Add("path", jumpToLedge1From0Points);
			ht.Add("delay", .5);
			ht.Add("easetype", iTween.EaseType.linear);
			ht.Add("time", 2);
			ht.Add("oncompletetarget", gameObject);
			ht.Add("oncomplete", "ApplyGravityToBro");
			iTween.MoveTo(gameObject, ht);
			isJumping = true;
			AnimJump();
			AnimJumpAir();
		} else if (currentPlatform == 3){
			transform.LookAt(jumpToLedge1From2Points[2]);
			jumpToLedge1From2Points[0].position = this.transform.position;
			waitingForItween = true;
			affectedByGravity = false;
			ht.Add("path", jumpToLedge1From2Points);
			ht.Add("delay", .5);
			ht.Add("easetype", iTween.EaseType.linear);
			ht.Add("time", 2);
			ht.Add("oncompletetarget", gameObject);
			ht.Add("oncomplete", "ApplyGravityToBro");
			iTween.MoveTo(gameObject, ht);
			isJumping = true;
			AnimJump();
			AnimJumpAir();
		}
		while(waitingForItween){
			yield return 0;
		}
		isJumping = false;
		AnimIdle();
		currentPlatform = 2;
		yield return new WaitForSeconds(.5f);
		yield return StartCoroutine(RotateToPlayer(.4f));
		yield return 0;
	}
		
	/// <summary>
	/// Same pattern again, with paths from platform 1 or 2 and platform 3 set on landing.
	/// </summary>
	IEnumerator JumpToThirdLedge(){
		Hashtable ht = new Hashtable();
		
		if(guiText != null){
			guiText.text = "Jumping to ledge 3";
		}
		
		if(currentPlatform == 1){
			transform.LookAt(jumpToLedge2From0Points[2]);
			jumpToLedge2From0Points[0].position = this.transform.position;
			waitingForItween = true;
			affectedByGravity = false;
			ht.Add("path", jumpToLedge2From0Points);
			ht.Add("delay", .5);
			ht.Add("easetype", iTween.EaseType.linear);
			ht.Add("time", 2);
			ht.Add("oncompletetarget", gameObject);
			ht.Add("oncomplete", "ApplyGravityToBro");
			iTween.MoveTo(gameObject, ht);
			isJumping = true;
			AnimJump();
			AnimJumpAir();
		} else if (currentPlatform == 2){
			transform.LookAt(jumpToLedge2From1Points[2]);
			jumpToLedge2From1Points[0].position = this.transform.position;
			waitingForItween = true;
			affectedByGravity = false;
			ht.Add("path", jumpToLedge2From1Points);
			ht.Add("delay", .5);
			ht.Add("easetype", iTween.EaseType.linear);
			ht.Add("time", 2);
			ht.Add("oncompletetarget", gameObject);
			ht.Add("oncomplete", "ApplyGravityToBro");
			iTween.MoveTo(gameObject, ht);
			isJumping = true;
			AnimJump();
			AnimJumpAir();
		}
		while(waitingForItween){
			yield return 0;
		}
		isJumping = false;
		AnimIdle();
		currentPlatform = 3;
		yield return new WaitForSeconds(.5f);
		yield return StartCoroutine(RotateToPlayer(.4f));
		yield return 0;
	}
	
	/// <summary>
	/// iTween oncomplete for jumps and lunges: it queues the landing clip, hands the body back to
	/// CharacterController gravity and releases the waiting coroutine.
	/// </summary>
	void ApplyGravityToBro(){
		AnimJumpLand();
		affectedByGravity = true;
		waitingForItween = false;
	}
	
	/// <summary>
	/// Turns about the y axis toward where the player stood when this was called; player movement
	/// during the turn isn't followed.
	/// </summary>
	IEnumerator RotateToPlayer(float time){
		Hashtable ht = new Hashtable();
		waitingForItween = true;
		ht.Add("looktarget", player.transform.position);
		ht.Add("axis", "y");
		ht.Add("easetype", iTween.EaseType.linear);
		ht.Add("time", time);
		ht.Add("oncompletetarget", gameObject);
		ht.Add("oncomplete", "ItweenOperationFinished");
		iTween.LookTo(gameObject, ht);
		
		while(waitingForItween){
			yield return 0;
		}
		
		yield return 0;
	}
	
	/// <summary>
	/// Uses the same pipe-to-platform mapping as Update's steam ticks: either pipe on platform 3
	/// counts, and platform 0 returns false.
	/// </summary>
	bool CurrentPlatIsSteaming(){
		if(currentPlatform == 1 && isSteaming[0]){
			return true;
		} else if(currentPlatform == 2 && isSteaming[1]){
			return true;
		} else if(currentPlatform == 3){
			if(isSteaming[2] || isSteaming[3]){
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Each ledge's gear array gets a random permutation by rejection sampling: each gear retries
	/// random slots until one is free. This is what makes throw order random per run. An array
	/// holding a null entry still fills, because the check only looks at shuffled slots.
	/// </summary>
	void InitializeGears(){
		for(int i = 0; i < 3; i++){
			Gear[] currentLedgeGears = firstLedgeGears;
			if(i == 1){
				currentLedgeGears = secondLedgeGears;
			} else if (i == 2){
				currentLedgeGears = thirdLedgeGears;
			}
			Gear[] shuffled = new Gear[currentLedgeGears.Length];
			for(int j = 0; j < currentLedgeGears.Length; j++){
				bool lookingForSlot = true;
				while(lookingForSlot){
					// Random.Range with int arguments excludes the upper bound, so rand is always
					// a valid index.
					int rand = Random.Range(0,currentLedgeGears.Length);
					if(shuffled[rand] == null){
						shuffled[rand] = currentLedgeGears[j];
						lookingForSlot = false;
					}
				}
			}
			currentLedgeGears = shuffled;
			if(i == 0){
				firstLedgeGears = currentLedgeGears;
			} else if(i == 1){
				secondLedgeGears = currentLedgeGears;
			} else {
				thirdLedgeGears = currentLedgeGears;
			}
		}
	}
	
	/// <summary>
	/// Draws each jump path in the editor in its own colour.
	/// </summary>
	void OnDrawGizmos(){
		iTween.DrawPathGizmos(jumpToLedge0FromGroundPoints, Color.green);
		iTween.DrawPathGizmos(jumpToLedge0From1Points, Color.red);
		iTween.DrawPathGizmos(jumpToLedge0From2Points, Color.blue);
		iTween.DrawPathGizmos(jumpToLedge1From0Points, Color.yellow);
		iTween.DrawPathGizmos(jumpToLedge1From2Points, Color.cyan);
		iTween.DrawPathGizmos(jumpToLedge2From0Points, Color.white);
		iTween.DrawPathGizmos(jumpToLedge2From1Points, Color.magenta);
	}
	
	/// <summary>
	/// Runs each frame while the window is open. Inside the window, a swipe whose GetSwipe() is 2,
	/// or a left click, makes the player roll right and marks the dodge good. On the first frame
	/// past the deadline the player takes meleeDamage unless they dodged, and the window and
	/// indicator close. Example: opened at t = 10 with 1.15 s allowed, it closes on the first frame
	/// after t = 11.15.
	/// </summary>
	void LookingForSwipe(){
		if(Time.time > (swipeEntryTime + allowedTimeForSwipe)){
			if(!swipeIsGood){
				player.BroadcastMessage("ApplyDamage", meleeDamage, SendMessageOptions.DontRequireReceiver);
			}
			lookingForSwipe = false;
			swipeIndicator.active = false;
		} else {
			if((swipe.swiped && swipe.GetSwipe() == 2) || Input.GetMouseButtonDown(0)){
				player.BroadcastMessage("RollRight", SendMessageOptions.DontRequireReceiver);
				swipeIsGood = true;
			}

		}
	}
	
	public void SetEngaged(bool val){
		engaged = val;
	}
	
	/// <summary>
	/// oncomplete target for rotations, walks and look-tos; it clears the shared wait flag.
	/// </summary>
	public void ItweenOperationFinished(){
		waitingForItween = false;
	}
	
	/// <summary>
	/// Each Anim method plays a clip by name on the GameObject's Animation component: CrossFade
	/// fades out what is playing, while CrossFadeQueued starts after it.
	/// </summary>
	public void AnimIdle() {
	    animation.CrossFade("idle");
	}

	public void AnimJump() {
	    animation.CrossFade("jump");
	}
	
	public void AnimChestSlap() {
		animation.CrossFade("chestslap");
	}
	
	public void AnimLunge() {
		// ClampForever holds the lunge's last frame until another clip fades in.
		animation["lunge"].wrapMode = WrapMode.ClampForever;
	    animation.CrossFade("lunge");
	}
	
	public void AnimPunch() {
	    animation.CrossFade("punch");
	}
	
	public void AnimSlam() {
	    animation.CrossFade("slam");
	}
	
	public void AnimRunning() {
	    animation.CrossFade("running");
	}
	
	public void AnimAnger() {
		animation.CrossFade("anger");
		// QueueMode.CompleteOthers delays the idle fade until the anger clip has finished.
		animation.CrossFadeQueued("idle", .7f, QueueMode.CompleteOthers);
	}
	
	public void AnimAnger2() {
		animation.CrossFade("anger2");
		animation.CrossFadeQueued("idle", .7f, QueueMode.CompleteOthers);
	}
	
	public void AnimOneHandThrow(){
		animation.CrossFade("singleHandedThrow");
	}
	
	public void AnimDoorKick(){
		animation.CrossFade("doorkick");
	}
	
	public void AnimDamage(){
		animation.CrossFade("steamdamage");
	}
	
	public void AnimDeath(){
		animation.CrossFade("death");
	}
	
	public void AnimTwoHandPickup(){
		animation.CrossFade("pickupbiggear");
	}
	
	public void AnimTwoHandThrow(){
		animation.CrossFade("throwbiggear");
	}
	
	public void AnimTwoHandWalk(){
		animation.CrossFade("walkwithbiggear");
	}
	
	public void AnimJumpAir(){
		animation.CrossFadeQueued("jumpair");
	}
	
	public void AnimJumpKill(){
		animation.CrossFadeQueued("jumpair");
	}
	
	public void AnimJumpLand(){
		animation.CrossFadeQueued("jumpland");
		// Idle follows once the landing clip completes, with a 0.3 s fade.
		animation.CrossFadeQueued("idle", .3f, QueueMode.CompleteOthers);
	}
	
	public void AnimClimb(){
		animation.CrossFade("climb");
	}
	
	public void AnimOneHandThrow2(){
		animation.CrossFade("1hthrow2");
	}
	
	public void AnimLungePunch(){
		animation.CrossFade("lungepunch");
	}
}
