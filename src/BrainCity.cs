using UnityEngine;

/// <summary>
/// The forcefield starts fully cut out and fades back in over two seconds after each BeenShot.
/// </summary>
public class BrainCity : MonoBehaviour {
	
	private float alphaCutoff;

	// Use this for initialization
	void Start () {
		alphaCutoff = 1f;
	}
	
	// Update is called once per frame
	void Update () {
		alphaCutoff += Time.deltaTime * 0.5f;
		alphaCutoff = Mathf.Clamp(alphaCutoff, 0f, 1f);
		forcefield.renderer.material.SetFloat("_Cutoff", alphaCutoff);
	}
	
	public GameObject forcefield;
	
	public void BeenShot () {
		alphaCutoff = 0f;
	}

}
