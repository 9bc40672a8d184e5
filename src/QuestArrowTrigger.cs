/*
 * Tells a QuestArrowPoints which point number the player has just reached when the player enters
 * this trigger.
 */
using System;
using UnityEngine;

public class QuestArrowTrigger : MonoBehaviour
{
    public int point;
    private QuestArrowPoints manager;
    private void Start()
    {
        // Prefers a manager on the parent object and falls back to the first one found in the
        // scene.
        if (base.transform.parent)
        {
            this.manager = base.transform.parent.GetComponent<QuestArrowPoints>();
        }
        if (this.manager == null)
        {
            this.manager = UnityEngine.Object.FindObjectOfType(typeof(QuestArrowPoints)) as QuestArrowPoints;
        }
    }

    private void OnTriggerEnter(Collider collider)
    {
        // Only colliders tagged Player advance the quest point.
        if (collider.tag == "Player")
        {
            this.manager.PointEntered(this.point);
        }
    }
}
