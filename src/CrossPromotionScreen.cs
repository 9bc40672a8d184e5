using UnityEngine;

/// <summary>
/// The More Games screen: shows the promoted games' pictures one at a time, changing every
/// showTime seconds, starting from the first each time the screen opens.
/// </summary>
public class CrossPromotionScreen : MonoBehaviour {

	public Renderer[] promotions;
	public float showTime = 3f;

	private int current;
	private float shownSince;

	public void Initialize() {
		Show(0);
	}

	void Update () {
		if (promotions.Length > 1 && Time.time - shownSince > showTime) {
			Show((current + 1) % promotions.Length);
		}
	}

	void Show(int index) {
		current = index;
		shownSince = Time.time;
		for (int i = 0; i < promotions.Length; i++) {
			promotions[i].enabled = (i == index);
		}
	}
}
