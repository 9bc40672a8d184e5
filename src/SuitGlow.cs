using UnityEngine;

public class SuitGlow : MonoBehaviour {
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Brightness ramps up and down once a second between black and an orange tint.
		Color glowColor = new Color(Mathf.PingPong(Time.time, 1f) * 0.701f, Mathf.PingPong(Time.time, 1f) * 0.2666f, 0f, 1f);
		renderer.material.SetColor("_TintColor", glowColor);
	}
}
