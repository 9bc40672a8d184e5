using UnityEngine;

public class LockonObject : MonoBehaviour
{
	public Transform centerTarget; // Always use this when you can
	public Transform leftTarget;
	public Transform rightTarget;
	public Transform upperTarget;
	public bool isLockonActive = true; // because of invincible enemies
	public Transform currentTarget;
	public float lastAngle;
	
	void Start()
	{
		// With no center target, the object's own transform becomes the aim point.
		if( centerTarget == null)
		{
			currentTarget = transform;
		}
		else
		{
			currentTarget = centerTarget;
		}
		
	}
}
