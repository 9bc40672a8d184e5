/*
 * Asynchronous loading screen. It shows a per-level image (or a generic one), rotates tips and
 * ball indicators, and loads LevelTransition.levelToLoad in the background with game time nearly
 * stopped. For gameplay levels it then freezes the player and waits for a tap or controller button
 * before ClearThis restores time and control. For MainMenu and UpgradeScreen it clears at once.
 */
using UnityEngine;

public class LoadScreen : MonoBehaviour
{
	private bool levelFinishedLoading;

	public float tipDisplayTime = 3f;

	public TextMesh helpTip;

	private float tipDisplayedFor;

	private AsyncOperation async;

	public GameObject loadingImage;

	private float loadTime;

	private float ballShiftTime;

	public float ballShiftDelay = 2.5f;

	private bool finishedLoadingNext;

	public string level;

	public GameObject storyText;

	private void Start()
	{
		level = LevelTransition.levelToLoad;
		// A level without its own prefab under NewNew_LoadingScreens gets the "Generic" one.
		Object screenPrefab = Resources.Load("NewNew_LoadingScreens/" + LevelTransition.levelToLoad);
		if (screenPrefab)
		{
			loadingImage = (GameObject)UnityEngine.Object.Instantiate(screenPrefab);
		}
		else
		{
			loadingImage = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("NewNew_LoadingScreens/Generic"));
		}
		loadingImage.transform.position = new Vector3(-6666f, -6666f, -6544f);
		helpTip = GameObject.Find("LoadingTip").GetComponent<TextMesh>();
		// GameObject.Find returns only active objects, so the button must be active at Start. It
		// is hidden here until loading finishes.
		GameObject.Find("ContinueButton").active = false;
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		UnityEngine.Object.DontDestroyOnLoad(helpTip.gameObject);
		UnityEngine.Object.DontDestroyOnLoad(loadingImage.gameObject);
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	private void Update()
	{
		Controller.Tick();
		if (Time.timeSinceLevelLoad > 1f && !levelFinishedLoading)
		{
			// Game time almost stops during the load. This is why the tip and ball timers below
			// use realtimeSinceStartup and not scaled time.
			Time.timeScale = 1E-07f;
			async = Application.LoadLevelAsync(LevelTransition.levelToLoad);
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
			levelFinishedLoading = true;
			loadTime = Time.time;
		}
		if (Time.realtimeSinceStartup > tipDisplayedFor + tipDisplayTime)
		{
			loadingImage.BroadcastMessage("UpdateTooltip", SendMessageOptions.DontRequireReceiver);
			tipDisplayedFor = Time.realtimeSinceStartup;
		}
		if (Time.realtimeSinceStartup > ballShiftTime + ballShiftDelay)
		{
			loadingImage.BroadcastMessage("UpdateBalls", SendMessageOptions.DontRequireReceiver);
			ballShiftTime = Time.realtimeSinceStartup;
		}
		// For gameplay levels this block runs every frame once loading is done, until ClearThis
		// destroys this object. The new level needs objects named "Player" and "newGUI".
		if (levelFinishedLoading && async.isDone)
		{
			if (level != "MainMenu" && level != "UpgradeScreen")
			{
				loadingImage.BroadcastMessage("DisableBalls", SendMessageOptions.DontRequireReceiver);
				finishedLoadingNext = true;
				GameObject.Find("Player").BroadcastMessage("Freeze", SendMessageOptions.DontRequireReceiver);
				GameObject.Find("newGUI").GetComponent<UIManager>().enabled = false;
			}
			else
			{
				ClearThis();
			}
		}
		// A held mouse button checks every frame, while touches check only on the frame they
		// begin.
		if (Input.GetMouseButton(0))
		{
			CheckForButton(Input.mousePosition);
		}
		if (Input.touchCount > 0)
		{
			if (Input.GetTouch(0).phase == TouchPhase.Began)
			{
				CheckForButton(Input.GetTouch(0).position);
			}
		}
		// Like the continue button, this controller button only works after loading has completed.
		if (finishedLoadingNext && Controller.GetButtonDown("selectDodge"))
		{
			ClearThis();
		}
	}

	/// <summary>
	/// Casts up to 2000 units from this object's camera. The continue button works only after
	/// loading is done, and a hit on storyText forwards the press position to LoadText.
	/// </summary>
	private void CheckForButton(Vector3 pos)
	{
		Muse.Log(pos);
		Ray ray = base.camera.ScreenPointToRay(pos);
		RaycastHit hitInfo;
		if (Physics.Raycast(ray, out hitInfo, 2000f))
		{
			if (finishedLoadingNext && hitInfo.collider.name == "ContinueButton")
			{
				ClearThis();
			}
			if (hitInfo.collider.gameObject == storyText)
			{
				Muse.Log("Maybe?");
				storyText.BroadcastMessage("GetInitialFingerDown", pos, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>
	/// Restores the player and GUI only for gameplay levels, since only they were frozen, and
	/// resets timeScale to 1 in every case.
	/// </summary>
	private void ClearThis()
	{
		UnityEngine.Object.Destroy(helpTip.gameObject);
		UnityEngine.Object.Destroy(base.gameObject);
		UnityEngine.Object.Destroy(loadingImage.gameObject);
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		if (level != "MainMenu" && level != "UpgradeScreen")
		{
			GameObject.Find("Player").BroadcastMessage("Unfreeze", SendMessageOptions.DontRequireReceiver);
			GameObject.Find("newGUI").GetComponent<UIManager>().enabled = true;
		}
		Time.timeScale = 1f;
	}
}
