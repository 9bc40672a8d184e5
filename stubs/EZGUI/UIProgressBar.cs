// Replacement for the EZGUI plug-in: UIProgressBar, a control holding a fill value from 0 to 1.
using UnityEngine;

public class UIProgressBar : AutoSpriteControlBase
{
	private float value;

	public float Value
	{
		get { return value; }
		set { this.value = Mathf.Clamp01(value); }
	}
}
