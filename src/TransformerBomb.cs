/*
 * When SplodeyShockyDeath is called, it pushes every rigidbody inside maxExplosionRadius, sends
 * TransformerWentBoom to each collider found, spawns the effect prefab at splodeySpot and destroys
 * itself.
 */
using UnityEngine;

public class TransformerBomb : MonoBehaviour{

public GameObject splodeyShockyPrefab;
public Transform splodeySpot;
public GameObject sparks;
public float maxExplosionRadius = 5.0f;
public GameObject theBrainGoesHere;

public void SplodeyShockyDeath () {
sparks.SetActiveRecursively(false);
Collider[] objectsInRange = Physics.OverlapSphere (transform.position, maxExplosionRadius);
foreach (Collider collider in objectsInRange) {
if (!collider)
continue;
if (collider.rigidbody){
// Force 100 over radius 10 with upward modifier 3 lifts the pushed bodies.
collider.rigidbody.AddExplosionForce (100, transform.position, 10, 3.0f);
}
// DontRequireReceiver lets colliders with no handler pass quietly.
collider.collider.SendMessage ("TransformerWentBoom", SendMessageOptions.DontRequireReceiver);
}
Instantiate(splodeyShockyPrefab, splodeySpot.position, Quaternion.identity);
Destroy(this.gameObject);
}

void OnDrawGizmos(){
	Color color = new Color(0.1f, 0.1f, 0.7f, 0.5f);
	Gizmos.color = color;
	Gizmos.DrawSphere (splodeySpot.position, maxExplosionRadius);


}

}
