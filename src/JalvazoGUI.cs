/*
 * Runs the main menu. Start reads saved progress to pick a background scene and skybox, removes
 * buttons that the saved state rules out, and opens the first screen with an animation from screen
 * 5. Each frame, Update forwards controller input to the screen indexed by currentScreen. Button
 * handlers switch screens through ChangeMenu. Handlers that leave the menu disable uiManager,
 * start a one-second camera fade, and Invoke a private method by name one second later; that
 * method sets the story state and loads a scene.
 */
using UnityEngine;

public class JalvazoGUI : MonoBehaviour {
	
	/// <summary>
	/// Update sends one of these to JalvazoGUIScreen.Action for each matching button pressed this
	/// frame.
	/// </summary>
	public enum JalvazoGUIAction{LEFT,RIGHT,UP,DOWN,PRESS,BACK};
	
	public UIManager uiManager;
	
	public JalvazoGUIScreen[] screens;
	
	/// <summary>
	/// Index into screens; only this screen receives input, and ChangeMenu sets it.
	/// </summary>
	public int currentScreen;
	
	/// <summary>
	/// Set by the LevelN handlers, or in Start from GameSaveState.returnFromSelectedLevel, before
	/// screen 3 is shown.
	/// </summary>
	public int selectedLevel;
	
	public AudioClip confirm, back;
	
	public GameObject buyCreditsButton;
	public SpriteText currentCredits;
	
	public Material citySkybox, rigSkybox;
	
	public Renderer mogaRegular, mogaPro;
	
	void Start () {
		// The rig background needs both a progress flag and oilRigAvailable; every other case
		// falls back to the city background.
		if(P31Prefs.GetInt("BeatGame", 0) == 1 || P31Prefs.GetInt("StartedRigLevels", 0) == 1) {
			if (GameSaveState.oilRigAvailable) {
				Application.LoadLevelAdditiveAsync("MenuBackgroundRig");
				RenderSettings.skybox = rigSkybox;
			} else {
				Application.LoadLevelAdditiveAsync("MenuBackgroundCity");
				RenderSettings.skybox = citySkybox;
			}
		} else {
			Application.LoadLevelAdditiveAsync("MenuBackgroundCity");
			RenderSettings.skybox = citySkybox;
		}
		
		// screens[3] must carry a LevelInfoGUI, because every level loader below reads file names
		// from its levelInfos.
		ChievoManager.UpdateMedalAchievements(screens[3].GetComponent<LevelInfoGUI>());
		
		Debug.Log("is iCloud available? " + P31Prefs.iCloudAvailable);
		
		// Fades in from fully opaque over half a second, using this object's guiTexture texture.
		iTween.CameraFadeAdd(guiTexture.texture as Texture2D);
		iTween.CameraFadeFrom(1,0.5f);
		
		GameSaveState.lastLevel = P31Prefs.GetInt("LastLevel", -1);
		GameSaveState.lastCheckpoint = P31Prefs.GetInt("LastCheckpoint", -1);
		// With no saved level (-1), this button is removed; ActuallyContinue would otherwise index
		// levelInfos with -1.
		if (GameSaveState.lastLevel == -1)
			Destroy(screens[0].rows[0].buttons[0].gameObject);
		
		//cool hacky shiz to prevent being stuck on wrong level select screen
		if (P31Prefs.GetInt("BeatGame", 0) == 1 && GameSaveState.levelsUnlocked < 6 && !GameSaveState.oilRigAvailable) {
			// With 6 unlocked, DeleteLevelButtons below destroys 10 - 6 = 4 level buttons.
			GameSaveState.levelsUnlocked = 6;
		}
		
		// Must run after the levelsUnlocked adjustment above, so the pruning uses the raised
		// count.
		DeleteLevelButtons();
		
		Destroy(screens[0].rows[6].buttons[0].gameObject);
			
		if (P31Prefs.GetInt("UnlockedGrenadeTrail",0) == 0) {
			Destroy(screens[4].leftAligned[4].gameObject);
			Destroy(screens[4].GetComponent<NewOptionsMenu>().grenadeTrailSlider.gameObject);
		}
		
		// Every screen gets its back-reference before ChangeMenu animates any of them.
		foreach (JalvazoGUIScreen screen in screens)
			screen.jalvazoGui = this;
		
		// All three branches below animate away from screen 5, and ChangeMenu immediately
		// overwrites this value.
		currentScreen = 5;
		
		// The returnFromBeatOfficeTwo flag wins and is cleared so it fires once. Otherwise
		// returnFromSelectedLevel of -1 opens screen 0, and any other value reopens screen 3 with
		// that level selected.
		if (GameSaveState.returnFromBeatOfficeTwo) {
			GameSaveState.returnFromBeatOfficeTwo = false;
			ChangeMenu(8,5,true);
		} else if (GameSaveState.returnFromSelectedLevel == -1) {
			ChangeMenu(0, 5, true);
		} else {
			selectedLevel = GameSaveState.returnFromSelectedLevel;
			ChangeMenu(3, 5, true);
		}
		
		if (GameCenterBinding.isGameCenterAvailable() && !GameSaveState.isLiteVersion){
			Muse.Log("game center works!");
			GameCenterBinding.authenticateLocalPlayer();
			Muse.Log("suck it " + GameCenterBinding.playerAlias());
		} else {
			Muse.Log("where gamcenter at");
		}
		
		// The lite version keeps this button because GetMoreCredits opens a store page instead of
		// an in-app purchase.
		if (!StoreKitBinding.canMakePayments() && !GameSaveState.isLiteVersion)
			Destroy(buyCreditsButton);

		if (GameSaveState.isLiteVersion) {
			Destroy(screens[0].rows[0].buttons[0].gameObject);
			Destroy(screens[0].rows[3].buttons[0].gameObject);
			
			// Forcing lastLevel to -1 makes NewGameButton skip the overwrite prompt on screen 1.
			GameSaveState.unlockedUzi = 1;
			GameSaveState.lastLevel = -1;
		}
		
		// temp for no tap link shit
		Destroy(screens[4].rows[4].buttons[0].gameObject);
		Destroy(screens[4].rows[4].buttons[1].gameObject);
	}
	
