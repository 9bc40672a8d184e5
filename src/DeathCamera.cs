using UnityEngine;
using System.Collections;

/// <summary>
/// The camera the player hands over to on death. It takes the player camera's place, drifts up and
/// back while looking down at the body, then counts the death and reloads the level; the player's
/// Awake puts him back at the last saved checkpoint.
/// </summary>
public class DeathCamera : MonoBehaviour {

	public float riseSpeed = 1.5f;
	public float pullBackSpeed = 1.0f;
	public float restartDelay = 3.0f;

	private PlayerRelativeControlDSLockon player;
	private bool started;

	/// <summary>
	/// The player calls this every frame while dead; only the first call counts.
	/// </summary>
	public void Init() {
		if (started) {
			return;
		}
		started = true;
		player = GameObject.Find("Player").GetComponent<PlayerRelativeControlDSLockon>();
		transform.position = player.myCamera.transform.position;
		transform.rotation = player.myCamera.transform.rotation;
		StartCoroutine(RestartLevel());
	}

	void LateUpdate () {
		if (started) {
			Vector3 away = transform.position - player.transform.position;
			away.y = 0;
			transform.position += (Vector3.up * riseSpeed + away.normalized * pullBackSpeed) * Time.deltaTime;
			transform.LookAt(player.transform.position);
		}
	}

	IEnumerator RestartLevel() {
		yield return new WaitForSeconds(restartDelay);
		ScoringManager.deathsThisLevel++;
		P31Prefs.SetInt("DeathsThisLevel", ScoringManager.deathsThisLevel);
		LevelTransition.LoadLevel(Application.loadedLevelName);
	}
}
