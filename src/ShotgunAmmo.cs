/*
 * A shotgun ammo pickup. On player contact it compares currentAmmo with maxAmmo on the Shotgun
 * found by name. Unless they are equal, it sends AddShotgunAmmo to the player, shows a message,
 * plays a sound and hides its meshes. ResetToCheckpoint destroys enemy-dropped copies and
 * re-enables the others.
 */
using UnityEngine;

public class ShotgunAmmo : MonoBehaviour 
{

	public int amount;
	private bool collected = false;
	private AudioSource sound;
	public bool isEnemyDrop;
	private PickupWords text;
	
	private int curAmmo;
	private int maxAmmo;
	
	void Start() {
		sound = GetComponent<AudioSource>();
		text = FindObjectOfType(typeof(PickupWords)) as PickupWords;
	}
	
	public void OnTriggerEnter(Collider collider) 
	{
		if (collider.gameObject.tag == "Player" && !collected) {
			
			// check if less than max ammo
			curAmmo = GameObject.Find("Shotgun").GetComponent<Shotgun>().currentAmmo;
			maxAmmo = GameObject.Find("Shotgun").GetComponent<Shotgun>().maxAmmo;
			// Only an exact match with maxAmmo blocks the pickup, so it stays available at full
			// ammo.
			if (curAmmo != maxAmmo) {
				collider.gameObject.BroadcastMessage("AddShotgunAmmo", amount);
				collected = true;
				if (text != null) {
					// The \n puts the shell label on its own line below the amount.
					text.SetMessage(" +" + amount.ToString() + " \nShotgun Shells");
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
