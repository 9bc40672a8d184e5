using UnityEngine;

public class FreezePlayer : MonoBehaviour {
	
	public float playerFreezeTime = 3.0f; // The time gameplay is frozen in seconds.
	
	private float timeSinceFrozen;
	private bool isTriggered;
	private Collider col;
	
	// Update is called once per frame
	
	void Update () {
		// Unfreeze is broadcast once, after the freeze time; then this script is done.
		if(isTriggered){
			if(timeSinceFrozen >= playerFreezeTime){
				col.gameObject.BroadcastMessage("Unfreeze", SendMessageOptions.DontRequireReceiver);
				enabled = false;
			}else{
				timeSinceFrozen += Time.deltaTime;
			}
		}
	}
	
	
	void OnTriggerEnter(Collider other){
		if(other.tag == "Player" && !isTriggered){
			col = other;
			isTriggered = true;
			
			col.gameObject.BroadcastMessage("Freeze", SendMessageOptions.DontRequireReceiver);
			timeSinceFrozen = 0;
		}
	}
}
