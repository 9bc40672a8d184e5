using UnityEngine;

/**
 * This script will invoke the spawning of a spawner (or a wave) when the player
 * collides into it - make sure the player tag is set correctly, but this should be good
 * for a while.
 */

public class SpawnTrigger : MonoBehaviour
{
	public GameObject[] spawnsToTrigger; // an array of spawns to invoke when triggering
	public bool beenTriggered; // basic bool
	
	/// <summary>
	/// Every listed spawn gets Init once at start, before any Spawn; empty slots are skipped.
	/// </summary>
	void Start()
	{
		for( int a = 0; a < spawnsToTrigger.Length; ++a )
		{
			if(spawnsToTrigger[a])
				spawnsToTrigger[a].SendMessage( "Init", SendMessageOptions.DontRequireReceiver );
		}
	}

	void OnTriggerEnter( Collider collider )
	{
		// Fires once per life; ResetToCheckpoint clears the flag so the spawns can run again after
		// a checkpoint reload.
		if( collider.gameObject.tag == "Player" && !beenTriggered ) // make sure everything is good
		{
			for( int a = 0; a < spawnsToTrigger.Length; ++a )
			{
				if(spawnsToTrigger[a])
					spawnsToTrigger[a].SendMessage( "Spawn", SendMessageOptions.DontRequireReceiver );
			}
			beenTriggered = true;
		}
	}

	public void ResetToCheckpoint()
	{
		beenTriggered = false;
	}

	/// <summary>
	/// Editor-only aid, drawing a line from this trigger to each assigned spawn.
	/// </summary>
	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.green;
		if( spawnsToTrigger.Length != 0 )
		{
			for( int a = 0; a < spawnsToTrigger.Length; ++a )
			{
				if(spawnsToTrigger[a])
				{
					Gizmos.DrawLine( transform.position, spawnsToTrigger[a].transform.position );
					Gizmos.DrawWireSphere( spawnsToTrigger[a].transform.position, 0.5f );
				}
			}
		}
	}
}
