/*
 * Runs the cell-door cutscene as a chain of iTween callbacks. StartDoorKick kicks the door,
 * OnDoorKicked drops into slow motion, OnDoorKicked2 ramps time back up while zooming the camera,
 * the ResumePlayerControl steps hand the camera back to the player, and JumpToLedge0 sends the
 * character along a path to its first ledge. SkipCutscene goes straight to that last step. Every
 * step shares one Hashtable, ht, which is filled for a tween and cleared right after.
 */
using UnityEngine;
using System.Collections;

public class JortsBroManager : MonoBehaviour
{
	
	public BossIntro bossIntro;
	
	public JortsBro jortsBro;
	
	public GameObject cellDoor;
	
	public Transform cellDoorGoTo;
	
	public Camera cellDoorKickCamera;
    public MotionBlur cellDoorKickCameraBlur;
	
	public Transform[] flybyNodes;
	
	/// <summary>
	/// Hashtable.Add throws on a duplicate key, so ht must be empty before each tween is built.
	/// </summary>
	Hashtable ht;
	
	GameObject player;
	
	void Start()
	{
		player = GameObject.Find("Player");
		parentCamera = GameObject.Find("ParentCamera");
		
		ht = new Hashtable();
	}
	
	void Update()
	{}
    
    public void SkipCutscene()
    {
        JumpToLedge0();

        Destroy(cellDoor);
    }
	
	public void StartDoorKick()
	{
		jortsBro.AnimDoorKick();
		
		ht.Add("position", cellDoorGoTo.position);
		ht.Add("delay", 0.825f);
		ht.Add("easetype", iTween.EaseType.linear);
		ht.Add("time", 0.3f);
		
		
		iTween.MoveTo(cellDoor, ht);
		ht.Clear();
		
		ht.Add("rotation", cellDoorGoTo);
		ht.Add("delay", 0.825f);
		ht.Add("easetype", iTween.EaseType.linear);
		ht.Add("time", 0.3f);
        ht.Add("oncomplete", "PlayDoorFallSound");
        ht.Add("oncompletetarget", gameObject);

		iTween.RotateTo(cellDoor, ht);
		ht.Clear();
		
		// Moving this object to its own position changes nothing; the tween only serves as a 0.8 s
		// timer that fires OnDoorKicked.
		ht.Add("position", transform.position);
		ht.Add("time", 0.8f);
		ht.Add("oncomplete", "OnDoorKicked");
		ht.Add("oncompletetarget", gameObject);
		
		iTween.MoveTo(gameObject, ht);
		ht.Clear();
	}
    void PlayDoorFallSound()
    {
        audio.Play();
    }
	
	public ParticleEmitter[] dustEmitters;
    public AudioClip roarSound;

    void PlayRoarSound()
    {
        audio.PlayOneShot(roarSound);
    }
	void OnDoorKicked()
	{
		foreach(ParticleEmitter e in dustEmitters)
		{
			e.Emit();
		}
		
		// Slows play to a tenth of normal speed; OnDoorKicked2 brings it back through TimeScaleTo.
		Time.timeScale = 0.1f;
		
		cellDoorKickCamera.animation.Play();
		
		ht.Add("position", transform.position);
		ht.Add("time", 0.2f);
		ht.Add("oncomplete", "OnDoorKicked2");
		ht.Add("oncompletetarget", gameObject);
		
		iTween.MoveTo(gameObject, ht);
		ht.Clear();
        
        ht.Add("rotation", transform);
        ht.Add("time", 0.5f);
        ht.Add("oncomplete", "PlayRoarSound");
        ht.Add("oncompletetarget", gameObject);

        iTween.RotateTo(gameObject, ht);
        ht.Clear();
        
	}
	
	void OnDoorKicked2()
	{
		ht.Add("from", 0);
		ht.Add("to", 1);
		ht.Add("time",1);

		ht.Add("onupdatetarget", gameObject);
		ht.Add("onupdate", "TimeScaleTo");
	
		// ValueTo feeds TimeScaleTo values from 0 to 1 over one second.
		iTween.ValueTo(gameObject, ht);
		ht.Clear();
		
		
		
		jortsBro.AnimAnger();
		
		ht.Add("position", transform.position);
		ht.Add("time", 3.1f);
		ht.Add("oncomplete", "ResumePlayerControl");
		ht.Add("oncompletetarget", gameObject);
		
		iTween.MoveTo(gameObject, ht);
		ht.Clear();
	}
	
