using UnityEngine;
using System.Collections;

/// <summary>
/// The boiler boss's title card. Its children stay hidden until JortsBroManager hands control back
/// to the player and calls Init; they are then shown for displayTime seconds and hidden again.
/// </summary>
public class BossIntro : MonoBehaviour
{
	public float displayTime = 3.0f;
	
	bool shown;
	
	void Start()
	{
		// Init can come before Start only if the card is switched on late; it must not be hidden
		// again then.
		if(!shown)
			ShowCard(false);
	}
	
	public void Init()
	{
		shown = true;
		ShowCard(true);
		
		// The card's own clip, if it has one, slides it in.
		if(animation)
			animation.Play();
		
		Invoke("HideCard", displayTime);
	}
	
	void HideCard()
	{
		ShowCard(false);
	}
	
	void ShowCard(bool show)
	{
		foreach(Transform child in transform)
		{
			child.gameObject.SetActiveRecursively(show);
		}
	}
}
