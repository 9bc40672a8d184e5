/*
 * Creates a minion through MinionManager, copies this point's settings onto its MinionAI, and
 * activates it. Awake caches the shared player references and this point's checkpoint number. Init
 * creates a minion only when that checkpoint is at or beyond CheckpointManager.currentCheckpoint.
 * Creation and activation are separate steps: Init adds to spawnedObjects, and Spawn sends SpawnMe
 * to the active entries. Portal points instead activate their minion inside Init, and EnemyPortal
 * sets objectToSpawn before calling Init. Clear and ResetToCheckpoint destroy and rebuild the list
 * when a checkpoint reloads.
 */
using UnityEngine;
using System.Collections;

public class MinionSpawnPoint : MonoBehaviour
{
    public GameObject objectToSpawn;
    public ArrayList spawnedObjects = new ArrayList();
    public bool spawnInstantly = true;
    private MinionManager manager;
    public bool portalSpawner;
    /// <summary>
    /// Static, so the first Awake's lookup is shared by every spawn point.
    /// </summary>
    public static Transform playerTarget;
    public static GameObject player;
    public bool waitForPlayer;

    private int checkpoint;

    public GameObject objectToInform;

    public Transform overrideTarget;

    public bool initialMoveTo;
    public AutoWayPoint[] initialMovePoint;

    public AutoWayPoint defaultCoverPoint;

    public float moveAndBreakSpeed = 9.0f;

    /// <summary>
    /// Before reaching MinionAI, Init converts these cases to the plain ints 1 to 4.
    /// </summary>
    public enum LoopPath
    {
        MoveAndBreak = 1,
        Loop = 2,
        Reverse = 3,
        IgnoreMoveAndBreak = 4
    }

    public LoopPath loopType = LoopPath.MoveAndBreak;
    public bool ignorePlayerTilAllowed;

    public bool canDropPickup = true;

    public string minionName;

    public PlayMakerFSM onDeathFsm;

    public bool rocketDontStrafe;

    public bool chaingunCutsceneHomie;

    public bool fuckShitUp;

    public bool staticCoverMode;

    public bool seeker;

    public float seekDelay;

    public float rocketEngageRange = 60.0f;

    private void Awake()
    {
        if (!playerTarget)
            playerTarget = GameObject.FindWithTag("PlayerTarget").transform;
        if (!player)
            player = GameObject.Find("Player");

        manager = GameObject.Find("MinionManager").GetComponent<MinionManager>();

        // Requires a CheckpointObject on the same GameObject.
        checkpoint = GetComponent<CheckpointObject>().checkpoint;
    }

    private void Start()
    {
        if (spawnInstantly)
        {
            Init();
        }
    }

