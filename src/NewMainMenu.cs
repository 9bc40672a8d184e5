/*
 * Runs the main menu. NewGame and Continue play a click, set a shared loading flag and an option
 * code, and Update then fades a fader sprite toward opaque before loading the chosen level through
 * LevelTransition. NewGame first clears stored progress flags and their GameSaveState copies.
 * Continue needs a saved level.
 */
using UnityEngine;

public class NewMainMenu : MonoBehaviour
{

    public Sprite newGameSprite;
    public Sprite optionsSprite;
    public Sprite continueSprite;
    public Sprite fader;
    public string[] levelIndex;
    private bool loading = false;
    private int option;
    private GameObject heck;
    private Sprite tmpSprite;
    public AudioClip pressButan;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (loading)
        {
            // Each frame moves the color by deltaTime/2 of the remaining gap, so alpha only
            // approaches 1; the 0.95 threshold below is what ends the fade.
            fader.gameObject.renderer.material.SetColor(
                "_Color",
                Color.Lerp(fader.gameObject.renderer.material.GetColor("_Color"),
                new Color(0.5f, 0.5f, 0.5f, 1.0f),
                Time.deltaTime / 2.0f));

            if (fader.gameObject.renderer.material.color.a >= 0.95)
            {
                loading = false;
                // A new game restarts at level 1, checkpoint 0, and clears the fader's alpha
                // before leaving.
                if (option == 0)
                {
                    fader.gameObject.renderer.material.SetColor(
                        "_Color",
                        new Color(0.5f, 0.5f, 0.5f, 0f));

                    GameSaveState.SetLastLevel(1);
                    GameSaveState.SetLastCheckpoint(0);
                    LevelTransition.LoadLevel(levelIndex[GameSaveState.lastLevel]);
                }
                if (option == 1)
                {
                    option = 1;
                }
                if (option == 2)
                {
                    LevelTransition.LoadLevel(levelIndex[GameSaveState.lastLevel]);
                }
            }
        }

        // The window is a quarter second wide, so the collection runs on every frame that falls
        // between 3 and 3.25 seconds after load.
        if (Time.timeSinceLevelLoad > 3.0f && Time.timeSinceLevelLoad < 3.25f)
        {
            System.GC.Collect();
        }
    }

    public void NewGame()
    {
        if (!loading)
        {
			base.audio.PlayOneShot(pressButan);
			
			P31Prefs.SetInt("BeatenBoilerLevel", 0);
            P31Prefs.SetInt("BeatenMirrorLevel", 0);
            P31Prefs.SetInt("FightingLobbyMinions", 0);
            P31Prefs.SetInt("BeatLobbyMinions", 0);
            GameSaveState.beatLobbyMinions = 0;
            GameSaveState.beatenBoilerLevel = 0;
            GameSaveState.beatenMirrorLevel = 0;
            GameSaveState.fightingLobbyMinions = 0;
            ChievoManager.ResetForNewGame();

            loading = true;
            option = 0;
        }
    }

    public void Options()
    {
    }

    public void Continue()
    {
        // Ignored while loading or when lastLevel is -1, which would make Update index levelIndex
        // at -1.
        if (!loading && GameSaveState.lastLevel != -1)
        {
            base.audio.PlayOneShot(pressButan);
			ChievoManager.ContinueGame();

            loading = true;
            option = 2;
        }
    }
}
