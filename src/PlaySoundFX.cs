/*
 * Starts or stops whichever AudioSource is passed in, so callers can trigger sounds through this
 * component.
 */
using UnityEngine;

public class PlaySoundFX : MonoBehaviour
{

	
	 public void PlaySound(AudioSource SoundToPlay)
	{
		 SoundToPlay.Play(); 
	}	
	
	 public void StopSound(AudioSource SoundToPlay)
	{
		 SoundToPlay.Stop(); 
	}	
	   
}
