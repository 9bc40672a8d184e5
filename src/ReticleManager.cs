using UnityEngine;

/// <summary>
/// The aiming reticle on the HUD ("newGUI/Reticle"); the current weapon's reticle pieces sit under
/// it. While auto-lock finds a target the reticle hovers over it in the target colour; otherwise,
/// and in lock-on, it rests at its home spot in the middle of the screen.
/// </summary>
public class ReticleManager : MonoBehaviour {

	public WeaponManager2 weaponManager;
	public Color reticleColor = Color.white;
	public Color targetColor = Color.red;

	private Vector3 homePosition;
	private Camera uiCamera;

	void Awake () {
		// Taken in Awake because the player's Start already calls SetToLockon.
		homePosition = transform.localPosition;
	}

	void Start () {
		uiCamera = GameObject.Find("SpriteManagerCamera").GetComponent<Camera>();
	}

	/// <summary>
	/// Puts the reticle over target as cam sees it. A null target, or one behind the camera,
	/// sends it home.
	/// </summary>
	public void Hover(Camera cam, Transform target, WeaponManager2 weaponManager) {
		if (target != null) {
			Vector3 screenPoint = cam.WorldToScreenPoint(target.position);
			if (screenPoint.z > 0) {
				// Keep the reticle's own depth in front of the HUD camera.
				screenPoint.z = uiCamera.WorldToScreenPoint(transform.position).z;
				transform.position = uiCamera.ScreenToWorldPoint(screenPoint);
				weaponManager.SetReticlesColor(targetColor);
				return;
			}
		}
		transform.localPosition = homePosition;
		weaponManager.SetReticlesColor(reticleColor);
	}

	public void SetToReticle() {
		transform.localPosition = homePosition;
		weaponManager.SetReticlesColor(reticleColor);
	}

	/// <summary>
	/// The lock-on camera keeps the target in the middle, so the reticle sits home in the target
	/// colour.
	/// </summary>
	public void SetToLockon() {
		transform.localPosition = homePosition;
		weaponManager.SetReticlesColor(targetColor);
	}
}
