/*
 * Loads the configured level once twelve seconds have passed since this level loaded.
 */
using UnityEngine;

[AddComponentMenu("Globals/UIButtonHint")]
public class UIButtonThinger : MonoBehaviour 
{
	public string level;
	
	void Update () 
	{
		if(Time.timeSinceLevelLoad > 12)
		{
			LevelTransition.LoadLevel(level);
		}
	}
}
