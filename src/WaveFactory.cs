using UnityEngine;

public class WaveFactory : MonoBehaviour {

	public MinionSpawnPoint spawnPointPrefab;
	
	public SpawnPointCluster[] clusters;
	
	/// <summary>
	/// Serializable so each cluster's spawn locations and settings can be edited in the inspector.
	/// </summary>
	[System.Serializable]
	public class SpawnPointCluster{
		public Transform[] spawnLocations;
		public MinionSpawnPoint[] spawnSettings;
	}
	
	public int maximumBrosToSpawn;
	public float delayBetweenSpawns;
	
	// Use this for initialization
	void Start () {
	}
		
	// Update is called once per frame
	void Update () {
	}
}
