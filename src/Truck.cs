/*
 * Drives a scripted truck with iTween along path, which needs at least three points. Execute lifts
 * it toward path[1] and turns it. ThrowTruck sends it to path[2], and iTween then calls
 * SlideTruck, which hands the truck to physics. Collisions play a first-hit sound once and later
 * sounds at most every half second.
 */
using System.Collections;
using UnityEngine;

public class Truck : MonoBehaviour{

public Transform[] path;

private Vector3 randomRot;
private bool lifting;

public float hangTime;	// time we started hanging
public float hangDuration = 5.0f;

private bool throwTruck;

private int timesCollided;
public AudioClip firstHit;
public AudioClip otherHit;
private float lastCollideTime;

public AudioClip liftingTruck;

void Start () {
}

void Update () {
if(throwTruck){
ThrowTruck();
}else if(Input.GetKey("x") && Application.isEditor){
	Execute();
}
}

void OnCollisionEnter(Collision collision){
if(timesCollided == 0){
	timesCollided +=1;
	lastCollideTime = Time.time;
	audio.PlayOneShot(firstHit);
}else if(Time.time - lastCollideTime > 0.5f){
	timesCollided +=1;
	lastCollideTime = Time.time;
	audio.PlayOneShot(otherHit);
	
}
Muse.Log("times collided " + timesCollided);
}

public void Execute(){
MoveToAirPoint();
lifting = true;
hangTime = Time.time;
}

void MoveToAirPoint(){
Hashtable args = new Hashtable();
args.Add("position", path[1]);
args.Add("time", 6f);
iTween.MoveTo(gameObject, args);
// Reuses the same table for the rotation tween, which runs over 4 s against the 6 s move.
args.Clear();
args.Add("rotation", new Vector3(0, 270, -90));
args.Add("easetype", iTween.EaseType.linear);
args.Add("time", 4f);
iTween.RotateTo(gameObject, args);
}

void ThrowTruck(){
Hashtable args = new Hashtable();
args.Add("position", path[2]);
args.Add("speed", 40f);
args.Add("easetype", iTween.EaseType.linear);
// iTween calls SlideTruck by name on this object when the move ends.
args.Add("oncomplete", "SlideTruck");
args.Add("oncompletetarget", gameObject);
iTween.MoveTo(gameObject, args);
args.Clear();
}

void SlideTruck(){
// The truck becomes non-kinematic so that gravity and the backward push take over.
rigidbody.isKinematic = false;
rigidbody.useGravity = true;
rigidbody.AddRelativeForce(-Vector3.forward * 100.0f);
}

void ThrowBoxes(){
Collider[] objectsInRange = Physics.OverlapSphere (transform.position, 10f);
foreach (Collider collider in objectsInRange) {
if (!collider)
continue;
if (collider.rigidbody){
// Pushes each nearby rigidbody backward along its own local axis.
collider.rigidbody.AddRelativeForce(-Vector3.forward * 2500.0f);
}
}

}

void OnDrawGizmos() {
Transform[] gizmoPath = new Transform[] {transform, path[0], path[1]};
iTween.DrawPathGizmos(gizmoPath, Color.green);
}

}
