/*
 * Per-level settings set on a component in each level scene: ids, names, spawn point and
 * checkpoints, score thresholds, starting weapons and camera behaviour. On Awake it resets
 * per-player achievement tracking and writes the level's par time into the scoreboard text.
 */
using UnityEngine;

public class LevelInfo : MonoBehaviour
{
	public int levelID;

	public string gameCenterId;

	public string openFeintId;

	public string fileName;

	public string properName;

	public bool usesQuestArrow;

	public AudioClip footstepSound;

	public Transform spawnPoint;

	public Transform[] checkpoints;

	public QuestArrowPoints questArrowPoints;

	public int parTime;

	public int silverScore;

	public int goldScore;

	public int platinumScore;

	public bool[] defaultWeapons;

	public int startWeapon;

	public bool grenadesAvailable;

	public bool usesScoring = true;

	public bool startWithCutscene;

	public float cameraGoesUpThisMuchOnDeath = 4f;

	private void Awake()
	{
		ChievoManager.InitOnPlayerStart();
		// Needs an active object named "Scoreboard" that has a Scoreboard component.
		// GameObject.Find returns null otherwise and this line throws.
		GameObject.Find("Scoreboard").GetComponent<Scoreboard>().totalTimeDescription.text = "TOTAL TIME|PAR " + Scoreboard.SecondsToTime(parTime);
	}
}
