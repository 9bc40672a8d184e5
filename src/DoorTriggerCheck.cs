/*
 * Records which numbered switches are flipped. Once all are set, it plays this door's animation,
 * plus the cutscene camera and its animations if a camera is assigned.
 */
using UnityEngine;

public class DoorTriggerCheck : MonoBehaviour {

	public bool[] switchestriggered;
	
	public Camera cutsceneCam;
	public Animation[] cutsceneAnimations;
		
	public void flippedswitch(int _switch){
		// _switch must be a valid index into switchestriggered.
		switchestriggered[_switch] = true;
		int count = 0;
		// Counting the array rather than counting calls means flipping the same switch twice adds
		// nothing.
		foreach (bool triggered in switchestriggered){
			if (triggered){
				count++;
			}
		}
		if (count == switchestriggered.Length){
			if (cutsceneCam!=null) {
				cutsceneCam.enabled = true;
                cutsceneCam.gameObject.animation.Play();
				
				foreach(Animation anim in cutsceneAnimations) {
					anim.Play();
				}
			}
			
			animation.Play();
		}
	}
	
	/// <summary>
	/// Checkpoint reset clears every switch and stops all the animations, so the door can be opened
	/// again.
	/// </summary>
	public void ResetToCheckpoint() {
		for(int i = 0; i < switchestriggered.Length; i++) {
			switchestriggered[i] = false;
		}
		
		foreach(Animation anim in cutsceneAnimations) {
			anim.Stop();
		}
		
		animation.Stop();
	}
}
