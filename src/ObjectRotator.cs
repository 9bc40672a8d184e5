using UnityEngine;

/// <summary>
/// Spins its object about its own up axis at ySpeed degrees per second.
/// </summary>
public class ObjectRotator : MonoBehaviour {

	public float ySpeed = 36;

	void Update () {
		transform.Rotate(0, ySpeed * Time.deltaTime, 0);
	}
}