	/// <summary>
	/// Logs the alias and value of each score in list order.
	/// </summary>
	void GameCenterManager_scoresLoaded(System.Collections.Generic.List<GameCenterScore> scores){
		Muse.Log("bonner!!");
		foreach (GameCenterScore score in scores){
			Muse.Log(score.alias + " " + score.value);	
		}
	}
	
	/// <summary>
	/// Re-enables input once a screen animation ends. "{0:0,0}" groups thousands and pads to two
	/// digits: 12345 shows as "12,345", and 5 shows as "05".
	/// </summary>
	public void DoneAnimating () {
		uiManager.enabled = true;
		
		if (GameSaveState.isLiteVersion) {
			currentCredits.Text = "lite version";
		} else {
			currentCredits.Text = "current credits: " + string.Format("{0:0,0}", UpgradeManager.museBux);
		}
		
		// Start may have destroyed this button; a destroyed Unity object tests false, so the
		// relabel is skipped.
		if (buyCreditsButton) {
			if (GameSaveState.isLiteVersion) {
				buyCreditsButton.GetComponent<UIButton>().Text = "BUY M.U.S.E. NOW!";
			} else {
				buyCreditsButton.GetComponent<UIButton>().Text = "Get more credits!";
			}
		}
	}
	
	/// <summary>
	/// screens[currentScreen] is looked up again for each check, so if one action changes screens,
	/// later actions in the same frame go to the new screen.
	/// </summary>
	void Update () {
		Controller.Tick();
		
		
		if (Controller.GetButtonDown("dirUp"))
			screens[currentScreen].Action(JalvazoGUIAction.UP);
		
		if (Controller.GetButtonDown("dirDown"))
			screens[currentScreen].Action(JalvazoGUIAction.DOWN);
		
		if (Controller.GetButtonDown("dirLeft"))
			screens[currentScreen].Action(JalvazoGUIAction.LEFT);
		
		if (Controller.GetButtonDown("dirRight"))
			screens[currentScreen].Action(JalvazoGUIAction.RIGHT);
			
		
		if (Controller.GetButtonDown("selectDodge"))
			screens[currentScreen].Action(JalvazoGUIAction.PRESS);
		
		if (Controller.GetButtonDown("backAdren"))
			screens[currentScreen].Action(JalvazoGUIAction.BACK);
	}
	
