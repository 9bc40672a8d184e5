/*
 * Automatic rifle built on Weapon. Start pulls damage, clip, reserve, spread and reload time from
 * the upgrade tables. Shoot runs while the trigger is held and fires at most one bullet per
 * timeBetweenShots through the shared BulletManager. Update shows the ammo text, starts a reload
 * when the clip is empty, completes reloads and shrinks the crosshair. Firing and reload state are
 * mirrored into WeaponManager2's firing and reloading flags.
 */
using UnityEngine;

public class M16 : Weapon {
	public int upgradeLevel;
	public MeshRenderer grenadeAttachment;
	private int lastMuzzleFrame;
	public ParticleEmitter bulletCasings;

	private float extent;
	// Use this for initialization
	void Start () {

		weaponManager = (WeaponManager2)FindObjectOfType(typeof(WeaponManager2));
		baseDamage *= UpgradeManager.m16DamageValues[UpgradeManager.m16DamageLevel];
		multiplierBonus *= UpgradeManager.m16DamageValues[UpgradeManager.m16DamageLevel];
		clipSize = UpgradeManager.m16ClipSizeValues[UpgradeManager.m16ClipSizeLevel];
		leftInClip = clipSize;
		maxAmmo = UpgradeManager.m16MaxAmmoValues[UpgradeManager.m16MaxAmmoLevel];
		currentAmmo = maxAmmo;
		cone = UpgradeManager.m16FireConeValues[UpgradeManager.m16FireConeLevel];

		reloadTime *= UpgradeManager.m16ReloadTimeValues[UpgradeManager.m16ReloadTimeLevel];
	}
	
	// Update is called once per frame
	void Update () {
		if(isCurrent){
			grenadeAttachment.enabled = true;
		}
		// The flash is turned off on any frame after the one it was shown in, so each shot lights
		// it for a single frame.
		if(isCurrent && Time.frameCount > lastMuzzleFrame){
			SetMuzzleFlash(false);
		}

		// When idle with ammo left, this stops the casings and the looping fire sound; when fully
		// empty it is skipped, so the empty click is not cut off.
		if(weaponManager.firing == false && reloading == false){
			if(currentAmmo != 0 || leftInClip != 0){
				bulletCasings.emit = false;
				audio.Stop();
			}
		}

		if(isCurrent && !reloading){
			weaponManager.ammoCount.text = leftInClip.ToString() + "/" + currentAmmo.ToString();
		}

		// Starts the automatic reload when the clip runs dry and reserve ammo remains.
		if(leftInClip == 0 && currentAmmo != 0 && !reloading && isCurrent){
			reloading = true;
			weaponManager.reloading = true;
			startedReloadTime = Time.time;
			audio.loop = false;
			audio.clip = emptySound;
			audio.PlayOneShot(reloadSound);
		}

		// CancelReload sets this flag, and the next Update where the rifle is current restarts the
		// reload timer from now.
		if(cancelReload && isCurrent){
			reloading = true;
			weaponManager.reloading = true;
			cancelReload = false;
			startedReloadTime = Time.time;
		}

		if(reloading && isCurrent){
			weaponManager.ammoCount.text = "RELoAD";

			if(Time.time - startedReloadTime > reloadTime){
				reloading = false;
				weaponManager.reloading = false;

				// Example with clipSize 30: a reserve of 50 leaves 30 in the clip and 20 in
				// reserve; a reserve of 12 leaves 12 in the clip and 0 in reserve.
				if(currentAmmo >= clipSize){
					leftInClip = clipSize;
					currentAmmo -= clipSize;
				}else{
					leftInClip = currentAmmo;
					currentAmmo = 0;
				}
			}
		}

		if(currentAmmo == 0 && leftInClip == 0 && isCurrent){
			weaponManager.ammoCount.text = "EMPTY";
		}

		// Each shot sets the spread to 9, and it decays at 30 units per second, so it returns to 0
		// after 0.3 seconds without firing.
		extent = Mathf.Clamp(extent - Time.deltaTime * 30, 0, 9);
		if(isCurrent){
			// The right reticle's x stands in for all four, so positions are only rewritten when
			// the spread has changed.
			if(reticles[2].transform.localPosition.x != extent){
				reticles[0].transform.localPosition = new Vector3(0, -extent, 0);
				reticles[1].transform.localPosition = new Vector3(-extent, 0, 0);
				reticles[2].transform.localPosition = new Vector3(extent, 0, 0);
				reticles[3].transform.localPosition = new Vector3(0, extent, 0);
			}
		}
	}

	public override void Shoot(bool isButtonDown){
		if(leftInClip != 0){
			weaponManager.firing = true;
			bulletCasings.emit = true;
			
			
		}else{
			bulletCasings.emit = false;
			weaponManager.firing = false;
			SetMuzzleFlash(false);
		}

		if(leftInClip == 0 && currentAmmo == 0 && audio.isPlaying == false){
			audio.loop = false;
			audio.clip = emptySound;
			audio.Play();
		}
		
		if(leftInClip != 0 && (Time.time - lastShootTime > timeBetweenShots)){
			extent = 9;

			
			leftInClip--;
			SetMuzzleFlash(true);
			lastMuzzleFrame = Time.frameCount;

			// The bullet manager's transform serves as the aim pivot: it is placed at the barrel,
			// turned to any locked-on target, then tilted randomly within half the cone.
			weaponManager.bulletManager.transform.position = barrelLocation.position;
			weaponManager.bulletManager.transform.rotation = barrelLocation.rotation;
			if(weaponManager.player.lockonObject != null){
				weaponManager.bulletManager.transform.LookAt(weaponManager.player.lockonObject.centerTarget); 
			}
			weaponManager.bulletManager.transform.Rotate(BulletManager.RandomCone(cone * 0.5f));
			weaponManager.bulletManager.SpawnBullet(weaponManager.bulletManager.transform.position, weaponManager.bulletManager.transform.forward, tracerLength, baseDamage, fallOffDistance, multiplierBonus, false);
			
			if(!audio.isPlaying){
				audio.loop = true;
				audio.clip = fireSound;
				audio.Play();
			}

			// Stops the looping fire sound once the last round of all ammo is spent.
			if(leftInClip == 0 && currentAmmo == 0){
				audio.Stop();
			}
			
			lastShootTime = Time.time;
		}
	}

	/// <summary>
	/// Adds pickup ammo to the reserve, capped at maxAmmo.
	/// </summary>
	public void AddMachineGunAmmo(int amount){
		currentAmmo += amount;
		currentAmmo = Mathf.Clamp(currentAmmo, 0, maxAmmo);
	}

	/// <summary>
	/// Returns the clip to the reserve and empties it, so the next Update's auto-reload branch
	/// refills the clip; does nothing when the reserve is empty.
	/// </summary>
	public override void Reload(){
		if(currentAmmo != 0){
			currentAmmo += leftInClip;
			leftInClip = 0;
		}
	}

	public override void CancelReload(){
		reloading = false;
		weaponManager.reloading = false;
		cancelReload = true;
	}

	/// <summary>
	/// Only acts at upgrade level 0; baseDamage and reloadTime are multiplied, so calling it twice
	/// compounds them.
	/// </summary>
	public void SetLevel(){
		if(upgradeLevel == 0){
			baseDamage *= 0.6f;
			clipSize = 20;
			reloadTime *= 0.5f;
			maxAmmo = 160;
			cone = 2f;
		}
	}
}
