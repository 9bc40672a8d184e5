/*
 * Saves progress when the player reaches a checkpoint with a higher number than the current one.
 * It records the checkpoint and level, saves objectives, player state and kill counts, and
 * notifies scoring.
 */
using UnityEngine;

public class GenericCheckpointTrigger : MonoBehaviour {
	
	public int checkpoint;
	public int level;
	private bool beenTriggered;
	
	private GameObject player;
	/// <summary>
	/// The field is static and shared by every instance; each Start reassigns it to the same
	/// PickupWords lookup.
	/// </summary>
	private static PickupWords text;
	
	// Use this for initialization
	void Start () {
		player = GameObject.Find("Player");
		text = FindObjectOfType(typeof(PickupWords)) as PickupWords;
	}
	
	void OnTriggerEnter(Collider collider){
		if(collider.gameObject.tag == "Player" && !beenTriggered){
			FakeTrigger();			
		}
	}
	
	/// <summary>
	/// FakeTrigger does not check beenTriggered, so callers can force it at any time.
	/// </summary>
	public void FakeTrigger(){
		beenTriggered = true;
		
		// Checkpoints only move forward: at current 3, a trigger numbered 2 or 3 just marks itself
		// as used.
		if(checkpoint > CheckpointManager.currentCheckpoint){
			text.SetMessage("CHECKPoINT");
			CheckpointManager.currentCheckpoint = checkpoint;
			
			Muse.Log("Reached checkpoint #" + checkpoint);
			GameSaveState.SetLastCheckpoint(checkpoint);
			GameSaveState.SetLastLevel(level);
			ObjectiveManager.Save();
			player.BroadcastMessage("SaveGame", SendMessageOptions.DontRequireReceiver);
			
			ChievoManager.SaveEnemyKills();
			GameObject.Find("ScoringManager").GetComponent<ScoringManager>().HitCheckpoint();
		}
	}
	
	void OnDrawGizmos(){
		Gizmos.color = Color.magenta;
		Gizmos.DrawRay(transform.position, transform.forward * 2.0f);
	}
}