	/// <summary>
	/// currentScreen is updated before the old screen animates, so input already targets the new
	/// screen; animateUp chooses animation mode 1, otherwise 2.
	/// </summary>
	public void ChangeMenu (int menuToChangeTo, int menuToChangeFrom, bool animateUp) {
		currentScreen = menuToChangeTo;
		screens[menuToChangeFrom].Animate((animateUp ? 1 : 2),false,screens[menuToChangeTo]);
	}
	
	public void ContinueRigButton () {
		uiManager.enabled = false;
		iTween.CameraFadeTo(1f,1f);
		// The delay matches the one-second fade. The method is invoked by its string name, so
		// renaming ActuallyContinueRig breaks this call.
		Invoke("ActuallyContinueRig",1f);
		audio.PlayOneShot(confirm);
	}
	
	void ActuallyContinueRig () {
		P31Prefs.SetInt("StartedRigLevels", 1);
		
		GameSaveState.inStoryMode = true;
		// Index 7 of levelInfos is loaded, and it is saved as the last level with no checkpoint
		// (-1).
		GameSaveState.SetLastLevel(7);
		GameSaveState.SetLastCheckpoint(-1);
		LevelTransition.LoadLevel(screens[3].GetComponent<LevelInfoGUI>().levelInfos[7].fileName);
	}
	
	public void ContinueButton () {
		uiManager.enabled = false;
		iTween.CameraFadeTo(1f,1f);
		Invoke("ActuallyContinue",1f);
		audio.PlayOneShot(confirm);
	}
	
	void ActuallyContinue () {
		GameSaveState.inStoryMode = true;
		// A save at level 7 while the rig is unavailable is rewritten to level 6, checkpoint 1,
		// before loading. Any other save loads lastLevel as it is.
		if (GameSaveState.lastLevel == 7 && !GameSaveState.oilRigAvailable) {
			GameSaveState.SetLastLevel(6);
			GameSaveState.SetLastCheckpoint(1);
			LevelTransition.LoadLevel(screens[3].GetComponent<LevelInfoGUI>().levelInfos[GameSaveState.lastLevel].fileName);
		} else {
			LevelTransition.LoadLevel(screens[3].GetComponent<LevelInfoGUI>().levelInfos[GameSaveState.lastLevel].fileName);
		}
	}
	
	public void NewGameButton () {
		// An existing save goes to screen 1, whose handlers are NewPromptNewButton and
		// NewPromptCancelButton. A finished tutorial goes to screen 6 (TutPromptYes/No). Otherwise
		// the tutorial loads directly after the fade.
		if (GameSaveState.lastLevel != -1) {
			ChangeMenu(1,0,true);
		} else if (GameSaveState.finishedTutorialLevel) {
			ChangeMenu(6,0,true);
		} else {
			uiManager.enabled = false;
			iTween.CameraFadeTo(1f,1f);
			Invoke("ActuallyLoadTutorial",1f);
		}
		audio.PlayOneShot(confirm);
	}
	
	void ActuallyLoadTutorial () {
		GameSaveState.inStoryMode = true;
		GameSaveState.SetLastLevel(0);
		GameSaveState.SetLastCheckpoint(-1);
		LevelTransition.LoadLevel(screens[3].GetComponent<LevelInfoGUI>().levelInfos[0].fileName);
	}
	
	public void LevelSelectButton () {
		Muse.Log("level select!");
		ChangeMenu(2,0,true);
		audio.PlayOneShot(confirm);
	}
	
	public void StatsButton () {
		Muse.Log("stats!");
		ChangeMenu(7,0,true);
		audio.PlayOneShot(confirm);
	}
	
	public void AboutButton () {
		ChangeMenu(8,0,true);
		audio.PlayOneShot(confirm);
	}
	
	public void AboutWebsite () {
		Application.OpenURL("http://www.gamestudio.example");
	}
	public void AboutFacebook () {
		Application.OpenURL("http://www.facebook.com/gamestudio.example");
	}
	public void AboutTwitter () {
		Application.OpenURL("http://twitter.com/gamestudio_example");
	}
	
	public void AboutBack () {
		ChangeMenu(0,8,false);
		audio.PlayOneShot(confirm);
	}
	
	public void MoreGamesButton () {
		ChangeMenu(9,0,true);
		audio.PlayOneShot(confirm);
	}
	
	public void MoreGamesBack () {
		ChangeMenu(0,9,false);
		audio.PlayOneShot(back);
	}
	
