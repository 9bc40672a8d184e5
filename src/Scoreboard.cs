/*
 * Runs an end-of-level tally screen as a state machine driven by Tick, which advances counts by
 * Time.deltaTime and so is meant to be called every frame. It shows base score, deaths, total
 * time, adrenaline share, kills and longest chain one stage at a time, then zooms in the total
 * score and the medal. Bonus stages adjust a shared multiplier, and the final score is the counted
 * base score times that multiplier. Between stages there is a half-second POST_INCREMENT pause.
 * After the medal stage, results are saved and reported, and the continue and upgrade buttons each
 * fade the camera before a scene loads.
 */
using UnityEngine;

public class Scoreboard : MonoBehaviour {
	
	/// <summary>
	/// Tick assigns only INITIAL_WAIT, INCREMENTING and POST_INCREMENT; currentStage tracks
	/// progress through the stages.
	/// </summary>
	enum SCOREBOARD_STATE {
		INITIAL_WAIT, INCREMENTING, POST_INCREMENT, ZOOM_SCORE, ZOOM_MEDAL, MEDAL_TEXT, END
	}
	
	public ScoringManager scoringManager;
	public AudioSource audio2;
	
	public TextMesh adrenalineTimeValue;
	/// <summary>
	/// Percent of level time spent on adrenaline, rounded. It is set when stage 2 ends and drives
	/// stage 3's count, its bonus and the no-adrenaline achievement check.
	/// </summary>
	public float adrenalineTimeTarget;
	public float adrenalineTimeIncrement;
	public TextMesh adrenalineTimeBonus;
	
	public TextMesh baseScoreValue;
	/// <summary>
	/// Counted-up display value for stage 0. Once it reaches scoringManager.totalScore, stage 6
	/// also uses it as the base for the final score.
	/// </summary>
	public float baseScoreIncrement;
	
	public TextMesh deathsValue;
	public TextMesh deathsBonus;
	
	public TextMesh killsValue;
	public float killsIncrement;
	
	public TextMesh longestChainValue;
	public float longestChainIncrement;
	
	public TextMesh totalTimeValue;
	public float totalTimeIncrement;
	public TextMesh totalTimeDescription;
	public TextMesh totalTimeBonus;
	
	public TextMesh totalScoreValue;
	/// <summary>
	/// Starts at 1 and gains or loses fractions in stages 1 to 3; for example, 0 deaths (+0.15),
	/// beating par (+0.2) and a 40% adrenaline share (+0.12) give 1.47.
	/// </summary>
	private float bonusMultiplier = 1;
	public TextMesh totalScoreBonus;
	private int finalTotalScore;
	
	public TextMesh medalText;
	public MeshRenderer bronzeMedal;
	public MeshRenderer silverMedal;
	public MeshRenderer goldMedal;
	
	public GameObject continueButton;
	public GameObject upgradeButton;
	public GameObject tweetButton;
	public GameObject facebookButton;
	
	public GenericLoadLevel genericLoadLevel;
	
	public AudioClip gunfire;
	public AudioClip explosion;
	public AudioClip medalAndFinalScoreSound;
	public AudioClip clickButton;
	
	private SCOREBOARD_STATE state;
	/// <summary>
	/// Reference time for the opening one-second wait and for each half-second pause between
	/// stages.
	/// </summary>
	public float startTime;
	
	/// <summary>
	/// 0 base score, 1 deaths, 2 total time, 3 adrenaline, 4 kills, 5 longest chain, 6 total score
	/// zoom, 7 medal zoom and save, 8 button selection, 9 after a button is chosen.
	/// </summary>
	private int currentStage;
	/// <summary>
	/// Defaults to 1 (bronze) and is only raised during stage 7 setup, so any score below the
	/// silver threshold earns bronze.
	/// </summary>
	private int medalLevel = 1;
	/// <summary>
	/// 1 means continue is highlighted; 0 means upgrade is.
	/// </summary>
	private int currentlySelectedButton = 1;
	
