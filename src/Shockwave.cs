/*
 * Moves this object forward each frame and, on trigger contact, pushes or damages each touched
 * object once, tracked in damaged. Any contact except another shockwave or the named floor then
 * detonates it: objects within 2 units get explosion force and a GrenadeDamage message, the boom
 * prefab spawns and the shockwave destroys itself.
 */
using UnityEngine;
using System.Collections;

public class Shockwave : MonoBehaviour 
{
	public float damage;
	public float speed = 1.0f;
	
	private ArrayList damaged;
	
	private float timeStopped;
	
	private bool ceased;
	
	public GameObject boom;
	
	public GameObject hammer;
	
	void Start () 
	{
		damaged = new ArrayList();
	}
	
	void Update ()
	{
		if (!ceased) 
		{
			// Translate works in local space, so speed is units per second along the object's
			// facing.
			transform.Translate(Vector3.forward * Time.deltaTime * speed);
		}
		
		// After Ceasefire, the object is removed once more than 3 seconds have passed since
		// timeStopped.
		if (ceased && Time.time - timeStopped > 3) 
		{
			Destroy(gameObject);
		}
	}
	
	void OnTriggerEnter (Collider collider) 
	{
		if (!damaged.Contains(collider.gameObject)) 
		{		
			// A body with a rigidbody is pushed along the shockwave's forward axis and takes no HP
			// damage from this branch.
			if (collider.rigidbody) 
			{
				Vector3 direction = transform.position - collider.transform.position;
			
				collider.rigidbody.AddForce(transform.forward * 1100.0f, ForceMode.Force);
			
		
				damaged.Add(collider.gameObject);
			}
			else if (collider.gameObject.GetComponent<HPCharacter>())
			{
				collider.gameObject.GetComponent<HPCharacter>().ApplyDamage(damage);
				
				damaged.Add(collider.gameObject);
			}
		}
		
		// Other shockwaves and the named floor don't detonate it, so it can travel along the
		// floor.
		if (!collider.GetComponent<Shockwave>() && collider.name != "sm_Rig_Floors_sm_Rig_Floor_Metal") 
		{
			Collider[] hitColliders = Physics.OverlapSphere(transform.position, 2.0f);
			
			
		
			foreach (Collider cols in hitColliders) 
			{
				if (!cols) 
					continue;
				
				if (cols.name == "sm_Rig_Floors_sm_Rig_Floor_Metal") 
					continue;
				if (cols.GetComponent<Shockwave>()) 
					continue;
				// The hammer's own collider is left out of the blast.
				if (cols == hammer.collider) 
					continue;
							
				if (cols.rigidbody) 
				{
					cols.rigidbody.AddExplosionForce(150.0f, transform.position, 10.0f, 3.0f);
				}
				
				// The payload is the shockwave position followed by 2, 1 and 2; colliders without
				// a GrenadeDamage receiver ignore it.
				float[] hitInfo = new float[]{transform.position.x, transform.position.y, transform.position.z, 2.0f, 1f, 2.0f};
				
				cols.collider.SendMessage("GrenadeDamage", hitInfo, SendMessageOptions.DontRequireReceiver);
		    }
			
			if (boom) 
			{
				Instantiate(boom, transform.position, Quaternion.identity);
			}
			
			Destroy(gameObject);
		}
	}
	
	public void Ceasefire () 
	{
		ceased = true;
		timeStopped = Time.time;
		
		Destroy(gameObject);
	}
	
}
