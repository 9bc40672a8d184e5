/*
 * Records the object's starting pose and one pose per checkpoint transform when the scene starts,
 * then ResetObject moves it to the pose for CheckpointManager.currentCheckpoint or back to its
 * starting pose. Start may also destroy the object by comparing the current checkpoint with its
 * own checkpoint number.
 */
using UnityEngine;

public class CheckpointObject : MonoBehaviour {

	public int checkpoint;
	public Transform[] checkpointTransforms;
	/// <summary>
	/// Copied once in Start and indexed like checkpointTransforms, so later moves of those
	/// transforms are not picked up.
	/// </summary>
	private Vector3[] checkpointPositions;
	private Quaternion[] checkpointRotations;
	public bool persistent;
	private Vector3 spawnPointPosition;
	private Quaternion spawnPointRotation;
	public bool deleteIfPassed;
	public bool deleteIfNotPassed;
	public bool positional = true;

	void Start(){
		spawnPointPosition = transform.position;
		spawnPointRotation = transform.rotation;
		checkpointPositions = new Vector3[checkpointTransforms.Length];
		checkpointRotations = new Quaternion[checkpointTransforms.Length];
		for(int i=0;i<checkpointTransforms.Length;i++){
			if(checkpointTransforms[i] != null){
				checkpointPositions[i] = checkpointTransforms[i].position;
				checkpointRotations[i] = checkpointTransforms[i].rotation;
			}
		}
		// With checkpoint 2, deleteIfPassed destroys it once currentCheckpoint reaches 3, while
		// deleteIfNotPassed destroys it while currentCheckpoint is 2 or lower.
		if(deleteIfPassed && CheckpointManager.currentCheckpoint > checkpoint){
			Destroy (gameObject);
		}else if (deleteIfNotPassed && CheckpointManager.currentCheckpoint <= checkpoint){
			Destroy (gameObject);
		}
	}

	public void ResetObject(){
		// An index past the recorded poses falls back to the spawn pose.
		if(CheckpointManager.currentCheckpoint < checkpointPositions.Length){
			if(checkpointTransforms[CheckpointManager.currentCheckpoint] != null){
				transform.position = checkpointPositions[CheckpointManager.currentCheckpoint];
				transform.rotation = checkpointRotations[CheckpointManager.currentCheckpoint];
				BroadcastMessage("ResetToCheckpoint", SendMessageOptions.DontRequireReceiver);
			}else if(persistent){
				transform.position = spawnPointPosition;
				transform.rotation = spawnPointRotation;
				BroadcastMessage("ResetToCheckpoint", SendMessageOptions.DontRequireReceiver);
			}else{
				transform.position = spawnPointPosition;
				transform.rotation = spawnPointRotation;
				BroadcastMessage("ResetToCheckpoint", SendMessageOptions.DontRequireReceiver);
			}
		}else{
			transform.position = spawnPointPosition;
			transform.rotation = spawnPointRotation;
			BroadcastMessage("ResetToCheckpoint", SendMessageOptions.DontRequireReceiver);
		}

	}
}
