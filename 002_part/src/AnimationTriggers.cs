using UnityEngine;

[System.Serializable]
public class AnimationTriggers : MonoBehaviour {
	private bool triggered;
	public Animation[] animations;
	
	public virtual void OnTriggerEnter(Collider collider){
		// Animations play only on the first player entry until ResetToCheckpoint clears the flag.
		if(collider.gameObject.tag=="Player" && !triggered){
		
			foreach(Animation ua in animations){
					
					ua.Play(ua.clip.name);
				}
				triggered = true;
		}
	}
	
	public virtual void ResetToCheckpoint(){
		foreach(Animation ua in animations){
					
					ua.Stop(ua.clip.name);
				}
		// After stopping each clip by name, every animation is stopped fully as well.
		for(int i=0;i<animations.Length;i++){
			animations[i].Stop();
		}
		triggered=false;
	}
   public virtual void Main() {}
}
