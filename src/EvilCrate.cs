/*
 * Throwable crate for a boss fight. Awaken tweens the crate to hoverPosition while it spins, and
 * it hovers once it arrives. FireAtTarget loads the shared iTween table with the target's
 * position, so Update carries the crate there and deals 3 damage on contact. Without a
 * LockonObject, arriving at hover instead clears the laser spawn points, freezes the player at
 * sidCutscenePos and starts the throw camera and the crate's animation. The contact hit and Kill
 * both leave the dead model behind and hide the crate far away.
 */
using UnityEngine;
using System.Collections;

public class EvilCrate : KillCommand
{
	public Transform sidCutscenePos;

	public Transform target;
	
	public float speed;
	
	public Transform hoverPosition;
	public float toHoverTime;
	
	private float xRot;
	private float yRot;
	private float zRot;
	
	private bool fireAtTarget;
	private bool moveToHoverPosition;
	private bool hover;
	private bool isDead;
	
	private LockonObject lockonObject;

	public BrainMiniBoss brainBro;

	/// <summary>
	/// Shared by Awaken, which uses it for MoveTo, and by FireAtTarget, whose values Update feeds
	/// to MoveUpdate; both clear it before refilling.
	/// </summary>
	Hashtable ht = new Hashtable();
	
    // Use this for initialization
    void Start ()
	{
		lockonObject = GetComponent<LockonObject>();
		target = GameObject.FindGameObjectWithTag("PlayerTarget").transform;
	}
	
	public void Awaken()
	{
		if(lockonObject != null)
			lockonObject.isLockonActive = true;
		if(GetComponent<HPCharacter>() != null)
			GetComponent<HPCharacter>().enabled = true;
		
		ht.Clear ();
		ht.Add ("time", toHoverTime);
		ht.Add ("position", hoverPosition.position);
		ht.Add ("easetype", iTween.EaseType.linear);
		
        iTween.MoveTo(gameObject, ht);
		
		moveToHoverPosition = true;
		
		// Spin rates of 20 to 40 degrees per second on each axis.
		xRot = UnityEngine.Random.Range(20f, 40f);
		yRot = UnityEngine.Random.Range(20f, 40f);
		zRot = UnityEngine.Random.Range(20f, 40f);

        // Makes the collider a trigger while the crate is active.
        collider.isTrigger = true;
	}

    void Update()
    {
        if(!isDead)
        {
            if(fireAtTarget)
            {
                iTween.MoveUpdate(gameObject, ht);

                // Contact means within 1 unit of the target.
                if(Vector3.Distance(transform.position, target.position) <= 1f)
                {
                    target.transform.parent.gameObject.SendMessage("SetHitDirection", transform.position);
                    target.transform.parent.gameObject.SendMessage("ApplyDamage", 3);

                    HPCharacter hp = GetComponent<HPCharacter>();
                    Instantiate(hp.deadModelPrefab, transform.position, Quaternion.identity);
                    transform.position = new Vector3(55555, 55555, 55555);
                    GetComponent<MeshRenderer>().enabled = false;

					if(lockonObject != null)
						lockonObject.isLockonActive = false;
                    fireAtTarget = false;
                }
            }

            if(moveToHoverPosition)
            {
				if(lockonObject != null) 
					transform.Rotate(new Vector3(xRot, yRot, zRot) * Time.deltaTime);
				else
					transform.Rotate(new Vector3(-7, 0, 0) * Time.deltaTime);

                // Arriving within 0.2 units of the hover point switches to hovering.
                if (Vector3.Distance(transform.position, hoverPosition.position) <= .2)
                {
					moveToHoverPosition = false;

    				hover = true;    
                }
            }

            if(hover)
            {
				if(lockonObject != null) {
					transform.Rotate(new Vector3(xRot, yRot, zRot) * Time.deltaTime);
				} else {
                    foreach (LaserbotSpawnPoint laserSpawnPoint in brainBro.laserBros) {
                        laserSpawnPoint.Clear();
                    }
                    PlayerRelativeControlDSLockon player = GameObject.Find("Player").GetComponent<PlayerRelativeControlDSLockon>();
                    player.transform.position = this.sidCutscenePos.position;
                    player.transform.rotation = this.sidCutscenePos.rotation;
                    brainBro.transform.LookAt(player.transform.position);
                    brainBro.transform.eulerAngles = new Vector3(0, brainBro.transform.eulerAngles.y, 0);
                    player.lockonObject = null;
                    player.Freeze();
                    animation.wrapMode = WrapMode.Once;
                    animation.Play(animation.clip.name);
                    GameObject.Find("TruckThrowCamera").SendMessage("Play");
					// Cleared so the cutscene setup runs only once.
					hover = false;
				}
			}
        }
    }
	
	public void FireAtTarget()
	{
		
		Muse.Log("throw");
		hover = false;
		
		fireAtTarget = true;
		
		ht.Clear();
		ht.Add("time", 1.25f);
		// The position is captured here, so the crate flies to where the target stood when it was
		// thrown.
		ht.Add("position", target.position);
		ht.Add("easetype", iTween.EaseType.linear);
	}

    public override void Kill()
    {
        HPCharacter hp = GetComponent<HPCharacter>();
        Instantiate(hp.deadModelPrefab, transform.position, Quaternion.identity);
        transform.position = new Vector3(55555, 55555, 55555);//off screen
        GetComponent<MeshRenderer>().enabled = false;

		if(lockonObject != null)
			lockonObject.isLockonActive = false;

        fireAtTarget = false;
        isDead = true;
    }
	public void ResetToCheckpoint()
	{
		int checkpoint = GetComponent<CheckpointObject>().checkpoint;
        // It is restored only at checkpoint 1; the local checkpoint is read but not used. Lockon ends up
        // inactive, because the later GetComponent check overrides the earlier line.
        if (CheckpointManager.currentCheckpoint == 1)
        {
            GetComponent<MeshRenderer>().enabled = true;
			if(lockonObject != null)
				lockonObject.isLockonActive = true;
            isDead = false;
            hover = false;
            fireAtTarget = false;
            moveToHoverPosition = false;

			if(GetComponent<LockonObject>() != null)
				GetComponent<LockonObject>().isLockonActive = false;
			if(GetComponent<HPCharacter>() != null)
            	GetComponent<HPCharacter>().enabled = false;
            // Makes the collider solid again, undoing Awaken.
            collider.isTrigger = false;
        }
	}
}
