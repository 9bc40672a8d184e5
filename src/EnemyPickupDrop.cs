/*
 * Decides, each time CalcDrop is called, whether an enemy leaves a health, grenade or ammo pickup
 * at its own position. The static hp and weaponManager references must be assigned before the
 * first call, because CalcDrop reads the player's health ratio and weapon availability from them.
 * A single roll in [0, randomRange] is tested against stacked bands: health first, then grenades,
 * then ammo for the rest of the total.
 */
using UnityEngine;
using System.Collections;

public class EnemyPickupDrop : MonoBehaviour 
{
	public static WeaponManager2 weaponManager;
	public static HPCharacter hp;
	private string[] type = new string[]{"Baretta"," M16","m16 launcher","Shotgun","Uzi"};	
	public GameObject[] ammoDropType;
	public GameObject healthDrop;
	public float ammoDropRate = 1.0f;
	/// <summary>
	/// CalcDrop overwrites this with lowHealthDropRate or normalHealthDropRate before reading it,
	/// so the initial value never affects a roll.
	/// </summary>
	private float healthDropRate = 0.02f;
	public float lowHealthDropRate;
	public float normalHealthDropRate;
	public float grenadeDropRate;
	public GameObject grenadeDrop;
	public int grenadeDropAmount = 1;
	
	public float randomRange = 1f;
	
	// Use this for initialization
	void Start () 
	{
	}
	
	public void CalcDrop() 
	{
		float curHealth = hp.health;
		float maxHealth = hp.maxHealth;
		// At or below 20% health the low-health rate is used. For example, 20 of 100 gives 0.2 and
		// takes this branch.
		if (curHealth/maxHealth <= 0.2f) {
			healthDropRate = lowHealthDropRate;
		} else {
			healthDropRate = normalHealthDropRate;
		}
		
		float grenadeRate = grenadeDropRate;
		// With no grenades the grenade band has zero width, so the roll can only land on health or
		// ammo.
		if (!weaponManager.hasGrenades) {
			grenadeRate = 0;
		}
			
		float totalDropchance = healthDropRate + grenadeRate + ammoDropRate;
		
		// drop chance is the percentage out of 1 of the drop ratios
		float randomNum  = Random.Range(0f,randomRange);
		// Example: health 0.1, grenades 0.05, ammo 0.3 and randomRange 1. A roll of 0.12 gives a
		// grenade, 0.4 gives ammo and 0.5 gives nothing. With the default ammoDropRate of 1 and
		// randomRange of 1, every roll drops something.
		if (randomNum <= totalDropchance)
		{
			// spawn health pickup
			if (randomNum <= healthDropRate)
			{	
                GameObject item = (GameObject)Instantiate(healthDrop,
                                                                 transform.position,
                                                                 transform.rotation);
			}
			else if (randomNum <= healthDropRate + grenadeRate && randomNum > healthDropRate)
			{	
                GameObject item = (GameObject)Instantiate(grenadeDrop,
                                                                 transform.position,
                                                                 transform.rotation);
				// The grenade prefab must carry a GrenadeAmmo component.
				item.GetComponent<GrenadeAmmo>().amount = grenadeDropAmount;
			}
			// spawn ammo pickup
			else 
			{
				ArrayList avaliableDropTypes = new ArrayList();
				// Only weapons 1, 3 and 4 count, and they map to ammoDropType slots 0, 1 and 2. If
				// none are available, nothing drops even though the roll succeeded.
				if (weaponManager.weapons[1].isAvailable) {
					avaliableDropTypes.Add(ammoDropType[0]);
				} if (weaponManager.weapons[3].isAvailable) {
					avaliableDropTypes.Add(ammoDropType[1]);
				} if (weaponManager.weapons[4].isAvailable) {
					avaliableDropTypes.Add(ammoDropType[2]);
				}
				if (avaliableDropTypes.Count > 0)
				{
					// Integer Random.Range excludes its upper bound, so the index always stays
					// inside the list.
					int numSelect = Random.Range(0, avaliableDropTypes.Count);
					GameObject item = (GameObject)Instantiate((GameObject)avaliableDropTypes[numSelect], 
                                                                 transform.position,
                                                                 transform.rotation);
				}
			}
		}
	}
}
