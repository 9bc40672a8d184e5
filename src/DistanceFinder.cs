/*
 * Holds a reference to another transform and a public distance value.
 */
using UnityEngine;

public class DistanceFinder : MonoBehaviour {

	public Transform otherThing;
	public float distance;
}
