/*
 * Turns an arrow toward the next quest point held by the scene's QuestArrowPoints, and shows or
 * hides its mesh. The mesh is visible only while both arrowEnabled and the level's LevelInfo flag
 * allow it. The public methods let other scripts toggle these at runtime.
 */
using System;
using UnityEngine;

public class QuestArrow : MonoBehaviour
{
    public CheckpointObject playerCheckpoints;
    public bool arrowEnabled=true;
    public bool levelUsesArrow = true;
    
    private QuestArrowPoints manager;
    private void Start()
    {
        this.manager = UnityEngine.Object.FindObjectOfType(typeof(QuestArrowPoints)) as QuestArrowPoints;
        // Overwrites the inspector value of levelUsesArrow with LevelInfo.usesQuestArrow, so a
        // LevelInfo must exist in the scene.
        this.levelUsesArrow = (UnityEngine.Object.FindObjectOfType(typeof(LevelInfo)) as LevelInfo).usesQuestArrow;
        if (!this.arrowEnabled || !this.levelUsesArrow)
        {
            base.GetComponent<MeshRenderer>().enabled = false;
        }
    }

    private void Update()
    {
        // The target is points[currentPoint + 1]; once currentPoint is the last index there is no
        // next point and the arrow stops turning.
        if (this.levelUsesArrow && ((this.manager != null) && (this.manager.currentPoint < (this.manager.points.Length - 1))))
        {
            // A Slerp factor of 3·deltaTime eases toward the target instead of snapping; at 60 fps
            // each frame covers about 5% of the remaining angle.
            base.transform.rotation = Quaternion.Slerp(base.transform.rotation, Quaternion.LookRotation(this.manager.points[this.manager.currentPoint + 1].position - base.transform.position), 3f * Time.deltaTime);
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawRay(base.transform.position, base.transform.forward);
    }

    public void EnableQuestArrow()
    {
        if (this.arrowEnabled && this.levelUsesArrow)
        {
            base.GetComponent<MeshRenderer>().enabled = true;
        }
    }

    /// <summary>
    /// Hides the mesh regardless of the flags, whereas EnableQuestArrow shows it only when both
    /// flags are set.
    /// </summary>
    public void DisableQuestArrow()
    {
        base.GetComponent<MeshRenderer>().enabled = false;
    }

    public void StopUsingArrow()
    {
        this.levelUsesArrow = false;
        this.arrowEnabled = false;
    }

    /// <summary>
    /// Sets both flags and shows the mesh in one call, undoing StopUsingArrow.
    /// </summary>
    public void StartUsingArrow()
    {
        this.levelUsesArrow = true;
        this.arrowEnabled = true;
        base.GetComponent<MeshRenderer>().enabled = true;
    }
}
