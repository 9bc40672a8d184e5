/*
 * Fires fireballs at the PlayerTarget whenever it is within attackRadius and fireInterval has
 * passed outside cutscenes, but only when a linecast toward it first hits a collider tagged
 * Player.
 */
using UnityEngine;

public class FireTurret : KillCommand {

	Transform target;
	public float attackRadius;
	public GameObject fireball;
	public float fireInterval;
	public GameObject deadModelPrefab;

	float lastFireTime;

	RaycastHit hit;

	public AudioClip[] clips;

	// Use this for initialization
	void Start () {
		target = GameObject.FindGameObjectWithTag("PlayerTarget").transform;
	}
	
	// Update is called once per frame
	void Update () {
	
		if (Vector3.Distance(transform.position, target.position) <= attackRadius)
		{
			if (Time.time - lastFireTime > fireInterval && !MultiResUIHandler.inCutscene)
			{
				// Layers 10, 2 (Ignore Raycast) and the minion-blocking layer are excluded so they
				// cannot block the line of sight.
				int layerMask = 1 << 10 | 1 << 2 | 1 << GenericEnemyAI.LAYER_CANT_SPAWN_MINION;
				layerMask = ~layerMask;
				Physics.Linecast(transform.position, target.position, out hit, layerMask);
			
				if (hit.collider)
				{
					if (hit.collider.tag == "Player")
					{
						// The timer only resets on a clear shot, so a blocked turret retries every
						// frame.
						lastFireTime = Time.time;

						audio.PlayOneShot(clips[0]);
						GameObject shot  = (GameObject)Instantiate(fireball, transform.position, transform.rotation);
						// The shot starts 1.5 units ahead, faces the target, then gets up to 30
						// degrees of random yaw spread.
						shot.transform.Translate(Vector3.forward * 1.5f);
						shot.transform.LookAt(target.position);
						shot.transform.Rotate(new Vector3(0f, Random.Range(-30f,30f),0f));
					}
				}
			}
		}
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawRay(transform.position, transform.forward);
	}

	/// <summary>
	/// Leaves an optional dead model under the same parent in its place.
	/// </summary>
	public override void Kill()
	{
		
		if (deadModelPrefab)
		{
			GameObject deadModel = (GameObject)Instantiate(deadModelPrefab, transform.position, transform.rotation);
			deadModel.transform.parent = transform.parent;
		}
		Destroy(gameObject);
	}
}
