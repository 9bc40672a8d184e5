using UnityEngine;
using System.Collections;

/// <summary>
/// Junk BrainFight lifts with its mind and throws at the player. GoToHover raises it from where it
/// lies to the brain's height; ThrowMe sends it along the line to the player at a constant speed,
/// hurting the player it passes through, and it is gone liveTime seconds later.
/// </summary>
public class BrainThrow : MonoBehaviour
{
	public float liftTime = 2.0f;
	public float throwSpeed = 28f;
	public int damage = 3;
	public float liveTime = 3f;
	
	bool thrown;
	float throwTime;
	
	void Update()
	{
		if(thrown && Time.time > throwTime + liveTime)
			Destroy(gameObject);
	}
	
	public void GoToHover(Vector3 position)
	{
		// Held still by the lift, not by physics.
		if(rigidbody)
			rigidbody.isKinematic = true;
		
		Hashtable ht = new Hashtable();
		ht.Add("position", new Vector3(transform.position.x, position.y, transform.position.z));
		ht.Add("time", liftTime);
		ht.Add("easetype", iTween.EaseType.easeOutQuad);
		iTween.MoveTo(gameObject, ht);
	}
	
	public void ThrowMe()
	{
		iTween.Stop(gameObject);
		
		// Aimed at where the player stands now, and carried on far past it, so a player who moves
		// is missed.
		Vector3 playerPosition = GameObject.FindGameObjectWithTag("PlayerTarget").transform.position;
		Vector3 direction = (playerPosition - transform.position).normalized;
		
		Hashtable ht = new Hashtable();
		ht.Add("position", transform.position + direction * 1000f);
		ht.Add("speed", throwSpeed);
		ht.Add("easetype", iTween.EaseType.linear);
		iTween.MoveTo(gameObject, ht);
		
		throwTime = Time.time;
		thrown = true;
	}
	
	/// <summary>
	/// Sent by BrainFight when the shield breaks while this is still held up: it falls.
	/// </summary>
	void DropLifted()
	{
		iTween.Stop(gameObject);
		if(rigidbody)
		{
			rigidbody.isKinematic = false;
			rigidbody.useGravity = true;
		}
	}
	
	void OnTriggerEnter(Collider collider)
	{
		if(thrown && collider.tag == "Player")
		{
			collider.gameObject.SendMessage("ApplyDamage", damage, SendMessageOptions.DontRequireReceiver);
		}
	}
}
