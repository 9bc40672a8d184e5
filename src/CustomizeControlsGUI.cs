using UnityEngine;

/// <summary>
/// The Customize Controls screen. NewOptionsMenu loads the touch controls' layout scene
/// additively; this screen lets the player drag each MovableElement within its limits and saves
/// its offset from the scene-placed spot under "&lt;name&gt;_X"/"&lt;name&gt;_Y", where
/// MovableElement.LoadRelativePosition reads it back. Leaving the screen removes the layout and
/// turns the menu background back on.
/// </summary>
public class CustomizeControlsGUI : MonoBehaviour {

	/// <summary>
	/// How near (in the 768-high layout units) a touch must land to an element's centre to pick
	/// it up.
	/// </summary>
	public float grabRadius = 100f;

	private MovableElement[] elements;
	private MovableElement dragged;
	private Vector2 grabOffset;

	public void Initialize() {
		elements = FindObjectsOfType(typeof(MovableElement)) as MovableElement[];
		foreach (MovableElement element in elements) {
			element.Initialize();
		}
		dragged = null;
	}

	void Update () {
		if (elements == null || Input.touchCount == 0) {
			return;
		}
		Touch touch = Input.GetTouch(0);
		Vector2 touchPos = ToLayout(touch.position);
		if (touch.phase == TouchPhase.Began) {
			dragged = null;
			float nearest = grabRadius;
			foreach (MovableElement element in elements) {
				Vector2 elementPos = new Vector2(element.transform.localPosition.x, element.transform.localPosition.y);
				if (Vector2.Distance(touchPos, elementPos) <= nearest) {
					nearest = Vector2.Distance(touchPos, elementPos);
					dragged = element;
					grabOffset = elementPos - touchPos;
				}
			}
		}
		else if (dragged != null && touch.phase == TouchPhase.Moved) {
			Vector2 pos = touchPos + grabOffset;
			pos.x = Mathf.Clamp(pos.x, dragged.minLocalPosition.x, dragged.maxLocalPosition.x);
			pos.y = Mathf.Clamp(pos.y, dragged.minLocalPosition.y, dragged.maxLocalPosition.y);
			dragged.transform.localPosition = new Vector3(pos.x, pos.y, dragged.transform.localPosition.z);
		}
		else if (dragged != null && (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)) {
			Save(dragged);
			dragged = null;
		}
	}

	/// <summary>
	/// Screen pixels to the layout's units: 768 high, origin at the middle of the screen.
	/// </summary>
	Vector2 ToLayout(Vector2 screenPos) {
		float scale = 768f / Screen.height;
		return new Vector2((screenPos.x - Screen.width * 0.5f) * scale, (screenPos.y - Screen.height * 0.5f) * scale);
	}

	void Save(MovableElement element) {
		Vector2 offset = new Vector2(element.transform.localPosition.x, element.transform.localPosition.y) - element.initialPosition;
		PlayerPrefs.SetFloat(element.name + "_X", offset.x);
		PlayerPrefs.SetFloat(element.name + "_Y", offset.y);
	}

	void OnDisable () {
		if (elements == null) {
			return;
		}
		// The layout scene's top objects go with it; this screen's own hierarchy stays.
		foreach (MovableElement element in elements) {
			if (element != null && Top(element.transform) != Top(transform)) {
				Destroy(Top(element.transform).gameObject);
			}
		}
		elements = null;
		GameObject background = GameObject.Find("BackgroundCamera");
		if (background != null) {
			background.camera.enabled = true;
		}
	}

	static Transform Top(Transform t) {
		while (t.parent != null) {
			t = t.parent;
		}
		return t;
	}
}
