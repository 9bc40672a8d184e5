/*
 * Runs a pump-style shotgun that fires one shell of shotsPerShell pellets per press and loads
 * shells one at a time. Start scales damage, clip, ammo, spread and reload time from the
 * UpgradeManager tables for the current levels. Update drives the timed state on the weapon and on
 * the shared WeaponManager2: release of the fire button, automatic reload, per-shell loading, the
 * cocking delay, ejection of the casing and the ammo text. Shoot uses up a shell, and Reload and
 * CancelReload start and stop the loading loop that Update runs.
 */
using UnityEngine;

public class Shotgun : Weapon {

	public bool holdingFire;
	public float spreadAngle;
	public bool cocking;
	public AudioClip cockSound;
	private float timeCocked;
	public ParticleEmitter emitter;
	private int lastShootFrame;
	public ParticleEmitter bulletCasings;
	public int shotsPerShell = 8;
	public float cockTime = 0.41666f;
	private bool spawnedParticle = true;

    // ------------------------ Functions ----------------------
	
	void Start () {
	weaponManager = (WeaponManager2)FindObjectOfType(typeof(WeaponManager2));
	
	baseDamage *= UpgradeManager.shotgunDamageValues[UpgradeManager.shotgunDamageLevel];
	multiplierBonus *= UpgradeManager.shotgunDamageValues[UpgradeManager.shotgunDamageLevel];
	clipSize = UpgradeManager.shotgunClipSizeValues[UpgradeManager.shotgunClipSizeLevel];
	leftInClip = clipSize;
	maxAmmo = UpgradeManager.shotgunMaxAmmoValues[UpgradeManager.shotgunMaxAmmoLevel];
	currentAmmo = maxAmmo;
	spreadAngle = UpgradeManager.shotgunSpreadAngleValues[UpgradeManager.shotgunSpreadAngleLevel];
	reloadTime *= UpgradeManager.shotgunReloadTimeValues[UpgradeManager.shotgunReloadTimeLevel];
	timeBetweenShots = 0.95f;
	}
	
	void Update () {
	
	// The flash stays on for more than four frames after a shot, then Update turns it off.
	if(Time.frameCount - lastShootFrame > 4){
	SetMuzzleFlash(false);
	}
	
	if(weaponManager.player.isDead){
	return;
	}
	// holdingFire is set by Shoot and clears only once both the on-screen button and the Fire1
	// axis are released, so a held trigger fires one shell.
	if(holdingFire && weaponManager.fireButton.controlState == UIButton.CONTROL_STATE.NORMAL && Input.GetAxis("Fire1") == 0 && isCurrent){
	holdingFire = false;
	weaponManager.firing = false;
	}else if(holdingFire){
	weaponManager.firing = false;
	}
	
	// An empty clip starts a reload on its own as long as reserve ammo remains.
	if(leftInClip == 0 && currentAmmo != 0 && !reloading && isCurrent){
	reloading = true;
	weaponManager.reloading = true;
	startedReloadTime = Time.time;
	audio.PlayOneShot(reloadSound);
	}
	
	// Emits one casing 0.7 s after each shot; spawnedParticle keeps it to one per shot.
	if(spawnedParticle == false && Time.time - lastShootTime > 0.7f){
	bulletCasings.Emit();
	spawnedParticle = true;
	}
	
	if(cocking && isCurrent){
	if(Time.time - timeCocked > cockTime){
	cocking = false;
	weaponManager.shotgunCocking = false;
	}
	}else if(reloading && isCurrent){
	// Each reloadTime interval moves one shell from reserve to clip. With clipSize 6, 4/10 becomes
	// 5/9, then 6/8, and then cocking runs for cockTime.
	if(Time.time - startedReloadTime > reloadTime){
		reloading = true;
		weaponManager.reloading = true;
		
		
	currentAmmo--;
	leftInClip++;
	audio.PlayOneShot(reloadSound);
		if(clipSize == leftInClip || currentAmmo == 0){
		timeCocked = Time.time;
		cocking = true;
		weaponManager.shotgunCocking = true;
		reloading = false;
		weaponManager.reloading = false;
		audio.PlayOneShot(cockSound);
		}else{
		startedReloadTime = Time.time;
		}
	}
	}
	if(currentAmmo == 0 && leftInClip == 0 && isCurrent){
	weaponManager.ammoCount.text = "EMPTY";
	}else if(isCurrent){
	weaponManager.ammoCount.text = leftInClip + "/" + currentAmmo;
	}
	}
	
	public override void Shoot(bool isButtonDown){
	// Firing is gated by a loaded shell, a released trigger and timeBetweenShots (0.95 s), and a
	// shot interrupts any reload in progress.
	if(leftInClip != 0 && !holdingFire && Time.time - lastShootTime > timeBetweenShots){
		reloading = false;
		weaponManager.reloading = false;
		weaponManager.firing = true;
	}else{
	weaponManager.firing = false;
	}
	if(leftInClip != 0 && Time.time - lastShootTime > timeBetweenShots && !holdingFire){
		spawnedParticle = false;
		reloading = false;
		weaponManager.reloading = false;
		leftInClip--;
		weaponManager.player.fireOneShot = true;
		SetMuzzleFlash(true);
		lastShootFrame = Time.frameCount;
		
		emitter.Emit();
		for(int i = 0; i < shotsPerShell; i++){
		// The bullet manager's transform serves as an aiming scratch. It is reset to the barrel
		// for every pellet so the random cone offsets don't add up, aimed at the lock-on target if
		// there is one, and then its forward is used as the pellet direction.
		weaponManager.bulletManager.transform.position = barrelLocation.position;
		weaponManager.bulletManager.transform.rotation = barrelLocation.rotation;
		if(weaponManager.player.lockonObject != null){
		weaponManager.bulletManager.transform.LookAt(weaponManager.player.lockonObject.centerTarget);
		}
		weaponManager.bulletManager.transform.Rotate(BulletManager.RandomCone(spreadAngle * 0.5f));
		weaponManager.bulletManager.SpawnBullet(weaponManager.bulletManager.transform.position, weaponManager.bulletManager.transform.forward, tracerLength, baseDamage, fallOffDistance, multiplierBonus, false, true);
		}
		
		audio.clip = fireSound;
		audio.Play();
		holdingFire = true;
		lastShootTime = Time.time;
		}
		}
		
		public void AddShotgunAmmo(int amount){
		currentAmmo += amount;
		// Caps the reserve, so with maxAmmo 40, adding 10 to 35 gives 40.
		currentAmmo = Mathf.Clamp(currentAmmo, 0, maxAmmo);
		}
		
		public override void Reload(){
		if(reloading){
		return;
		}
		
		// Only begins the loop; Update loads the shells and is ignored while a reload is already
		// running.
		if(leftInClip < clipSize && currentAmmo != 0){
		reloading = true;
		weaponManager.reloading = true;
		startedReloadTime = Time.time;
		}
		}
		
		public override void CancelReload(){
		reloading = false;
		weaponManager.reloading = false;
		cocking = false;
		weaponManager.shotgunCocking = false;
		// Clears both the weapon's and the manager's reload and cocking flags so the HUD state
		// matches.
		cancelReload = true;
		}
}
