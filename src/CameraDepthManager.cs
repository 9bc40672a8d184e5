using UnityEngine;

/// <summary>
/// Per-layer cull distances for its camera: distances[layer] is how far that layer is drawn, 0
/// meaning the camera's far plane.
/// </summary>
public class CameraDepthManager : MonoBehaviour {

	public float[] distances = new float[32];

	void Start () {
		camera.layerCullDistances = distances;
	}
}
