/*
 * Sends triggerId to theBrainBro the first time the player enters, if actuallyTrigger is set.
 * KillMinions asks MinionManager to reset all active minions.
 */
using UnityEngine;

public class BrainAlleyTrigger : MonoBehaviour {
	
	public BrainAlleyChase theBrainBro;
	public int triggerId;
	private bool triggered;
	
	public bool actuallyTrigger = true;
	
	void OnTriggerEnter(Collider collider){
		if(collider.tag == "Player"){
			if(!triggered && actuallyTrigger){
				triggered = true;
				theBrainBro.ActivatedTrigger(triggerId);
			}
		}
	}
	
	public void KillMinions(){
		GameObject.Find("MinionManager").SendMessage("ResetAllActive");
	}
	
	
}
