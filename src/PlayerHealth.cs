/*
 * A health pickup. On player contact, unless the player's health equals the cached maximum, it
 * broadcasts Heal with amount, shows a small or large label, hides its meshes and plays its sound.
 * ResetToCheckpoint destroys enemy-dropped copies and restores the others.
 */
using UnityEngine;

public class PlayerHealth : MonoBehaviour {
	
	public int amount;
	public int smallHealthAmount;
	private float playerHealth;
	private float maxHealth;
	
	public bool isEnemyDrop;
	
	private bool collected = false;
	private AudioSource sound;
	
	private PickupWords text;
	
	void Start() {
		sound = GetComponent<AudioSource>();
		text = FindObjectOfType(typeof(PickupWords)) as PickupWords;
		// Cached once at Start, so this pickup never sees later changes to the player's maximum.
		maxHealth = GameObject.Find("Player").GetComponent<HPCharacter>().maxHealth;
	}
	
	public void OnTriggerEnter(Collider collider) 
	{
		if (collider.gameObject.tag == "Player" && !collected) {
			// Health is read fresh on each contact, unlike the maximum.
			playerHealth = GameObject.Find("Player").GetComponent<HPCharacter>().health;
			// check if player health is maxed
			if (playerHealth != maxHealth)
			{
				collider.gameObject.BroadcastMessage("Heal", amount);
				collected = true;
				if (text != null) {
					// The label comes from comparing amount with smallHealthAmount; any other
					// value is labelled large.
					if (amount == smallHealthAmount) {
						text.SetMessage("+Small Health");
					}
					else {
						text.SetMessage("+Large Health");
					}
				}
				// disable mesh renderers
				MeshRenderer[] meshRenderers = GetComponentsInChildren<MeshRenderer>();
				foreach(MeshRenderer meshRenderer in meshRenderers)
				{
					meshRenderer.enabled = false;
				}
				sound.Play();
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
