using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The trigger around the hammer boss's whirlwind. It keeps the colliders inside it, which
/// NewAneurysm reads while it spins; on FatBro it tells the boss when the player walks into the
/// spin.
/// </summary>
public class FatBroSpinZone : MonoBehaviour
{
	public List<Collider> colliders = new List<Collider>();
	
	FatBro fatBro;
	
	void Start()
	{
		fatBro = FindObjectOfType(typeof(FatBro)) as FatBro;
	}
	
	void Update()
	{
		// Something destroyed or switched off inside the zone never sends OnTriggerExit, so it is
		// dropped here before the boss reads the list.
		for(int i = colliders.Count - 1; i >= 0; i--)
		{
			if(!colliders[i] || !colliders[i].gameObject.active)
				colliders.RemoveAt(i);
		}
	}
	
	void OnTriggerEnter(Collider collider)
	{
		if(!colliders.Contains(collider))
			colliders.Add(collider);
		
		PlayerCheck(collider);
	}
	
	void OnTriggerStay(Collider collider)
	{
		PlayerCheck(collider);
	}
	
	void OnTriggerExit(Collider collider)
	{
		colliders.Remove(collider);
	}
	
	// FatBro only acts on this while it is spinning.
	void PlayerCheck(Collider collider)
	{
		if(fatBro && collider.tag == "Player")
			fatBro.EnteredSpinZone();
	}
}
