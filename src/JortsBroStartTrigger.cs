/*
 * On the player's first entry, activates the hall gate and either plays the door cutscene intro
 * or, if the save says it was already watched, has the manager skip to the cutscene's end state.
 */
using UnityEngine;
using System.Collections;

public class JortsBroStartTrigger : MonoBehaviour
{
	
	/// <summary>
	/// Set in both branches, so later entries do nothing.
	/// </summary>
	bool triggered;
	public GameObject hallGate;
	public JortsBroManager manager;
	
	void OnTriggerEnter(Collider collider)
	{
		if(collider.tag == "Player" && !triggered)
		{

			// Marks the cutscene as watched and takes cameras and control from the player. Then it
			// flies the cutscene camera along flybyNodes for 8 s after a 1 s delay; on completion
			// it calls StartDoorKick here, which forwards to the manager.
			if(GameSaveState.watchedJortsBroCutscene == 0)
			{
				GameSaveState.watchedJortsBroCutscene = 1;
				triggered = true;
				hallGate.SetActiveRecursively(true);
				
				collider.gameObject.BroadcastMessage("DisableAllCameras", SendMessageOptions.DontRequireReceiver);
				
				MultiResUIHandler.inCutscene = true;
				GameObject.Find("SpriteManagerCamera").GetComponent<Camera>().enabled = false;
				collider.gameObject.SendMessage("Freeze");

				manager.cellDoorKickCamera.transform.position = manager.flybyNodes[0].transform.position;
                manager.cellDoorKickCamera.transform.rotation = manager.flybyNodes[0].transform.rotation;
                manager.cellDoorKickCamera.enabled = true;
				
				Hashtable ht = new Hashtable();
				ht.Add("path", manager.flybyNodes);
				ht.Add("delay", 1);
				ht.Add("easetype", iTween.EaseType.easeInOutQuad);
				ht.Add("time", 8);
				ht.Add("oncompletetarget", gameObject);
				ht.Add("oncomplete", "StartDoorKick");
                iTween.MoveTo(manager.cellDoorKickCamera.gameObject , ht);
				ht.Clear();
				
				
				// The rotation tween aims at flybyNodes[3], so at least four nodes are needed.
				ht.Add("rotation", manager.flybyNodes[3]);
				ht.Add("delay", 1);
				ht.Add("easetype", iTween.EaseType.easeInOutQuad);
				ht.Add("time", 8);
				
				iTween.RotateTo(manager.cellDoorKickCamera.gameObject, ht);
				
			} 
            else
			{
				triggered = true;
				hallGate.SetActiveRecursively(true);
				
				manager.SkipCutscene();
				
			}
			
			
			
		}
	}
	
	void StartDoorKick()
	{
		manager.StartDoorKick();
	}
}
