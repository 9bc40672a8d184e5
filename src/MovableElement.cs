using UnityEngine;

public class MovableElement : MonoBehaviour {
	
	public Vector2 minLocalPosition = new Vector2(-512.0f, -384.0f);
	public Vector2 maxLocalPosition = new Vector2(512.0f, 384.0f);
	
	/// <summary>
	/// Taken before the saved offset is applied, so relativePosition measures from the scene-placed
	/// spot.
	/// </summary>
	public Vector2 initialPosition;
	public Vector2 relativePosition;
	
	public bool reverse = false;
	
	public int Reverse {get { return (reverse ? (-1) : (1)); }}
	
	public void Initialize () {
		
		initialPosition.x = base.transform.localPosition.x;
		initialPosition.y = base.transform.localPosition.y;
        
        // Widens the drag limits by half the extra width beyond a 1024x768 layout; on 16:9
        // (layoutWidth=1365) each side grows by 170, while a 4:3 screen leaves them unchanged.
        int layoutWidth = Mathf.RoundToInt((float)Screen.width / Screen.height * 768.0f);
        Debug.Log(layoutWidth);
        minLocalPosition.x -= (layoutWidth-1024)/2;
        maxLocalPosition.x += (layoutWidth-1024)/2;

		LoadRelativePosition();
	}
	
	public void LoadRelativePosition () {
		
		// Offsets are stored per object name, so two elements with the same name share one saved
		// position; missing keys give zero offset.
		Vector2 loadedPos = new Vector2(PlayerPrefs.GetFloat(base.name + "_X", 0.0f), PlayerPrefs.GetFloat(base.name + "_Y", 0.0f));
		base.transform.Translate(loadedPos * Reverse);
	}
	
	void Update () {
		
		relativePosition = new Vector2(base.transform.localPosition.x, base.transform.localPosition.y) - initialPosition;
	}
}