	public void MoreFromJalronia () {
		Application.OpenURL("http://www.publisher.example");
	}
	
	public void StatsBack () {
		ChangeMenu(0,7,false);
		audio.PlayOneShot(back);
	}
	
	/// <summary>
	/// Both dashboard calls are made on every press.
	/// </summary>
	public void StatsAchievements () {
		GameCenterBinding.showAchievements();
		OpenFeintController.ViewDashboard();
	}
	
	public void StatsUpgrade () {
		uiManager.enabled = false;
		iTween.CameraFadeTo(1f,1f);
		Invoke("ActuallyLoadUpgrades",1f);
		audio.PlayOneShot(confirm);
	}
	
	void ActuallyLoadUpgrades () {
		// Tells the upgrade scene where to return; LoadLevel replaces the menu scene.
		UpgradeScreen.sceneToReturn = "MainMenu";
		Application.LoadLevel("UpgradeScreen");
	}
	
	public void OptionsButton () {
		ChangeMenu(4,0,false);
		audio.PlayOneShot(confirm);
	}
	
	public void ExitButton () {
		uiManager.enabled = false;
		iTween.CameraFadeTo(1f,1f);
		Invoke("ActuallyExit",1f);
		audio.PlayOneShot(confirm);
	}
	
	public void ActuallyExit () {
		Application.Quit();
	}
	
	public void GetMoreCredits () {
		// The lite version only opens a store page. The full version sets goDirectlyToCredits and
		// then takes the same delayed path as StatsUpgrade.
		if (GameSaveState.isLiteVersion) {
			Application.OpenURL("http://itunes.apple.com/us/app/m.u.s.e./idAPP_ID?mt=8");
		} else {
			UpgradeScreen.goDirectlyToCredits = true;
			uiManager.enabled = false;
			iTween.CameraFadeTo(1f,1f);
			Invoke("ActuallyLoadUpgrades",1f);
			audio.PlayOneShot(confirm);
		}
	}
	
	public void NewPromptNewButton () {
		ChangeMenu(6,1,true);
		audio.PlayOneShot(confirm);
	}
	
	public void NewPromptCancelButton () {
		ChangeMenu(0,1,false);
		audio.PlayOneShot(back);
	}
	
	public void TutPromptYes () {
		uiManager.enabled = false;
		iTween.CameraFadeTo(1f,1f);
		Invoke("ActuallyLoadTutorial",1f);
		audio.PlayOneShot(confirm);
	}
	
	public void TutPromptNo () {
		uiManager.enabled = false;
		iTween.CameraFadeTo(1f,1f);
		Invoke("ActuallyLoadCity",1f);
		audio.PlayOneShot(back);
	}
	
	void ActuallyLoadCity () {
		// The movie call comes first, then the story state is saved and level 1 loads.
		Handheld.PlayFullScreenMovie("Cin1Final.mp4", Color.black, FullScreenMovieControlMode.Minimal, FullScreenMovieScalingMode.AspectFit);
		GameSaveState.inStoryMode = true;
		GameSaveState.SetLastLevel(1);
		GameSaveState.SetLastCheckpoint(-1);
		LevelTransition.LoadLevel(screens[3].GetComponent<LevelInfoGUI>().levelInfos[1].fileName);
	}
	
	public void LevelSelectBack () {
		// This back action animates with mode 1, unlike the other back handlers, which pass false.
		ChangeMenu(0,2,true);
		audio.PlayOneShot(back);
	}
	
	public void Level0 () {
		// The Level0–Level11 handlers differ only in this index. Each sets selectedLevel before
		// ChangeMenu starts screen 3's animation.
		selectedLevel = 0;
		ChangeMenu(3,2,true);
		audio.PlayOneShot(confirm);
	}
	
	public void Level1 () {
		selectedLevel = 1;
		ChangeMenu(3,2,true);
		audio.PlayOneShot(confirm);
	}
	
	public void Level2 () {
		selectedLevel = 2;
		ChangeMenu(3,2,true);
		audio.PlayOneShot(confirm);
	}
	
	public void Level3 () {
		selectedLevel = 3;
		ChangeMenu(3,2,true);
		audio.PlayOneShot(confirm);
	}
	
	public void Level4 () {
		selectedLevel = 4;
		ChangeMenu(3,2,true);
		audio.PlayOneShot(confirm);
	}
	
