/*
 * Instantiates a LaserOrb at this transform, gives it the entry and patrol paths and the death
 * FSM, then calls EntryPathEnter on it. Every orb is kept in spawnedObjects so Clear can destroy
 * it. ResetToCheckpoint clears the list and spawns again when spawnInstantly is set.
 */
using UnityEngine;
using System.Collections;

public class LaserbotSpawnPoint : MonoBehaviour
{
    public LaserOrb objectToSpawn;
    public ArrayList spawnedObjects = new ArrayList();
    public bool spawnInstantly = true;
    public UnityEngine.Transform miniBossLocation;

    public Transform[] entryPathPoints;
    public AutoWayPoint[] patrolPathPoints;

    public string laserbotName;
    public PlayMakerFSM onDeathFsm;

    public bool followEntryPath = true;

    private void Start()
    {
        if (spawnInstantly)
        {
            Spawn();
        }
    }

    /// <summary>
    /// Spawns the object.
    /// </summary>
    public void Spawn()
    {
        LaserOrb orb = (LaserOrb)Instantiate(objectToSpawn, transform.position, transform.rotation);
        spawnedObjects.Add(orb);
        orb.pathPoints = patrolPathPoints;
        orb.entryPathPoints = entryPathPoints;
        orb.followEntryPath = followEntryPath;
        orb.EntryPathEnter();
        orb.onDeathFsm = onDeathFsm;

        // An empty laserbotName keeps the name Instantiate gave the clone.
        if (laserbotName != string.Empty)
            orb.name = laserbotName;
    }

    public void Clear()
    {
        for (int i = 0; i < spawnedObjects.Count; i++)
        {
			LaserOrb orb = spawnedObjects[i] as LaserOrb;
			// Orbs destroyed elsewhere compare equal to null under Unity's equality and are
			// skipped.
			if (orb != null)
			{
				Muse.Log ("wawawewa " + orb.name);
				Destroy(orb.gameObject);
			}
        }
        // The list is emptied even for entries that were skipped.
        spawnedObjects.Clear();
    }

    public void ResetToCheckpoint()
    {
        Clear();
        if (spawnInstantly)
        {
            Spawn();
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "laserSpawn.png");
        // The entry path is drawn only when it has at least two points.
        if (entryPathPoints.Length > 1)
            iTween.DrawPath(entryPathPoints, Color.blue);

    }
}
