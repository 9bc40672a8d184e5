// Replacement for the EZGUI / SpriteManager 2 plug-in: Sprite, a flat sprite with a size in world units and in pixels.
using UnityEngine;

public class Sprite : MonoBehaviour
{
	// Size in world units, as set up in the scene.
	public float width;
	public float height;

	public int pixelWidth { get; private set; }
	public int pixelHeight { get; private set; }

	public void SetSize(float w, float h)
	{
		width = w;
		height = h;
	}

	public void SetPixelDimensions(int w, int h)
	{
		pixelWidth = w;
		pixelHeight = h;
	}

	// Removes the sprite from its object.
	public void Delete()
	{
		Destroy(this);
	}
}
