/*
 * Runs the alley truck sequence as a chain of timed phases. Each phase is a bool flag that Update
 * checks and clears when it hands off to the next. Play switches to this object's camera and
 * starts the clock. At 4.2 s time slows to a tenth, and a dodge input then rolls the player aside;
 * otherwise the player dies at 4.36 s. After a dodge, the camera moves to lookAtBrain, the boss
 * moves to brainGoTo, and a 10 s fade ends in loading the next level.
 */
using UnityEngine;
using System.Collections;

public class AlleyTruckDodge : MonoBehaviour
{
    PlayerRelativeControlDSLockon player;
    bool play = false;
    bool isSlomo = false;
    bool dodged = false;
    public Swipe swipey;
    public Transform TEMPTRANSFORM;
    float endDodgeTime;
    bool postDodge = false;
    bool postPostDodge = false;
    public Transform lookAtBrain;
    bool lookingAtBrain = false;
    public BrainMiniBoss theBrainBro;
    public Transform brainGoTo;
    public GameObject[] preCrates;
    public GameObject[] postCrates;
    public Animation container;
    public Transform containerPostPos;

    bool allowSwipe = false;

    float throwStarted = -1;

    Hashtable ht = new Hashtable();

    void Start()
    {
        player = GameObject.Find("Player").GetComponent<PlayerRelativeControlDSLockon>();
    }

    public void Play()
    {
        if (player != null && !player.isDead)
        {
            play = true;

            player.BroadcastMessage("DisableAllCameras", SendMessageOptions.DontRequireReceiver);

            MultiResUIHandler.inCutscene = true;
            GameObject.Find("SpriteManagerCamera").GetComponent<Camera>().enabled = false;
            gameObject.GetComponent<Camera>().enabled = true;

            // Set, with play, only when the player is alive, so a dead player's run has no timeline.
            throwStarted = Time.time;

            player.BroadcastMessage("CombatIdle");
        }
        animation.wrapMode = WrapMode.Once;
        animation.Play(animation.clip.name);
    }

    void Update()
    {
        // This is checked before the slow-motion test, so past 4.36 s death wins over a dodge in
        // the same frame. Time.time runs at timeScale, so the 0.16 s gap after 4.2 s lasts about
        // 1.6 real seconds at 0.1 speed.
        if(Time.time - throwStarted > 4.36f && isSlomo) {
            Time.timeScale = 1;
            play = false;
            isSlomo = false;
            dodged = false;
            postDodge = false;
            postPostDodge = false;
            lookingAtBrain = false;
            gameObject.GetComponent<Camera>().enabled = false;
            theBrainBro.enabled = true;
            MultiResUIHandler.inCutscene = false;
            player.Unfreeze();
            
            GameObject.Find("SpriteManagerCamera").GetComponent<Camera>().enabled = true;
            player.Die();
        }

        if (play && Time.time - throwStarted > 4.2f)
        {
            Time.timeScale = 0.1f;
            isSlomo = true;
            play = false;
        }

        if (isSlomo)
        {
            // This parses as (swiped and swipeDirection 1) or a mouse press, so any click dodges.
            if (swipey.swiped && swipey.swipeDirection == 1 || Input.GetMouseButtonDown(0))
            {
                isSlomo = false;
                Time.timeScale = 1;
                dodged = true;
                player.BroadcastMessage("RollRight");
                // endDodgeTime is reused as the start time of each later phase and is reset at
                // every hand-off.
                endDodgeTime = Time.time;

                ht.Clear();
                ht.Add("time", 0.6);
                ht.Add("position", TEMPTRANSFORM.position);
                ht.Add("easetype", iTween.EaseType.linear);
                iTween.MoveTo(player.gameObject, ht);
            }
        }

        // 0.8 s after the roll, the player returns to combat idle and the 2.5 s wait before the
        // camera move begins.
        if (dodged && Time.time - endDodgeTime > 0.8)
        {
            player.BroadcastMessage("CombatIdle");
            dodged = false;
            endDodgeTime = Time.time;
            postDodge = true;
        }

        if (postDodge && Time.time - endDodgeTime > 2.5f)
        {
            postDodge = false;

            postPostDodge = true;

            // The move and look tweens start together with the same 1.5 s linear timing.
            ht.Clear();
            ht.Add("time", 1.5f);
            ht.Add("position", lookAtBrain);
            ht.Add("easetype", iTween.EaseType.linear);
			iTween.MoveTo(this.gameObject, ht);
			
            ht.Clear();
            ht.Add("time", 1.5f);
            ht.Add("looktarget", lookAtBrain);
            ht.Add("easetype", iTween.EaseType.linear);
			iTween.LookTo(this.gameObject, ht);
		}

        // Waits for the end position iTween sets on completion, within 0.01 as a parent's transform
        // can round it; clearing postPostDodge queues the boss move once.
        if (postPostDodge && Vector3.Distance(transform.position, lookAtBrain.position) < 0.01f)
        {
            lookingAtBrain = true;
            postPostDodge = false;

            ht.Clear();
            ht.Add("time", 1.5f);
            ht.Add("position", brainGoTo);
            ht.Add("easetype", iTween.EaseType.linear);
            // The boss starts 3 s after the camera arrives and reaches brainGoTo 1.5 s later.
            ht.Add("delay", 3.0f);
            iTween.MoveTo(theBrainBro.gameObject, ht);
        }

        // Vector3 == is Unity's approximate compare, so it matches once the boss's tween lands.
        // Clearing lookingAtBrain starts the fade only once.
        if (lookingAtBrain && theBrainBro.transform.position == brainGoTo.position)
        {
            ht.Clear();
            ht.Add("amount", 1);
            ht.Add("time", 10);
            ht.Add("oncompletetarget", this.gameObject);
            ht.Add("oncomplete", "LoadAlleyPartTwo");
            ht.Add("easetype", "linear");
            // The screen fades to full over 10 s, then iTween calls LoadAlleyPartTwo on this
            // object.
            iTween.CameraFadeAdd(MultiResUIHandler.cameraFade);
            iTween.CameraFadeTo(ht);

            System.GC.Collect();

            lookingAtBrain = false;
        }
    }

    void LoadAlleyPartTwo()
    {
        MultiResUIHandler.inCutscene = false;
        MultiResUIHandler.talkingTime.enabled = false;
        GameSaveState.SetLastCheckpoint(-1);
        LevelTransition.LoadLevel("CityPark_EndLevel_32_pt2");
    }

    public void AllowSwipe()
    {
        allowSwipe = true;
    }

    /// <summary>
    /// Hands the view back from this camera's pose, then deactivates this object, which also stops
    /// its Update, and marks checkpoint 1 as current.
    /// </summary>
    public void Finish()
    {
		if (player != null) {
        	player.swapCamera.transform.position = this.transform.position;
        	player.swapCamera.transform.rotation = this.transform.rotation;
        	player.swapFromCutscene = true;
        	player.SwapCamera();
		}

        gameObject.active = false;

        CheckpointManager.currentCheckpoint = 1;
    }
	
	/// <summary>
	/// Clears every phase flag and sets both timers to -1, so no phase condition in Update can fire
	/// until Play runs again.
	/// </summary>
	public void ResetToCheckpoint() {
		if(CheckpointManager.currentCheckpoint == 1) {
        	play = false;
        	isSlomo = false;
        	dodged = false;
        	postDodge = false;
        	postPostDodge = false;
        	lookingAtBrain = false;
        	endDodgeTime = -1;
        	throwStarted = -1;
			animation.Stop(animation.clip.name);
		}
	}
}
