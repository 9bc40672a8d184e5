using UnityEngine;
using System.Collections;

/// <summary>
/// The final brain's chest laser. FinalBrainFight clones it at the chest and switches the beam off;
/// the clone charges for chargeTime seconds and then lights laserShoot, which the fight aims and
/// sweeps until it destroys the clone.
/// </summary>
public class BrainChestLaser : MonoBehaviour
{
	public GameObject laserShoot;
	public float chargeTime = 3.5f;
	
	float chargeStartTime;
	bool fired;
	
	void Start()
	{
		chargeStartTime = Time.time;
	}
	
	void Update()
	{
		if(!fired && Time.time > chargeStartTime + chargeTime)
		{
			fired = true;
			laserShoot.SetActiveRecursively(true);
		}
	}
}
