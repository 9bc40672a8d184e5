/*
 * Synchronous loading screen. It reads LevelTransition.levelToLoad, shows a matching image that
 * survives the scene change, loads the level, then fades the image and destroys itself and its
 * helpers.
 */
using System;
using UnityEngine;

public class LoadNewLevel : MonoBehaviour
{
	public TextMesh myText;

	private bool levelFinishedLoading;

	private float finishedLoadTime;

	public Sprite loadingImage;

	public GameObject dontDeleteMe;

	private void Start()
	{
		// 960x640 and 480x320 screens get the "_32" image variant, and any other size gets "_43".
		if ((Screen.width == 960 && Screen.height == 640) || (Screen.width == 480 && Screen.height == 320))
		{
			loadingImage = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("prefab_" + LevelTransition.levelToLoad + "_32"))).GetComponent<Sprite>();
		}
		else
		{
			loadingImage = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("prefab_" + LevelTransition.levelToLoad + "_43"))).GetComponent<Sprite>();
		}
		loadingImage.transform.position = new Vector3(66666f, 66666f, 66686f);
		// All four objects must survive Application.LoadLevel, or the image would vanish before
		// its fade.
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		UnityEngine.Object.DontDestroyOnLoad(dontDeleteMe);
		UnityEngine.Object.DontDestroyOnLoad(myText.gameObject);
		UnityEngine.Object.DontDestroyOnLoad(loadingImage.gameObject);
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}

	private void Update()
	{
		// Waits one second after this scene loads so the image is drawn before the blocking load.
		// The flag stops the load from running again after timeSinceLevelLoad resets in the new
		// level.
		if (Time.timeSinceLevelLoad > 1f && !levelFinishedLoading)
		{
			Application.LoadLevel(LevelTransition.levelToLoad);
			Resources.UnloadUnusedAssets();
			GC.Collect();
			levelFinishedLoading = true;
			finishedLoadTime = Time.time;
			// Fades the image alpha to 0 over 3 seconds, inside the 3.5-second window before
			// cleanup.
			iTween.ColorTo(loadingImage.gameObject, iTween.Hash("time", 3, "a", 0f));
			myText.animation.Play();
		}
		if (levelFinishedLoading && Time.time - finishedLoadTime > 3.5f)
		{
			UnityEngine.Object.Destroy(myText.gameObject);
			UnityEngine.Object.Destroy(base.gameObject);
			UnityEngine.Object.Destroy(loadingImage.gameObject);
			UnityEngine.Object.Destroy(dontDeleteMe);
			Resources.UnloadUnusedAssets();
			GC.Collect();
		}
	}
}