	void Awake() {
		continueButton.gameObject.SetActiveRecursively(false);
		upgradeButton.gameObject.SetActiveRecursively(false);
		tweetButton.gameObject.SetActiveRecursively(false);
		facebookButton.gameObject.SetActiveRecursively(false);
	}
	
	public void Tick () {
		
		// Returns early during the first second after startTime. After that it starts the counting
		// sound and falls through into INCREMENTING within the same call.
		if (state == SCOREBOARD_STATE.INITIAL_WAIT) {
			if (Time.time - startTime > 1) {
				audio.Play ();
				state = SCOREBOARD_STATE.INCREMENTING;
			} else {
				return;
			}
		}
		
		if (state == SCOREBOARD_STATE.POST_INCREMENT) {
			// After half a second, sets up the stage just entered and resumes counting. Stage 8 is
			// excluded because it waits on player input instead of a timer.
			if (Time.time - startTime > .5f && currentStage != 8) {
				if (currentStage == 6) {
					audio.clip = medalAndFinalScoreSound;
					audio.PlayOneShot(medalAndFinalScoreSound);
					// Example: a base score of 50000 with a multiplier of 1.47 gives 73500, shown
					// as 73,500 with a +47% label. A multiplier of 0.85 shows -15%, since the
					// minus sign comes from the number itself.
					finalTotalScore = Mathf.RoundToInt(baseScoreIncrement * bonusMultiplier);
					totalScoreValue.text = string.Format("{0:0,0}", finalTotalScore);
					totalScoreBonus.text = (bonusMultiplier >= 1 ? "+" : string.Empty) + (Mathf.RoundToInt((bonusMultiplier - 1) * 100)).ToString() + "%";
					// Starting at 25 times normal size lets stage 6 shrink it back to 1 at 15
					// units per second, which takes about 1.6 seconds.
					totalScoreValue.transform.localScale = Vector3.one * 25;
				} else if (currentStage == 7) {
					audio.PlayOneShot(medalAndFinalScoreSound);
					float silver = GameObject.Find("00LevelInfo").GetComponent<LevelInfo>().silverScore;
					float gold = GameObject.Find("00LevelInfo").GetComponent<LevelInfo>().goldScore;
					// Gold is checked first, so a score that meets both thresholds gets gold.
					if (finalTotalScore >= gold) {
						medalLevel = 3;
					} else if (finalTotalScore >= silver) {
						medalLevel = 2;
					}
					if (medalLevel == 1) {
						bronzeMedal.enabled = true;
					}
					if (medalLevel == 2) {
						silverMedal.enabled = true;
					}
					if (medalLevel == 3) {
						goldMedal.enabled = true;
					}
					
					// The medals share one parent, so scaling the parent zooms in whichever medal
					// is enabled.
					bronzeMedal.transform.parent.localScale = Vector3.one * 25;
				} else {
					audio.Play();
				}
				state = SCOREBOARD_STATE.INCREMENTING;
				return;
			}
			if (currentStage == 8) { // selecting continue/upgrade
				// dirUp moves the highlight to upgrade and dirDown moves it back to continue; each
				// acts only from the opposite selection.
				if (currentlySelectedButton == 1 && Controller.GetButtonDown("dirUp")) {
					upgradeButton.renderer.material.color = Color.red;
					continueButton.renderer.material.color = Color.grey;
					currentlySelectedButton = 0;
				
				} else if (currentlySelectedButton == 0 && Controller.GetButtonDown("dirDown")) {
					upgradeButton.renderer.material.color = Color.grey;
					continueButton.renderer.material.color = Color.red;
					currentlySelectedButton = 1;
					
				} else if (Controller.GetButtonDown("selectDodge")) {
					// Moving to stage 9 stops this block from running again, so a repeated press
					// cannot trigger a second scene load.
					currentStage ++; 
					if (currentlySelectedButton == 0) {
						UpgradeButton();
					} else {
						ContinueButton();
					}
				}
			}
		}	
		
		if (state == SCOREBOARD_STATE.INCREMENTING) {
			if (currentStage == 0) {
				// A click or selectDodge press jumps the count to its target, and the check below
				// then treats the stage as finished.
				if (Input.GetMouseButtonDown(0) || Controller.GetButtonDown("selectDodge")) {
					baseScoreIncrement = scoringManager.totalScore;	
				}
				
				// Scores above 40000 count ten times faster; for example, 30000 takes about 3
				// seconds at 10000 per second.
				if (scoringManager.totalScore > 40000) {
					baseScoreIncrement += Time.deltaTime * 100000;
				} else {
					baseScoreIncrement += Time.deltaTime * 10000;
				}
				if (baseScoreIncrement >= scoringManager.totalScore) {
					baseScoreIncrement = scoringManager.totalScore;
					startTime = Time.time;
					state = SCOREBOARD_STATE.POST_INCREMENT;
					currentStage ++;
					baseScoreValue.text = string.Format("{0:0,0}", (int) baseScoreIncrement);
					// The counting sound stops and the explosion plays on the second source, so
					// each stage ends on a hit.
					audio.Stop();
					audio2.PlayOneShot(explosion);
					// Returning here keeps the next stage from starting in the same frame; every
					// stage end does the same.
					return;
				} else {
					baseScoreValue.text = string.Format("{0:0,0}", (int) baseScoreIncrement);
				}
			}
			// Deaths are not counted up. This stage resolves in one call: it sets the bonus from
			// the death count (0 gives +15%, five or more give -50%) and goes straight to the
			// pause.
			if (currentStage == 1) {
				startTime = Time.time;
				state = SCOREBOARD_STATE.POST_INCREMENT;
				currentStage ++;
				if (ScoringManager.deathsThisLevel == 0) {
					deathsBonus.text = "+15%";
					bonusMultiplier += .15f;
				} else if (ScoringManager.deathsThisLevel == 1) {
					deathsBonus.text = "-15%";
					bonusMultiplier -= .15f;
				} else if (ScoringManager.deathsThisLevel == 2) {
					deathsBonus.text = "-25%";
					bonusMultiplier -= .25f;
				} else if (ScoringManager.deathsThisLevel == 3) {
					deathsBonus.text = "-35%";
					bonusMultiplier -= .35f;
				} else if (ScoringManager.deathsThisLevel == 4) {
					deathsBonus.text = "-40%";
					bonusMultiplier -= .4f;
				} else {
					deathsBonus.text = "-50%";
					bonusMultiplier -= .5f;
				}
				deathsValue.text = ScoringManager.deathsThisLevel.ToString();
				return;
			}
			if (currentStage == 2) {
				if (Input.GetMouseButtonDown(0) || Controller.GetButtonDown("selectDodge")) {
					totalTimeIncrement = AdrenalineManager.totalLevelTime;
				}
				// increase by a 45 seconds every second
				totalTimeIncrement += Time.deltaTime * 45;
				if (totalTimeIncrement >= AdrenalineManager.totalLevelTime) {
					totalTimeIncrement = AdrenalineManager.totalLevelTime;
					startTime = Time.time;
					state = SCOREBOARD_STATE.POST_INCREMENT;
					currentStage ++;
					
					// Finishing strictly under the level's par time adds 20% and prefixes PAR! to
					// the time.
					if (GameObject.Find("00LevelInfo").GetComponent<LevelInfo>().parTime > AdrenalineManager.totalLevelTime) {
						totalTimeValue.text = "PAR! " + SecondsToTime((int)totalTimeIncrement);
						bonusMultiplier += .2f;
						totalTimeBonus.text = "+20%";
					} else {
						totalTimeValue.text = SecondsToTime((int) totalTimeIncrement);
					}
					
					// Example: 30 seconds of adrenaline over a 120-second level gives 3000 / 120 =
					// 25.
					adrenalineTimeTarget = Mathf.RoundToInt(AdrenalineManager.totalLevelAdrenalineTime * 100  / AdrenalineManager.totalLevelTime);
					
					// This is the achievement where you have to spend a lot of time adrenalined up
					if (adrenalineTimeTarget >= 50) {
						ChievoManager.NeedleJunkie();
					}
					
					
					audio.Stop();
					audio2.PlayOneShot(explosion);
					return;
				} else {
					totalTimeValue.text = SecondsToTime((int) totalTimeIncrement);
				}
			}
			if (currentStage == 3) {
				if (Input.GetMouseButtonDown(0) || Controller.GetButtonDown("selectDodge")) {
					adrenalineTimeIncrement = adrenalineTimeTarget;
				}
				// increase by 25% every second
				adrenalineTimeIncrement += Time.deltaTime * 25;
				if (adrenalineTimeIncrement >= adrenalineTimeTarget) {
					adrenalineTimeIncrement = adrenalineTimeTarget;
					startTime = Time.time;
					state = SCOREBOARD_STATE.POST_INCREMENT;
					currentStage ++;
					
					// The bonus is 30% of the adrenaline share, rounded; for example, a 40% share
					// gives +12%, added to the multiplier as 0.12.
					float bonus = adrenalineTimeTarget * .3f;
					bonus = Mathf.RoundToInt(bonus);
					
					adrenalineTimeBonus.text = "+" + ((int)(bonus)).ToString()+ "%";
					bonusMultiplier += (bonus * .01f);
					adrenalineTimeValue.text = string.Format("{0:0.0}",adrenalineTimeIncrement) + "%";
					audio.Stop();
					audio2.PlayOneShot(explosion);
					return;
				} else {
					adrenalineTimeValue.text = string.Format("{0:0.0}",adrenalineTimeIncrement) + "%";
				}
			}
			if (currentStage == 4) {
				if (Input.GetMouseButtonDown(0) || Controller.GetButtonDown("selectDodge")) {
					killsIncrement = ScoringManager.totalLevelKills;
				}
				// increase by 25 every second
				killsIncrement += Time.deltaTime * 25;
				if (killsIncrement >= ScoringManager.totalLevelKills) {
					killsIncrement = ScoringManager.totalLevelKills;
					startTime = Time.time;
					state = SCOREBOARD_STATE.POST_INCREMENT;
					currentStage ++;
					killsValue.text = ((int)killsIncrement).ToString();
					audio.Stop();
					audio2.PlayOneShot(explosion);
					return;
				} else {
					killsValue.text = ((int)killsIncrement).ToString();
				}
			}
			if (currentStage == 5) {
				if (Input.GetMouseButtonDown(0) || Controller.GetButtonDown("selectDodge")) {
					longestChainIncrement = ScoringManager.longestComboStreak;
				}
				// got to do 20 in a second
				longestChainIncrement += Time.deltaTime * 20;
				if (longestChainIncrement >= ScoringManager.longestComboStreak) {
					longestChainIncrement = ScoringManager.longestComboStreak;
					startTime = Time.time;
					state = SCOREBOARD_STATE.POST_INCREMENT;
					currentStage ++;
					// The streak is passed through SecondsToTime, so a streak of 75 appears as
					// 1:15.
					longestChainValue.text = SecondsToTime((int)longestChainIncrement);
					audio.Stop();
					audio2.PlayOneShot(explosion);
					return;
				} else {
					longestChainValue.text = SecondsToTime((int)longestChainIncrement);
				}
			}
			if (currentStage == 6) {
				if (Input.GetMouseButtonDown(0) || Controller.GetButtonDown("selectDodge")) {
					// Skipping snaps the scale to 1, which the check below accepts as the end of
					// the zoom.
					totalScoreValue.transform.localScale = Vector3.one;
				}
				// All three axes are derived from x, so the scale stays uniform.
				totalScoreValue.transform.localScale = new Vector3(
					totalScoreValue.transform.localScale.x - Time.deltaTime * 15,
					totalScoreValue.transform.localScale.x - Time.deltaTime * 15,
					totalScoreValue.transform.localScale.x - Time.deltaTime * 15
				);
				if (totalScoreValue.transform.localScale.x <= 1) {
					totalScoreValue.transform.localScale = Vector3.one;
					startTime = Time.time;
					state = SCOREBOARD_STATE.POST_INCREMENT;
					currentStage ++;
					return;
				}
			}
			if (currentStage == 7) { // see if you won a medal
				
				if (Input.GetMouseButtonDown(0) || Controller.GetButtonDown("selectDodge")) {
					bronzeMedal.transform.parent.localScale = Vector3.one;
				}
				bronzeMedal.transform.parent.localScale = new Vector3(
					bronzeMedal.transform.parent.localScale.x - Time.deltaTime * 15,
					bronzeMedal.transform.parent.localScale.x - Time.deltaTime * 15,
					bronzeMedal.transform.parent.localScale.x - Time.deltaTime * 15
				);
				if (bronzeMedal.transform.parent.localScale.x <= 1) {
					bronzeMedal.transform.parent.localScale = Vector3.one;
					// startTime is not reset here because stage 8 waits on input rather than a
					// timer.
					state = SCOREBOARD_STATE.POST_INCREMENT;
					currentStage ++;
					if (medalLevel == 1) {
						medalText.text = "you got the bronze medal!";
					}
					if (medalLevel == 2) {
						medalText.text = "you got the silver medal!";
					}
					if (medalLevel == 3) {
						medalText.text = "you got the gold medal!";
					}
					// adrenalineTimeTarget is 0 only when the rounded adrenaline share is 0.
					if (medalLevel >= 2 && adrenalineTimeTarget == 0) {
						// achievement: win a level with at least silver but without adrenaline
						ChievoManager.HighOnLife();
					}
					
					// Clears the checkpoint both in memory and in the save. A nextLevelId of 0
					// leaves the saved last level unchanged.
					CheckpointManager.currentCheckpoint = -1;
					if (genericLoadLevel.nextLevelId != 0) {
						GameSaveState.SetLastLevel(genericLoadLevel.nextLevelId);
					}
					GameSaveState.SetLastCheckpoint(-1);
					
					// save this level as completed in the level select screen
					ObjectiveManager.Save();
					
					// save the cumulative points earned as surplus points, which can be spent on upgrades
					GameSaveState.surplusPoints += finalTotalScore;
					P31Prefs.SetInt("SurplusPoints",GameSaveState.surplusPoints);
					
					ChievoManager.SaveEnemyKills();
					ChievoManager.statsLifetimePoints += finalTotalScore;
					P31Prefs.SetInt("StatsLifetimePoints",ChievoManager.statsLifetimePoints);
					
					// send it to leaderboards
					GameCenterBinding.reportScore(finalTotalScore,GameObject.Find("00LevelInfo").GetComponent<LevelInfo>().gameCenterId + "2");
					
					// save this as a high score
					if (finalTotalScore > ChievoManager.topLevelScore[GameObject.Find("00LevelInfo").GetComponent<LevelInfo>().levelID]) {
						ChievoManager.topLevelScore[GameObject.Find("00LevelInfo").GetComponent<LevelInfo>().levelID] = finalTotalScore;
						P31Prefs.SetInt("HighScoreLevel" + GameObject.Find("00LevelInfo").GetComponent<LevelInfo>().levelID.ToString(),finalTotalScore);
					}
					
					// Continue always appears and starts highlighted, matching
					// currentlySelectedButton's default of 1. Upgrade stays hidden in the lite
					// version, and tweet stays hidden when Twitter is unavailable.
					continueButton.SetActiveRecursively(true);
					continueButton.renderer.material.color = Color.red;
					if (!GameSaveState.isLiteVersion) {
						upgradeButton.SetActiveRecursively(true);
					}
					if (GameCenterBinding.isTwitterAvailable()) {
						tweetButton.SetActiveRecursively(true);
					}
					return;
				}
			}
		}
	}
	
