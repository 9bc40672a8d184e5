/*
 * Keeps a shared graph of waypoints that enemy AI uses for navigation and cover. Each instance
 * adds itself to a static list when constructed and removes itself on destroy. Awake, a click, or
 * moving it in the editor rebuilds its links to nearby waypoints, and those links are kept in both
 * directions. FindClosest searches only the boxes the shared box manager returns for a position,
 * while FindCoverPoint scans the whole list. The g, h, f and ancestor fields hold per-node
 * pathfinding state.
 */
using UnityEngine;
using System.Collections;
using HutongGames.PlayMaker;

public class AutoWayPoint : MonoBehaviour {
	public bool debugMode = true;
	
	/// <summary>
	/// IsInvalid treats any target more than 2 units above or below the waypoint as valid, whatever
	/// the cover type.
	/// </summary>
	const float coverHeightTolerance = 2f;
	public enum CoverType {
		None,
		PeekUp,
		StrafeLeft,
		StrafeRight,
		StrafeEither,
		PeekUpStationary
	}
	public CoverType coverType;
	
	//stuff for pathfinding
	public MonoBehaviour claimant;
	public ArrayList connected = new ArrayList();
	public float g;
	public float h;
	public float f;
	public AutoWayPoint ancestor;
	public ArrayList containedInBoxes;
	
	public static WaypointBoxManager waypointBoxManager;

	private Vector3 lastPosition = new Vector3();

	/// <summary>
	/// Runs whenever the component is created, so the static list holds every instance until
	/// OnDestroy takes it out.
	/// </summary>
	public AutoWayPoint() {
		waypoints.Add(this);
	}

	public static ArrayList waypoints = new ArrayList();
	public static float kLineOfSightCapsuleRadius = 0.41f;
	/// <summary>
	/// This is a squared distance, so links reach at most 20 units.
	/// </summary>
	private static float maxSqrDistance = 400f;

	public static AutoWayPoint FindClosest(Vector3 pos) {
		return AutoWayPoint.FindClosest(pos, true, false);
	}

	public static AutoWayPoint FindClosest(Vector3 pos, bool mustBeFree, bool allowOrphans) {
		AutoWayPoint closestWayPoint = null;
		// Squared bound, so a waypoint farther than about 316 units is never picked; the method
		// returns null when nothing qualifies.
		float closestSqrMagnitude = 100000f;
		// Depends on waypointBoxManager having been set in Awake. Strict less-than means a
		// waypoint seen in two boxes cannot replace an equal result.
		foreach (ArrayList boxWaypoints in waypointBoxManager.GetContainingBoxes(pos)) {
			foreach (AutoWayPoint waypoint in boxWaypoints) {
				if (waypoint) {
					// HACK - chances are the claimed object was destroyed elsewhere
					if (waypoint.claimant != null && waypoint.claimant.gameObject == null) {
						waypoint.claimant = null;
					}
					float sqrMagnitude = (waypoint.transform.position - pos).sqrMagnitude;
					if (sqrMagnitude < closestSqrMagnitude) {
						// mustBeFree skips claimed waypoints, and allowOrphans lets waypoints with
						// no links through.
						if (!mustBeFree || waypoint.claimant == null) {
							//confirm it is connected to another waypoint
							if (allowOrphans || waypoint.connected.Count > 0) {
								closestSqrMagnitude = sqrMagnitude;
								closestWayPoint = waypoint;
							}
						}
					}
				}
			}
		}
		return closestWayPoint;
	}

	public static AutoWayPoint FindCoverPoint(Vector3 pos, MinionAI minion) {
		AutoWayPoint closestWayPoint = null;
		// Only cover within 100 units is considered. A waypoint already claimed by the same minion
		// still counts as available.
		float closestDist = 100f;
		foreach (AutoWayPoint waypoint in waypoints) {
			if (waypoint) {
				if (waypoint.claimant == null || waypoint.claimant == minion) {
					float dist = Vector3.Distance(waypoint.transform.position, pos);
					if (dist < closestDist && waypoint.coverType != CoverType.None) {
						closestDist = dist;
						closestWayPoint = waypoint;
					}
				}
			}
		}
		return closestWayPoint;
	}

	/// <summary>
	/// Returns true when the target lies outside the arc this cover faces. For example, a PeekUp
	/// point with the target behind it gives a negative dot product, so it is invalid.
	/// </summary>
	public bool IsInvalid(Vector3 toTarget) {
		if (coverType == CoverType.PeekUpStationary) { // PeekUpStationary waypoints are always valid
			return false;
		}
		
		if (Mathf.Abs(toTarget.y) > coverHeightTolerance) {
			return false;
		}

		Vector3 forward = transform.TransformDirection(Vector3.forward);
		// Both vectors are flattened so that height does not affect the angle checks below.
		forward.y = toTarget.y = 0;

		if (coverType == CoverType.PeekUp) {
			if (Vector3.Dot(forward, toTarget) < 0) {
				return true;
			}
			return false;
		}

		if (coverType == CoverType.StrafeEither) {
			if(Vector3.Angle(forward, toTarget) > 60) {
				return true;
			}
			return false;
		}
		
		// StrafeRight turns forward by -30 degrees, and every other remaining type by +30. With
		// the 60 degree limit, a StrafeRight point accepts targets from -90 to +30 degrees of its
		// facing.
		Quaternion offset;
		if (coverType == CoverType.StrafeRight) {
			offset = Quaternion.AngleAxis(-30, Vector3.up);
		} else {
			offset = Quaternion.AngleAxis(30, Vector3.up);
		}
		forward = offset * forward;
		// If the angle between the hit and the peek direction is > 60, we're invalid
		if (Vector3.Angle(forward, toTarget) > 60) {
			return true;
		}
		return false;
	}

