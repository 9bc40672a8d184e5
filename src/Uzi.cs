/*
 * Automatic weapon that spends one round per timeBetweenShots while Shoot keeps being called,
 * widening its spread cone each shot while Update narrows it again over time. Start scales stats
 * from the upgrade tables, Update runs the reload timer, ammo text and reticle spread, and Shoot
 * spawns bullets through the weapon manager's bullet manager. Shoot sets the manager's firing flag
 * so that Update keeps the fire sound and casings going.
 */
using UnityEngine;

public class Uzi : Weapon 
{
	private float minCone;
	public float maxCone;
	public float coneIncreasePerShot;
	public float coneDecreasePerSecond;
	public ParticleEmitter bulletCasings;
	
	void Start ()
	{
		// The inspector value of cone becomes the resting spread that Update decays back to.
		minCone = cone;
		weaponManager = (WeaponManager2)FindObjectOfType(typeof(WeaponManager2));
		// Damage and multiplier are scaled by the current level's table entry, while clip size and
		// ammo are taken directly from their tables; clip and reserve both start full.
		baseDamage *= UpgradeManager.uziDamageValues[UpgradeManager.uziDamageLevel];
		multiplierBonus *= UpgradeManager.uziDamageValues[UpgradeManager.uziDamageLevel];;
		
		clipSize = UpgradeManager.uziClipSizeValues[UpgradeManager.uziClipSizeLevel];
		leftInClip = clipSize;
		maxAmmo = UpgradeManager.uziMaxAmmoValues[UpgradeManager.uziMaxAmmoLevel];
		currentAmmo = maxAmmo;
		
		maxCone = UpgradeManager.uziFireConeValues[UpgradeManager.uziFireConeLevel];
		reloadTime *= UpgradeManager.uziReloadTimeValues[UpgradeManager.uziReloadTimeLevel];
	}
	
	void Update () 
	{
		cone -= coneDecreasePerSecond * Time.deltaTime;
		cone = Mathf.Clamp(cone, minCone, maxCone);
		
		// Casings and sound stop when idle, except when fully out of ammo, so a playing empty
		// click is not cut off.
		if(!weaponManager.firing && !reloading)
		{
			if(currentAmmo != 0 || leftInClip != 0)
			{
				bulletCasings.emit = false;
				audio.Stop();
			}
		}
		
		if(isCurrent && !reloading)
		{
			weaponManager.ammoCount.text = leftInClip.ToString() + "/" + currentAmmo.ToString();
		}
		
		// An empty clip with reserve left starts the reload timer; Reload relies on this by
		// emptying the clip.
		if(leftInClip == 0 && currentAmmo != 0 && !reloading && isCurrent)
		{
			reloading = true;
			weaponManager.reloading = true;
			startedReloadTime = Time.time;
			audio.loop = false;
			audio.clip = emptySound;
			audio.PlayOneShot(reloadSound);
		}
		
		if(cancelReload && isCurrent)
		{
			reloading = true;
			weaponManager.reloading = true;
			cancelReload = false;
			startedReloadTime = Time.time;
		}
		
		if(reloading && isCurrent)
		{
			weaponManager.ammoCount.text = "RELoAD";
			if(Time.time - startedReloadTime > reloadTime)
			{
				reloading = false;
				weaponManager.reloading = false;
				// The clip count is replaced, not added to: with 20 in reserve and clipSize 32,
				// the clip becomes 20 and the reserve 0.
				if(currentAmmo >= clipSize)
				{
					leftInClip = clipSize;
					currentAmmo -= clipSize;
				}
				else
				{
					leftInClip = currentAmmo;
					currentAmmo = 0;
				}
			}
		}
		
		if(currentAmmo == 0 && leftInClip == 0 && isCurrent)
		{
			weaponManager.ammoCount.text = "EMPTY";
		}
	
		if(isCurrent)
		{
			// Example with minCone 2, maxCone 10 and cone 6: t is 0.4, Lerp gives 5.2, minus 2 is
			// 3.2, times 40 is 128.
			float reticleOffset = (Mathf.Lerp(minCone, maxCone, (cone - minCone) / maxCone) - minCone) * (maxCone * 4);
			if(reticleOffset != reticles[0].transform.localPosition.x)
			{
				reticles[0].transform.localPosition = new Vector3(-reticleOffset, -reticleOffset, 0);
				reticles[1].transform.localPosition = new Vector3(reticleOffset, -reticleOffset, 0);
				reticles[2].transform.localPosition = new Vector3(-reticleOffset, reticleOffset, 0);
				reticles[3].transform.localPosition = new Vector3(reticleOffset, reticleOffset, 0);
			}
		}
	}
	
	public override void Shoot(bool isButtonDown)
	{
		if(leftInClip != 0)
		{
			weaponManager.firing = true;
			
			if(Time.frameCount % 2 == 0)
			{
				SetMuzzleFlash(true);
			}
			else
			{
				SetMuzzleFlash(false);
			}
			bulletCasings.emit = true;
		}
		else
		{
			bulletCasings.emit = false;
			weaponManager.firing = false;
			SetMuzzleFlash(false);
		}
		
		if(leftInClip == 0 && currentAmmo == 0 && !audio.isPlaying)
		{
			audio.loop = false;
			audio.clip = emptySound;
			audio.Play();
		}
		
		if(leftInClip != 0 && Time.time - lastShootTime > timeBetweenShots)
		{
			leftInClip -= 1;
			
			// The bullet manager's transform is the aiming pose: placed at the barrel, turned
			// toward any lock-on target, then deflected randomly within half the cone.
			weaponManager.bulletManager.transform.position = barrelLocation.position;
			weaponManager.bulletManager.transform.rotation = barrelLocation.rotation;
			if(weaponManager.player.lockonObject != null)
				weaponManager.bulletManager.transform.LookAt(weaponManager.player.lockonObject.centerTarget);
			weaponManager.bulletManager.transform.Rotate(BulletManager.RandomCone(cone * 0.5f));
			weaponManager.bulletManager.SpawnBullet(weaponManager.bulletManager.transform.position, 
				weaponManager.bulletManager.transform.forward, tracerLength, baseDamage, fallOffDistance, multiplierBonus, false);
			
			if(!audio.isPlaying)
			{
				audio.loop = true;
				audio.clip = fireSound;
				audio.Play();
			}
			
			if(leftInClip == 0 && currentAmmo == 0)
			{
				audio.Stop();
			}
			
			lastShootTime = Time.time;
			cone += coneIncreasePerShot;
			cone = Mathf.Clamp(cone, minCone, maxCone);
		}
	}
	
	public void AddUziAmmo(int amount)
	{
		currentAmmo += amount;
		// With 180 of 200 rounds, adding 50 gives 200.
		currentAmmo = Mathf.Clamp(currentAmmo, 0, maxAmmo);
	}
	
	public override void Reload()
	{
		// Returns the clip to reserve so the next Update of the current weapon reloads a full
		// clip.
		if(currentAmmo != 0)
		{
			currentAmmo += leftInClip;
			leftInClip = 0;
		}
	}
	
	public override void CancelReload()
	{
		// The flag makes the next Update of the current weapon restart the reload timer from that
		// moment.
		reloading = false;
		weaponManager.reloading = false;
		cancelReload = true;
	}
}
