/*
 * A throwable gas tank moved through its parent object. Its HPCharacter stays disabled until
 * FinalBrainFight summons it. Throw tweens the parent to where the player stood at that moment,
 * and the ReachedTarget callback damages nearby players and minions and then calls Kill. Kill
 * destroys the parent, which makes FinalBrainFight's references to this tank test false.
 */
using UnityEngine;
using System.Collections;

public class GasTank : KillCommand {

	public HPCharacter hpCharacter;

	public float innerDamageRadius;
	public float outerDamageRadius;
	public float damage;
	/// <summary>
	/// Shared by all tanks and looked up only by the first tank to start.
	/// </summary>
	static PlayerRelativeControlDSLockon player;
	static FinalBrainFight finalBrainFight;
	Vector3 playerPositionAtStart;
	bool throwing;

	public GameObject explosionParticle;

	// Use this for initialization
	void Start () {
		hpCharacter = GetComponent<HPCharacter>();
		hpCharacter.enabled = false;
		if (!player)
		{
			player = GameObject.Find("Player").GetComponent<PlayerRelativeControlDSLockon>();
		}
		if (!finalBrainFight)
		{
			finalBrainFight = GameObject.Find("Brain_007").GetComponent<FinalBrainFight>();
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Throw()
	{
		playerPositionAtStart = player.transform.position;
		Hashtable args = new Hashtable();
		args.Add("position", playerPositionAtStart);
		args.Add("delay", 0.5f);
		// Uses speed rather than time, so the flight duration grows with the distance to the
		// player.
		args.Add("speed", 40f);
		args.Add("easetype", iTween.EaseType.linear);
		args.Add("oncomplete", "ReachedTarget");
		args.Add("oncompletetarget", gameObject);
		iTween.MoveTo(transform.parent.gameObject, args);
	}

	public void ReachedTarget()
	{
		Muse.Log("ow!!!");
		int layerMask = 1 << 10 | 1 << 13;
		// Only colliders on layers 10 and 13 within the outer radius are affected.
		Collider[] hit = Physics.OverlapSphere(transform.position, outerDamageRadius, layerMask);
		foreach (Collider c in hit)
		{
			if (!c)
				continue;

			if (c.rigidbody)
			{
				c.rigidbody.AddExplosionForce(100f, transform.position, 10f, 3.0f);
			}
			
			// Packs position, damage and inner radius into the array layout that GrenadeDamage
			// receives.
			float[] dmgBasic = new float[6] {transform.position.x, transform.position.y, transform.position.z, damage, innerDamageRadius, 0f};
			if (c.collider.tag == "baddudes" || c.collider.tag == "Player")
			{
				{
					c.collider.GetComponent<HPCharacter>().GrenadeDamage(dmgBasic);
				}
			}
		}
		Kill();

	}

	public override void Kill()
	{
		Instantiate(explosionParticle, transform.position, transform.rotation);
		Destroy(transform.parent.gameObject);
	}
}
