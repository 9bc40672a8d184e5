/*
 * Kill override that swaps this object for a destroyed version: it spawns a husk prefab at this
 * position and rotation, reveals a husk already placed in the scene, or both. It then optionally
 * destroys itself.
 */
using UnityEngine;

[AddComponentMenu("Killers/DestructiveObject")]
public class DestructiveObject : KillCommand 
{
	public GameObject destroyedObjectPrefab;
	public GameObject destroyedObjectInWorld;
	public bool kill = false;
	public bool scaleHusk = false;
	
	override public void Kill()
	{
		if(destroyedObjectPrefab)
		{
			GameObject spawnedHusk;
			spawnedHusk = (GameObject)Instantiate(destroyedObjectPrefab, transform.position, transform.rotation);
			if(scaleHusk)
			{
				// The spawned husk has no parent, so this local scale becomes its world scale.
				spawnedHusk.transform.localScale = transform.localScale;
			}
		}
		
		if(destroyedObjectInWorld)
		{
			destroyedObjectInWorld.SetActiveRecursively(true);
			if(scaleHusk)
			{
				destroyedObjectInWorld.transform.localScale = transform.localScale;
			}
		}
		
		if(kill)
		{
			Destroy(gameObject);
		}
	}
}
