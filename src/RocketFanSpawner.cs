/*
 * SpawnCoroutine creates count copies of rocket at this transform, one every spawnInterval
 * seconds, and then forces a garbage collection.
 */
using UnityEngine;
using System.Collections;

public class RocketFanSpawner: MonoBehaviour {
	
	public GameObject rocket;
	
	public float spawnInterval;
	public int count;
	
	// Use this for initialization
	void Start () {
	
	}
	
	public void Spawn(){
	}
	
	IEnumerator SpawnCoroutine(){
		int i = 0;
		while(i < count){
			GameObject spawnedRocket = (GameObject)Instantiate(rocket, transform.position, transform.rotation);
			// Pitch is jittered by ±30 degrees, yaw is replaced by a random 0–360, and roll is
			// kept.
			spawnedRocket.transform.localEulerAngles = new Vector3(spawnedRocket.transform.localEulerAngles.x + Random.Range(-30.0f, 30.0f), Random.Range(0.0f, 360.0f), spawnedRocket.transform.localEulerAngles.z);
			yield return new WaitForSeconds(spawnInterval);
			i++;
		}
		
		System.GC.Collect();
		yield return 0;
		
	}
	
}
