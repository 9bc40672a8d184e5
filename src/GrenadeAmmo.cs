/*
 * A grenade pickup. When the player's collider enters it and the player holds fewer than
 * maxGrenades, it sends AddGrenadeAmmo to the player hierarchy, shows a message, plays its sound
 * and hides its meshes. The object is hidden rather than destroyed, so ResetToCheckpoint can
 * restore it. Copies flagged as enemy drops are destroyed instead.
 */
using UnityEngine;

public class GrenadeAmmo : MonoBehaviour 
{
	public int amount;
	/// <summary>
	/// Blocks a second pickup while the hidden object's trigger still fires.
	/// </summary>
	private bool collected = false;
	private AudioSource sound;
	public bool isEnemyDrop;
	private PickupWords text;
	
	private int grenades;
	private int maxGrenades;
	
	void Start() {
		sound = GetComponent<AudioSource>();
		text = FindObjectOfType(typeof(PickupWords)) as PickupWords;
	}
	
	public void OnTriggerEnter(Collider collider) 
	{
		if (collider.gameObject.tag == "Player" && !collected) {
			
			// check if less than max grenades
			maxGrenades = GameObject.Find("Player").GetComponent<WeaponManager2>().maxGrenades;
			grenades = GameObject.Find("Player").GetComponent<WeaponManager2>().grenadeCount;
			// At full stock the pickup stays visible and remains available.
			if (grenades < maxGrenades) {
				collider.gameObject.BroadcastMessage("AddGrenadeAmmo", amount);
				collected = true;
				if (text != null) {
					text.SetMessage(" +" + amount.ToString() + " Grenades");
				}
				sound.Play();
				// disable mesh renderers
				MeshRenderer[] meshRenderers = GetComponentsInChildren<MeshRenderer>();
				foreach(MeshRenderer meshRenderer in meshRenderers)
				{
					meshRenderer.enabled = false;
				}
			}
		}	
	}
	
	public void ResetToCheckpoint() 
	{
		if (isEnemyDrop) {
			Destroy(gameObject);
		}
		else {
			MeshRenderer[] meshRenderers = GetComponentsInChildren<MeshRenderer>();
			foreach(MeshRenderer meshRenderer in meshRenderers)
			{
				meshRenderer.enabled = true;
			}
			collected = false;
		}
	}
	public void SetIsEnemyDrop() {
		isEnemyDrop = true;
	}
}
