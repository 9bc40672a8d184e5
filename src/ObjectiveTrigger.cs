/*
 * Once the saved checkpoint reaches minRequiredCheckpoint, the first player entry applies
 * objective status changes and then displays one objective.
 */
using UnityEngine;

public class ObjectiveTrigger : MonoBehaviour {
	
	public int minRequiredCheckpoint;
	
	private bool triggered;
	/// <summary>
	/// Each entry holds objective index, sub-objective index and status in x, y and z, truncated to
	/// int.
	/// </summary>
	public Vector3[] objectivesToUpdate;
	
	public Vector2 objectiveToDisplay;
	
	void OnTriggerEnter(Collider collider){
		if(!triggered){
			if(collider.tag == "Player"){
				if(GameSaveState.lastCheckpoint >= minRequiredCheckpoint){
					triggered = true;
					foreach(Vector3 objective in objectivesToUpdate){
						ObjectiveManager.SetObjective((int)objective.x, (int)objective.y, (int)objective.z);
					}
					ObjectiveManager.DisplayObjective((int)objectiveToDisplay.x, (int)objectiveToDisplay.y);
				}
			}
		}
	}
	
	public void FakeTrigger(){
		triggered = true;
		
		foreach(Vector3 objective in objectivesToUpdate){
			ObjectiveManager.SetObjective((int)objective.x, (int)objective.y, (int)objective.z);
		}
		// FakeTrigger skips the display when x is -1. Player entry always displays.
		if(objectiveToDisplay.x != -1){
			ObjectiveManager.DisplayObjective((int)objectiveToDisplay.x, (int)objectiveToDisplay.y);
		}
	}
	
}
