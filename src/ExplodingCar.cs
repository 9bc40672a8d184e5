using UnityEngine;

[AddComponentMenu("Killers/Exploding Car")]
public class ExplodingCar : KillCommand 
{
	private MeshRenderer myMesh;
	
	public MeshRenderer huskMesh;
	public MeshRenderer[] otherDisableRenderers;

	public GameObject explosionPrefab;
	public GameObject explosionInWorld;
	public Transform explosionPosition;

	public float innerDamageRadius = 1;
	public float outerDamageRadius = 3;
	public float damage = 250;
	
	public float damagePercentOne;
	public GameObject damageParticleOne;
	public float damagePercentTwo;
	public GameObject damageParticleTwo;
	public bool particleTwoDisplayOnDeath;
	public float disableDelay = 2;
	
	public enum DisableType
	{
		instant,
		timed,
		none
	}
	
	public int explosionLayerMask;
	public bool fakeExplosion; // don't send out an explosion
	
	HPCharacter hp;
	public DisableType disableType;
	private float timeOfDeath;
	Collider collider;
	public bool disableColliderOnDeath;
	
	bool dead;
	bool partTwoOn;
	
	// Use this for initialization
	void Start () 
	{
		// Calculate the layers to send our damage messages to
		// (all layers except "Player" and "Can't Be Damaged")
		explosionLayerMask = 9216;
		explosionLayerMask = ~explosionLayerMask;
		
		myMesh = GetComponent<MeshRenderer>();
		// Keeps 0 <= inner <= outer, so inner 4 with outer 3 makes outer 4.
		if(innerDamageRadius < 0)
		{
			innerDamageRadius = 0;
		}
		
		if(outerDamageRadius < innerDamageRadius)
		{
			outerDamageRadius = innerDamageRadius;
		}
		
		hp = GetComponent<HPCharacter>();
		collider = GetComponent<Collider>();
	}
	
	/// <summary>
	/// Damage particles follow the health fraction. Stage one shows while the fraction is above
	/// damagePercentTwo and at or below damagePercentOne. Stage two replaces it at or below
	/// damagePercentTwo and is latched by partTwoOn.
	/// </summary>
	void Update()
	{
		if(!dead)
		{
			float lHealthPercentage = hp.health/hp.maxHealth;
			if(damageParticleOne != null && lHealthPercentage <= damagePercentOne && lHealthPercentage > damagePercentTwo)
			{
				damageParticleOne.SetActiveRecursively(true);
			}
			
			// It we need part one & two, and we're under part 2's health percent, take part 1 down
			if(damageParticleTwo != null && lHealthPercentage <= damagePercentTwo && !partTwoOn)
			{
				if(damageParticleOne)
				{
					damageParticleOne.SetActiveRecursively(false);
				}
				damageParticleTwo.SetActiveRecursively(true);
				partTwoOn = true;
			}
		}
		
		// After death, stage two can still come on only when particleTwoDisplayOnDeath is set.
		if(dead && particleTwoDisplayOnDeath)
		{
			float lHealthPercentage = hp.health/hp.maxHealth;
			if(damageParticleTwo != null && lHealthPercentage <= damagePercentTwo && !partTwoOn)
			{
				if(damageParticleOne)
				{
					damageParticleOne.SetActiveRecursively(false);
				}
						
				damageParticleTwo.SetActiveRecursively(true);
				partTwoOn = true;
			}
		}		
		
		// We're dead, and we want to disable one of our particles, let's see if it's time for that
		if(dead && damageParticleTwo != null && disableType == DisableType.timed && Time.time > timeOfDeath + disableDelay)
		{
			// In timed mode stage two hides disableDelay seconds after Kill, so a death at 10s
			// with a delay of 2 hides it after 12s.
			damageParticleTwo.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// Swaps the mesh for the husk, spawns effects and damages nearby characters. It then leaves
	/// the object at 1 health in god mode so it cannot be killed again.
	/// </summary>
	override public void Kill()
	{		
		timeOfDeath = Time.time;
		
		dead = true;
		
		// If we're not doing 3-phase husk explosions, then disable particles
		if(damageParticleTwo != null && disableType == DisableType.instant)
		{
			damageParticleTwo.SetActiveRecursively(false);
		}
		
		if(damageParticleOne != null)
		{
			damageParticleOne.SetActiveRecursively(false);
		}
		if(disableColliderOnDeath)
		{
			collider.enabled = false;
		}
		
		myMesh.enabled = false;
		
		// huskMesh is used here without a check, so it must be assigned.
		huskMesh.enabled = true;
		
		// Disable any other stuff we might have
		foreach(MeshRenderer r in otherDisableRenderers)
		{
			r.enabled = false;
		}
		
		if(explosionPrefab)
		{
			if(explosionPosition)
			{
				Instantiate(explosionPrefab, explosionPosition.position, Quaternion.identity);	
			}
			else
			{
				Instantiate(explosionPrefab, transform.position, Quaternion.identity);	
			}
			
		}
		
		if(explosionInWorld)
		{
			explosionInWorld.SetActiveRecursively(true);
		}
		
		if(huskMesh.animation)
		{
			huskMesh.animation.Play();	
		}
		
		if(!fakeExplosion)
		{
			// Force reaches every rigidbody within outerDamageRadius. Damage goes only to
			// colliders tagged "baddudes" or "Player" that have an HPCharacter.
			Collider[] colliders = Physics.OverlapSphere(transform.position, outerDamageRadius);
			foreach(Collider collide in colliders)
			{
				if(!collide)
				{
					continue;
				}
		
				if(collide.rigidbody)
				{
					collide.rigidbody.AddExplosionForce(100, this.transform.position, 10, 3);
				}
				
				// Hit data layout is explosion x, y, z, then damage, inner radius and 0.
				float[] lHitDataExplosion = {transform.position.x, 
					transform.position.y, 
					transform.position.z, 
					damage, 
					innerDamageRadius, 
					0}; 
		
				if(collide.collider.tag == "baddudes" || collide.collider.tag == "Player")
				{
					if(collide.collider.GetComponent<HPCharacter>())
					{
						collide.collider.GetComponent<HPCharacter>().GrenadeDamage(lHitDataExplosion);
					}
				}
			}
		}
		
		// Set to near zero
		hp.health = 1;
		
		// Set to god mode so that we don't take damage anymore
		hp.godMode = true;
		
		// Set to crap layer so that rider doesn't shade us
		gameObject.layer = 11;
	}
	
	public void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(transform.position, innerDamageRadius);
		
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere(transform.position, outerDamageRadius);
	}
}
