/*
 * Trigger that tells anything entering it to ExplodeProp, and sends 666 damage to an entering
 * collider tagged Player.
 */
using UnityEngine;

public class MurderForcefield : MonoBehaviour {

	void OnTriggerEnter(Collider collider){
		collider.gameObject.SendMessage("ExplodeProp", SendMessageOptions.DontRequireReceiver);
		if(collider.tag == "Player"){
			collider.gameObject.SendMessage("ApplyDamage", 666, SendMessageOptions.DontRequireReceiver);
		}
	}
}
