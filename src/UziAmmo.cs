/*
 * An Uzi ammo pickup. On player contact it compares currentAmmo with maxAmmo on the Uzi found by
 * name. Unless they are equal, it sends AddUziAmmo to the player, shows a message, plays a sound
 * and hides its meshes. On checkpoint reset it is destroyed if isEnemyDrop is set, otherwise shown
 * again.
 */
using UnityEngine;

public class UziAmmo : MonoBehaviour 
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
			curAmmo = GameObject.Find("Uzi").GetComponent<Uzi>().currentAmmo;
			maxAmmo = GameObject.Find("Uzi").GetComponent<Uzi>().maxAmmo;
			// Any count other than exactly maxAmmo allows the pickup.
			if (curAmmo != maxAmmo) {
				collider.gameObject.BroadcastMessage("AddUziAmmo", amount);
				collected = true;
				if (text != null) {
					text.SetMessage(" +" + amount.ToString() + " \nUzi Rounds");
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
		// isEnemyDrop is a public field here, so it has to be set on the instance.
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
}