	public void AndroidLeaderboard(int score, string leaderboardId) {
		OpenFeintController.ReportScore(score,leaderboardId);
	}
	
	/// <summary>
	/// Disabling the UIManager on newGUI blocks further GUI input. The scene change is delayed 2
	/// seconds to match the 2-second camera fade to opaque.
	/// </summary>
	public void UpgradeButton() {
		if (clickButton) {
			audio.PlayOneShot(clickButton);
		}
		upgradeButton.renderer.material.SetColor("_Color",Color.red);
		GameObject.Find("newGUI").GetComponent<UIManager>().enabled = false;
		Invoke("ActuallyUpgrade",2);
		iTween.CameraFadeAdd(MultiResUIHandler.cameraFade);
		iTween.CameraFadeTo(1,2);
	}
	public void ActuallyUpgrade() {
		Muse.Log("in story mode? " + GameSaveState.inStoryMode);
		// In story mode the upgrade screen returns to levelToLoad, unless backToTitle is set, or
		// isOffice2End is set while oilRigAvailable is false; outside story mode it returns to
		// MainMenu.
		if (GameSaveState.inStoryMode && genericLoadLevel.isOffice2End && !GameSaveState.oilRigAvailable) {
			UpgradeScreen.sceneToReturn = "MainMenu";
		} else if (GameSaveState.inStoryMode) {
			UpgradeScreen.sceneToReturn = (genericLoadLevel.backToTitle)? "MainMenu" : genericLoadLevel.levelToLoad;
		} else {
			UpgradeScreen.sceneToReturn = "MainMenu";
		}
		Muse.Log("scene to return: " + UpgradeScreen.sceneToReturn);
		// These flags are static, so clearing them keeps a paused or cutscene state from carrying
		// into the loaded scene.
		MultiResUIHandler.inCutscene = false;
		MultiResUIHandler.isPaused = false;
		
		Application.LoadLevel("UpgradeScreen");
	}
	
	
	/// <summary>
	/// Same sequence as UpgradeButton, except the delayed call hands off to
	/// genericLoadLevel.ActuallyLoad.
	/// </summary>
	public void ContinueButton() {
		if (clickButton) {
			audio.PlayOneShot(clickButton);
		}
		continueButton.renderer.material.SetColor("_Color",Color.red);
		GameObject.Find("newGUI").GetComponent<UIManager>().enabled = false;
		Invoke("ActuallyContinue",2);
		iTween.CameraFadeAdd(MultiResUIHandler.cameraFade);
		iTween.CameraFadeTo(1,2);
	}
	public void ActuallyContinue() {
		genericLoadLevel.ActuallyLoad();
	}
	
