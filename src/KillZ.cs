using UnityEngine;

public class KillZ : MonoBehaviour
{
// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	/// <summary>
	/// Players take damage rather than being destroyed so their own death handling runs; 666 is
	/// meant to exceed any health.
	/// </summary>
	public void OnTriggerEnter(Collider collider)
	{
		if(collider.tag == "Player")
		{
			collider.gameObject.SendMessage("ApplyDamage", 666, SendMessageOptions.DontRequireReceiver);
		}
		else if (collider.gameObject.rigidbody != null)
		{
			Destroy(collider.gameObject);
		}
	}
}