    public void Init()
    {
        // Keeps only the yaw, so the minion is spawned upright.
        transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
        // Example: a point tied to checkpoint 2 spawns nothing once currentCheckpoint is 3.
        if (checkpoint >= CheckpointManager.currentCheckpoint)
        {
            // Null means the manager had no minion to give; the else branch below logs that case.
            GameObject mini = manager.SpawnMinion(objectToSpawn, transform.position, transform.localEulerAngles);

            if (mini != null)
            {
                bool isChainMinion = mini.GetComponent<MinionAI>().type == MinionAI.MinionType.Chaingunner;

                if (minionName != string.Empty)
                    mini.name = minionName;

                Muse.Log(mini.name);

                if (onDeathFsm)
                    mini.GetComponent<MinionAI>().onDeathFsm = onDeathFsm;

                if (waitForPlayer)
                    mini.GetComponent<MinionAI>().waitForPlayer = true;

                if (rocketDontStrafe)
                    mini.GetComponent<MinionAI>().rocketDontStrafe = true;

                // The minion gets static cover only when staticCoverMode is set and
                // rocketDontStrafe is not. Every other combination writes false.
                if (staticCoverMode)
                {
                    if (!rocketDontStrafe)
                    {
                        mini.GetComponent<MinionAI>().staticCoverMode = true;
                    }
                    else
                    {
                        mini.GetComponent<MinionAI>().staticCoverMode = false;
                    }
                }
                else if (!staticCoverMode)
                {
                    mini.GetComponent<MinionAI>().staticCoverMode = false;
                }

                // This tests the spawn point's flag, so with both staticCoverMode and
                // rocketDontStrafe set, the cover point is still given even though static cover
                // was turned off.
                if (staticCoverMode && defaultCoverPoint != null)
                {
                    mini.GetComponent<MinionAI>().SetCoverPoint(defaultCoverPoint);
                }
                else
                {
                    mini.GetComponent<MinionAI>().SetCoverPoint(null);
                }

                // Any loopType other than the first three cases becomes 4.
                int loopTypeValue = 0;
                if (loopType == LoopPath.MoveAndBreak)
                {
                    loopTypeValue = 1;
                }
                else if (loopType == LoopPath.Loop)
                {
                    loopTypeValue = 2;
                }
                else if (loopType == LoopPath.Reverse)
                {
                    loopTypeValue = 3;
                }
                else
                {
                    loopTypeValue = 4;
                }

                // The initial path, loop type, ignorePlayerTilAllowed and speed are only copied
                // when a move is requested. Otherwise the minion keeps its prefab values.
                if (initialMoveTo && initialMovePoint != null)
                {
                    mini.GetComponent<MinionAI>().initialMoveTo = true;
                    mini.GetComponent<MinionAI>().initialMovePoint = initialMovePoint;
                    mini.GetComponent<MinionAI>().loopType = loopTypeValue;
                    mini.GetComponent<MinionAI>().ignorePlayerTilAllowed = ignorePlayerTilAllowed;
                    mini.GetComponent<MinionAI>().moveAndBreakSpeed = moveAndBreakSpeed;
                }

                mini.GetComponent<MinionAI>().rocketRange = rocketEngageRange;

                mini.GetComponent<MinionAI>().fuckShitUp = fuckShitUp;

                // Only written when true, so a false here leaves the prefab's seeker settings
                // unchanged.
                if (seeker)
                {
                    mini.GetComponent<MinionAI>().seeker = seeker;
                    mini.GetComponent<MinionAI>().seekDelay = seekDelay;
                }

                mini.GetComponent<MinionAI>().canDropPickup = canDropPickup;

                mini.GetComponent<MinionAI>().Initialize(transform.position, transform.rotation);

                // Falls back to the shared player objects unless overrideTarget is set.
                mini.GetComponent<MinionAI>().target = overrideTarget != null ? overrideTarget : playerTarget;
                mini.GetComponent<MinionAI>().player = overrideTarget != null ? overrideTarget.gameObject : player;

                // CharacterController.Move stops at collisions, so this lowers the minion by at
                // most 2 units onto whatever is below.
                mini.GetComponent<CharacterController>().Move(Vector3.down * 2);

                // Chaingunner minions must also carry a ChaingunMinion component.
                if (isChainMinion)
                {
                    mini.GetComponent<ChaingunMinion>().cutsceneHomie = chaingunCutsceneHomie;
                }

                spawnedObjects.Add(mini);

                if (objectToInform)
                {
                    // DontRequireReceiver means objectToInform does not have to implement
                    // SpawnInform.
                    objectToInform.SendMessage("SpawnInform", mini, SendMessageOptions.DontRequireReceiver);
                }
            }
            else
            {
                Muse.Log(gameObject.name + " didn't get spawned cause minion manager ran out of dudes!!!");
            }

            // A portal point activates only the minion just made. An instant point calls Spawn,
            // which activates every active entry in the list.
            if (portalSpawner)
            {
                if (mini != null)
                    mini.GetComponent<MinionAI>().SpawnMe();
            }
            else if (spawnInstantly && checkpoint >= CheckpointManager.currentCheckpoint)
            {
                Spawn();
            }
        }

    }
    
    public void Spawn()
    {
        foreach (GameObject o in spawnedObjects)
        {
            // Only entries whose MinionAI reports isActive receive SpawnMe.
            if (o != null && o.GetComponent<MinionAI>().isActive)
            {
                o.SendMessage("SpawnMe");
            }
        }
    }

    public void LobbySpawn()
    {
        Init();
        Spawn();
    }

    public void Clear()
    {
        // Minions destroyed elsewhere test as null and are skipped before the list is emptied.
        for (int i = 0; i < spawnedObjects.Count; i++)
        {
            if (spawnedObjects[i] != null)
            {
                GameObject o = spawnedObjects[i] as GameObject;
                Destroy(o.gameObject);
            }
        }
        spawnedObjects.Clear();
    }

    public void ResetToCheckpoint()
    {
        Clear();
        if (checkpoint >= CheckpointManager.currentCheckpoint)
        {
            Init();
        }
        // For a non-portal instant point that passed the checkpoint test, Spawn already ran inside
        // Init, so each active minion gets SpawnMe twice.
        if (spawnInstantly)
        {
            Spawn();
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "minionSpawn.png");
        Gizmos.color = Color.red;
        Gizmos.DrawRay(transform.position, transform.forward);
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        // Draws a line to the first move point, then links each point to the next; the guard keeps
        // i + 1 inside the array.
        if (initialMovePoint.Length > 0)
        {
            Gizmos.DrawLine(transform.position, initialMovePoint[0].transform.position);
            for (int i = 0; i < initialMovePoint.Length; i++)
            {
                if (i != initialMovePoint.Length - 1)
                {
                    Gizmos.DrawLine(initialMovePoint[i].transform.position, initialMovePoint[i + 1].transform.position);
                }
            }
        }
    }
}
