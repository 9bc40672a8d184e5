/*
 * Fireball projectile: each frame it pushes its parent forward and spins the parent about z,
 * damaging the player once it comes within 1.15 units of the object tagged PlayerTarget. Start
 * caches the player transforms and randomly flips the spin direction. Boom, Kill and Cancel each
 * end the fireball by destroying the grandparent object, so this component must sit two levels
 * below the root it belongs to. Update also removes that root after 10 seconds.
 */
using UnityEngine;

public class Fireball : MonoBehaviour {

	public Vector3 sineWaveExtent;

	public GameObject fireHit;
	
	public float period;
	public float rotationSpeed; 
	public float forwardSpeed;
	private float startTime;


	public Transform myPlayer;
	public Transform playerTarget;

	// Use this for initialization
	void Start () {
		collider.isTrigger = false;
		myPlayer = GameObject.Find("Player").transform;
		playerTarget = GameObject.FindWithTag("PlayerTarget").transform;
		startTime = Time.time;

		// The integer overload excludes the max, so this yields 0 or 1: an even chance of spinning
		// the other way.
		if(Random.Range(0, 2) == 1){
			rotationSpeed *= -1;
		}

	}
	
	// Update is called once per frame
	void Update () {
		transform.parent.Translate(Vector3.forward * Time.deltaTime * forwardSpeed);
		// Only z is carried forward; x and y are reset to zero every frame.
		transform.parent.localEulerAngles = new Vector3(0, 0, transform.parent.localEulerAngles.z + (Time.deltaTime * rotationSpeed));

		if((Time.time - startTime) > 10f){
			Destroy(transform.parent.parent.gameObject);
		}

		if(Vector3.Distance(transform.position, playerTarget.position) <= 1.15f){
			Boom();
		}
	}

	public void Boom(){
		myPlayer.gameObject.BroadcastMessage("ApplyDamage", 3);
		// The hit effect is spawned one unit above the player's origin and parented to the player
		// so it follows them.
		GameObject hitEffect = Instantiate(fireHit, new Vector3(myPlayer.position.x, myPlayer.position.y + 1, myPlayer.position.z), Quaternion.identity) as GameObject;
		hitEffect.transform.parent = myPlayer;
		Destroy(transform.parent.parent.gameObject);
	}

	public void Kill(){
		ChievoManager.FireSnuff();
		Instantiate(fireHit, transform.position, Quaternion.identity);
		Destroy(transform.parent.parent.gameObject);
	}

	public void Cancel(){
		Instantiate(fireHit, transform.position, Quaternion.identity);
		Destroy(transform.parent.parent.gameObject);
	}
}
