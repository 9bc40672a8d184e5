/*
 * Caches this object's AudioListener in Start so other code can switch it on or off. Both toggles
 * rely on Start having run.
 */
using UnityEngine;

public class AudioListenerHelper : MonoBehaviour {
	AudioListener audioListener;
	
	// Use this for initialization
	void Start () {
		audioListener = GetComponent<AudioListener>();
	}
	
	public void EnableAudioListener() {
		audioListener.enabled = true;
	}
		
	public void DisableAudioListener() {
		audioListener.enabled = false;
	}
}
