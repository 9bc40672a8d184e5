/*
 * Shows sub-objective 1 of objective 2 on player entry, but only while both it and sub-objective 3
 * are still NOT_YET_DISPLAYED. It is marked DISPLAYING first.
 */
using UnityEngine;

public class LobbyElevatorFrontTrigger : MonoBehaviour {
	
	void OnTriggerEnter(Collider collider){
		if(collider.tag == "Player"){
			if(ObjectiveManager.objectives[2].subObjectives[1].objectiveStatus == (int)Objective.Status.NOT_YET_DISPLAYED &&
			ObjectiveManager.objectives[2].subObjectives[3].objectiveStatus == (int)Objective.Status.NOT_YET_DISPLAYED){
				ObjectiveManager.SetObjective(2, 1, (int)Objective.Status.DISPLAYING);
			
				ObjectiveManager.DisplayObjective(2, 1);
			}
		}	
	}
	
	
}