	public void TweetButton() {
		if (clickButton) {
			audio.PlayOneShot(clickButton);
		}
		// Combines finalTotalScore, formatted with thousands separators, with the level's
		// properName from LevelInfo.
		string message = "#MUSEgame I just scored " + string.Format("{0:0,0}", finalTotalScore) + " points in " +
						GameObject.Find("00LevelInfo").GetComponent<LevelInfo>().properName + " in M.U.S.E.! Challenge me... ";
		Muse.Log(message);
		GameCenterBinding.tweetHighScore(message);
	}
	
	/// <summary>
	/// Formats whole seconds as m:ss; for example, 125 loops twice to m = 2, s = 5 and returns
	/// 2:05, 60 returns 1:00, and 7 returns 0:07.
	/// </summary>
	public static string SecondsToTime(int seconds) {
		if (seconds > 60) {
			int s = seconds;
			int m = 0;
			// Repeated subtraction splits off whole minutes, the same as division and remainder by
			// 60 for non-negative input.
			while (s >= 60) {
				s -= 60;
				m += 1;
			}
			if (s == 0) {
				return (m + ":00");
			} else if (s < 10) {
				return (m + ":0" + s);
			} else {
				return (m + ":" + s);	
			}
		} else {
			if (seconds == 60) {
				return "1:00";
			} else if (seconds < 10) {
				return ("0:0" + seconds.ToString());
			} else {
				return ("0:" + seconds.ToString());			
			}
		}
	}
}
