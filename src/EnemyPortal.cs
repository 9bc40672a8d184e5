/*
 * Runs a portal that primes its MinionSpawnPoint with a regular or rocket minion prefab and plays
 * a particle effect. Only when that effect ends does it call Init to actually create the minion.
 * SpawnEnemy and the iTween callback ParticlesDone form a two-step sequence guarded by
 * spawningEnemy, so each portal handles one spawn at a time. The player and minion manager
 * references are static and shared by every portal.
 */
using UnityEngine;
using System.Collections;

public class EnemyPortal : MonoBehaviour
{
    public bool isRocketMinion;
    private MinionSpawnPoint minionSpawnPoint;
    private static MinionManager minionManager;
    // prefabs
    public GameObject regularMinion;
    public GameObject rocketMinion;

    public float spawnInterval;
    private float lastSpawn;
    private static PlayerRelativeControlDSLockon player;

    // particles to spawn
    public GameObject[] spawnParticles;
    public GameObject particlePrefab;

    public bool spawningEnemy = false;

    private void Start()
    {
        // Found once by name, which requires scene objects named Player and MinionManager.
        if (!player)
        {
            player = GameObject.Find("Player").GetComponent<PlayerRelativeControlDSLockon>();
        }
        if (!minionManager)
        {
            minionManager = GameObject.Find("MinionManager").GetComponent<MinionManager>();
        }
        minionSpawnPoint = GetComponent<MinionSpawnPoint>();
    }

    public bool SpawnEnemy()
    {
        if (spawningEnemy) return false;
        // && binds tighter than ||. The spawn is refused when the player is within 3 units, or
        // when less than spawnInterval seconds have passed since the last spawn. The cooldown is
        // skipped while Time.time is still below spawnInterval, so lastSpawn starting at 0 doesn't
        // block early spawns.
        if (Vector3.Distance(transform.position, player.transform.position) < 3f ||
            Time.time - lastSpawn < spawnInterval && Time.time > spawnInterval) return false;
        // Also refuses while any minion stands within 1.5 units of the portal.
        if (minionManager.AreMinionsNearPoint(transform.position, 1.5f)) return false;

        if (isRocketMinion)
        {
            minionSpawnPoint.objectToSpawn = rocketMinion;
        }
        else
        {
            minionSpawnPoint.objectToSpawn = regularMinion;
        }
        spawningEnemy = true;
        SpawnParticles();
        // The collider is on only while the effect plays; ParticlesDone turns it off again.
        collider.enabled = true;
        return true;
    }

    public void EnablePortalVisibility(bool visible)
    {
        renderer.enabled = visible;
    }

    void SpawnParticles()
    {
        Hashtable args = new Hashtable();
        args.Add("position", Vector3.zero);
        args.Add("islocal", true);
        args.Add("easetype", iTween.EaseType.easeInExpo);
        args.Add("time", 1);
        // After the first particle's one-second move to its local origin, iTween calls
        // ParticlesDone on this object.
        args.Add("oncomplete", "ParticlesDone");
        args.Add("oncompletetarget", gameObject);

        Instantiate(particlePrefab,transform.position,transform.rotation);

        iTween.MoveTo(spawnParticles[0].gameObject, args);
    }

    public void ParticlesDone()
    {
        spawningEnemy = false;
        collider.enabled = false;
        minionSpawnPoint.Init();
        // The cooldown starts when the minion is created, not when SpawnEnemy was accepted.
        lastSpawn = Time.time;
        foreach (GameObject particle in spawnParticles)
        {
            iTween.Stop(particle);
            particle.renderer.enabled = false;
        }
    }
}
