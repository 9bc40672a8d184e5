/*
 * Shows the latest pickup message on a TextMesh and clears it once it has been displayed for
 * longer than displayLength seconds. SetMessage resets the timer, so a new pickup replaces the
 * current text immediately.
 */
using UnityEngine;

public class PickupWords : MonoBehaviour {
	public float displayLength = 3.0f;
	
	private TextMesh textMesh;
	private string displayText;
	private float timeDisplayed;
	private bool active;
	
	void Start() {
		textMesh = GetComponent<TextMesh>();
	}
	
	void Update() {
		// The text is written every frame, so the cleared string takes effect on the following
		// Update.
		textMesh.text = displayText;
		if (active) {
			
			if (timeDisplayed > displayLength) {
				displayText = string.Empty;
				active = false;
			} else {
				timeDisplayed += Time.deltaTime;
			}
			
		}
	}
	
	public void SetMessage(string text) {
		displayText = text;
		timeDisplayed = 0f;
		active = true;
	}
}
