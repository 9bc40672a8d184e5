/*
 * A gear that is carried until Throw detaches it and sends it in a straight line through the
 * player's position with iTween. Once thrown it spins 180 degrees per second and destroys itself
 * livetime seconds later. Touching a collider tagged Player sends 4 damage.
 */
using UnityEngine;
using System.Collections;

public class Gear : MonoBehaviour {
	
	public bool isBigGear;
	public Transform pickupPoint;
	public Transform target;
	private bool thrown;
	private GameObject player;
	private float throwTime;
	public float livetime = 3f;
	// Use this for initialization
	void Start () {
		target = gameObject.transform.FindChild("Target");
		player = GameObject.Find("Player");
	}
	
	// Update is called once per frame
	void Update () {
		if(thrown){
			transform.Rotate(0, 0, 180 * Time.deltaTime, Space.Self);
			if(Time.time > throwTime + livetime)
				Destroy(gameObject);
		}
	}

	public void Throw(){
		transform.parent = null;
		// The target is placed on the gear, aimed at the player and pushed 1000 units on, so the
		// gear flies past the player rather than stopping there.
		target.position = transform.position;
		target.LookAt(player.transform.position);
		target.Translate(Vector3.forward * 1000);
		// Reparenting detaches the target from the gear so it no longer moves with it.
		target.parent = GameObject.Find("PUTIDIOTTARGETSHERE").transform;
		Hashtable hash = new Hashtable();
		hash.Add("position", target.position);
		hash.Add("speed", 28f);
		hash.Add("easetype", iTween.EaseType.linear);
		iTween.MoveTo(gameObject, hash);
		throwTime = Time.time;
		thrown = true;
	}

	private void OnTriggerEnter(Collider collider){
		if(collider.tag == "Player"){
			collider.gameObject.SendMessage("ApplyDamage", 4, SendMessageOptions.DontRequireReceiver);
			Muse.Log("holy shit piss");
		}
	}
}
