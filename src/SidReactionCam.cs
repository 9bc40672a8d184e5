using UnityEngine;

public class SidReactionCam : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Parented to the player, so the offset and angles below are relative to the player.
		transform.parent = GameObject.Find("Player").transform;	
		transform.localPosition = new Vector3(0.0f, 2.85f, 3.25f);
		transform.localEulerAngles = new Vector3(30.0f, 180.0f, 0.0f);
	}
	
	// Update is called once per frame
	void Update () {
	}
}
