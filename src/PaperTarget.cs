/*
 * Plays a one-shot animation on kill, using the named clip if one is set, otherwise the default
 * clip.
 */
using UnityEngine;

public class PaperTarget : KillCommand {
	
	public string animationName;
	
	public override void Kill () {
		// Does nothing when no Animation component is attached.
		if (animation) {
			if (animationName != string.Empty) {
				animation[animationName].wrapMode = WrapMode.Once;
				animation.Play (animationName);
			} else {
				// default animation
				animation.wrapMode = WrapMode.Once;
				animation.Play ();
			}
		}
	}
}
