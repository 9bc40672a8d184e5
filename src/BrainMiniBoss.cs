/*
 * Runs a simpler boss through one check per BRAIN_STATE in Update, cycling grab, throw, pause and
 * move between hoverPositions. The checks are sequential ifs, so a state set by one block is
 * checked again by the later blocks in the same frame. Each grab takes the next fixed batch of
 * crates from thingsToThrow and on some batches spawns a laserbot; crates are fired last in, first
 * out. No code here leaves WAITING or enters ENDED, and a child TextMesh shows the current state.
 */
using UnityEngine;
using System.Collections;

public class BrainMiniBoss : MonoBehaviour {

	public enum BRAIN_STATE
	{
		WAITING,
		ACTIVE_WAITING,

		THROWING,
		GRABBING,

		PAUSE_BEFORE_MOVE,
		MOVING,

		ENDED,
	}

	/// <summary>
	/// Starting currentBatch at 7 makes the first grab batch 8, which wakes thingsToThrow[16] and
	/// disables the script.
	/// </summary>
	public bool ENDMODETEST = false;

	public LaserbotSpawnPoint[] laserBros;
	public EvilCrate[] thingsToThrow;

	public float throwDelay = 0.0f;			// Delay between throws
	public float batchDelay = 0.0f;			// Delay before grabbing a new batch
	public float grabToThrowDelay = 0.0f;	// How long after a grab should we start throwing.  
	float lastGrabTime;						// grabToThrowDelay + lastGrabTime is when we start throwing

	public Transform[] hoverPositions;
	/// <summary>
	/// Index of the hover position the next move heads to. Once it equals the array length, MOVING
	/// no longer moves the boss and the state stays there.
	/// </summary>
	public int nextHoverPosition = 0;
	public BRAIN_STATE bossState = BRAIN_STATE.WAITING;

	PlayerRelativeControlDSLockon player;
	float lastThrowTime = -1;
	public float lastBatchTime = -1;
	float lastMoveTime = -1;
	/// <summary>
	/// Starts at -1 so the first increment in GrabNextBatch selects batch 0.
	/// </summary>
	int currentBatch = -1;

	TextMesh DELETEME;

	bool wasLastThrowLeft = false;
	bool wasLastLiftForward = false;

	void Start () {
		player = GameObject.Find("Player").GetComponent<PlayerRelativeControlDSLockon>();
		DELETEME = GetComponentInChildren<TextMesh>();

		if (ENDMODETEST)
		{
			currentBatch = 7;
		}

	}

	System.Collections.Generic.List<EvilCrate> currentCratesHeld = new System.Collections.Generic.List<EvilCrate>();
	Hashtable ht = new Hashtable();

	void Update () 
	{
		if (bossState == BRAIN_STATE.WAITING)
		{
			DELETEME.text = "WAITING";
		}
		else {
			transform.LookAt(player.transform.position);
			transform.eulerAngles = new Vector3 (0f, transform.eulerAngles.y, 0f);
		}

		if (bossState == BRAIN_STATE.ACTIVE_WAITING)
		{
			DELETEME.text = "ACTIVE WAITING";
			// lastBatchTime is stamped on arrival at a hover position, so batchDelay counts from
			// that moment.
			if (Time.time - lastBatchTime > batchDelay)
			{
				lastBatchTime = Time.time;
				GrabNextBatch();
				SendMessage ("AnimLiftObjects", SendMessageOptions.DontRequireReceiver);
				bossState = BRAIN_STATE.GRABBING;
				lastGrabTime = Time.time;
				// Each batch holds its crates for a random 4.5 to 6.5 seconds before throwing
				// starts.
				grabToThrowDelay = Random.Range (4.5f, 6.5f);
			}
		}

		if (bossState == BRAIN_STATE.GRABBING)
		{
			DELETEME.text = "GRABBING";
			if (Time.time - lastGrabTime > grabToThrowDelay)
			{
				bossState = BRAIN_STATE.THROWING;
				lastThrowTime = -1; // Set this up so it immediately triggers a throw
				throwDelay = Random.Range (0.5f, 1.5f);
			}
		}


		if (bossState == BRAIN_STATE.THROWING)
		{
			DELETEME.text = "THROWING";
			if (currentCratesHeld.Count > 0)
			{
				if (Time.time - lastThrowTime > throwDelay)
				{
					// Do the throwing animation

					SendMessage("AnimNewThrow", SendMessageOptions.DontRequireReceiver);

					lastThrowTime = Time.time;
					throwDelay = Random.Range(0.5f, 1.5f);

					// Throws the most recently added crate first; for example, batch 3 fires
					// thingsToThrow[4] before thingsToThrow[3].
					currentCratesHeld[currentCratesHeld.Count - 1].FireAtTarget();
					currentCratesHeld.RemoveAt(currentCratesHeld.Count - 1);
				}
			}
			else {
				// when we're done throwing and waiting, start moving
				lastBatchTime = Time.time;
				// PAUSE_BEFORE_MOVE waits a fixed 2 seconds from this time.
				lastMoveTime = Time.time;
				bossState = BRAIN_STATE.PAUSE_BEFORE_MOVE;
			}
		}

		if (bossState == BRAIN_STATE.PAUSE_BEFORE_MOVE)
		{
			DELETEME.text = "PAUSE BEFORE MOVE";
			
			if (Time.time - lastMoveTime > 2.0f)
			{
				bossState = BRAIN_STATE.MOVING;
				SendMessage("AnimHoverLeft", SendMessageOptions.DontRequireReceiver);
			}

		}

		if (bossState == BRAIN_STATE.MOVING)
		{
			DELETEME.text = "MOVING!!!";
			if (nextHoverPosition != hoverPositions.Length)
			{
				ht.Clear();
				// MoveUpdate is called every frame with a 3-second linear ease toward the current
				// target.
				ht.Add("time", 3);
				ht.Add("position", hoverPositions[nextHoverPosition].position);
				ht.Add("easetype", iTween.EaseType.linear);
				iTween.MoveUpdate(gameObject, ht);
				// Coming within 0.25 units counts as arriving.
				if (Vector3.Distance(transform.position, hoverPositions[nextHoverPosition].position) < .25f)
				{
					SendMessage("AnimIdle", SendMessageOptions.DontRequireReceiver);
					nextHoverPosition++;
					lastBatchTime = Time.time;
					bossState= BRAIN_STATE.ACTIVE_WAITING;

				}
			}
		}



	}
	
