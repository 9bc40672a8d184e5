using UnityEngine;

/// <summary>
/// Exposes extent and speed in the inspector; Update does no work.
/// </summary>
public class FloatyCamera : MonoBehaviour {
	
	public Vector3 extent;
	
	public float speed;
	
	void Update()
	{
	}
	
}
