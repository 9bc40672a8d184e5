/*
 * At Awake, turns the assigned BoxColliders into plain Bounds and destroys the collider objects.
 * It then records, for each AutoWayPoint, which boxes contain it, and for each box, which
 * waypoints it holds. GetContainingBoxes returns the waypoint lists of every box that contains a
 * given position.
 */
using UnityEngine;
using System.Collections;

public class WaypointBoxManager : MonoBehaviour {
	public BoxCollider[] waypointBoxes;
	
	private Bounds[] boundingBoxes;
	private ArrayList[] containedWaypoints; 
	
	void Awake() {
		// Init bounding boxes
		boundingBoxes = new Bounds[waypointBoxes.Length];
		containedWaypoints = new ArrayList[waypointBoxes.Length];
		
		for (int i = 0; i < waypointBoxes.Length; i++) {
			containedWaypoints[i] = new ArrayList();
		}
		
		// Calc bounding boxes and destroy collider objs
		for (int i = 0; i < waypointBoxes.Length; i++) {
			boundingBoxes[i] = waypointBoxes[i].bounds;
		}
		
		foreach (BoxCollider b in waypointBoxes) {
			// The bounds were copied above first, because the colliders' GameObjects are destroyed
			// right away.
			DestroyImmediate(b.gameObject);
		}
		
		// Init waypoints
		foreach (AutoWayPoint w in AutoWayPoint.waypoints) {
			w.containedInBoxes = new ArrayList();
			
			for (int i = 0; i < boundingBoxes.Length; i++) {
				// A waypoint inside overlapping boxes is added to each of them; null entries in
				// waypoints are skipped.
				if (w && boundingBoxes[i].Contains(w.transform.position)) {
					w.containedInBoxes.Add(i);
					containedWaypoints[i].Add(w);
				}
			}
		}
	}
	
	public ArrayList GetContainingBoxes(Vector3 position) {
		ArrayList containingBoxes = new ArrayList();
		
		for (int i = 0; i < boundingBoxes.Length; i++) {
			if (boundingBoxes[i].Contains(position)) {
				// Each result is a list of waypoints, not a box index. An empty result means no
				// box contains the position.
				containingBoxes.Add(containedWaypoints[i]);
			}
		}
		
		return containingBoxes;
	}
}
