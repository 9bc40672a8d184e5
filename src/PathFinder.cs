/*
 * Runs an A* search over a graph of AutoWayPoint nodes. It returns the chain of waypoints from one
 * of up to two start nodes to the end node, or null when the end cannot be reached. FindPath seeds
 * the open list and then repeatedly expands the node at its front. Insert keeps that list ordered
 * by f, and BuildPath walks ancestor links back from the end. The g, h, f and ancestor values are
 * written onto the waypoint objects themselves, and both lists are static, so each call replaces
 * the previous search's state.
 */
using System.Collections;
using UnityEngine;

public class PathFinder : MonoBehaviour
{
    /// <summary>
    /// Insert keeps this list in ascending f order, so index 0 is the next node to expand; the two
    /// start nodes are appended directly, without sorting.
    /// </summary>
    public static ArrayList openList;
    public static ArrayList closedList;
    /// <summary>
    /// Places n before the first entry with a strictly larger f, so ties go after existing entries:
    /// with f values [2,5,5,9], a new 5 lands at index 3, before the 9. Returning right after the
    /// insert matters, because continuing a foreach over a list that has just changed would throw.
    /// </summary>
    private static void Insert(AutoWayPoint n)
    {
        int index = 0;
        foreach (AutoWayPoint point in openList)
        {
            if (n.f < point.f)
            {
                openList.Insert(index, n);
                return;
            }
            index++;
        }
        openList.Add(n);
    }

    /// <summary>
    /// Follows ancestor links from the end node until a start node (ancestor null) is reached,
    /// inserting each at the front so the points run from start to end.
    /// </summary>
    private static MUSEPath BuildPath(AutoWayPoint endPoint)
    {
        MUSEPath path = new MUSEPath();
        AutoWayPoint currentPoint = endPoint;
        while (currentPoint != null)
        {
            path.points.Insert(0, currentPoint);
            currentPoint = currentPoint.ancestor;
        }
        return path;
    }

    public static MUSEPath FindPath(Vector3 startPosition, AutoWayPoint startPoint1, AutoWayPoint startPoint2, AutoWayPoint endPoint)
    {
        openList = new ArrayList();
        closedList = new ArrayList();
        Vector3 toThisVector = new Vector3();
        if (startPoint1 != null)
        {
            toThisVector = endPoint.transform.position - startPoint1.transform.position;
            // g starts as the straight-line distance from the real start position to this
            // waypoint, but f is set from h alone, without that g.
            startPoint1.g = (startPosition - startPoint1.transform.position).magnitude;
            startPoint1.h = toThisVector.magnitude;
            startPoint1.f = toThisVector.magnitude;
            startPoint1.ancestor = null;
            openList.Add(startPoint1);
        }
        if (startPoint2 != null)
        {
            toThisVector = endPoint.transform.position - startPoint2.transform.position;
            startPoint2.g = (startPosition - startPoint2.transform.position).magnitude;
            startPoint2.h = toThisVector.magnitude;
            startPoint2.f = toThisVector.magnitude;
            startPoint2.ancestor = null;
            openList.Add(startPoint2);
        }
        while (openList.Count != 0)
        {
            AutoWayPoint loc = (AutoWayPoint)openList[0];
            // Success is tested only when the end node reaches the front of the list, not when it
            // is first discovered, so a cheaper route found in between can still replace its
            // ancestor.
            if (loc == endPoint)
            {
                return BuildPath(endPoint);
            }
            openList.RemoveAt(0);
            closedList.Add(loc);
            foreach (AutoWayPoint point in loc.connected)
            {
                if (closedList.Contains(point))
                {
                    continue;
                }
                toThisVector = point.transform.position - loc.transform.position;
                float newG = loc.g + toThisVector.magnitude;
                // A node already open is updated only if this route is cheaper; it is removed and
                // re-inserted so the list stays ordered by the new f.
                int index = openList.IndexOf(point);
                if (index != -1)
                {
                    if (newG < point.g)
                    {
                        point.g = newG;
                        point.f = point.g + point.h;
                        point.ancestor = loc;
                        openList.RemoveAt(index);
                        Insert(point);
                    }
                    continue;
                }
                // A newly discovered node gets its straight-line distance to the end as h and this
                // node as its ancestor.
                toThisVector = endPoint.transform.position - point.transform.position;
                point.g = newG;
                point.h = toThisVector.magnitude;
                point.f = point.g + point.h;
                point.ancestor = loc;
                Insert(point);
            }
        }
        // The open list emptied without reaching the end node, so no path exists from either
        // start.
        return null;
    }
}
