/*
 * Moves between levels. The target name is kept in a static field, per-scene static references are
 * cleared, and scene objects are torn down. It then loads an intermediate scene whose loader reads
 * levelToLoad and loads the real level.
 */
using System;
using UnityEngine;

public class LevelTransition : MonoBehaviour
{
	/// <summary>
	/// Read by LoadScreen and LoadNewLevel once the intermediate scene starts; it may carry the
	/// "_iPod" suffix added in LoadLevel.
	/// </summary>
	public static string levelToLoad;

	private void Awake()
	{
		// Keeps this object alive across scene loads.
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
	}

	/// <summary>
	/// Nulls static references held by other classes before the scene objects they point to are
	/// destroyed.
	/// </summary>
	public static void ClearStaticValues()
	{
		ChievoManager.weapon = null;
		AdrenalineManager.scoringManager = null;
		AdrenalineManager.bloom = null;
		AdrenalineManager.hpf = null;
		HPCharacter.scoringManager = null;
		PathFinder.openList = null;
		PathFinder.closedList = null;
		ScorePopup.myCamera = null;
		ScorePopup.scoringManager = null;
		EnemyPickupDrop.weaponManager = null;
		EnemyPickupDrop.hp = null;
		MinionSpawnPoint.playerTarget = null;
		MinionSpawnPoint.player = null;
		TutorialTrigger.manager = null;
	}

	public static void LoadLevel(string level)
	{
		ClearStaticValues();
		levelToLoad = level;
		// On the listed device generations and on Android and Windows, five specific levels load a
		// variant named with "_iPod". For example "JupiterLobby4" becomes "JupiterLobby4_iPod",
		// while other levels keep their names.
		if (iPhoneSettings.generation == iPhoneGeneration.iPad1Gen || iPhoneSettings.generation == iPhoneGeneration.iPhone3GS || iPhoneSettings.generation == iPhoneGeneration.iPhone4 || iPhoneSettings.generation == iPhoneGeneration.iPodTouch3Gen || iPhoneSettings.generation == iPhoneGeneration.iPodTouch4Gen || Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
		{
			Debug.Log("low end device!");
			if (level == "City_pt1_Narrow_NewAgain" || level == "City_pt2_Narrow" || level == "JupiterLobby4" || level == "Office_1_Lights_Encounter" || level == "Office_2_Lights_New")
			{
				levelToLoad += "_iPod";
			}
		}
		else
		{
			Debug.Log("high end device!");
		}
		GC.Collect();
		GameObject[] allObjects = UnityEngine.Object.FindObjectsOfType(typeof(GameObject)) as GameObject[];
		// Sprite and UIButton components get their own Delete call before the objects are
		// destroyed in the next loop.
		foreach (GameObject gameObject in allObjects)
		{
			if (gameObject != null)
			{
				if (gameObject.GetComponent<Sprite>() != null)
				{
					gameObject.GetComponent<Sprite>().Delete();
				}
				if (gameObject.GetComponent<UIButton>() != null)
				{
					gameObject.GetComponent<UIButton>().Delete();
				}
			}
		}
		foreach (GameObject other in allObjects)
		{
			// These three objects are spared by name. Every other GameObject in the scene is
			// destroyed.
			if (other != null && other.name != "EZAnimator" && other.name != "GameSaveState" && other.name != "SpriteAnimationPump")
			{
				UnityEngine.Object.Destroy(other);
			}
		}
		GC.Collect();
		Resources.UnloadUnusedAssets();
		GC.Collect();
		// In the lite version the brain-fight level is replaced by "LiteLand", and levelToLoad is
		// left unused.
		if (GameSaveState.isLiteVersion && level == "City_ptX_BrainFight")
		{
			Application.LoadLevel("LiteLand");
		}
		else
		{
			Application.LoadLevel("betweenscene");
		}
	}
}
