/*
 * Cancels the intro cinematic through its parent object when the level starts from checkpoint 1 or
 * 2; at any other checkpoint the cinematic is left to run.
 */
using UnityEngine;

[AddComponentMenu("Details/City1/City1Manager")]
public class City1Manager : MonoBehaviour {

	public GameObject introCinematic;
	public GameObject endIntroCinematic;
	
	void Start ()
	{
		PlayerRelativeControlDSLockon Player = GameObject.Find("Player").GetComponent<PlayerRelativeControlDSLockon>();
		
		int currentCheckpoint = CheckpointManager.currentCheckpoint;
		if(currentCheckpoint == 1)
		{	
			// With default options, SendMessage logs an error if nothing on the parent handles
			// Cancel.
			introCinematic.transform.parent.gameObject.SendMessage("Cancel");
		}
		
		if(currentCheckpoint == 2)
		{
			introCinematic.transform.parent.gameObject.SendMessage("Cancel");
		}
	}
}
