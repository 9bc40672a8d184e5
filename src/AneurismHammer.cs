using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A hitting part of NewAneurysm's hammer (the head and the blade each carry one). While the boss
/// has a slam or sweep check open, every character or loose prop the hammer touches is reported
/// once to the boss's SlamImpact or SweepImpact.
/// </summary>
public class AneurismHammer : MonoBehaviour
{
	NewAneurysm boss;
	
	bool slamming;
	bool sweeping;
	
	/// <summary>
	/// What this check has already reported, so a collider resting against the hammer is hit once.
	/// </summary>
	List<Collider> alreadyHit = new List<Collider>();
	
	void Start()
	{
		boss = FindObjectOfType(typeof(NewAneurysm)) as NewAneurysm;
	}
	
	public void SlamCheck(bool start)
	{
		slamming = start;
		alreadyHit.Clear();
	}
	
	public void SweepCheck(bool start)
	{
		sweeping = start;
		alreadyHit.Clear();
	}
	
	void OnTriggerEnter(Collider other)
	{
		HitCheck(other);
	}
	
	// Stay catches what is already touching the hammer when a check opens.
	void OnTriggerStay(Collider other)
	{
		HitCheck(other);
	}
	
	void HitCheck(Collider other)
	{
		if(!slamming && !sweeping)
			return;
		if(alreadyHit.Contains(other) || IsPartOfBoss(other.transform))
			return;
		
		if(slamming)
		{
			// The slam's own hit handling is for characters; the floor and walls are left to the
			// area pass at the end of the slam.
			if(!other.GetComponent<HPCharacter>())
				return;
			alreadyHit.Add(other);
			boss.SlamImpact(other);
		}
		else
		{
			if(!other.rigidbody && !other.GetComponent<HPCharacter>())
				return;
			alreadyHit.Add(other);
			boss.SweepImpact(other);
		}
	}
	
	bool IsPartOfBoss(Transform t)
	{
		while(t != null)
		{
			if(t == boss.transform)
				return true;
			t = t.parent;
		}
		return false;
	}
}
