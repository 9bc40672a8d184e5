using UnityEngine;

/// <summary>
/// Marks a bullet-hole decal prefab (HitscanBullet.hole). The decal has no behaviour of its own.
/// </summary>
public class BulletHole : MonoBehaviour {
}
