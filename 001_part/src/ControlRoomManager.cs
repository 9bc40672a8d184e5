using UnityEngine;

public class ControlRoomManager : MonoBehaviour {

	private PlayMakerFSM myFSM;

	private int dudesInformed;
	private GameObject[] dudes = new GameObject[4];

	void Start () {
		myFSM = GetComponent<PlayMakerFSM>();
	}
	
	void Update () {
		int flag = 0;
		foreach(GameObject g in dudes){
			// Counts only after four SpawnInform calls; destroyed objects test as false.
			if(!g && dudesInformed ==4){
				flag ++;
			}
		}
		if(flag ==4){
			myFSM.FsmVariables.BoolVariables[0].Value = true;
		}

	}

	public void SpawnInform(GameObject g){
		dudes[dudesInformed] = g;
		dudesInformed ++;
	}
}
