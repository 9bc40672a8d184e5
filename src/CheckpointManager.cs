using UnityEngine;

/// <summary>
/// The checkpoint the player has reached in the current level. The player sets it from the save
/// when a level starts, checkpoint triggers and bosses raise it, and -1 marks a level left for the
/// next one.
/// </summary>
public static class CheckpointManager
{
	public static int currentCheckpoint = 0;
}
