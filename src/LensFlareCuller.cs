using UnityEngine;

/// <summary>
/// Attach this script to the same object that is using lens flares, and it will cull them based on if the collider is being rendered.
/// </summary>
public class LensFlareCuller : MonoBehaviour
{
	LensFlare lensFlare;
	MeshRenderer myRenderer;
	
	/// <summary>
	/// Returns false when either component is absent, leaving the flare as it was; Tick must not be
	/// called then, as its fields stay null.
	/// </summary>
	public bool Init ()
	{
		lensFlare = GetComponent<LensFlare>();
		if(lensFlare == null)
		{
			return false;
		}
		
		myRenderer = GetComponent<MeshRenderer>();
		if(myRenderer == null)
		{
			return false;
		}
		
		lensFlare.enabled = false;
		// The renderer is disabled yet still read by Tick; visibility then depends on how the
		// engine reports isVisible for a disabled renderer.
		myRenderer.enabled = false;
		
		return true;
	}
	
	public void Tick()
	{
		if(myRenderer.isVisible)
		{
			lensFlare.enabled = true;
		}
		else
		{
			lensFlare.enabled = false;
		}
	}
}
