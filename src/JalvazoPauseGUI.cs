/*
 * Drives a pause menu through an indexed array of screens: screen 0 is shown while it is closed
 * and screen 1 is the open menu. Each button handler calls ChangeMenu with target and source
 * indices and plays a confirm or back sound. ChangeMenu records the target as currentScreen,
 * disables uiManager until DoneAnimating enables it again, and starts the source screen's
 * transition. While menuOpen is set, Update forwards controller input to the current screen as
 * cursor actions. The two confirm handlers leave the scene instead, loading the next scene one
 * second later.
 */
using System;
using UnityEngine;

public class JalvazoPauseGUI : MonoBehaviour
{
    public PauseButton pauseScript;
    public UIManager uiManager;
    public JalvazoPauseGUIScreen[] screens;
    public int currentScreen;
    public int selectedLevel;
    public AudioClip confirm;
    public AudioClip back;
    public GameObject strips;
    public SpriteText silverGoal;
    public SpriteText goldGoal;
    public SpriteText platinumGoal;
    public bool menuOpen;

    private void Start()
    {
        for (int i = 0; i < this.screens.Length; i++)
        {
            this.screens[i].jalvazoGui = this;
            if (i != 0)
            {
                this.screens[i].gameObject.SetActiveRecursively(false);
            }
        }
        base.transform.localPosition = Vector3.forward;
        this.strips.gameObject.SetActiveRecursively(false);
        // Without the grenade trail unlock, the fifth left-aligned item of screen 3 and the slider
        // of its NewOptionsMenu are destroyed, so those entries become destroyed references.
        if (P31Prefs.GetInt("UnlockedGrenadeTrail", 0) == 0)
        {
            UnityEngine.Object.Destroy(this.screens[3].leftAligned[4].gameObject);
            UnityEngine.Object.Destroy(this.screens[3].GetComponent<NewOptionsMenu>().grenadeTrailSlider.gameObject);
        }
    }

    private void Update()
    {
        // currentScreen changes as soon as ChangeMenu runs, so input during a transition goes to
        // the target screen.
        if (this.menuOpen)
        {
            if (Controller.GetButtonDown("dirUp"))
            {
                this.screens[this.currentScreen].Action(JalvazoGUI.JalvazoGUIAction.UP);
            }
            if (Controller.GetButtonDown("dirDown"))
            {
                this.screens[this.currentScreen].Action(JalvazoGUI.JalvazoGUIAction.DOWN);
            }
            if (Controller.GetButtonDown("dirLeft"))
            {
                this.screens[this.currentScreen].Action(JalvazoGUI.JalvazoGUIAction.LEFT);
            }
            if (Controller.GetButtonDown("dirRight"))
            {
                this.screens[this.currentScreen].Action(JalvazoGUI.JalvazoGUIAction.RIGHT);
            }
            if (Controller.GetButtonDown("selectDodge"))
            {
                this.screens[this.currentScreen].Action(JalvazoGUI.JalvazoGUIAction.PRESS);
            }
            if (Controller.GetButtonDown("backAdren"))
            {
                this.screens[this.currentScreen].Action(JalvazoGUI.JalvazoGUIAction.BACK);
            }
        }
    }

    public void DoneAnimating()
    {
        this.uiManager.enabled = true;
        if (this.currentScreen == 1)
        {
            LevelInfo levelInfo = GameObject.Find("00LevelInfo").GetComponent<LevelInfo>();
            // The "{0:0,0}" format groups thousands and pads to two digits: 12500 gives "12,500"
            // and 5 gives "05", using the current culture's separator.
            this.silverGoal.Text = "silver goal: " + string.Format("{0:0,0}", levelInfo.silverScore);
            this.goldGoal.Text = "gold goal: " + string.Format("{0:0,0}", levelInfo.goldScore);
            this.platinumGoal.Text = string.Empty;
        }
    }

    public void ChangeMenu(int menuToChangeTo, int menuToChangeFrom, bool animateUp)
    {
        this.currentScreen = menuToChangeTo;
        this.uiManager.enabled = false;
        // animateUp true maps to 1 and false to 2; that value is passed on as enterFromTop.
        this.screens[menuToChangeFrom].Animate(!animateUp ? 2 : 1, false, this.screens[menuToChangeTo]);
    }

