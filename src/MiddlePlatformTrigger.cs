/*
 * Sets myBro's landedOnSecondPlatform the first time a Player-tagged collider enters this trigger.
 */
using UnityEngine;

public class MiddlePlatformTrigger : MonoBehaviour {

	public JortsBro myBro;

	private bool triggered = false;

	void OnTriggerEnter(Collider collider)
	{
		if(collider.tag == "Player" && !triggered)
		{
			// Latched, so later entries by the player do nothing.
			triggered = true;
			myBro.landedOnSecondPlatform = true;
		}
	}
}
