/*
 * Runs the container cutscene around the brain boss. EnableCamera hands the view to myCamera and
 * freezes the player. Shake starts an iTween shake whose completion calls StopShake, which starts
 * a 2.5 s timer. When that timer runs out, Update sets the boss state, restores the sprite camera
 * and hands control back through the player's swap camera. TriggerTripped starts a separate 7.5 s
 * timer that makes the boss throw once.
 */
using UnityEngine;
using System.Collections;

public class AlleyContainerCutscene : MonoBehaviour
{
    public Camera myCamera;
    public BrainMiniBoss theBrainBro;
    bool waiting = false;
    float delay;
    PlayerRelativeControlDSLockon player;
	
	/// <summary>
	/// Shared iTween argument table, cleared before each use.
	/// </summary>
	Hashtable ht = new Hashtable();
    bool waitingForTrigger = true;
    float timeTriggerTripped;

    void Start()
    {
        player = GameObject.Find("Player").GetComponent<PlayerRelativeControlDSLockon>();
    }

    void Update()
    {
        // Clearing the wait again makes the throw fire once per TriggerTripped. For example, a
        // trip at 10 s sends AnimThrowLeft on the first frame after 17.5 s.
        if (!waitingForTrigger && Time.time - timeTriggerTripped > 7.5f)
        {
            theBrainBro.SendMessage("AnimThrowLeft", SendMessageOptions.DontRequireReceiver);
            waitingForTrigger = true;
            Muse.Log("holyshitpiss");
        }

        // Only becomes true through StopShake, so the hand-back runs only after a finished shake,
        // and clearing waiting keeps it from repeating.
        if (waiting && Time.time - delay > 2.5f)
        {
            GetComponent<Animation>().wrapMode = WrapMode.Once;

            waiting = false;
            theBrainBro.lastBatchTime = Time.time;

            // The ENDMODETEST flag on the boss sends it straight to GRABBING instead of waiting.
            if (!theBrainBro.ENDMODETEST)
            {
                theBrainBro.bossState = BrainMiniBoss.BRAIN_STATE.ACTIVE_WAITING;
            }
            else
            {
                theBrainBro.bossState = BrainMiniBoss.BRAIN_STATE.GRABBING;
            }

            MultiResUIHandler.talkingTime.enabled = false;
            MultiResUIHandler.inCutscene = false;

            myCamera.enabled = false;

            GameObject.Find("SpriteManagerCamera").GetComponent<Camera>().enabled = true;

            // The swap camera starts at this object's pose, so play resumes from where the
            // cutscene view ended.
            player.swapCamera.transform.position = this.transform.position;
            player.swapCamera.transform.rotation = this.transform.rotation;
            player.swapFromCutscene = true;
            player.SwapCamera();
            player.Unfreeze();
            player.BroadcastMessage("AnimIdle", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Disables the player's cameras and the sprite camera before enabling myCamera, so only the
    /// cutscene view renders while the player is frozen.
    /// </summary>
    public void EnableCamera()
    {
        player.BroadcastMessage("DisableAllCameras", SendMessageOptions.DontRequireReceiver);

        MultiResUIHandler.talkingTime.enabled = true;
        MultiResUIHandler.inCutscene = true;
        GameObject.Find("SpriteManagerCamera").GetComponent<Camera>().enabled = false;
        myCamera.enabled = true;
        player.Freeze();
        player.BroadcastMessage("CombatIdle", SendMessageOptions.DontRequireReceiver);
    }

    public void Shake()
    {
        // Clearing first keeps keys from an earlier shake from colliding on Add.
        ht.Clear();

        ht.Add("time", 0.5f);
        ht.Add("amount", new Vector3(0.5f, 0.5f, 0.5f));
        ht.Add("oncomplete", "StopShake");
        // After 0.5 s iTween calls StopShake on this object.
        ht.Add("oncompleteTarget", gameObject);

        iTween.ShakePosition(myCamera.gameObject, ht);
    }

    public void StopShake()
    {
        Muse.Log("shake");
        delay = Time.time;
        waiting = true;
    }

    public void ResetToCheckpoint()
    {
        // The clip is stopped only when checkpoint 1 is current.
        if(CheckpointManager.currentCheckpoint == 1) {
            animation.Stop(animation.clip.name);
        }
    }

    public void TriggerTripped()
    {
        timeTriggerTripped = Time.time;
        waitingForTrigger = false;
    }
}
