/*
 * When the player enters this trigger a timer starts, and once it passes timeTilStart seconds
 * Update calls Initialize on the brain's BrainFight. The triggered flag makes sure that call
 * happens only once.
 */
using UnityEngine;

public class AlleyBrainFightTrigger : MonoBehaviour {
	
	public GameObject brain;
	public float timeTilStart = 2.0f;
	
	private bool start;
	private float timeSinceStart;
	
	private bool triggered;
	
	// Update is called once per frame
	void Update () {
		if(start){
			if(timeSinceStart > timeTilStart){
				if(!triggered)
				CutscenePlaceHolder();
			}else{
				timeSinceStart += Time.deltaTime;
			}
		}
	}
	
	void OnTriggerEnter(Collider col){
		if(col.tag == "Player"){
			start = true;
		}
	}
	
	void CutscenePlaceHolder(){
		triggered = true;
		brain.GetComponent<BrainFight>().Initialize();
	}
}
