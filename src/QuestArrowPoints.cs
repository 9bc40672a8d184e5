/*
 * Holds the ordered quest points and the index of the last one the player reached; the arrow aims
 * at the point after currentPoint.
 */
using UnityEngine;

public class QuestArrowPoints : MonoBehaviour
{
    public Transform[] points;
    public int currentPoint;
    private void OnDrawGizmosSelected()
    {
        // When selected in the editor, draws green lines between consecutive points; at least two
        // are needed.
        if (this.points.Length > 1)
        {
            for (int i = 0; i < (this.points.Length - 1); i++)
            {
                Debug.DrawLine(this.points[i].position, this.points[i + 1].position, Color.green);
            }
        }
    }

    public void PointEntered(int myPoint)
    {
        this.currentPoint = myPoint;
    }
}
