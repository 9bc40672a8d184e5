/*
 * Each time the player enters, FatBro.passed on anny flips, so alternate crossings set it to true
 * and then to false.
 */
using UnityEngine;

public class AnnyRotorTrigger : MonoBehaviour {
	
	public GameObject anny;
	private bool passedMe = false;
	
	void OnTriggerEnter(Collider col){
		if(col.gameObject.tag == "Player"){
			if(!passedMe){
				anny.GetComponent<FatBro>().passed = true;
				passedMe = true;
			}else{
				anny.GetComponent<FatBro>().passed = false;	
				passedMe = false;			
			}
		}
	}
}
