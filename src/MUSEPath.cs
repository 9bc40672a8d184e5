/*
 * Stores an ordered list of AutoWayPoint objects and draws the route they form as debug lines.
 */
using UnityEngine;
using System.Collections;

public class MUSEPath
{
    public ArrayList points = new ArrayList();
	
    public MUSEPath () {
    }
	
    public void DebugDraw ()
    {
        AutoWayPoint prev = null;
        AutoWayPoint current = null;
        // Each point is joined to the one before it, so n points draw n-1 segments.
        foreach(AutoWayPoint point in points) {
            current = point;
            if(prev == null) {
                prev = current;
            } else {
                Debug.DrawLine(prev.transform.position, current.transform.position);
                prev = current;
            }
        }
    }
}