	void Awake() {
		// The first waypoint to wake finds the manager by object name, and all instances then
		// share it.
		if(! waypointBoxManager) {
			waypointBoxManager = GameObject.Find("WaypointBoxManager").GetComponent<WaypointBoxManager>();
		}
		
		RecalculateConnectedWaypoints();
	}
	
	void OnDrawGizmos() {
		if(coverType == CoverType.None) {
			Gizmos.DrawIcon(transform.position, "Waypoint.png");
			Gizmos.color = Color.magenta;
		} else {
			Gizmos.DrawIcon(transform.position, "WaypointCover.png");
			Gizmos.color = Color.blue;
		}
		Gizmos.DrawRay(transform.position, transform.forward);
		Gizmos.DrawWireSphere(transform.position, kLineOfSightCapsuleRadius);
	}

	void OnDrawGizmosSelected() {
		foreach (AutoWayPoint waypoint in connected) {
			Gizmos.color = Color.green;
			Gizmos.DrawLine(this.transform.position, waypoint.transform.position);
		}
		
		// Recalculate when the waypoint has been moved in the editor
		if (lastPosition != transform.position) {
			// The stored position lets links be rebuilt only after an actual move.
			lastPosition = transform.position;
			RecalculateConnectedWaypoints();
		}
		if (coverType == CoverType.StrafeRight || coverType == CoverType.StrafeLeft) {
			Vector3 forward = transform.forward;
			Quaternion offset;
			if (coverType == CoverType.StrafeRight) {
				offset = Quaternion.AngleAxis(-15, Vector3.up);
			} else {
				offset = Quaternion.AngleAxis(15, Vector3.up);
			}
			forward = offset * forward;
			Debug.DrawLine(transform.position, transform.position + forward, Color.yellow);
		}
	}

	/// <summary>
	/// Also strips this waypoint from every neighbour's list so no link keeps pointing at it.
	/// </summary>
	void OnDestroy() {
		waypoints.Remove(this);
		foreach (AutoWayPoint waypoint in waypoints) {
			waypoint.connected.Remove(this);
		}
	}

	void OnMouseUp() {
		RecalculateConnectedWaypoints();
	}

	public void RecalculateConnectedWaypoints() {
		// Starts from an empty list. Old neighbours that fail the tests lose their reverse link in
		// the else branch below.
		connected = new ArrayList();
		foreach (AutoWayPoint waypoint in waypoints) {
			if (waypoint) {
				bool skip = false;
				if (waypoint == this) continue;
				// First calculate distance
				Vector3 heading = this.transform.position - waypoint.transform.position;
				if (heading.sqrMagnitude > maxSqrDistance) {
					skip = true;
				}
				//can skip if one or both dont have solid floors
				if (!skip
					&& !Physics.Raycast(
						this.transform.position, Vector3.down, 
						3f,
						(~(1<<GenericEnemyAI.LAYER_CANT_SPAWN_MINION
						| 1<<GenericEnemyAI.LAYER_CANT_WALK_ON
						| 1<<GenericEnemyAI.LAYER_OBJECTS
						))
					)
				) {
					// Needs floor within 3 units below this waypoint, with the excluded layers not
					// counting as floor.
					skip = true;
				}
				if (!skip
					&& !Physics.Raycast(
						waypoint.transform.position, Vector3.down, 
						3f,
						(~(1<<GenericEnemyAI.LAYER_CANT_SPAWN_MINION
						| 1<<GenericEnemyAI.LAYER_CANT_WALK_ON
						| 1<<GenericEnemyAI.LAYER_MINIONS
						| 1<<GenericEnemyAI.LAYER_OBJECTS
						))
					)
				) {
					// The other end is tested the same way, but its mask also ignores the minion
					// layer.
					skip = true;
				}
					
				// Then calculate any collisions along the path
				if (!skip 
					&& ! Physics.CheckCapsule(
						this.transform.position, waypoint.transform.position, kLineOfSightCapsuleRadius, 
						(~(1<<GenericEnemyAI.LAYER_CANT_SPAWN_MINION
						| 1<<GenericEnemyAI.LAYER_CANT_WALK_ON
						| 1<<GenericEnemyAI.LAYER_MINIONS
						| 1<<GenericEnemyAI.LAYER_OBJECTS
						))
					)
				) {
					// A clear capsule links the pair both ways, and Contains stops duplicate
					// entries on the other side.
					connected.Add(waypoint);
					if (!waypoint.connected.Contains(this)) {
						waypoint.connected.Add(this);
					}
				} else {
					// if there is an obstruction recalculate the connections of the other waypoint as it might have a new connection
					waypoint.connected.Remove(this);
				}
			}
		}
	}
}
