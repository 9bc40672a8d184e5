using UnityEngine;

[AddComponentMenu("Details/City2/City2Manager")]
public class City2Manager : MonoBehaviour {
	
	PlayMakerFSM myFsm;
	
	// Use this for initialization
	void Start () 
	{
		myFsm = GetComponent<PlayMakerFSM>();
		
		// At checkpoint 1, we don't need to have children spoken over
		if(CheckpointManager.currentCheckpoint == 1)
		{
			// Relies on the order of this FSM's bool variables, so the flag must stay first.
			myFsm.FsmVariables.BoolVariables[0].Value = true;
		}
	}
	
	/// <summary>
	/// Miss and hit results of the quick-time event are passed on for achievements.
	/// </summary>
	public void MissQte()
	{
		ChievoManager.SlowDraw();
	}
	
	public void HitQte()
	{
		ChievoManager.QuickDraw();
	}
}
