using UnityEngine;

/**
 * This script causes shockwaves to commence final shockwave behavior
 */

public class ShockwaveBreakTrigger : MonoBehaviour 
{
	void OnTriggerEnter( Collider collider )
	{
		// Only objects tagged Shockwave react; DontRequireReceiver lets a shockwave without
		// Ceasefire pass through silently.
		if( collider.tag == "Shockwave" )
		{
			collider.gameObject.SendMessage( "Ceasefire", SendMessageOptions.DontRequireReceiver );
		}
	}
}
