using UnityEngine;

/// <summary>
/// The points a character is worth when killed; 0 gives no points and no adrenaline.
/// </summary>
public class Scoring : MonoBehaviour
{
	public int baseScore;
}
