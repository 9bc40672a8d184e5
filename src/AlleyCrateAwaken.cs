/*
 * The first player entry clears every MinionSpawnPoint, hides the arrow and quest arrow, and
 * starts the BrainFight found on "Brain_Final1". ResetToCheckpoint re-arms the trigger.
 */
using UnityEngine;

public class AlleyCrateAwaken : MonoBehaviour {
	
	public GameObject envParent;
	public BrainMiniBoss brainBro;
	public Animation bigMetalBoxAnim;
	private bool activated;
	
	void OnTriggerEnter(Collider collider){
		if(collider.gameObject.tag == "Player" && !activated){
			MinionSpawnPoint[] spawns = FindObjectsOfType(typeof(MinionSpawnPoint)) as MinionSpawnPoint[];
			foreach(MinionSpawnPoint spawn in spawns){
				spawn.Clear();
			}
			activated = true;
			collider.gameObject.BroadcastMessage("StopUsingArrow", SendMessageOptions.DontRequireReceiver);
			collider.gameObject.BroadcastMessage("DisableQuestArrow", SendMessageOptions.DontRequireReceiver);
			GameObject.Find("Brain_Final1").GetComponent<BrainFight>().Initialize();
		}
	}
	
	
	/// <summary>
	/// The trigger is re-armed only when the current checkpoint is exactly 1. At any other
	/// checkpoint it stays spent.
	/// </summary>
	public void ResetToCheckpoint(){
		if(CheckpointManager.currentCheckpoint == 1){
			activated = false;
		}
	}
	
}
