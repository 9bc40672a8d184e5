using UnityEngine;
using System.Collections;

public class MovingPlatform : MonoBehaviour {

	public Transform endLocation;
	public float time;
	public GameObject moveTarget;

	private bool triggered = false;

	public JortsBroManager jortsBroManager;
	public string functionToPlay;

	public GameObject[] gears;
	public SteamVolume[] steamVolumes;
	public int[] steamTimes;

	void Start () {
	
	}
	
	void Update () {
	
	}

	/// <summary>
	/// Runs only for the first player entry. It starts the platform move, the gear turns and the
	/// steam vents together.
	/// </summary>
	void OnTriggerEnter(Collider collider)
	{
		if(collider.tag == "Player" && !triggered)
		{
			triggered = true;
			Hashtable myHash = new Hashtable();
			myHash.Add("time", time);
			myHash.Add("position", endLocation.position);
			// The platform and the gears share this same half-second delay, so they start moving
			// together.
			myHash.Add("delay", 0.5f);
			myHash.Add("easetype", iTween.EaseType.easeInOutQuad);

			iTween.MoveTo(moveTarget, myHash);

			// The table is cleared and reused, so the gear settings do not carry the position key
			// meant for the platform.
			myHash.Clear();
			myHash.Add("time", time);
			// The gears turn by -3 full turns (-1080 degrees) on z over the same time as the platform
			// move. A rotate-to takes the short way, and -1080 is the same angle as 0.
			myHash.Add("z", -3);
			myHash.Add("delay", 0.5f);
			myHash.Add("easetype", iTween.EaseType.easeInOutQuad);
			foreach(GameObject gear in gears)
			{
				iTween.RotateBy(gear, myHash);
			}
			// steamTimes must hold at least as many entries as steamVolumes, or the loop throws
			// partway through.
			for(int i = 0; i < steamVolumes.Length; i++)
			{
				steamVolumes[i].Init(steamTimes[i]);
			}
		}
	}
}
