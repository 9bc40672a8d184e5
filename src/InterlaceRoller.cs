/*
 * While visible, scrolls and stretches the material's _Interlace texture and randomly flickers the
 * tint, along with any attached light and the audio pitch.
 */
using UnityEngine;

public class InterlaceRoller : MonoBehaviour
{
	public float scrollSpeed = 0.1f;
	
	Color initialColor;
	
	void Start()
	{
		initialColor = this.renderer.material.GetColor("_TintColor");
	}
	
	float flicker;
	
	void Update()
	{
		if(this.renderer.isVisible)
		{
		float offset = Time.time * scrollSpeed;
		renderer.material.SetTextureOffset("_Interlace", new Vector2(offset, 0));
		
		float stretch = Mathf.Sin(Time.time) * 0.2f;
		
		renderer.material.SetTextureScale("_Interlace", new Vector2(stretch + 1.6f, 2));
		
		// On about 30% of frames, flicker takes a value from 0.2 to 1.2 and scales the colour
		// saved in Start, so changes never compound.
		if(Random.value >= 0.7f)
		{
			flicker = Random.value + 0.2f;
			if(this.light)
			{
				this.light.intensity = flicker;
			}
			
			renderer.material.SetColor("_TintColor", new Color(initialColor.r * flicker, initialColor.g * flicker, initialColor.b * flicker, initialColor.a));
		}
		
		if(this.audio)
		{
			this.audio.pitch = stretch + 1;
		}
		}
	}
}
