using UnityEngine;

/**
 * This trigger is for invoking whatever method you choose with whatever
 * GameObject you want.
 */

public class SendMessageTrigger : MonoBehaviour
{
	public bool once;
	public GameObject target;
	public string message;
	private bool triggered = false;
	// Sends a message to the player instead of target.
	public bool sendToPlayer = false;

		void OnTriggerEnter( Collider collider )
	{
		// With once set, only the first Player entry sends the message; otherwise every Player
		// entry sends it.
		if( once )
		{
			if( !triggered && collider.tag == "Player" )
			{
				if (sendToPlayer == true)
					collider.SendMessage( message, SendMessageOptions.DontRequireReceiver );
				else 
					target.SendMessage( message, SendMessageOptions.DontRequireReceiver );
				triggered = true;
			}
		}
		else
		{
			if( collider.tag == "Player" )
			{
				if (sendToPlayer == true)
					collider.SendMessage( message, SendMessageOptions.DontRequireReceiver );
				else 
					target.SendMessage( message, SendMessageOptions.DontRequireReceiver );
			}
		}
	}

}
