/*
 * Tracks an adrenaline resource held in static fields. Outside the mode, kills fill a charge
 * toward 100. Inside the mode, kills refill a draining count and briefly slow time. Tick is not a
 * Unity message, so it runs only when called: it drains the count, heals the character, moves a
 * high-pass filter cutoff, scales the juice gauge and calls EndAdrenalineMode once the count
 * reaches zero, which restores time scale, bloom, filter and audio. Start resets the statics for
 * the scene, and SaveGame/LoadAdrenaline move the checkpoint totals through P31Prefs.
 */
using UnityEngine;

public class AdrenalineManager : MonoBehaviour {
	
	public TextMesh adrenalineMeter;
	public Transform adrenalineJuice;
	public ParticleEmitter adrenalineSquirt;
	public Vector3 juiceScale = Vector3.one;
	private PlayerRelativeControlDSLockon player;
	
	private HPCharacter hpCharacter;
	public static float startAdrenalineTime;
	
	public static float adrenalineCount = 100;
	public static float adrenalineCharge = 0;
	public static float adrenalineTotalTime = 10;
	public static bool inAdrenalineMode = false;
	public static float lastAdrenalineTime = -666;
	public static float adrenalineBoostPerKill = 15;
	public static float healPerSecond = 0.85f;
	public static float cooldownTime = 60f;
	public static int killStreak = 0;
	
	public static float myTimeScale = 1;
	private static Color solidJuice = new Color(0.5372f, 0.4235f, 0.1725f, 1);
	private static Color transJuice = new Color(0.5372f, 0.4235f, 0.1725f, 0);
	public static bool isAnimating = false;
	
	
	public static ScoringManager scoringManager;
	public static MobileBloom bloom;
	public static AudioHighPassFilter hpf;
	public static float cutoffFrequency = 0f;
	
	void Start () {
		bloom = GameObject.Find("ParentCamera").GetComponent<MobileBloom>();
		scoringManager = GameObject.Find("ScoringManager").GetComponent<ScoringManager>();
		hpCharacter = GetComponent<HPCharacter>();
		player = GetComponent<PlayerRelativeControlDSLockon>();
		adrenalineMeter.text = string.Empty;
		juiceScale = Vector3.one;
		adrenalineCount = 100;
		adrenalineCharge = 0;
		inAdrenalineMode = false;
		lastAdrenalineTime = -666;
		// The boost scales inversely with mode length: T=10 gives 15, T=20 gives 7.5. Since the
		// drain is 100/T per second, each kill always buys 1.5 seconds.
		adrenalineTotalTime = UpgradeManager.adrenalineTimeValues[UpgradeManager.adrenalineTimeLevel];
		adrenalineBoostPerKill = 15f * (10f /  adrenalineTotalTime);
		
	}
	
	private static bool hpfReachedApex = false;
	
	public static float totalLevelTime = 0f;
	
	public static float totalLevelAdrenalineTime = 0f;
	
	public static float lastCheckpointLevelTime = 0f;
	public static float lastCheckpointAdrenalineTime = 0f;
	
	public static int timesAdrenalineUsed = 0;
	
	public static int lastTimesAdrenalineUsed = 0;
		
		
	public AudioClip heartBeatIntro;
	
	public AudioClip heartBeat;
	
	public void Tick () {
		totalLevelTime += Time.deltaTime;
	
		if (inAdrenalineMode && !isAnimating) {
			totalLevelAdrenalineTime += Time.deltaTime;
			// The cutoff climbs 1000 Hz per second, so after 3 seconds it reaches 3000, god mode
			// switches off and the apex flag stops this branch.
			cutoffFrequency += Time.deltaTime * 1000f;
			
			if (!hpfReachedApex) {
				if (hpf) {
					hpf.cutoffFrequency = cutoffFrequency;
				}
				
				if (cutoffFrequency >= 3000f) {
					if (hpf) {
						hpf.cutoffFrequency = 3000f;
					}
					hpCharacter.godMode = false;
					hpfReachedApex = true;
					
				}
			}
		
			if (!audio.isPlaying) {
				audio.clip = heartBeat;
				audio.Play();
			}
			adrenalineJuice.renderer.enabled = true;
			adrenalineSquirt.emit = false;
			// Recovers from the 0.2 set by EnemyKill back to 1 at one unit per second, and does
			// not write Time.timeScale while paused.
			if (myTimeScale < 1 && !MultiResUIHandler.isPaused) {
				myTimeScale += Time.deltaTime;
				myTimeScale = Mathf.Clamp(myTimeScale, 0.2f, 1);
				Time.timeScale = myTimeScale;
			}
			hpCharacter.Heal(healPerSecond * Time.deltaTime);
			// With T=10 this drains 10 per second, so a full count lasts T seconds if there are no
			// kills.
			adrenalineCount -= Time.deltaTime * (100f / adrenalineTotalTime);
			// Gauge height is proportional to the count: 50 gives 6.35.
			juiceScale.y = Mathf.Lerp(0, 12.7f, adrenalineCount * 0.01f);
			adrenalineJuice.localScale = juiceScale;
			
			// Below 30, bloom blend and cutoff fade with the count, overriding the rising cutoff:
			// a count of 15 gives blend 0.25 and cutoff 1505.
			if (adrenalineCount < 30f) {
				bloom.colorMixBlend = Mathf.Lerp(0f, 0.5f, adrenalineCount / 30f);
				
				cutoffFrequency = Mathf.Lerp(10f, 3000f, adrenalineCount / 30f);
            	if (hpf) {
					hpf.cutoffFrequency = cutoffFrequency;
				}
			} else {
				bloom.colorMixBlend = 0.5f;
				// After the apex, a count pushed back above 30 by kills pins the cutoff at 3000
				// again.
				if (hpfReachedApex) {
					cutoffFrequency = 3000f;
					if (hpf) {
						hpf.cutoffFrequency = 3000f;
					}
				}
			}
			
			if (adrenalineCount <= 0) {
				EndAdrenalineMode();	
			} else {
				// "G " marks the seconds before the apex, while god mode is still on.
				adrenalineMeter.text = (hpCharacter.godMode ? "G " : string.Empty) + ((int)adrenalineCount).ToString(); 
			}
		} else {
			juiceScale.y = Mathf.Lerp(0, 12.7f, adrenalineCharge * 0.01f);
			adrenalineJuice.localScale = juiceScale;
			// A full charge makes the gauge blink on alternate frames and turns on the squirt
			// emitter.
			if (adrenalineCharge == 100f) {
				if (Time.frameCount%2 == 0) {
					adrenalineJuice.renderer.enabled = true;
				} else {
					adrenalineJuice.renderer.enabled = false;
				}
				adrenalineSquirt.emit = true;
			}
			if (adrenalineMeter.text != "READY!" && adrenalineCharge == 100f) {
				adrenalineMeter.text = "READY!";
			}
		}
	}
	
