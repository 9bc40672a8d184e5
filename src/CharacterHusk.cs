using UnityEngine;

/// <summary>
/// A pooled dead body owned by MinionManager. SpawnBody puts it where the minion died; after
/// lifetime seconds, or on a checkpoint reset, it goes back to its parking slot for reuse.
/// </summary>
public class CharacterHusk : MonoBehaviour {

	public bool isActive;
	public float lifetime = 7;
	/// <summary>
	/// Which parking slot row this body returns to: minionCorpse, rocketCorpse or
	/// chaingunnerCorpse.
	/// </summary>
	public MinionManager.ObjectType resetType = MinionManager.ObjectType.minionCorpse;

	private int huskIndex;
	private float timeSpawned;
	private MinionManager manager;

	void Start () {
		manager = GameObject.Find("MinionManager").GetComponent<MinionManager>();
	}

	public void SetHuskIndex(int index) {
		huskIndex = index;
	}

	public void SpawnBody(Vector3 position, Quaternion rotation) {
		transform.position = position;
		transform.rotation = rotation;
		isActive = true;
		timeSpawned = Time.time;
	}

	void Update () {
		if (isActive && Time.time - timeSpawned > lifetime) {
			ResetBody();
		}
	}

	public void ResetToCheckpoint() {
		if (isActive) {
			ResetBody();
		}
	}

	void ResetBody() {
		animation.Stop();
		manager.ResetBody(transform, resetType, huskIndex);
		isActive = false;
	}
}
