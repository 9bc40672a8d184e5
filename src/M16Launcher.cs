/*
 * Grenade-launcher mode that fires one grenade per press. Shoot spawns the projectile at the
 * barrel, takes one from weaponManager.grenadeCount unless infiniteAmmo is set, and sets
 * holdingFire so a held trigger cannot refire. Update clears holdingFire once both the on-screen
 * button and Fire1 are released. It starts one reload after timeBetweenShots, tracked by
 * hasReloadedThisShot, and shows the grenade count.
 */
using UnityEngine;

public class M16Launcher : Weapon {
	public MeshRenderer launcherAttachment;
	public bool holdingFire;
	private bool hasReloadedThisShot = true;
	// Use this for initialization
	void Start () {
		weaponManager = (WeaponManager2)FindObjectOfType(typeof(WeaponManager2));
	}
	
	// Update is called once per frame
	void Update () {
		if(holdingFire && weaponManager.fireButton.controlState == UIButton.CONTROL_STATE.NORMAL && Input.GetAxis("Fire1") == 0 && isCurrent){
			holdingFire = false;			
			weaponManager.firing = false;
		}else if(holdingFire){
			weaponManager.firing = false;
		}

		if(cancelReload && isCurrent){
			reloading = true;
			weaponManager.reloading = true;
			cancelReload = false;
			startedReloadTime = Time.time;
			hasReloadedThisShot = true;
		}

		// hasReloadedThisShot is cleared by each shot, so this reload runs once per shot after the
		// interval passes.
		if((Time.time - lastShootTime) > timeBetweenShots && hasReloadedThisShot == false && isCurrent){
			reloading = true;
			weaponManager.reloading = true;
			hasReloadedThisShot = true;
			startedReloadTime = Time.time;
		}

		if(isCurrent && reloading){
			weaponManager.ammoCount.text = "RELoAD";
			
			if(Time.time - startedReloadTime > reloadTime){
				reloading = false;
				weaponManager.reloading = false;
			}
		}

		if(isCurrent){
			if(!reloading)
				weaponManager.ammoCount.text = weaponManager.grenadeCount.ToString();
			launcherAttachment.enabled = true;
		}else if(weaponManager.currentWeapon == 1){
			launcherAttachment.enabled = true;
		}else{
			launcherAttachment.enabled = false;
		}
	}

	public override void Shoot(bool isButtonDown){
		if(weaponManager.grenadeCount != 0 && !holdingFire && (Time.time - lastShootTime) > timeBetweenShots){
				weaponManager.firing = true;
		}else{
			weaponManager.firing = false;
		}
		if(weaponManager.grenadeCount != 0 && (Time.time - lastShootTime) > timeBetweenShots && !holdingFire){
			if(!infiniteAmmo)
				weaponManager.grenadeCount --;
			weaponManager.player.fireOneShot = true;
			GameObject newObject = (GameObject)Instantiate(projectile, barrelLocation.position, barrelLocation.rotation);
			newObject.transform.position = barrelLocation.position;
			newObject.transform.rotation = barrelLocation.rotation;
			// Tilts the shell 2 degrees upward before any lock-on aim and spread are applied.
			newObject.transform.Rotate(-2, 0, 0);
			// Keeps the new shell from colliding with the player it is fired from.
			Physics.IgnoreCollision(newObject.collider, GameObject.Find("Player").collider);
			if(weaponManager.player.lockonObject != null){
				newObject.transform.LookAt(weaponManager.player.lockonObject.centerTarget);
			}
			// Adds random pitch and yaw within plus or minus half the cone, in degrees.
			newObject.transform.Rotate(Random.Range(-cone/2, cone/2), Random.Range(-cone/2, cone/2), 0);
			
			audio.clip = fireSound;
			audio.Play();
			holdingFire = true;
			lastShootTime = Time.time;
			hasReloadedThisShot = false;
		}
	}

	/// <summary>
	/// Does nothing; this weapon's reloads start from the post-shot timer in Update.
	/// </summary>
	public override void Reload(){
	}

	public override void CancelReload(){
		// Acts only when a post-shot reload is pending or running; the cancelReload flag makes
		// Update restart that reload from scratch when the launcher is current.
		if(hasReloadedThisShot == false || reloading){
			reloading = false;
			weaponManager.reloading = false;
			cancelReload = true;
		}
	}
}
