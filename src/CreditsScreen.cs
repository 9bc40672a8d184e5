using UnityEngine;

/// <summary>
/// The About screen's credits roll. Each time the screen opens the roll starts again from the
/// bottom and scrolls up, starting over once it has moved rollLength.
/// </summary>
public class CreditsScreen : MonoBehaviour {

	public Transform creditsRoll;
	public float scrollSpeed = 40f;
	public float rollLength = 1500f;

	private Vector3 startPosition;
	private bool initialized;

	public void Initialize() {
		if (!initialized) {
			initialized = true;
			startPosition = creditsRoll.localPosition;
		}
		creditsRoll.localPosition = startPosition;
	}

	void Update () {
		if (!initialized) {
			return;
		}
		creditsRoll.localPosition += Vector3.up * scrollSpeed * Time.deltaTime;
		if (creditsRoll.localPosition.y - startPosition.y > rollLength) {
			creditsRoll.localPosition = startPosition;
		}
	}
}
