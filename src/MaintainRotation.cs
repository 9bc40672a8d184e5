/*
 * Each LateUpdate reapplies the world rotation captured at Start, cancelling rotation from
 * parents.
 */
using UnityEngine;

public class MaintainRotation: MonoBehaviour
{
    Quaternion myRot;

    void Start()
    {
        myRot = transform.rotation;
    }

    void LateUpdate()
    {
        transform.rotation = myRot;
    }
}
