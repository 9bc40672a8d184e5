/*
 * Draws the path through pathNodes in lineColor in the scene view, using iTween's path gizmo, once
 * at least one node is assigned.
 */
using UnityEngine;

public class PathHelper : MonoBehaviour
{
    public Color lineColor;
    public Transform[] pathNodes;
    private void OnDrawGizmos()
    {
        if (pathNodes.Length > 0)
        {
            iTween.DrawPathGizmos(pathNodes, lineColor);
        }
    }
}
