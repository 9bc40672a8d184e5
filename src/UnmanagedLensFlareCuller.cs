using UnityEngine;

public class UnmanagedLensFlareCuller : MonoBehaviour {
	
	LensFlare lensFlare;
	MeshRenderer myRenderer;
	
	// Use this for initialization
	void Start () {
		lensFlare = GetComponent<LensFlare>();
		// If either component is missing the script is disabled, so Update never reads a null
		// field.
		if( !lensFlare  ) enabled = false;
		
		myRenderer = GetComponent<MeshRenderer>();	//as these lens flares are unmanaged... there's no hooking into it
		if( !myRenderer ) enabled = false;
	}
	
	public void Update()
	{
		// Tracks the renderer's visibility every frame, so the flare only shows while the mesh is
		// seen by some camera, the scene view included.
		if( myRenderer.isVisible )
		{
			lensFlare.enabled = true;
		}
		else
		{
			lensFlare.enabled = false;
		}
	}
}
