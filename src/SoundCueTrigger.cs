using UnityEngine;

/**
 * This is a super waste of script but I wanted to attempt at generalization of sound
 * queues, probably won't ever use this for more than three or four things in the game, most
 * cues will be done through audiosources executed on prefabs or MANUALLY (for looping) 
 */

public class SoundCueTrigger : MonoBehaviour 
{
	public enum SOUND_TYPE
	{
		ONCE, // plays once
		ON_EVERY_ENTER, // plays on every trigger, make sure music is high priority, or set to a high priority to subdue music
		LOOP_WHILE_INSIDE, // music begins on enter, and stops on exit
		PLAY_ON_SCRIPT // music will play on script invoke
	}

	private bool triggered = false;
	public SOUND_TYPE playType;
	public AudioSource externalSource; // set this if you want the sound to play off a prefab
	public AudioClip[] extraClips;
	public PlayMakerFSM ADRIANSMORONICVARIABLE;

	void OnTriggerEnter( Collider collider )
	{
		// Each play type is tested with its own if, so exactly one branch runs per entry;
		// PLAY_ON_SCRIPT does nothing here and plays only through PlayTrack.
		if( collider.tag == "Player" )
		{
			// deadly effective version of the script for music that only plays once,
			// such as lobby music, pasts song, interconnects, etc!
			if( playType == SOUND_TYPE.ONCE )
			{
				if( !triggered )
				{
					triggered = true;
					// externalSource takes priority; without it the AudioSource on this object is
					// used, which must exist.
					if(externalSource)
						externalSource.Play();
					else
						audio.Play();
				}
			}

			if( playType == SOUND_TYPE.ON_EVERY_ENTER )
			{
				if(externalSource)
				   externalSource.Play();
				else
					audio.Play();
			}

			if( playType == SOUND_TYPE.LOOP_WHILE_INSIDE )
			{
				// set song to begin looping, cue the music we want!
				if(externalSource)
				   externalSource.Play();
				else
					audio.Play();
			}
		}
	}

	void OnTriggerExit( Collider collider )
	{
		if( collider.tag == "Player" )
		{
			// only want this for a looping sound
			if( playType == SOUND_TYPE.LOOP_WHILE_INSIDE )
			{
				if(externalSource)
					externalSource.Stop();
				else
					audio.Stop();
			} 
		}
	}

	public void PlayTrack()
	{
		if(externalSource)
			externalSource.Play();
		else
			audio.Play();
	}

	/// <summary>
	/// clipIndex must be a valid index into extraClips, and the clip plays on this object's own
	/// source, never on externalSource.
	/// </summary>
	public void PlayExtraClip( int clipIndex )
	{
		audio.PlayOneShot( extraClips[ clipIndex ] );
	}

	public void KillYourself()
	{
		// Each call fires an event on the assigned PlayMaker FSM and does nothing when none is
		// assigned.
		if(ADRIANSMORONICVARIABLE)
		ADRIANSMORONICVARIABLE.Fsm.Event( "SwitchCamera" );
	}
	
	public void KillYourselfAgain()
	{
		if(ADRIANSMORONICVARIABLE)
		ADRIANSMORONICVARIABLE.Fsm.Event( "BLACK" );
	}
}
