using UnityEngine;
using System.Collections;

/// <summary>
/// The trigger on FatBro's hammer. FatBro opens the damage window around each smash; a player
/// touching the hammer inside it is hit through FatBro.HitByHammer, which also closes the window so
/// one smash hurts once.
/// </summary>
public class FatBroHammer : MonoBehaviour
{
	public bool damaging;
	
	FatBro fatBro;
	
	void Start()
	{
		fatBro = FindObjectOfType(typeof(FatBro)) as FatBro;
	}
	
	void OnTriggerEnter(Collider collider)
	{
		HitCheck(collider);
	}
	
	// Stay catches a player already inside the hammer when the window opens.
	void OnTriggerStay(Collider collider)
	{
		HitCheck(collider);
	}
	
	void HitCheck(Collider collider)
	{
		if(damaging && collider.tag == "Player")
		{
			fatBro.HitByHammer();
		}
	}
}
