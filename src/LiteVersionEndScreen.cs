/*
 * Fades the screen in over two seconds, shifts the splash left by half the width beyond 1024 (170
 * on 16:9), and can open an external link.
 */
using UnityEngine;

public class LiteVersionEndScreen : MonoBehaviour {
	
	public Transform sidSplash;
	
	// Use this for initialization
	void Start () {

		iTween.CameraFadeAdd (base.guiTexture.texture as Texture2D);
		iTween.CameraFadeFrom (1.0f, 2.0f);
		
        int referenceWidth = Mathf.RoundToInt((float)Screen.width / Screen.height * 768.0f);
		sidSplash.Translate(Vector3.left * ((referenceWidth - 1024)/2));
	}
	
	void BuyTheFreakinGameAlready () {
		
		Application.OpenURL("http://appstore.example/app/id000000000");
		
	}
}
