using UnityEngine;

/// <summary>
/// Drifts the camera about its start position, within plus or minus extent, at speed.
/// </summary>
public class FloatyCamera : MonoBehaviour {
	
	public Vector3 extent;
	
	public float speed;
	
	Vector3 start;
	
	void Start()
	{
		start = transform.position;
	}
	
	void Update()
	{
		transform.position = start + extent * Mathf.Sin(Time.time * speed);
	}
	
}
