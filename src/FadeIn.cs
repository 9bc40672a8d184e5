/*
 * Fades this object's material to transparent grey, hides the mesh once alpha is under 0.1, and
 * ResetToCheckpoint restores full alpha to run the fade again.
 */
using UnityEngine;

public class FadeIn : MonoBehaviour
{
	public Sprite mySprite;
	
	void Start()
	{
		mySprite = GetComponent<Sprite>();
	}
	
	public bool isFinished;
	
	void Update()
	{
		if(!isFinished)
		{
			mySprite.enabled = true;
			mySprite.gameObject.GetComponent<MeshRenderer>().enabled = true; //epic unity fail
			// Each frame closes deltaTime/2 of the gap to the target, so alpha falls by about
			// e^-0.5 per second and takes roughly 4.6 s to go from 1 to 0.1.
			mySprite.gameObject.renderer.material.SetColor("_Color", Color.Lerp(mySprite.gameObject.renderer.material.GetColor("_Color"), new Color(0.5f, 0.5f, 0.5f, 0), Time.deltaTime / 2));
			if(mySprite.gameObject.renderer.material.GetColor("_Color").a < 0.1)
			{
				isFinished = true;
				mySprite.gameObject.GetComponent<MeshRenderer>().enabled = false;
			}
		}
			
	}
	
	public void ResetToCheckpoint()
	{
		mySprite.gameObject.renderer.material.SetColor("_Color", new Color(0.5f, 0.5f, 0.5f, 1));
		isFinished = false;
	}
}
