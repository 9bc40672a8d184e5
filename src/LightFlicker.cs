using UnityEngine;

/// <summary>
/// Sets the light's intensity to a new random value every frame.
/// </summary>
public class LightFlicker : MonoBehaviour {

    public float floor;
    public float ceil;

	// Update is called once per frame
	void Update ()
    {
        // Random.Range with floats treats floor and ceil as inclusive limits.
        light.intensity = Random.Range(floor, ceil);
	}
}