	public void Level5 () {
		selectedLevel = 5;
		ChangeMenu(3,2,true);
		audio.PlayOneShot(confirm);
	}
	
	public void Level6 () {
		selectedLevel = 6;
		ChangeMenu(3,2,true);
		audio.PlayOneShot(confirm);
	}
	
	public void Level7 () {
		selectedLevel = 7;
		ChangeMenu(3,2,true);
		audio.PlayOneShot(confirm);
	}
	
	public void Level8 () {
		selectedLevel = 8;
		ChangeMenu(3,2,true);
		audio.PlayOneShot(confirm);
	}
	
	public void Level9 () {
		selectedLevel = 9;
		ChangeMenu(3,2,true);
		audio.PlayOneShot(confirm);
	}
	
	public void Level10 () {
		selectedLevel = 10;
		ChangeMenu(3,2,true);
		audio.PlayOneShot(confirm);
	}
	
	public void Level11 () {
		selectedLevel = 11;
		ChangeMenu(3,2,true);
		audio.PlayOneShot(confirm);
	}
	
	public void LevelInfoSelect () {
	}
	
	public void LevelInfoBack () {
		ChangeMenu(2,3,false);
		audio.PlayOneShot(back);
	}
	
	public void OptionsBack () {
		ChangeMenu(0,4,true);
		audio.PlayOneShot(back);
	}
	
	public void OptionsCustomizeControls () {
		// The editor counts as connected. A Pro controller shows the mogaPro renderer and hides
		// the regular one, or the reverse, then opens screen 11; without a controller, screen 10
		// opens.
		if (Controller.IsMogaConnected ||  Application.isEditor) {
			if (Controller.IsMogaPro) {
				mogaPro.enabled = true;
				mogaRegular.enabled = false;
			} else {
				mogaPro.enabled = false;
				mogaRegular.enabled = true;
			}
			ChangeMenu(11,4,true);
		} else {
			ChangeMenu(10,4,true);
		}
		audio.PlayOneShot(confirm);

	}
	
	public void CustomizeControlsBack () {
		// Returns from screen 10 to the options screen, 4; MogaInfoBack does the same for screen
		// 11.
		ChangeMenu(4,10,false);
		audio.PlayOneShot(confirm);
	}
	
	public void MogaInfo () {
		ChangeMenu(11,4,true);
		audio.PlayOneShot(confirm);
	}
	public void MogaInfoBack () {
		ChangeMenu(4,11,false);
		audio.PlayOneShot(confirm);
	}
	
	void DeleteLevelButtons() {
		// With no unlocks (-1) or the lite version, only a button on screen 0 is removed and the
		// level-select buttons are left alone.
		if (GameSaveState.levelsUnlocked == -1 || GameSaveState.isLiteVersion) {
			Destroy(screens[0].rows[2].buttons[0].gameObject);
		} else {
			GameObject[] buttons = new GameObject[11];
			
			// Buttons are stored in reverse: buttons[10] is the first button of row 0, and
			// buttons[0] is the third button of row 2, so destroying from index 0 upward removes
			// the later entries first.
			buttons[10] = screens[2].rows[0].buttons[0].gameObject;
			buttons[9] = screens[2].rows[0].buttons[1].gameObject;
			buttons[8] = screens[2].rows[0].buttons[2].gameObject;
			buttons[7] = screens[2].rows[0].buttons[3].gameObject;

			buttons[6] = screens[2].rows[1].buttons[0].gameObject;
			buttons[5] = screens[2].rows[1].buttons[1].gameObject;
			buttons[4] = screens[2].rows[1].buttons[2].gameObject;
			buttons[3] = screens[2].rows[1].buttons[3].gameObject;

			buttons[2] = screens[2].rows[2].buttons[0].gameObject;
			buttons[1] = screens[2].rows[2].buttons[1].gameObject;
			buttons[0] = screens[2].rows[2].buttons[2].gameObject;
			
			// Removes the first 10 - levelsUnlocked entries. With 6 unlocked, i runs 0–3 and
			// destroys row 2's buttons 2, 1 and 0 and row 1's button 3. At 10 or more, nothing is
			// destroyed.
			for (int i = 0; i < (10-GameSaveState.levelsUnlocked); i++) {
				Destroy(buttons[i]);
			}
		}
	}
}
