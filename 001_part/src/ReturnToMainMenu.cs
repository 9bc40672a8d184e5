using UnityEngine;

public class ReturnToMainMenu : MonoBehaviour {

	// Use this for initialization
	void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
	}
	
	public void Return 
	() 
	{
		// Loads by scene name, so the scene must be named "menu" in the build.
		Application.LoadLevel("menu");
		
	}
}
