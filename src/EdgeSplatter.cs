/*
 * Shows a red overlay when Splat is called and fades it out as a caller invokes UpdateColor each
 * frame, which hides the renderer and returns true once done.
 */
using UnityEngine;

public class EdgeSplatter : MonoBehaviour
{
	private Sprite spritey;
	private MeshRenderer meshRenderer;
	private float lerpValue;
	Color red = new Color( 1, 0, 0, 1 );
	Color redTrans = new Color( 1, 0, 0, 0 );

	void Start ()
	{
		spritey = GetComponent<Sprite>();
		meshRenderer = GetComponent<MeshRenderer>();
	}

	public void Splat()
	{
		meshRenderer.enabled = true;
		lerpValue = 0;
		meshRenderer.material.SetColor( "_Color", red );
	}

	public bool UpdateColor()
	{
		lerpValue += Time.deltaTime;
		meshRenderer.material.SetColor( "_Color", Color.Lerp( red, redTrans, lerpValue ) );
		// The overlay is fully transparent after one second of accumulated deltaTime.
		if( lerpValue >= 1 )
		{
			meshRenderer.enabled = false;
			return true;
		}
		return false;
	}

	public void EndSplatter()
	{
		meshRenderer.enabled = false;
	}
}
