using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LockonFinder : MonoBehaviour
{
	/// <summary>
	/// Colliders in the trigger volume; destroyed enemies leave null entries here, and
	/// FindTargetsInRange copies only the live ones into targets each frame.
	/// </summary>
	private ArrayList tempTargets  = new ArrayList();
	private ArrayList targets = new ArrayList();
	private ArrayList angleTargets = new ArrayList();
	private RaycastHit[] hits;
	private RaycastHit hit;
	private Camera lockonCam;

	public float minLockAngle = 5; // how close to the center
	public float maxLockAngle = 12.5f;

	private GameObject currentPotentialTarget;
	private float timeOnPotentialTarget;
	public float timeBeforeLock;

	void Start()
	{
		lockonCam = GameObject.Find( "ParentCamera" ).GetComponent<Camera>();
	}

	void Update()
	{
		FindTargetsInRange();
	}

	public void FindTargetsInRange()
	{
		targets.Clear();
		
		foreach( GameObject target in tempTargets )
		{
			if( target != null )
			{
				targets.Add( target );
			}
		}
	}
	
	public void OnTriggerEnter( Collider collider )
	{
		// Only baddudes carrying a LockonObject are tracked, since every lookup below assumes that
		// component.
		if( collider.gameObject.tag == "baddudes" )
			if( collider.gameObject.GetComponent<LockonObject>() )
				tempTargets.Add( collider.gameObject );
	}
	
	public void OnTriggerExit( Collider collider )
	{
		if( collider.gameObject.tag == "baddudes" )
			tempTargets.Remove( collider.gameObject );
	}

	void OnDrawGizmos()
	{
	}
	

	/*
	 * Finds target you're looking most near; uses angle technology
	 */
	public LockonObject GetClosestAngle()
	{
		GameObject closest = null;

		// if for some odd reason you get no targets in range
		if( targets.Count == 0 )
		{
			timeOnPotentialTarget = 0;
			return null;
		}

		angleTargets.Clear();

		float angle;

		// generate the targets that are within the max lock angle
		foreach( GameObject target in targets )
		{
			
			if( target != null && target.GetComponent<LockonObject>().isLockonActive )
			{
				angle = Vector3.Angle( target.GetComponent<LockonObject>().centerTarget.position - lockonCam.transform.position, lockonCam.transform.forward );
				// Angle in degrees between the camera forward and the target center; minLockAngle
				// is never used.
				if( angle < maxLockAngle && CheckForVisibility( target ) )//check visibility good
				{	
					target.GetComponent<LockonObject>().lastAngle = angle;
					angleTargets.Add( target );
					closest = target; // just for reference
				}
			}
		}
		
		// just incase, so that it never returns a weird null "closest" object
		if( angleTargets.Count == 0 )
		{
			timeOnPotentialTarget = 0;
			return null;
		}

		// Among targets inside the cone, the one nearest the camera wins, not the one nearest the
		// center of view.
		foreach( GameObject target in  angleTargets )
		{
			if( target != null && Vector3.Distance( lockonCam.transform.position, target.GetComponent<LockonObject>().centerTarget.position ) < Vector3.Distance( lockonCam.transform.position, closest.GetComponent<LockonObject>().centerTarget.position ) )
			{
				closest = target;
			}
		}

		if( closest.Equals( currentPotentialTarget ) )
		{
			// the game object is in your center, add to the counter
			timeOnPotentialTarget += Time.deltaTime;
		}
		else
		{
			// there's a new target in the center, reassign time
			timeOnPotentialTarget = 0;
			currentPotentialTarget = closest;
		}

		// Both the timer and the candidate reset after a lock, so the next lock has to dwell
		// again.
		if( timeOnPotentialTarget >= timeBeforeLock )
		{
			currentPotentialTarget = null;
			timeOnPotentialTarget = 0;
			return closest.GetComponent<LockonObject>();
		}

		return null;
	}

	/*
	 * Searches for target that is near; uses cartesian distance
	 */
	public LockonObject GetNearest()
	{
		Muse.Log( targets.Count );
		if( targets.Count == 0 )
		{
			return null;
		}

		GameObject closest = null;

		foreach( GameObject target in targets )
		{
			// Any qualifying target serves as the starting point, so the distance pass below has
			// something to compare against.
			if( target.GetComponent<LockonObject>().isLockonActive && CheckForVisibility( target ) )
			{
				closest = target; // make it anything non null
			}
		}

		/*
		 * Checks if there is any active locks in range, if so, apply one of them
		 */
		if( closest == null )
		{
			return null;
		}

		// closest will end up being the closest distance
		foreach( GameObject target in targets )
		{
			if( Vector3.Distance( lockonCam.transform.position, target.GetComponent<LockonObject>().centerTarget.position ) < Vector3.Distance( lockonCam.transform.position, closest.GetComponent<LockonObject>().centerTarget.position ) && target.GetComponent<LockonObject>().isLockonActive && CheckForVisibility( target ) )
			{
				closest = target;
			}
		}

		if( closest.GetComponent<LockonObject>().isLockonActive )
		{
			Muse.Log( closest.name );
			return closest.GetComponent<LockonObject>();
		}
		else
		{
			return null;
		}
	}

	public LockonObject GetLeft( LockonObject currentObject )
	{
		if( targets.Count < 2)
			return null;

		// The current target is matched by position; if it is not in the list, index stays 0 and
		// target 0 is skipped.
		int index = 0;
		for( int i = 0; i < targets.Count; ++i )
		{
			if( currentObject.transform.position == (targets[i] as GameObject).transform.position )
			{
				index = i;
				break;
			}
		}

		bool found = false; // used to see if closest was ever found

		LockonObject result = currentObject;
		ArrayList suitableTargets = new ArrayList();
		// find a lockon object on the LEFT (lesser on X axis)
		for( int i = 0; i < targets.Count; ++i )
		{
			if( i == index )
				continue;

			// Candidates must lie left of the current target on screen and in front of the camera
			// (positive z).
			if(lockonCam.WorldToScreenPoint( (targets[i] as GameObject).transform.position ).x < lockonCam.WorldToScreenPoint( result.gameObject.transform.position ).x)
			{
				if(lockonCam.WorldToScreenPoint( (targets[i] as GameObject).transform.position ).z > 0)
				{

					if((targets[i] as GameObject).GetComponent<LockonObject>().isLockonActive)
					{
						suitableTargets.Add( targets[i] as GameObject );
						found = true;
					}
				}
			}
		}

		// of all the left lockons, only lock to the closest
		if(found)
		{
			float closestScreenX = -66666;
			foreach( GameObject target in suitableTargets )
			{
				// Among the candidates, the one with the highest screen x wins, the nearest left
				// of the current target on screen.
				if( lockonCam.WorldToScreenPoint( target.transform.position ).x > closestScreenX )
				{
					result = target.GetComponent<LockonObject>();
					closestScreenX = lockonCam.WorldToScreenPoint( target.transform.position ).x;
				}
			}

			return result;
		}
		else
		{
			return null;
		}



	}

	public LockonObject GetRight( LockonObject currentObject )
	{
		if( targets.Count < 2)
			return null;

		int index = 0;
		for( int i = 0; i < targets.Count; ++i )
		{
			if( currentObject.transform.position == (targets[i] as GameObject).transform.position )
			{
				index = i;
				break;
			}
		}

		bool found = false; // used to see if closest was ever found

		LockonObject result = currentObject;
		ArrayList suitableTargets = new ArrayList();
		// find a lockon object on the RIGHT (greater on X axis)
		for( int i = 0; i < targets.Count; ++i )
		{
			if( i == index )
				continue;
			
			if(lockonCam.WorldToScreenPoint( (targets[i] as GameObject).transform.position ).x > lockonCam.WorldToScreenPoint( result.gameObject.transform.position ).x)
			{
				if(lockonCam.WorldToScreenPoint( (targets[i] as GameObject).transform.position ).z > 0)
				{
					
					if((targets[i] as GameObject).GetComponent<LockonObject>().isLockonActive)
					{
						suitableTargets.Add( targets[i] as GameObject );
						found = true;
					}
				}
			}
		}
		
		// of all the right lockons, only lock to the closest
		if(found)
		{
			// Mirror of GetLeft: the lowest screen x wins among the candidates to the right.
			float closestScreenX = 66666;
			foreach( GameObject target in suitableTargets )
			{
				if( lockonCam.WorldToScreenPoint( target.transform.position ).x < closestScreenX )
				{
					result = target.GetComponent<LockonObject>();
					closestScreenX = lockonCam.WorldToScreenPoint( target.transform.position ).x;
				}
			}
			
			return result;
		}
		else
		{
			return null;
		}
		
		
		
	}

	public bool CheckForVisibility( LockonObject lockonObject )
	{
		GameObject checkedObject = lockonObject.gameObject;
		// Inverted, so the linecast ignores exactly the layers set in this constant.
		int mask = 545784836;
		mask = ~mask;
		// raycast to the 3 targets
		Physics.Linecast( lockonCam.transform.position, lockonObject.centerTarget.position, out hit, mask );
		if( hit.collider == null )
		{
			return true;
		}
		if( hit.collider.gameObject == checkedObject )
		{
			return true;
		}
		Physics.Linecast( lockonCam.transform.position, new Vector3( (lockonObject.centerTarget.position.x + 0.2f), lockonObject.centerTarget.position.y, lockonObject.centerTarget.position.z ), out hit, mask );
		if( hit.collider == null )
		{
			return true;
		}
		if( hit.collider.gameObject == checkedObject )
		{
			return true;
		}
		Physics.Linecast( lockonCam.transform.position, new Vector3( lockonObject.centerTarget.position.x, lockonObject.centerTarget.position.y, (lockonObject.centerTarget.position.z + 0.2f) ), out hit, mask );
		if( hit.collider == null )
		{
			return true;
		}
		if( hit.collider.gameObject == checkedObject )
		{
			return true; //As long as one has a clear "shot"
		}

		return false;
	}

	/*
	 * This is the same as the above; essentially the same method with some overhead. Use this when
	 * you have the gameObject instead of the LockonObject
	 */
	public bool CheckForVisibility( GameObject target )
	{
		return( CheckForVisibility(target.GetComponent<LockonObject>()) );
	}
}
