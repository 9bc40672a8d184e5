/*
 * Stops every animation in animations, first by its clip name and then entirely, and clears
 * beenTriggered.
 */
using UnityEngine;

[System.Serializable]
public partial class AnimationTriggers : MonoBehaviour {
	public virtual void ResetToCheckpoint(){
		foreach(Animation anim in animations){
					
					anim.Stop(anim.clip.name);
				}
		for(int i=0;i<animations.Length;i++){
			animations[i].Stop();
		}
		beenTriggered=false;
	}
   public virtual void Main() {}
}
