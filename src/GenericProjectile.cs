/*
 * Straight-line projectile that only moves once shot is set, advancing along its forward axis at
 * projectileVelocity units per second. Any collision destroys it; hitting an object tagged
 * baddudes first subtracts damage from its HPCharacter health.
 */
using UnityEngine;

public class GenericProjectile : MonoBehaviour {
	public float projectileVelocity;
	private Vector3 origin;
	public bool shot;
	public int damage;
	private bool gotInitialPos;
	// Use this for initialization
	void Start () {
	
	}

	void OnCollisionEnter (Collision collision) {
		if(collision.gameObject.tag == "baddudes"){
			//Do damage
			var hPCharacter = collision.gameObject.GetComponent<HPCharacter>();
			hPCharacter.health -= damage;
			Destroy(gameObject);
		}else{
			Destroy(gameObject);
		}
		
	}
	
	// Update is called once per frame
	void Update () {
		if(shot){
			if(!gotInitialPos){
				origin = transform.position;
				gotInitialPos = true;
			}
			
			transform.position += Time.deltaTime * projectileVelocity * transform.forward;

			Debug.DrawRay(origin, transform.forward * 100f, Color.red);
		}
	}



}
