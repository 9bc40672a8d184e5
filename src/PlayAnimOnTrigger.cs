/*
 * Runs a one-time crane cutscene. The first player entry plays the listed animations on mycamera
 * with the player frozen. After a fixed 14 s the player is returned to play at this trigger's
 * position. Start also updates two objectives.
 */
using UnityEngine;
using System.Collections;

public class PlayAnimOnTrigger : MonoBehaviour {
    public Animation[] myanimations;
    public Camera mycamera;
    GameObject myPlayer;
    bool triggered = false;

    void Start()
    {
        myPlayer = GameObject.Find("Player");
		// These updates run when the object starts, not on entry, so they happen whether or not
		// the cutscene plays.
		GameSaveState.UpdateObjective(5,1);
		GameSaveState.UpdateObjective(4,2);
    }

    /// <summary>
    /// On the player's first entry it plays the crane animations on the cutscene camera, with the
    /// player frozen, until WaitForCraneScene hands control back.
    /// </summary>
    void OnTriggerEnter(Collider collider)
    {
        if (collider.tag == "Player" && !triggered)
        {
            triggered = true;
            foreach (Animation anim in myanimations)
                anim.Play();
            myPlayer.BroadcastMessage("DisableAllCameras", SendMessageOptions.DontRequireReceiver);
            GameObject.Find("SpriteManagerCamera").GetComponent<Camera>().enabled = false;
            mycamera.enabled = true;
            MultiResUIHandler.inCutscene = true;
            myPlayer.SendMessage("Freeze");
            StartCoroutine(WaitForCraneScene());
        }
    }

    IEnumerator WaitForCraneScene()
    {
        // The wait is a fixed 14 s of scaled time, not taken from the animations' lengths.
        yield return new WaitForSeconds(14f);
        mycamera.enabled = false;
        MultiResUIHandler.inCutscene = false;
        // Places the player at the trigger's position before the gameplay cameras come back.
        myPlayer.transform.position = this.transform.position;
        myPlayer.BroadcastMessage("EnableAllCameras", SendMessageOptions.DontRequireReceiver);
        GameObject.Find("SpriteManagerCamera").GetComponent<Camera>().enabled = true;
        myPlayer.SendMessage("Unfreeze");
        yield return 0;
    }
}
