/*
 * Drives the object's legacy Animation component by cross-fading to named clips, looping the
 * movement and idle clips and playing the weapon clips once.
 */
using UnityEngine;

public class RocketMinionAnimation : MonoBehaviour  {
	public static float minimumRunSpeed=1;

	void Awake()
	{
		animation.wrapMode = WrapMode.Loop;
	}
	
	public void SetSpeed(float speed)
	{
		animation.wrapMode = WrapMode.Loop;
		animation.CrossFade("walk");
	}

	public void AnimIdle()
	{
		animation.wrapMode = WrapMode.Loop;
		animation.CrossFade("idle");
	}
	
	public void AnimStrafeLeft()
	{
		animation.wrapMode = WrapMode.Loop;
		animation.CrossFade("strafeLeft");
	}

	public void AnimStrafeRight()
	{
		animation.wrapMode = WrapMode.Loop;
		animation.CrossFade("strafeRight");
	}

	public void AnimRaiseWeapon()
	{
		// Once makes this clip play a single time rather than repeat.
		animation.wrapMode = WrapMode.Once;
		animation.CrossFade("raiseWeapon");
	}

	public void AnimShoot()
	{
		animation.wrapMode = WrapMode.Once;
		animation.CrossFade("shoot");
	}
	
	public void AnimFullShoot()
	{
		animation.wrapMode = WrapMode.Once;
		animation.CrossFade("fullShoot");
	}

	public void AnimReload()
	{
		// Reload keeps whichever wrap mode the previous call set.
		animation.CrossFade("reload");
	}
public void AnimStop()
{
	// Stops every playing clip without a fade.
	animation.Stop();
}
}
