using UnityEngine;

[AddComponentMenu("Details/Oil1/Oil1Manager")]
public class Oil1Manager : MonoBehaviour 
{
	public GameObject elevator2;
	public GameObject elevator3;
	public GameObject elevatorTrigger2;
	public GameObject elevatorTrigger3;
	public Animation elevatorFlap3;
	
	//AlwaysPlays is checked so we don't play them twice if the player dies before the cutscene
	public GameObject introPlaymucker;
	/// <summary>
	/// Static, so it survives level reloads after death while the game runs and keeps the intro from
	/// replaying.
	/// </summary>
	public static bool playedIntroCutscene = false;
	void Awake()
	{
		//sync the title so we know we have started the rig levels...which is used by the main menu script to enable the LoadLevel button
		P31Prefs.SetInt("StartedRigLevels", 1);
		// The intro runs only from checkpoint 0 and only until DoneCutscene has been called.
		if(playedIntroCutscene == false && CheckpointManager.currentCheckpoint == 0)
		{
			introPlaymucker.SetActiveRecursively(true);
		}
	}

	public void DoneCutscene()
	{
		playedIntroCutscene = true;
	}

	void Start()
	{
		int currentCheckpoint = CheckpointManager.currentCheckpoint;
		
		// Any checkpoint past 0 puts elevator two at its destination and disables its trigger.
		if(currentCheckpoint > 0)
		{
			elevator2.transform.localPosition = new Vector3(-2.26f, 18.503f, -3986.54f);
			elevatorTrigger2.active = false;
		}
 	}
}
