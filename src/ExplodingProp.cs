/*
 * Spawns the explosion prefab at this object's pose, then destroys this object.
 */
using UnityEngine;

public class ExplodingProp : MonoBehaviour
{

    public GameObject explosion;
    
    public void ExplodeProp()
    {
        Instantiate(explosion, transform.position, transform.rotation);
        Destroy(gameObject);
    }
}