    public void LoadMainOptions()
    {
        this.menuOpen = true;
        this.strips.SetActiveRecursively(true);
        this.ChangeMenu(1, 0, true);
        base.audio.PlayOneShot(this.confirm);
    }

    public void CloseMainOptions()
    {
        this.menuOpen = false;
        this.strips.SetActiveRecursively(false);
        this.ChangeMenu(0, 1, false);
        base.audio.PlayOneShot(this.confirm);
        // Resumes play through the pause script as the menu closes.
        this.pauseScript.Continue();
    }

    public void OptionsMenu()
    {
        this.ChangeMenu(3, 1, false);
        base.audio.PlayOneShot(this.confirm);
    }

    public void OptionsBack()
    {
        this.ChangeMenu(1, 3, true);
        base.audio.PlayOneShot(this.back);
    }

    public void UpgradesButton()
    {
        this.ChangeMenu(2, 1, false);
        base.audio.PlayOneShot(this.confirm);
    }

    public void ConfirmUpgrades()
    {
        // Stores the current level's file name so the upgrade scene can return to it.
        UpgradeScreen.sceneToReturn = GameObject.Find("00LevelInfo").GetComponent<LevelInfo>().fileName;
        GameObject.Find("Player").GetComponent<AdrenalineManager>().EndAdrenalineMode();
        // Invoke counts scaled time, so restoring the scale to 1 makes the one-second delay below
        // pass in real time.
        Time.timeScale = 1f;
        GameObject.Find("Player").SendMessage("SetGodMode", 1);
        MultiResUIHandler.isPaused = false;
        MultiResUIHandler.UniversalFade(1f);
        GameObject.Find("newGUI").GetComponent<UIManager>().enabled = false;
        this.uiManager.enabled = false;
        base.Invoke("ActuallyUpgrade", 1f);
        base.audio.PlayOneShot(this.confirm);
    }

    public void ActuallyUpgrade()
    {
        Application.LoadLevel("UpgradeScreen");
    }

    public void CancelUpgrades()
    {
        this.ChangeMenu(1, 2, false);
        base.audio.PlayOneShot(this.back);
    }

    public void MainMenuButton()
    {
        this.ChangeMenu(4, 1, false);
        base.audio.PlayOneShot(this.confirm);
    }

    public void MainMenuConfirm()
    {
        GameObject.Find("Player").GetComponent<AdrenalineManager>().EndAdrenalineMode();
        Time.timeScale = 1f;
        GameObject.Find("Player").SendMessage("SetGodMode", 1);
        MultiResUIHandler.isPaused = false;
        MultiResUIHandler.UniversalFade(1f);
        GameObject.Find("newGUI").GetComponent<UIManager>().enabled = false;
        ScoringManager scoringManager = GameObject.Find("ScoringManager").GetComponent<ScoringManager>();
        // The run's total score is added to the saved surplus points, and the checkpoint
        // accumulation is cleared before leaving.
        GameSaveState.surplusPoints += scoringManager.totalScore;
        P31Prefs.SetInt("SurplusPoints", GameSaveState.surplusPoints);
        ScoringManager.accumulatedToCheckpoint = 0;
        GC.Collect();
        this.uiManager.enabled = false;
        // -1 marks an exit from story mode; otherwise the level's ID is kept for the return.
        if (GameSaveState.inStoryMode)
        {
            GameSaveState.returnFromSelectedLevel = -1;
        }
        else
        {
            GameSaveState.returnFromSelectedLevel = GameObject.Find("00LevelInfo").GetComponent<LevelInfo>().levelID;
        }
        base.Invoke("ActuallyMainMenu", 1f);
        base.audio.PlayOneShot(this.confirm);
    }

    public void ActuallyMainMenu()
    {
        LevelTransition.LoadLevel("MainMenu");
    }

    public void MainMenuCancel()
    {
        this.ChangeMenu(1, 4, false);
        base.audio.PlayOneShot(this.back);
    }

    public void MogaInfo()
    {
        this.ChangeMenu(5, 3, false);
        base.audio.PlayOneShot(this.confirm);
    }

    public void MogaInfoBack()
    {
        this.ChangeMenu(3, 5, true);
        base.audio.PlayOneShot(this.confirm);
    }
}
