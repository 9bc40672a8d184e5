// Replacement for the EZGUI plug-in: UISlider, a control holding a value from 0 to 1, with a knob object whose renderer the game tints.
using UnityEngine;

public class UISlider : AutoSpriteControlBase
{
	private float value;
	private GameObject knob;

	public float Value
	{
		get { return value; }
		set { this.value = Mathf.Clamp01(value); }
	}

	// The knob is a child object with a renderer, made on first use.
	public GameObject GetKnob()
	{
		if (knob == null)
		{
			knob = new GameObject(name + " knob");
			knob.AddComponent<MeshRenderer>();
			knob.transform.parent = transform;
		}
		return knob;
	}
}
