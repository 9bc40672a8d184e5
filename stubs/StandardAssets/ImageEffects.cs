// Replacement for Unity's Standard Assets image effects (GrayscaleEffect, MotionBlur, VortexEffect): camera behaviours that hold the settings the game sets and draw nothing.
using UnityEngine;

public class GrayscaleEffect : MonoBehaviour
{
}

public class MotionBlur : MonoBehaviour
{
}

public class VortexEffect : MonoBehaviour
{
	public float angle;
	public Vector2 radius;
}
