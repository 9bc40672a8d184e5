using UnityEngine;

public class TextureShifter : MonoBehaviour {
	public float speedX;
	public float speedY;
	
	private Material mat;
	
	// Use this for initialization
	void Start () {
		mat = gameObject.renderer.material;
	}
	
	// Update is called once per frame
	void Update () {
		// Offset only advances while the renderer is visible, so hidden objects keep their scroll
		// position.
		if(renderer.isVisible){
			mat.mainTextureOffset += new Vector2(speedX * Time.deltaTime, speedY * Time.deltaTime);
		}
	}
}
