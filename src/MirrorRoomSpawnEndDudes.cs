/*
 * The first time the player enters, every object in dudes is activated along with its children.
 */
using UnityEngine;

public class MirrorRoomSpawnEndDudes : MonoBehaviour {
	
	public GameObject[] dudes;
	private bool triggered;
	
	void OnTriggerEnter(Collider collider){
		if(collider.tag == "Player"){
			if(!triggered){
				triggered = true;
				foreach(GameObject dude in dudes){
					dude.SetActiveRecursively(true);
				}
			}
		}
	}
}
