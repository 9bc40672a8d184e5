// Replacement for the MobileBloom image effect: a camera behaviour that holds the bloom settings the game sets and draws nothing.
using UnityEngine;

public class MobileBloom : MonoBehaviour
{
	public float intensity;
	public float colorMixBlend;
	public float agonyTint;
}