    bool blurred;
	void TimeScaleTo(float myVal)
	{
		// Maps the range 0–1 onto a time scale of 0.1–1; for example, 0.5 gives 0.55.
		Time.timeScale = Mathf.Lerp(0.1f, 1, myVal);
        // Past 0.85 the blur and shake start once, guarded by blurred, and the field of view
        // narrows from about 50.5 at 0.85 to 40 at 1.
        if (myVal > 0.85f)
        {
            if(!blurred)
            {
                cellDoorKickCameraBlur.enabled = true;
                iTween.ShakePosition(cellDoorKickCamera.gameObject, new Vector3(0.15f, 0.15f, 0.15f), 1);
                blurred = true;
            }
            cellDoorKickCamera.fieldOfView = Mathf.Lerp(110, 40, myVal);
        }
    }
	
	
	
	public GameObject parentCamera;
	
	void ResumePlayerControl()
	{
        bossIntro.Init();

        cellDoorKickCameraBlur.enabled = false;
		jortsBro.AnimIdle();
		
		
		ht.Add("position", transform.position);
		ht.Add("time", 1.5f);
        ht.Add("oncomplete", "ResumePlayerControl2");
        ht.Add("oncompletetarget", gameObject);

		iTween.MoveTo(gameObject, ht);
		ht.Clear();

        Destroy(cellDoor);
	}

    void ResumePlayerControl2()
    {
        MultiResUIHandler.inCutscene = false;
        cellDoorKickCamera.enabled = false;
        GameObject.Find("SpriteManagerCamera").GetComponent<Camera>().enabled = true;

		// The player's swap camera starts from the cutscene camera's pose, so the swap begins
		// where the cutscene view ended.
		player.GetComponent<PlayerRelativeControlDSLockon>().swapCamera.transform.position = cellDoorKickCamera.transform.position;
        player.GetComponent<PlayerRelativeControlDSLockon>().swapCamera.transform.rotation = cellDoorKickCamera.transform.rotation;

		player.GetComponent<PlayerRelativeControlDSLockon>().swapFromCutscene = true;
		player.GetComponent<PlayerRelativeControlDSLockon>().SwapCamera();
		
		ht.Add("position", transform.position);
		ht.Add("time", 1.5f);
		ht.Add("oncomplete", "JumpToLedge0");
		ht.Add("oncompletetarget", gameObject);
		
		iTween.MoveTo(gameObject, ht);
		ht.Clear();

		
    }

	public Transform[] jumpToLedge0Points;
	
	public void JumpToLedge0()
	{
		// Cleared first because SkipCutscene calls this method directly, outside the tween chain.
		ht.Clear();
	
		jortsBro.affectedByGravity = false;
		// Needs at least two points: the character takes point 0's position and point 1's
		// rotation, then follows the whole path after a one-second delay.
		jortsBro.transform.position = jumpToLedge0Points[0].position;
		jortsBro.transform.rotation = jumpToLedge0Points[1].rotation;
		
		ht.Add("path", jumpToLedge0Points);
		ht.Add("delay", 1);
		ht.Add("easetype", iTween.EaseType.linear);
		ht.Add("time", 2);
		ht.Add("oncompletetarget", gameObject);
        ht.Add("oncomplete", "ApplyGravityToBro");
		
		jortsBro.AnimJumpAir();
		
		iTween.MoveTo(jortsBro.gameObject, ht);
		ht.Clear();
		jortsBro.DoInitStuff();
                        
	}
	
	/// <summary>
	/// Gravity was switched off for the path; landing restores it and marks the first platform as
	/// reached.
	/// </summary>
	void ApplyGravityToBro()
	{
		jortsBro.AnimJumpLand();
		jortsBro.affectedByGravity = true;
		jortsBro.landedOnFirstPlatform = true;
	}
	
	void OnDrawGizmos()
	{
		iTween.DrawPathGizmos(flybyNodes, Color.green);
	}
}
