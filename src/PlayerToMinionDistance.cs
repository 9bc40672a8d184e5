/*
 * Keeps a reference to the object named Player and to the minion passed to SpawnInform.
 */
using UnityEngine;

public class PlayerToMinionDistance : MonoBehaviour
{
    private GameObject minion;
    private GameObject player;
    private void SpawnInform(GameObject m)
    {
        this.player = GameObject.Find("Player");
        this.minion = m;
    }
}
