/*
 * Plays each assigned animation, held on its last frame, the first time a Player-tagged collider
 * enters this trigger.
 */
using UnityEngine;

public partial class AnimationTriggers : MonoBehaviour {
	private bool beenTriggered = false;
	public Animation[] animations;

	public void OnTriggerEnter(Collider collider)
	{
		if (collider.gameObject.tag == "Player" && beenTriggered == false) {
			// start all assigned animations
			foreach (Animation a in animations) {
				a.wrapMode = WrapMode.ClampForever;
				a.Play(a.clip.name);
			}
      // Latching this blocks every later entry, so the animations never restart.
      beenTriggered = true;
		}
	}
}
