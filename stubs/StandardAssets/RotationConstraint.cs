// Replacement for Unity's Standard Assets (Mobile) RotationConstraint: a behaviour the game only refers to by its transform.
using UnityEngine;

public class RotationConstraint : MonoBehaviour
{
}
