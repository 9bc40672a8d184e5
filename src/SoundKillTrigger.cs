using UnityEngine;

/**
 * 
 * This is just a modified version of the "Sound cue trigger.cs" to kill sound instead
 * 
 */

public class SoundKillTrigger: MonoBehaviour 
{
	bool triggered = false;
	public SoundCueTrigger.SOUND_TYPE playType;
	public AudioSource externalSource; // set this if you want the sound to play off a prefab
	public bool fade;
	public float fadeOutSpeed = 1.0f;
	private float vol = 1.0f;
	private float defaultVol;

	void Start()
	{
		// Captures the local source volume so it can be restored after a fade drives it to zero.
		defaultVol = audio.volume;
	}

	void OnTriggerEnter( Collider collider )
	{
		if( collider.tag == "Player" )
		{
			// Entry and script calls share one path, so FakeTrigger can kill the sound without a
			// player entering.
			FakeTrigger();
		}
	}

	void OnTriggerExit( Collider collider )
	{
		if( collider.tag == "Player" )
		{
			// only want this for a looping sound
			if( playType == SoundCueTrigger.SOUND_TYPE.LOOP_WHILE_INSIDE )
			{
				if(externalSource)
					externalSource.Stop();
				else
					audio.Stop();
			} 
		}
	}

	public void StopTrack()
	{
		if(externalSource)
			externalSource.Stop();
		else
			audio.Stop();
	}

	void Update()
	{
		// Fading runs only after a trigger; vol starts at 1 unless FakeTrigger copied the external
		// source volume in.
		if(fade==true && triggered==true)
		{
			// fade out if not playing from 3d source
			if( externalSource == null )
			{
				AudioSource source = audio;
				vol -= Time.deltaTime*fadeOutSpeed;
				source.volume = vol;
				// Once vol reaches 0 the track stops and its volume is reset to defaultVol.
				if( vol <= 0.0f )
				{
					StopTrack();
					audio.volume = defaultVol;
					fade = false;
				}
			}
			else // or from external source
			{
				AudioSource source = externalSource;
				vol -= Time.deltaTime*fadeOutSpeed;
				source.volume = vol;
				if( vol <= 0.0f )
				{
					StopTrack();
					externalSource.volume = defaultVol;
					fade = false;
				}
			}
		}
	}

	public void FakeTrigger()
	{
		// In fade mode the sound is not stopped here; Update ramps the volume down instead.
		if( fade == false )
		{
			if( playType == SoundCueTrigger.SOUND_TYPE.ONCE )
			{
				if( !triggered )
				{
					triggered = true;
					if(externalSource)
					{
						externalSource.Stop();
						// Remembers the external source volume before it is reused, so a later
						// fade can restore it.
						defaultVol = externalSource.volume;
					}
					else
						audio.Stop();
				}
			}
			// change on every trigger
			// (the wind changes will rarely ever be appropriate for this case, it
			// should only really be used if you want to kill sound in a really simple way)
			if( playType == SoundCueTrigger.SOUND_TYPE.ON_EVERY_ENTER )
			{
				if(externalSource)
				{
					externalSource.Stop();
					defaultVol = externalSource.volume;
				}
				else
					audio.Stop();
			}
			
			if( playType == SoundCueTrigger.SOUND_TYPE.LOOP_WHILE_INSIDE )
			{
				if(externalSource)
				{
					externalSource.Stop();
					defaultVol = externalSource.volume;
				}
				else
					audio.Stop();
			}
		}
		// if we are in fade mode, i.e. draknith battle
		// set the volume as if it were fading
		else if( fade == true && triggered == false )
		{
			if( externalSource )
			{
				vol = externalSource.volume;
				defaultVol = externalSource.volume;
			}
		}

		// Set on every path, which is what starts the fade in Update.
		triggered = true;
	}
	
}
