using UnityEngine;

/// <summary>
/// The HUD's multi-resolution handler, and the UI state the scripts share through it: cutscene
/// and pause flags, the fingers the touch sticks hold, the emblem pieces carried back to the lobby
/// and the black texture every fade uses.
/// </summary>
public class MultiResUIHandler : MonoBehaviour
{
	public enum DEVICE_TYPE
	{
		IPHONE,
		IPHONE_RETINA,
		IPAD,
		IPAD_RETINA,
		OTHER
	}
	
	// The "talking" indicator the cutscenes switch on and off; set in the scene.
	public Behaviour talkingIndicator;
	
	public static Behaviour talkingTime;
	public static bool inCutscene;
	public static bool isPaused;
	public static int leftFingerId = -1;
	public static int rightFingerId = -1;
	public static bool gotBoilerPiece;
	public static bool gotMirrorPiece;
	
	private static Texture2D fadeTexture;
	
	/// <summary>
	/// 480x320 and 960x640 are the phones, 1024x768 and 2048x1536 the tablets.
	/// </summary>
	public static DEVICE_TYPE screenType
	{
		get
		{
			if (Screen.width == 480 && Screen.height == 320) return DEVICE_TYPE.IPHONE;
			if (Screen.width == 960 && Screen.height == 640) return DEVICE_TYPE.IPHONE_RETINA;
			if (Screen.width == 1024 && Screen.height == 768) return DEVICE_TYPE.IPAD;
			if (Screen.width == 2048 && Screen.height == 1536) return DEVICE_TYPE.IPAD_RETINA;
			return DEVICE_TYPE.OTHER;
		}
	}
	
	/// <summary>
	/// Width of the screen in the 768-high UI space, e.g. 1024 at 4:3 and 1365 at 16:9.
	/// </summary>
	public static float pseudoHorizontalRes
	{
		get { return Mathf.RoundToInt((float)Screen.width / Screen.height * 768f); }
	}
	
	/// <summary>
	/// A 1x1 black texture, made the first time a fade asks for it.
	/// </summary>
	public static Texture2D cameraFade
	{
		get
		{
			if (fadeTexture == null)
			{
				fadeTexture = new Texture2D(1, 1);
				fadeTexture.SetPixel(0, 0, Color.black);
				fadeTexture.Apply();
			}
			return fadeTexture;
		}
	}
	
	void Awake()
	{
		// A level starts outside any cutscene or pause, with no finger on the sticks.
		talkingTime = talkingIndicator;
		inCutscene = false;
		isPaused = false;
		leftFingerId = -1;
		rightFingerId = -1;
	}
	
	/// <summary>
	/// Fades the screen to black over time seconds.
	/// </summary>
	public static void UniversalFade(float time)
	{
		iTween.CameraFadeAdd(cameraFade);
		iTween.CameraFadeTo(1f, time);
	}
}
