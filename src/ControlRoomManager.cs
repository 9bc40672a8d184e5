using UnityEngine;

public class ControlRoomManager : MonoBehaviour {

	private PlayMakerFSM myFSM;

	private int dudesInformed;
	private GameObject[] dudes = new GameObject[4];

	void Start () {
		myFSM = GetComponent<PlayMakerFSM>();
	}
	
	void Update () {
		int clearedCount = 0;
		foreach(GameObject g in dudes){
			// Counts only after four SpawnInform calls; a dead guard is destroyed or back in the pool.
			if((!g || !g.GetComponent<MinionAI>().isActive) && dudesInformed ==4){
				clearedCount ++;
			}
		}
		if(clearedCount ==4){
			myFSM.FsmVariables.BoolVariables[0].Value = true;
		}

	}

	public void SpawnInform(GameObject g){
		dudes[dudesInformed] = g;
		dudesInformed ++;
	}
}
