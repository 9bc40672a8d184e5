using UnityEngine;
/*
 * FOR USE ONLY WITH PLAYER, MAKE SURE THE HEALTH DISPLAY IS A CHILD OF PLAYER
 */

public class HealthGraphicManager : MonoBehaviour 
{
	public MeshRenderer[] healthSprites; // [0] is lowest [4] is highest
	public HealthGraphicManager()
	{
	}

	/// <summary>
	/// health 0 hides every sprite; otherwise health must be 1..healthSprites.Length, since sprite
	/// health-1 is shown.
	/// </summary>
	public void ChangeHealthIndicator( int health )
	{
		for( int a = 0; a < healthSprites.Length; ++a ) 
		{
			healthSprites[a].enabled = false;
		}

		if( health != 0 )
		{
			healthSprites[health - 1].enabled = true;
		}
	}
}
