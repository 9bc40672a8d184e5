/*
 * Starts a room-flip cutscene when the player stands in the trigger after all guardians are gone.
 * It freezes the player, switches to the reaction camera, and runs FlipEvent. That coroutine
 * either rotates the room and drops the player at playerDrop, or, when finalAnimation is set,
 * opens the gate instead. Both paths end by restoring the cameras and unfreezing the player. The
 * triggered flag makes this happen once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FlipTriggerCutscene : MonoBehaviour {
	private bool triggered = false;
	private SidReactionCam reactionCam;
	private PlayerRelativeControlDSLockon myPlayer;
	private Camera middleOfRoomCam;
	private Camera gateOpenCamera;
	public Animation[] animations;
	public Transform playerDrop;
	public MeshRenderer curlyArrowThingy;
    public Animation finalAnimation;
    public GameObject[] guardians;
    public float animLength = 5.0f;
    public string rotateAnimation;
    private Animation rootAnimation;

    // Use this for initialization
    void Start () {
        rootAnimation = GameObject.Find("Rotate_1_U").animation;
		reactionCam = GameObject.Find("SidReactionCam").GetComponent<SidReactionCam>();
		myPlayer = GameObject.Find("Player").GetComponent<PlayerRelativeControlDSLockon>();
		middleOfRoomCam = GameObject.Find("MiddleOfRoomCam").GetComponent<Camera>();
		gateOpenCamera = GameObject.Find("GateOpenCamera").GetComponent<Camera>();
	}
	
	/// <summary>
	/// OnTriggerStay rather than Enter lets the event start while the player is already inside when
	/// the last guardian is destroyed.
	/// </summary>
	public void OnTriggerStay(Collider collider) {
		if(!triggered && collider.tag == "Player") {
            bool guardiansCleared;
            
            // Destroyed guardians test false through Unity's object check, so the event waits
            // until every listed guardian is gone. An empty list counts as cleared.
            if (guardians.Length > 0)
            {
                guardiansCleared = true;

                foreach (GameObject guardian in guardians)
                {
                    if (guardian)
                    {
                        guardiansCleared = false;
                    }
                }
            }
            else
            {
                guardiansCleared = true;
            }

            if (guardiansCleared)
            {
                audio.Play();
                triggered = true;
                MultiResUIHandler.inCutscene = true;
                myPlayer.SendMessage("Freeze");
                myPlayer.BroadcastMessage("DisableAllCameras", SendMessageOptions.DontRequireReceiver);
                myPlayer.BroadcastMessage("CombatIdle", SendMessageOptions.DontRequireReceiver);

                GameObject.Find("SpriteManagerCamera").GetComponent<Camera>().enabled = false;
                reactionCam.camera.enabled = true;
                // Matches the offset SidReactionCam sets at Start.
                reactionCam.transform.localPosition = new Vector3(0.0f, 2.85f, 3.25f);

                Hashtable arrowFadeArgs = new Hashtable();
                arrowFadeArgs.Add("color", new Color(42, 42, 42, 0.0f));
                // Fades the arrow to zero alpha over 2 s, only while it is active.
                arrowFadeArgs.Add("time", 2);

                if (curlyArrowThingy.active)
                {
                    iTween.ColorTo(curlyArrowThingy.gameObject, arrowFadeArgs);
                }
                StartCoroutine(FlipEvent());
            }
		}
	}
	
	IEnumerator FlipEvent() {
		yield return new WaitForSeconds(0.5f);
		iTween.ShakePosition(reactionCam.gameObject, new Vector3(0.4f, 0.4f, 0.4f), 2);
			
		foreach(Animation anim in animations) {
            if (anim)
            {
                anim.wrapMode = WrapMode.Once;
                anim.Play(anim.clip.name);
            }
		}

        // The wrap mode is set in both branches, but the root animation plays only when no
        // finalAnimation is set.
        rootAnimation.wrapMode = WrapMode.Once;

        

        if (!finalAnimation)
        {
            rootAnimation.Play(rotateAnimation);

            yield return new WaitForSeconds(0.75f);
            // Parks the player at a fixed position while the room rotates. playerDrop places them
            // back at the end.
            myPlayer.transform.position = new Vector3(666, 666, 666);
        }

		reactionCam.camera.enabled = false;

        if (!finalAnimation)
        {
            middleOfRoomCam.enabled = true;

            // With animLength 5 the middle camera holds 4.25 s, so the rotation gets 5 s in all,
            // plus a 2 s shake. The whole flip then takes 0.5 + 0.75 + 4.25 + 2 = 7.5 s.
            yield return new WaitForSeconds(animLength - 0.75f);

            iTween.ShakePosition(middleOfRoomCam.gameObject, new Vector3(0.4f, 0.4f, 0.4f), 1);
            
            yield return new WaitForSeconds(2);

            middleOfRoomCam.enabled = false;
            // Restores the middle camera's pose after its shake, ready for a later use.
            middleOfRoomCam.transform.localPosition = new Vector3(4, 9.5f, 2.5f);
            middleOfRoomCam.transform.localEulerAngles = new Vector3(18, 256, 0);
        }
        else
        {
            gateOpenCamera.enabled = true;
            // The gate branch waits a fixed 7.5 s after the 0.5 s lead-in, so about 8 s in total.
            finalAnimation.wrapMode = WrapMode.Default;
            finalAnimation.Play("Gate_Open");
            yield return new WaitForSeconds(7.5f);
            gateOpenCamera.enabled = false;
        }

        
        
		MultiResUIHandler.inCutscene = false;
        if (!finalAnimation)
        {
            myPlayer.transform.position = playerDrop.position;
            myPlayer.transform.eulerAngles = new Vector3(0, playerDrop.eulerAngles.y, 0);
        }
        myPlayer.BroadcastMessage("EnableAllCameras", SendMessageOptions.DontRequireReceiver);
		GameObject.Find("SpriteManagerCamera").GetComponent<Camera>().enabled = true;
		myPlayer.SendMessage("Unfreeze");
		// Clears any velocity held from before the freeze, so the player starts still at the drop
		// point.
		myPlayer.GetComponent<CharacterMotor>().SetVelocity(Vector3.zero);
		yield return 0;
	}
}
