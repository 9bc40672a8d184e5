/*
 * Ends a level. When the player enters, or FakeTrigger is called, it makes the player invulnerable
 * and frozen, removes minions and the grenade button, and saves. It then fades the screen out.
 * When the fade finishes, OnFadeFinished unlocks the level and either shows the scoreboard or
 * calls ActuallyLoad, which picks the next scene.
 */
using UnityEngine;
using System.Collections;

public class GenericLoadLevel : MonoBehaviour {
	
	public string levelToLoad;
	/// <summary>
	/// This flag is public and only checked by OnTriggerEnter, so it gates repeated player entry.
	/// </summary>
	public bool triggered = false;
	public Sprite mySprite;
	
	//NEW STUPID INFO:
	public bool isOffice2End = false;
	public int nextLevelId;
	public bool backToTitle;
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerEnter(Collider other){
		if(other.gameObject.tag == "Player"){
			if(!triggered){
				other.gameObject.SendMessage("EndAdrenalineMode", SendMessageOptions.DontRequireReceiver);
				other.SendMessage("SetGodMode", 1, SendMessageOptions.DontRequireReceiver);
				
				triggered = true;
				
				GameObject grenButton = GameObject.Find("GrenadeButton");
				if(grenButton){
					Destroy(grenButton);
				}
				
				MinionAI[] bros = FindObjectsOfType(typeof(MinionAI)) as MinionAI[];
				foreach(MinionAI bro in bros){
					Destroy(bro.gameObject);
				}
				
				other.gameObject.SendMessage("Freeze");
				// Gives the Scoreboard a reference to this loader so it can reach this instance
				// after scoring.
				GameObject.Find("Scoreboard").GetComponent<Scoreboard>().genericLoadLevel = this;
				
				other.BroadcastMessage("SaveGame", SendMessageOptions.DontRequireReceiver);
				// A normal exit fades to black over 3 s. The isOffice2End exit fades in 0.1 s.
				// Both call OnFadeFinished on this object.
				if(!isOffice2End){
					iTween.CameraFadeAdd(MultiResUIHandler.cameraFade);	
					Hashtable ht = new Hashtable();
					ht.Add("amount",1.0f);
		
					ht.Add("time",3.0f);
					ht.Add("easetype",iTween.EaseType.linear);
					ht.Add("oncomplete", "OnFadeFinished");

					ht.Add("oncompletetarget",this.gameObject);
					iTween.CameraFadeTo(ht);
				}else{
					iTween.CameraFadeAdd(MultiResUIHandler.cameraFade);	
					Hashtable ht = new Hashtable();
					ht.Add("amount",1.0f);
		
					ht.Add("time",0.1f);
					ht.Add("easetype",iTween.EaseType.linear);
					ht.Add("oncomplete", "OnFadeFinished");

					ht.Add("oncompletetarget",this.gameObject);
					iTween.CameraFadeTo(ht);
				}
			}
		}
	}
	
	/// <summary>
	/// This repeats the OnTriggerEnter sequence for a given player object, skips the triggered
	/// check, and also disables the player's sprite camera.
	/// </summary>
	public void FakeTrigger(GameObject player){
		player.gameObject.SendMessage("EndAdrenalineMode", SendMessageOptions.DontRequireReceiver);
		player.SendMessage("SetGodMode", 1, SendMessageOptions.DontRequireReceiver);
		triggered = true;
		
		GameObject grenButton = GameObject.Find("GrenadeButton");
		if(grenButton){
			Destroy(grenButton);
		}
		
		MinionAI[] bros = FindObjectsOfType(typeof(MinionAI)) as MinionAI[];
		foreach(MinionAI bro in bros){
			Destroy(bro.gameObject);
		}
		
		player.gameObject.SendMessage("Freeze");
		player.GetComponent<PlayerRelativeControlDSLockon>().spriteCamera.enabled = false;
		GameObject.Find("Scoreboard").GetComponent<Scoreboard>().genericLoadLevel = this;
		
		player.BroadcastMessage("SaveGame", SendMessageOptions.DontRequireReceiver);
		if(!isOffice2End){
			iTween.CameraFadeAdd(MultiResUIHandler.cameraFade);	
			Hashtable ht = new Hashtable();
			ht.Add("amount",1.0f);
		
			ht.Add("time",3.0f);
			ht.Add("easetype",iTween.EaseType.linear);
			ht.Add("oncomplete", "OnFadeFinished");

			ht.Add("oncompletetarget",this.gameObject);
			iTween.CameraFadeTo(ht);
		}else{
			iTween.CameraFadeAdd(MultiResUIHandler.cameraFade);	
			Hashtable ht = new Hashtable();
			ht.Add("amount",1.0f);
		
			ht.Add("time",0.1f);
			ht.Add("easetype",iTween.EaseType.linear);
			ht.Add("oncomplete", "OnFadeFinished");

			ht.Add("oncompletetarget",this.gameObject);
			iTween.CameraFadeTo(ht);
		}
	}
	
