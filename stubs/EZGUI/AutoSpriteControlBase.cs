// Replacement for the EZGUI plug-in: AutoSpriteControlBase, the base of the controls (button, slider, progress bar) with their text, colour and tap target.
using UnityEngine;

public abstract class AutoSpriteControlBase : MonoBehaviour
{
	// The method a tap calls by name, and the behaviour it is called on.
	public string methodToInvoke = "";
	public MonoBehaviour scriptWithMethodToInvoke;

	// The tint of the control; it is the control's own state, apart from its renderer's material.
	public Color color = Color.white;

	private string text = "";

	public string Text
	{
		get { return text; }
		set { text = value; }
	}

	public void SetColor(Color c)
	{
		color = c;
	}

	// Removes the control from its object.
	public void Delete()
	{
		Destroy(this);
	}
}