	void GrabNextBatch()
	{
		// Batches 0 to 7 wake and hold 1, 1, 1, 2, 2, 3, 3 and 3 crates in array order, covering
		// indices 0 to 15. Batches 2, 4 and 6 also spawn laserBros 0, 1 and 2.
		currentBatch++;

		if (currentBatch == 0)
		{
			thingsToThrow[0].Awaken();
			currentCratesHeld.Add(thingsToThrow[0]);
		}
		else if (currentBatch == 1)
		{
			thingsToThrow[1].Awaken();
			currentCratesHeld.Add(thingsToThrow[1]);
		}
		else if (currentBatch == 2)
		{
			thingsToThrow[2].Awaken();
			currentCratesHeld.Add(thingsToThrow[2]);
			laserBros[0].Spawn();
		}
		else if (currentBatch == 3)
		{
			thingsToThrow[3].Awaken();
			thingsToThrow[4].Awaken();
			currentCratesHeld.Add(thingsToThrow[3]);
			currentCratesHeld.Add(thingsToThrow[4]);
		}
		else if (currentBatch == 4)
		{
			thingsToThrow[5].Awaken();
			thingsToThrow[6].Awaken();
			currentCratesHeld.Add(thingsToThrow[5]);
			currentCratesHeld.Add(thingsToThrow[6]);
			laserBros[1].Spawn();
		}
		else if (currentBatch == 5)
		{
			thingsToThrow[7].Awaken();
			thingsToThrow[8].Awaken();
			thingsToThrow[9].Awaken();

			currentCratesHeld.Add(thingsToThrow[7]);
			currentCratesHeld.Add(thingsToThrow[8]);
			currentCratesHeld.Add(thingsToThrow[9]);
		}
		else if (currentBatch == 6)
		{
			thingsToThrow[10].Awaken();
			thingsToThrow[11].Awaken();
			thingsToThrow[12].Awaken();

			currentCratesHeld.Add(thingsToThrow[10]);
			currentCratesHeld.Add(thingsToThrow[11]);
			currentCratesHeld.Add(thingsToThrow[12]);
			laserBros[2].Spawn();
		}
		else if (currentBatch == 7)
		{
			thingsToThrow[13].Awaken();
			thingsToThrow[14].Awaken();
			thingsToThrow[15].Awaken();

			currentCratesHeld.Add(thingsToThrow[13]);
			currentCratesHeld.Add(thingsToThrow[14]);
			currentCratesHeld.Add(thingsToThrow[15]);
		}
		else if (currentBatch == 8)
		{
			thingsToThrow[16].Awaken();
			// Disabling the component stops Update, which ends the cycle after crate 16 wakes.
			enabled = false;
		}
		else {
			// should never get here
			// dude is done, this script can end
		}


	}


	public void ResetToCheckpoint()
	{
		int currentCheckpoint = GetComponent<CheckpointObject>().checkpoint;
		// Only a global checkpoint of 1 restarts the fight. Held crates are removed from the list,
		// but nothing is called on them.
		if (CheckpointManager.currentCheckpoint == 1)
		{
			// restart from the very start
			nextHoverPosition = 0;
			currentBatch = -1;
			currentCratesHeld.Clear();
			bossState = BRAIN_STATE.WAITING;
		
		}
	}

	string NextThrowAnimation()
	{
		// Toggles before choosing, so the first call returns AnimThrowRight and later calls
		// alternate.
		wasLastThrowLeft = !wasLastThrowLeft;

		if (wasLastThrowLeft)
		{
			return "AnimThrowRight";
		}
		else {
			return "AnimThrowLeft";
		}
	}

	string NextLiftAnimation()
	{
		// Uses the same toggle-first pattern, so the first call returns AnimLiftFront.
		wasLastLiftForward = !wasLastLiftForward;

		if (wasLastLiftForward)
		{
			return "AnimLiftFront";
		}
		return "AnimLiftObjects";

	}
}
