/*
 * Steam jet whose scale tween sets its damage window. Init starts a linear four-second scale-up
 * after the given delay. When the tween starts, emission, sound and damage turn on. When it ends,
 * emission stops and damage stops one second later. Each volume damages the player at most once.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Globals/Rapid Movers/Base")]
public class SteamVolume : MonoBehaviour 
{
	public bool damaging;
    public AudioClip[] clips;
	private bool triggered;
	
	public int damage = 3;
	
	void Start () {
	
	}
	
	void OnTriggerEnter(Collider collider)
	{
		if(collider.tag == "Player" && !triggered && damaging)
		{
			triggered = true;
			
			collider.gameObject.BroadcastMessage("SetHitDirection", this.transform.position);
			collider.gameObject.BroadcastMessage("ApplyDamage", damage);
		}
	}
	
	public void Init(int delay)
	{
		Hashtable vScaleArgs = new Hashtable();
		vScaleArgs.Add("delay", delay);
		vScaleArgs.Add("x", 15);
		vScaleArgs.Add("easetype", iTween.EaseType.linear);
        vScaleArgs.Add("time", 4);
		vScaleArgs.Add("onstarttarget", gameObject);
		vScaleArgs.Add("onstart", "StartDamaging");
		vScaleArgs.Add("oncompletetarget", gameObject);
		vScaleArgs.Add("oncomplete", "StopEmitting");
		iTween.ScaleTo(gameObject, vScaleArgs);
	}

	void StopEmitting()
	{
   		Hashtable lMoveArgs = new Hashtable();
		// Moving to the current position changes nothing and only acts as a one-second timer
		// before StopDamaging.
		lMoveArgs.Add("position", transform.position);
		lMoveArgs.Add("time", 1);
		lMoveArgs.Add("oncompletetarget", gameObject);
		lMoveArgs.Add("oncomplete", "StopDamaging");
		iTween.MoveTo(gameObject, lMoveArgs);

		particleEmitter.emit = false;
	}
	
	void StartDamaging()
	{
		particleEmitter.emit = true;
        // Needs at least one clip; an empty array throws here.
        audio.PlayOneShot(clips[0]);
		damaging = true;
	}
	
	void StopDamaging()
	{
		damaging = false;
	}
}
