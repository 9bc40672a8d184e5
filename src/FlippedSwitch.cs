/*
 * Reports its switch number to the door the first time the player enters, and plays its own
 * animation. Checkpoint reset rearms it, but stops the animation only at its own checkpoint.
 */
using UnityEngine;

public class FlippedSwitch : MonoBehaviour {
	
	public int switchnumber;
	public DoorTriggerCheck mydoor;
	public int myCheckpoint;
	private bool triggered;
	

	void OnTriggerEnter(Collider mycollider){
		if (mycollider.tag == "Player"){
			if (!triggered){
				mydoor.flippedswitch(switchnumber);
				triggered = true;
				animation.Play();
			}
		}
	}
	
	public void ResetToCheckpoint() {
		if (CheckpointManager.currentCheckpoint == myCheckpoint) {
			animation.Stop();	
		}
		
		triggered = false;
	}
}
