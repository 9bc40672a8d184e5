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
		Application.LoadLevel("MainMenu");
		
	}
}