	/// <summary>
	/// In the mode, a kill drops the time scale to 0.2 for Tick to ramp back; otherwise it adds 10
	/// charge, so ten kills fill the charge.
	/// </summary>
	public static void EnemyKill () {
		if (inAdrenalineMode) {
			myTimeScale = 0.2f;
			bloom.agonyTint = 0.5f;
			
			adrenalineCount += adrenalineBoostPerKill;
			adrenalineCount = Mathf.Clamp(adrenalineCount, 0, 100);
			killStreak++;
		} else {
			adrenalineCharge += 10;
			adrenalineCharge = Mathf.Clamp(adrenalineCharge, 0, 100);
		}
	}
	
	/// <summary>
	/// The filter is only enabled here while the mode is active; EndAdrenalineMode disables it.
	/// </summary>
	public static void SetHighPassFilter (AudioHighPassFilter newHpf) {
		hpf = newHpf;
		if (inAdrenalineMode) {
			hpf.enabled = true;
		}
	}
	
	public void AddAdrenalineCount (int count) {
		if (inAdrenalineMode) {
			adrenalineCount = Mathf.Clamp(adrenalineCount + count, 0, 100);
		}	
	}
	
	public void EndAdrenalineMode () {
		// The count is zeroed on every call, but the teardown below runs only while the mode is
		// active, so repeat calls do nothing more.
		adrenalineCount = 0;
		if (inAdrenalineMode) {
			adrenalineMeter.text = string.Empty;
			inAdrenalineMode = false;
			lastAdrenalineTime = Time.time;
			
			scoringManager.EndAdrenalineMode();
			
			myTimeScale = 1;
			Time.timeScale = 1;
			bloom.intensity = 0.5f;
			bloom.colorMixBlend = 0.5f;
			bloom.agonyTint = 1f;
			if (hpf) {
				hpf.enabled = false;
			}
			
			
			hpfReachedApex = false;
			
			audio.Stop();
			audio.clip = null;
		}
	}
	
	/// <summary>
	/// Snapshots the running totals as checkpoint values before writing them.
	/// </summary>
	public void SaveGame () {
		lastCheckpointLevelTime = totalLevelTime;
		lastCheckpointAdrenalineTime = totalLevelAdrenalineTime;
		lastTimesAdrenalineUsed = timesAdrenalineUsed;
		
		SaveAdrenaline();
	}
	
	public static void SaveAdrenaline () {
		 	P31Prefs.SetFloat("LastCheckpointLevelTime", lastCheckpointLevelTime);
		 	P31Prefs.SetFloat("LastCheckpointAdrenalineTime", lastCheckpointAdrenalineTime);
		 	P31Prefs.SetInt("LastTimesAdrenalineUsed", lastTimesAdrenalineUsed);
		 }
		 
	public static void LoadAdrenaline () {
			lastCheckpointLevelTime = P31Prefs.GetFloat("LastCheckpointLevelTime", 0);
			Muse.Log("sdfdsfdsf " + lastCheckpointLevelTime);
			lastCheckpointAdrenalineTime = P31Prefs.GetFloat("LastCheckpointAdrenalineTime", 0);
			Muse.Log(lastCheckpointAdrenalineTime);
			lastTimesAdrenalineUsed = P31Prefs.GetInt("LastTimesAdrenalineUsed", 0);
		}
		 
		 
	/// <summary>
	/// At a time scale of 0.2 this returns 5.
	/// </summary>
	public static float RealTimeMultiplier() {
		return 1f / myTimeScale;
	}

}
