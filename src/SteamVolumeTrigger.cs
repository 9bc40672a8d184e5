using UnityEngine;
using System.Collections;

/**
 * This script enables a steam volume upon the player entering it - it really doesn't get more simple than that!
 */

public class SteamVolumeTrigger : MonoBehaviour 
{
	public SteamVolume mySteamVolume; // self explanatory
	private bool triggered = false; // take a wild guess

	void OnTriggerEnter( Collider collider )
	{
		if( collider.tag == "Player" && !triggered )
		{
			// One-shot: the steam grows to x-scale 15 over 4 s and starts damaging at once, not
			// when the grow ends.
			triggered = true;
			// enlarge steam
			Hashtable argz = new Hashtable();
			argz.Add( "x", 15 );
			argz.Add( "easetype", iTween.EaseType.linear );
			argz.Add( "time", 4 );
			argz.Add( "oncompletetarget", mySteamVolume.gameObject );
			// StopEmitting is called on the steam volume when the scale tween ends.
			argz.Add ("oncomplete", "StopEmitting" );
			iTween.ScaleTo( mySteamVolume.gameObject, argz );
			argz.Clear();
			mySteamVolume.damaging = true;
			mySteamVolume.particleEmitter.emit = true;
		}
	}
}
