/*
 * Plays each listed animation's default clip the first time the player enters. ClampForever holds
 * each clip on its last frame, and later entries do nothing.
 */
using UnityEngine;

public class LoganAnimationTriggers : MonoBehaviour {
	private bool beenTriggered = false;
	public Animation[] animations;
	
	public void OnTriggerEnter(Collider collider){
		if(collider.gameObject.tag == "Player") {
			if(!beenTriggered) {
				foreach(Animation anim in animations) {
					anim.wrapMode = WrapMode.ClampForever;
					anim.Play(anim.clip.name);
				}
				
				beenTriggered = true;
			}
		}
	}
}
