using UnityEngine;

/// <summary>
/// Layer numbers the enemies' navigation and sight tests leave out of their masks.
/// </summary>
public class GenericEnemyAI : MonoBehaviour
{
	// Volumes that keep minions from spawning; every ray in the game passes through them.
	public const int LAYER_CANT_SPAWN_MINION = 19;
	// Geometry minions may not stand on; it still blocks bullets and sight.
	public const int LAYER_CANT_WALK_ON = 23;
	// The minions themselves; their sight lines pass through each other.
	public const int LAYER_MINIONS = 24;
	// Loose props and bodies; tracers, grenades and sight lines pass through them.
	public const int LAYER_OBJECTS = 29;
}
