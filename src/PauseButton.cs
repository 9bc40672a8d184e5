using UnityEngine;

/// <summary>
/// The HUD pause button (also reached from the controller's pause key). Pause stops game time and
/// opens the pause menu; Continue, called by the menu as it closes, gives the time back.
/// </summary>
public class PauseButton : MonoBehaviour {

	public JalvazoPauseGUI newPauseMenu;

	// Adrenaline slow motion may be running, so the scale in force is kept for Continue.
	private float timeScaleBeforePause = 1f;

	public void Pause() {
		// A second tap while paused must not lose the saved time scale.
		if (MultiResUIHandler.isPaused) {
			return;
		}
		timeScaleBeforePause = Time.timeScale;
		Time.timeScale = 0f;
		MultiResUIHandler.isPaused = true;
		newPauseMenu.LoadMainOptions();
	}

	public void Continue() {
		Time.timeScale = timeScaleBeforePause;
		MultiResUIHandler.isPaused = false;
	}
}
