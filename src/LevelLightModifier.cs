using UnityEngine;

/// <summary>
/// This script is a little weird.  It looks like this script isn't referenced by anything at all, but it actually is instantiated by the PlayMaker
/// script on the LevelLights prefab.  I don't know why I created a new component instead of just doing the calculations in PlayMaker, because
/// P31_LevelLightModifier is pretty simple, but it would be a big deal to remove this often-used prefab.
/// 
/// This prefab is used anywhere multiple lights exist in the same area in strate's office.
/// Based on the level lighting they accomplish in the bar and the office, the modifiers are
/// 
/// none(this is used in lobby and boiler and mirror worlds)
/// halfblue
/// dark
/// halfblue2
/// dark2
/// halfblue3
/// dark3
/// normal
/// none2(this is the red bar tint in the background of the bar)
/// none2halfblue(the red bar tint, plus the office boss guy)
/// </summary>
public class LevelLightModifier : MonoBehaviour
{
	//we want to store our light's original data when we make a change to it
	LevelLightSettings[] lastLightSettings = null;

	public struct LevelLightSettings
	{
    	public Color color;
    	public float intensity;
    	public float range;	
	}

    public Light[] lights;
	
	/// <summary>
	/// Changes the lights.
	/// "additive" means "add the change to the current value of the light"
	/// </summary>
	public void ChangeLights(bool additive, Color modifyColor, bool changeLightmap, bool changeRealtime, float intensity, float range)
	{
		// Subtracting can drive intensity or range below zero and colour channels below zero;
		// values are not clamped here.
		lastLightSettings = new LevelLightSettings[lights.Length];
		for(int i = 0; i < lights.Length; i++)
		{
			lastLightSettings[i].color = lights[i].color;
			lastLightSettings[i].intensity = lights[i].intensity;
			lastLightSettings[i].range = lights[i].range;
			if(additive == true)
			{
				lights[i].color = lights[i].color + modifyColor;
				lights[i].intensity = lights[i].intensity + intensity;
				lights[i].range = lights[i].range + range;
			}
			else
			{
				lights[i].color = lights[i].color - modifyColor;
				lights[i].intensity = lights[i].intensity - intensity;
				lights[i].range = lights[i].range - range;
			}
		}
	}
	
	/// <summary>
	/// Only the colour is replaced, but all three values are recorded so Undo restores the full
	/// previous state.
	/// </summary>
	public void SetColor(Color modifyColor)
	{
		lastLightSettings = new LevelLightSettings[lights.Length];
		for(int i = 0; i < lights.Length; i++)
		{
			lastLightSettings[i].color = lights[i].color;
			lastLightSettings[i].intensity = lights[i].intensity;
			lastLightSettings[i].range = lights[i].range;
			lights[i].color = modifyColor;
		}
	}
	
	/// <summary>
	/// Restores the previous light values
	/// </summary>
	public void Undo()
	{
		// Undo indexes by lights, so the lights array must not grow between a change and its Undo.
		// Undo keeps the record, so a second Undo reapplies the same values.
		if(lastLightSettings != null && lastLightSettings.Length > 0)
		{
		for(int i = 0; i < lights.Length; i++)
		{
			lights[i].color = lastLightSettings[i].color;
			lights[i].intensity = lastLightSettings[i].intensity;
			lights[i].range = lastLightSettings[i].range;
		}
		}
	}
}