	/// <summary>
	/// Unlocks the current level from 00LevelInfo. Scored levels hide the game cameras, send
	/// EndOfLevel, enable the UI and fade back in to show results. Other levels load immediately.
	/// </summary>
	void OnFadeFinished(){
		GameSaveState.UnlockLevel(GameObject.Find("00LevelInfo").GetComponent<LevelInfo>().levelID);
		
		if(GameObject.Find("00LevelInfo").GetComponent<LevelInfo>().usesScoring){
			GameObject.Find("ParentCamera").camera.enabled = false;
			GameObject.Find("SpriteManagerCamera").camera.enabled = false;
			GameObject.Find("Player").SendMessage("EnterCutscene");
			GameObject.Find("ScoringManager").SendMessage("EndOfLevel", SendMessageOptions.DontRequireReceiver);
			GameObject.Find("Scoreboard").GetComponent<Scoreboard>().genericLoadLevel = this;
			GameObject.Find("newGUI").GetComponent<UIManager>().enabled = true;

			GameObject.Find("PauseButton").SetActiveRecursively(false);
			
			Hashtable ht = new Hashtable();
			ht.Add("amount",0.0f);

			ht.Add("time",1.0f);
			ht.Add("easetype",iTween.EaseType.linear);
			iTween.CameraFadeTo(ht);
		}else{
			ActuallyLoad();
		}
	}

	/// <summary>
	/// Clears the cutscene and pause flags, then picks the destination scene.
	/// </summary>
	public void ActuallyLoad(){		
		Debug.Log("gdfsgds");
		MultiResUIHandler.inCutscene = false;
		MultiResUIHandler.isPaused = false;
		// An isOffice2End exit returns to the main menu until the oil rig is available.
		if(isOffice2End && !GameSaveState.oilRigAvailable){
			Time.timeScale = 1;
			Application.LoadLevel("MainMenu");
		}else{
			if (!backToTitle)
			{
				// For example, nextLevelId 7 sets StartedRigLevels to 1. Values up to 6 leave it
				// alone.
				if (nextLevelId > 6)
				{
					P31Prefs.SetInt("StartedRigLevels", 1);
				}
				// Checkpoint -1 makes the next level start from its beginning. A nextLevelId of 0
				// leaves the saved last level unchanged.
				CheckpointManager.currentCheckpoint = -1;
				if (nextLevelId != 0)
				{
					GameSaveState.SetLastLevel(nextLevelId);
				}
				GameSaveState.SetLastCheckpoint(-1);
				ObjectiveManager.Save();
			}
			else if (backToTitle && GameSaveState.inStoryMode)
			{
				// Time.timeScale is global and survives scene loads, so it is set back to 1 before
				// loading the menu.
				Time.timeScale = 1;
				Application.LoadLevel("MainMenu");
				return;
			}
			
			// Story mode continues to levelToLoad, with a movie before one particular level.
			// Outside story mode, including backToTitle, the game returns to the menu and records
			// the level just played.
			if(GameSaveState.inStoryMode){
				if (levelToLoad=="City_pt1_Narrow_NewAgain"){
					Handheld.PlayFullScreenMovie("Cin1Final.mp4",Color.black,FullScreenMovieControlMode.Minimal,FullScreenMovieScalingMode.AspectFit);
				}
				LevelTransition.LoadLevel(levelToLoad);
			}else{
				GameSaveState.ResetLevelCheckpoint();
				GameSaveState.returnFromSelectedLevel = GameObject.Find("00LevelInfo").GetComponent<LevelInfo>().levelID;
				Time.timeScale = 1;
				Application.LoadLevel("MainMenu");
			}
		}
	}
}
