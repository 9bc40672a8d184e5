/*
 * Maps the boss's animation clips to named actions. Most methods cross-fade into an action clip
 * and queue a follow-up with CrossFadeQueued, either idle or a loop, which starts when the action
 * ends. Start plays idle when idleAtStart is set.
 */
using UnityEngine;

public class BrainAnimation : MonoBehaviour {
	
	public bool idleAtStart = true;
	
	public void Start () {
		if (idleAtStart) {
			AnimIdle();
		}
	}
	
	public void AnimIdle () {
		animation.CrossFade("idle");
	}
	
	public void AnimHoverRight () {
		animation.CrossFade("idleHoverRight");
		animation.CrossFadeQueued("hoverRight");
	}
	
	public void AnimHoverLeft () {
		animation.CrossFade("idleHoverLeft");
		animation.CrossFadeQueued("hoverLeft");
	}
	
	public void AnimBack () {
		animation.CrossFade("idleHoverBack");
		animation.CrossFadeQueued("hoverBack");
	}
	
	public void AnimLiftObjects () {
		animation.CrossFade("liftFrontObjects");
		animation.CrossFadeQueued("idle");
	}
	
	public void AnimThrowRight () {
		animation.CrossFade("throwRight");
		animation.CrossFadeQueued("idle");
	}
	
	public void AnimThrowLeft () {
		animation.CrossFade("throwLeft");
		animation.CrossFadeQueued("idle");
	}
	
	public void AnimLiftThrowTwo () {
		animation.CrossFade("liftThrowTwo");
		animation.CrossFadeQueued("idle");
	}
	
	public void AnimLiftTwoHands () {
		animation.CrossFade("liftObjectsTwoHands");
		animation.CrossFadeQueued("idle");
	}
	
	public void LiftOff () {
		// Play switches to the clip at once, without the blend the other methods use.
		animation.Play("liftOff");	
	}
	
	public void ShootPhasers () {
		animation.CrossFade("phaserStart");
		animation.CrossFadeQueued("phaserLoop");
	}
	
	public void PhaserSweep () {
		animation.CrossFade("phaserSweep");
	}
	
	public void Vulnerable () {
		// Only queues, so the current clip finishes before this one starts.
		animation.CrossFadeQueued("vulnerable");
	}
	
	public void hitByTransformer () {
		animation.CrossFade("hitByTransformer");
	}
	
	public void ShootChestPhaser() {
		animation.CrossFade("shootChestPhaser");
	}

}
