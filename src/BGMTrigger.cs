/*
 * Plays an intro clip when the player enters this trigger or FakeTrigger is called. A follow-up
 * loop clip starts near the intro's end.
 */
using UnityEngine;
using System.Collections;

public class BGMTrigger : MonoBehaviour {
	public float queueBuffer = 0.1f;
	
	public AudioClip intro;
	public AudioClip loopSong;
		
	private bool isTriggered; // Has the trigger been triggered?
	private float nextSongTimer;
	private bool enteredLoop;
	private AudioHighPassFilter hpf;
	
	/// <summary>
	/// When this is set, the trigger plays nothing itself and starts that other track instead,
	/// unless that track is already playing.
	/// </summary>
	public BGMTrigger trackToContinue;
	
	private float lastRealTime;
	
	// Use this for initialization
	void Start () {
		if(!trackToContinue){
			hpf = GetComponent<AudioHighPassFilter>();
			if(hpf){
				hpf.enabled = false;
			}
			
			lastRealTime = 0;
		}
	}
	
	// Update is called once per frame
	
	void Update () {
		if(isTriggered && !trackToContinue && loopSong){
			// The switch is timed in real seconds. With a 30 s intro and a 0.1 s queueBuffer, the
			// loop starts at 29.9 s.
			if(nextSongTimer >= (intro.length - queueBuffer)){
				enteredLoop = true;
				nextSongTimer = 0;
				audio.clip = loopSong;
				audio.loop = true;
				audio.Play();
			}else if(!enteredLoop){
				nextSongTimer += Time.realtimeSinceStartup - lastRealTime;
			}
		}
		// This updates every frame, even before triggering, so the first delta after triggering is
		// only one frame long.
		lastRealTime = Time.realtimeSinceStartup;
	}
	
	void OnTriggerEnter(Collider collider){
		if(!isTriggered && collider.tag == "Player"){
			FakeTrigger();
		}
	}
	
	IEnumerator PlayLoop(){
		yield return new WaitForSeconds(intro.length);
	}
	
	public void FakeTrigger(){
		if(!isTriggered){
			isTriggered = true;
			
			if(trackToContinue){
				if(!trackToContinue.audio.isPlaying){
					trackToContinue.FakeTrigger();
				}
			}else{			
				audio.clip = intro;
				// With no loopSong set, the intro itself loops forever and Update never switches
				// clips.
				if(!loopSong){
					audio.loop = true;
				}
				audio.Play();
				
				if(hpf){
					AdrenalineManager.SetHighPassFilter(hpf);
				}
			}
		}
	}
}
