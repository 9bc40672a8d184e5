/*
 * Launcher grenade that explodes on first contact: each frame it linecasts from its previous
 * position to its current one, so a fast-moving shell still catches thin colliders. On a hit it
 * snaps to the hit point and explodes. It also explodes after lifeTime seconds or on colliding
 * with anything not tagged Player. The explosion sends the same GrenadeDamage payload as Grenade.
 */
using UnityEngine;

public class LauncherGrenade : MonoBehaviour {
	
	public float force;
	public GameObject splodeyPrefab;
	private float startTime;
	public float lifeTime = 10f;
	public float innerExplosionRadius = 4f;
	public float maxExplosionRadius = 8f;
	private Vector3 lastPos;
	public float damage = 225f;
	private bool exploded;
	// Use this for initialization
	void Start () {
		
		rigidbody.AddForce(transform.forward * force, ForceMode.Force);
		startTime = Time.time;
		lastPos = transform.position;
		
		damage = UpgradeManager.grenadeDamageValues[UpgradeManager.grenadeDamageLevel];
		maxExplosionRadius = UpgradeManager.damageRadiusValues[UpgradeManager.damageRadiusLevel];
		if(GameSaveState.unlockedGrenadeTrail == 1){
			GetComponent<TrailRenderer>().material.SetColor("_TintColor", Grenade.HSVToRGB(GameSaveState.grenadeColor, 1f, 1f));
		}

		// Unlike Grenade, the inner radius follows the upgraded outer radius: an 8-unit max gives
		// 4.
		innerExplosionRadius = maxExplosionRadius * 0.5f;
	}
	
	// Update is called once per frame
	void Update () {
		// Inverted below so the sweep ignores layers 13, 19 and 29.
		int mask = (1 << 13) | (1 << 19) | (1 << 29); 
		mask = ~mask; 
		RaycastHit hit;
		if(Physics.Linecast(lastPos, transform.position, out hit, mask)){
			// The sweep can report the grenade's own collider, which must not set it off.
			if(hit.collider != collider){
				transform.position = hit.point;
				Explode();
			}
		}

		if(Time.time - startTime > lifeTime){
			Explode();
		}
		// Updated after the checks so the next frame's sweep covers exactly this frame's movement.
		lastPos = transform.position;
	}

	void OnCollisionEnter(Collision collision){
		if(collision.collider.tag != "Player"){
			Explode();
		}
	}
	
	void Explode(){
		// Explode can run from several paths in one frame (sweep, lifetime, collision) while
		// Destroy is deferred; only the first one blows up.
		if(exploded)
			return;
		exploded = true;
		Collider[] hits = Physics.OverlapSphere(transform.position, maxExplosionRadius);
		foreach (Collider hit in hits) {
			if (!hit)
				continue;
			
			if (hit.rigidbody) {
				hit.rigidbody.AddExplosionForce(100f, transform.position, 10f, 3f);
			}
			// Same layout as Grenade: position in 0 to 2, damage, inner radius, then a constant 2.
			float[] infoArray = new float[6];
			infoArray[0] = transform.position.x;
			infoArray[1] = transform.position.y;
			infoArray[2] = transform.position.z;
			infoArray[3] = damage;
			infoArray[4] = innerExplosionRadius;
			infoArray[5] = 2f;
			hit.collider.SendMessage("GrenadeDamage", infoArray, SendMessageOptions.DontRequireReceiver);
		}
		
		Instantiate(splodeyPrefab, transform.position, Quaternion.identity);
		
		Destroy(gameObject);
	}
}
