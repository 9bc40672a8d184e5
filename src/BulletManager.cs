using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Every gun shot in the game goes through here (the object named "BulletManager"). A shot is a
/// hitscan: one ray from the barrel decides what is hit, and a pooled TracerBullet flies along it
/// for show. The callers use this object's transform as a scratch pose to aim each shot.
/// </summary>
public class BulletManager : MonoBehaviour {

	public TracerBullet tracerPrefab;
	public int maxTracers = 30;
	public float range = 200f;

	// Tracers are not parented here, because the callers move this transform on every shot.
	private List<TracerBullet> tracers = new List<TracerBullet>();

	// Player shots skip layers 2 and 19, like HitscanBullet. Enemy shots skip the layers the
	// minions' line-of-sight test skips (2, 10, 19, 24, 29), so they land where the shooter saw
	// the player.
	private const int playerMask = ~((1 << 2) | (1 << 19));
	private const int enemyMask = ~((1 << 2) | (1 << 10) | (1 << 19) | (1 << 24) | (1 << 29));

	/// <summary>
	/// Euler angles for Transform.Rotate that turn the forward axis by up to coneAngle degrees, in
	/// a random direction, spread evenly over the cone's cross-section.
	/// </summary>
	public static Vector3 RandomCone(float coneAngle) {
		float angle = coneAngle * Mathf.Sqrt(Random.value);
		float around = Random.Range(0f, 360f) * Mathf.Deg2Rad;
		return new Vector3(angle * Mathf.Sin(around), angle * Mathf.Cos(around), 0f);
	}

	void Update () {
		for (int i = 0; i < tracers.Count; i++) {
			if (tracers[i].inPlay) {
				tracers[i].CalledUpdate();
			}
		}
	}

	public void SpawnBullet(Vector3 position, Vector3 direction, float tracerLength, float damage, float fallOffDistance, float multiplierBonus, bool isEnemy) {
		SpawnBullet(position, direction, tracerLength, damage, fallOffDistance, multiplierBonus, isEnemy, false);
	}

	/// <summary>
	/// Player shots damage "baddudes" with HitscanBullet's rule: the closer the target (3 units
	/// to fallOffDistance), the more of multiplierBonus is added, plus a random 0..bonus. Enemy
	/// shots deal their flat damage to the player, or to a "baddudes" in the way, marked as an
	/// enemy attack so that kill scores nothing. isShotgun marks the target as shotgun-hit for
	/// its death animation.
	/// </summary>
	public void SpawnBullet(Vector3 position, Vector3 direction, float tracerLength, float damage, float fallOffDistance, float multiplierBonus, bool isEnemy, bool isShotgun) {
		TracerBullet tracer = GetFreeTracer();
		if (tracer != null) {
			tracer.Initialize(position, direction, tracerLength);
		}

		RaycastHit hit;
		if (!Physics.Raycast(position, direction, out hit, range, isEnemy ? enemyMask : playerMask)) {
			return;
		}
		GameObject target = hit.transform.gameObject;
		HPCharacter hp = target.GetComponent<HPCharacter>();

		if (!isEnemy) {
			if (target.tag != "baddudes") {
				return;
			}
			float distance = Mathf.Clamp(Vector3.Distance(position, hit.point), 3, fallOffDistance);
			distance -= 3;
			distance = (fallOffDistance - 3) - distance;
			distance /= fallOffDistance - 3;
			damage += Mathf.RoundToInt(distance * multiplierBonus);
			damage += Random.Range(0, Mathf.RoundToInt(multiplierBonus) + 1);

			if (hp != null) {
				hp.wasShotgunHit = isShotgun;
			}
			target.BroadcastMessage("ApplyDamage", damage);
			target.BroadcastMessage("SpawnParticle", hit.point, SendMessageOptions.DontRequireReceiver);
		}
		else if (hp != null && (target.tag == "Player" || target.tag == "baddudes")) {
			if (hp.isCharacterHero) {
				hp.SetHitDirection(position);
			}
			hp.ApplyDamage(damage, true);
			hp.SpawnParticle(hit.point);
		}
	}

	/// <summary>
	/// The pool grows up to maxTracers; past that a shot simply has no tracer.
	/// </summary>
	TracerBullet GetFreeTracer() {
		for (int i = 0; i < tracers.Count; i++) {
			if (!tracers[i].inPlay) {
				return tracers[i];
			}
		}
		if (tracerPrefab == null || tracers.Count >= maxTracers) {
			return null;
		}
		TracerBullet tracer = (TracerBullet)Instantiate(tracerPrefab, Vector3.zero, Quaternion.identity);
		tracer.name = "Tracer" + tracers.Count;
		tracers.Add(tracer);
		return tracer;
	}
}
