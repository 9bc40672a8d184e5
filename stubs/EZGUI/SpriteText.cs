// Replacement for the EZGUI plug-in: SpriteText, a text label whose text the game sets and the host reads.
using UnityEngine;

public class SpriteText : MonoBehaviour
{
	private string text = "";

	public string Text
	{
		get { return text; }
		set { text = value; }
	}
}
