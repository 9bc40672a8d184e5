/*
 * An M16 ammo pickup. On player contact it reads currentAmmo and maxAmmo from the M16 on the
 * object named Machine Gun. Unless they are equal, it sends AddMachineGunAmmo to the player, shows
 * a message, plays a sound and hides its meshes. ResetToCheckpoint destroys enemy-dropped copies
 * and makes the others visible and collectible again.
 */
using UnityEngine;

public class MachineGunAmmo : MonoBehaviour 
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
			curAmmo = GameObject.Find("Machine Gun").GetComponent<M16>().currentAmmo;
			maxAmmo = GameObject.Find("Machine Gun").GetComponent<M16>().maxAmmo;
			// Only exact equality blocks the pickup; any other count lets it through.
			if (curAmmo != maxAmmo) {
				collider.gameObject.BroadcastMessage("AddMachineGunAmmo", amount);
				collected = true;
				if (text != null) {
					// The \n puts the ammo name on a second line under the amount.
					text.SetMessage(" +" + amount.ToString() + " \nM16 Rounds");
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
