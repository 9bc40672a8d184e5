/*
 * Drives the Animation component on the same object: Awake sets clip wrap modes once, and each
 * public method cross-fades to one clip, with SetSpeed choosing between run and standing shoot
 * from a speed threshold.
 */
using UnityEngine;

public class MinionAIAnimation : MonoBehaviour
{
	/// <summary>
	/// Static, so one value is shared by every instance of this component.
	/// </summary>
	public static float minimumRunSpeed = 1f;

	void  Awake (){
		// ClampForever holds the death pose on the last frame instead of looping it.
		animation["animBackwardDeath"].wrapMode = WrapMode.ClampForever;
		animation["animCrouchIdle"].wrapMode = WrapMode.Loop;
		animation["animCrouchShoot"].wrapMode = WrapMode.Loop;
		animation["animForwardDeath"].wrapMode = WrapMode.ClampForever;
		animation["animIdle"].wrapMode = WrapMode.Loop;
		animation["animRun"].wrapMode = WrapMode.Loop;
		animation["animStandAim"].wrapMode = WrapMode.Loop;
		animation["animStandShoot"].wrapMode = WrapMode.Loop;
		animation["animStrafeLeft"].wrapMode = WrapMode.Loop;
		animation["animStrafeRight"].wrapMode = WrapMode.Loop;
		animation["animWalk"].wrapMode = WrapMode.Loop;
	}
	
	// Control the animation
	public void  SetSpeed ( float speed  ){
		// Strictly greater, so with the default of 1 a speed of exactly 1 gives the standing shoot
		// clip.
		if ( speed > minimumRunSpeed )
		{
			animation.CrossFade("animRun");
		}
		else
		{
			animation.CrossFade("animStandShoot");
		}
	}

	public void AnimCrouchShoot(){
		animation.CrossFade("animCrouchShoot");
	}
	
	public void AnimCrouchIdle(){
		animation.CrossFade("animCrouchIdle");
	}
	
	public void AnimRunForwards(){
		animation.CrossFade("animRun");
	}

	public void AnimIdle(){
		animation.CrossFade("animIdle");
	}

	public void AnimStrafeLeft(){
		animation.CrossFade("animStrafeLeft");
	}

	public void AnimStrafeRight(){
		animation.CrossFade("animStrafeRight");
	}

	public void AnimStandShoot(){
		animation.CrossFade("animStandShoot");

	}

	public void AnimStandAim(){
		animation.CrossFade("animStandAim");
	}
}
