/*
 * Plasma projectile that flies forward at speed and expires after 5 seconds. It damages colliders
 * tagged Player or baddudes with their separate amounts and keeps flying through them. Any other
 * trigger contact destroys it, except another object named PlasmaBall(Clone).
 */
using UnityEngine;

public class PlasmaOrb : MonoBehaviour {

	public float speed = 20f;
	private GameObject playerTarget;
	private float birthTime;
	public int damageToPlayer = 3;
	public int damageToBaddies = 75;
	// Use this for initialization
	void Start () {
		birthTime = Time.time;
		playerTarget = GameObject.Find("TorsoCenter");
	}
	
	// Update is called once per frame
	void Update () {
		transform.Translate(Vector3.forward * Time.deltaTime * speed);

		if(Time.time - birthTime > 5f){
			Destroy(gameObject);
		}
	}

	void OnDrawGizmos(){
		Gizmos.DrawRay(transform.position, transform.forward);
	}

	void OnTriggerEnter(Collider col){
		if(col.tag == "baddudes" || col.tag == "Player"){

			int damage;
			if(col.tag == "Player"){
				damage = damageToPlayer;
			}else{
				damage = damageToBaddies;
			}
			// Broadcasts to the hit object and all its children, and does not destroy the orb.
			col.gameObject.BroadcastMessage("ApplyDamage", damage, SendMessageOptions.DontRequireReceiver);
		}else if(col.name != "PlasmaBall(Clone)"){

			Destroy(gameObject);
		}
	}
}
