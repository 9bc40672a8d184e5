/*
 * Manages the player's weapon slots and grenades. Each frame, Update reads controller input (plus
 * number and letter keys in the editor) to reload, cycle weapons, fire the current weapon and time
 * grenade throws. currentWeapon is the shared slot index that every helper reads. Switching goes
 * through ChangeWeapon or ChangeWeaponKeyboard, which turn off every slot's mesh, icon, muzzle
 * flash and reticles before enabling the chosen one. A throw spans several frames: ThrowGrenade
 * spends a grenade and stamps the time, then Update calls ReleaseGrenade after the release
 * interval and clears the throw flags after the whole interval.
 */
using UnityEngine;

public class WeaponManager2 : MonoBehaviour {

	public BulletManager bulletManager;
	
	public int currentWeapon;
	/// <summary>
	/// Slots are referred to by fixed index: 0 and 1 are made available at Start, 2 follows the
	/// grenade launcher upgrade, and 3 and 4 follow the shotgun and Uzi unlocks. weaponIcons is
	/// indexed with the same i in the change loops, so it needs at least as many entries as
	/// weapons.
	/// </summary>
	public Weapon[] weapons;
	
	Weapon[] relativePreviousWeapon;
	Weapon[] relativeNextWeapon;
	
	public MeshRenderer[] weaponIcons;
	public TextMesh ammoCount;
	public TextMesh grenadeText;
	public MeshRenderer grenadeIcon;
	
	public PlayerRelativeControlDSLockon player;
	
	public UIButton fireButton;
	
	public bool firing;
	
	public bool reloading;
	public bool shotgunCocking;
	
	public Grenade grenadePrefab;
	public Transform grenadeSpawnPoint;
	public bool hasGrenades;
	public int grenadeCount;
	public int maxGrenades;
	
	public bool throwingGrenade;
	float threwGrenadeTime;
	
	bool initializedGrenadeThrow;
	bool grenadeReleased;
	
	/// <summary>
	/// Seconds from the start of a throw until the grenade spawns; grenadeWholeThrowInterval is
	/// when the throw flags reset so another throw can begin.
	/// </summary>
	float grenadeReleaseInterval = 0.4583f;
	float grenadeWholeThrowInterval = 0.958f;
	
	int preCutsceneWeapon;
	
	bool hasTakenShot = false;
	
	public float grenadeArc = -10.0f;
		
	/// <summary>
	/// -1 means no Next/Previous cycle is running. Otherwise it holds the slot the cycle started
	/// from, so ChangeWeapon knows when skipping locked slots has come back around and which
	/// weapon's reload to cancel.
	/// </summary>
	int weaponChangingFrom = -1;
		
	void Awake () {
		// Set in Awake, before any Start runs, so code using the static
		// EnemyPickupDrop.weaponManager field finds this instance.
		EnemyPickupDrop.weaponManager = this;
	}
	
	public void SaveGame () {
		
		// Only slots 1, 3 and 4 have their ammo written; slots 0 and 2 store nothing here.
		P31Prefs.SetInt("MachineGunInClip", weapons[1].leftInClip);
		P31Prefs.SetInt("MachineGunReserve", weapons[1].currentAmmo);
		
		P31Prefs.SetInt("ShotgunInClip", weapons[3].leftInClip);
		P31Prefs.SetInt("ShotgunReserve", weapons[3].currentAmmo);
		
		P31Prefs.SetInt("UziInClip", weapons[4].leftInClip);
		P31Prefs.SetInt("UziReserve", weapons[4].currentAmmo);
		
		P31Prefs.SetInt("Grenades", grenadeCount);

		P31Prefs.SetInt("CurrentWeapon", currentWeapon);
	}
	
	public void NewGame () {
		// Starting ammo for the same three slots SaveGame writes. The final switch to slot 1 is
		// ignored by ChangeWeaponKeyboard if that slot is locked.
		weapons[1].leftInClip = 30;
		weapons[1].currentAmmo = 210;
		
		weapons[3].leftInClip = 8;
		weapons[3].currentAmmo = 32;
		
		weapons[4].leftInClip = 50;
		weapons[4].currentAmmo = 200;
		
		grenadeCount = 6;
		
		ChangeWeaponKeyboard(1);
	}
	
	void Start () {
		bulletManager = GameObject.Find("BulletManager").GetComponent<BulletManager>();
		player = GetComponent<PlayerRelativeControlDSLockon>();
		
		LevelInfo info = GameObject.Find("00LevelInfo").GetComponent<LevelInfo>();
		
		hasGrenades = true;
		
		// Every slot is cleared first, so availability comes only from the checks below and not
		// from inspector values.
		for (int i = 0; i < weapons.Length; i++) {
			weapons[i].isAvailable = false;
		}
		
		hasGrenades = true;
		
		weapons[0].isAvailable = true;
		weapons[1].isAvailable = true;
		
		//Add Shotgun based on gamesave data
		weapons[3].isAvailable = (GameSaveState.unlockedShotgun == 1) ? true : false;
		
		//Add Uzi based on game save data
		weapons[4].isAvailable = (GameSaveState.unlockedUzi == 1) ? true : false;
		
		relativePreviousWeapon = new Weapon[weapons.Length];
		relativeNextWeapon = new Weapon[weapons.Length];
		
		relativePreviousWeapon[0] = weapons[weapons.Length-1];
		relativeNextWeapon[weapons.Length-1] = weapons[0];
		
		if (WeaponCount() > 1) {
			for (int i = 0; i < weapons.Length-2; i++) {
				relativeNextWeapon[i] = weapons[i+1];
			}
			
			for (int i = weapons.Length-1; i < 1; i--) {
				relativePreviousWeapon[i] = weapons[i-1];
			}
		}
		
		// The icon is enabled for the inspector's currentWeapon, and the loop below hides every
		// gun mesh and reticle. That is why the current slot's reticles and mesh are switched back
		// on after the loop.
		weaponIcons[currentWeapon].enabled = true;
		weapons[currentWeapon].isCurrent = true;
		
		// Make sure all other weapons are turned off initially
		foreach (Weapon w in weapons) {
			w.gunMesh.enabled = false;
			w.SetMuzzleFlash(false);
			w.ReticlesEnabled(false);
		}
		
		weapons[currentWeapon].ReticlesEnabled(true);
		
		weapons[currentWeapon].gunMesh.enabled = true;
		
		if (!hasGrenades) {
			grenadeIcon.enabled = false;	
		}
		
		// This runs after the availability pass, so slot 2 follows the upgrade flag. grenadeCount
		// starts full at the max for the current upgrade level, e.g. level 0 reads
		// maxGrenadesValues[0].
		weapons[2].isAvailable = UpgradeManager.hasGrenadeLauncher;
		
		maxGrenades = UpgradeManager.maxGrenadesValues[UpgradeManager.maxGrenadesLevel];
		grenadeCount = maxGrenades;
	}
	
	void Update () {
		
		// Weapon change and reload
		if ((Input.GetKeyDown("r") && Application.isEditor) || Controller.GetButtonDown("reload") && !MultiResUIHandler.inCutscene) {
			ManualReload();
		}
		
		if (Controller.GetButtonDown("cycleRight") && !MultiResUIHandler.inCutscene) {
			NextWeapon();
		}
		
		if (Controller.GetButtonDown("cycleLeft") && !MultiResUIHandler.inCutscene) {
			PreviousWeapon();
		}
		
		// Shoot with current gun
		if ((fireButton.controlState == UIButton.CONTROL_STATE.ACTIVE || Controller.GetButton("shoot")) && !MultiResUIHandler.inCutscene
				&& !throwingGrenade && player.rolling == 0 && !player.isDead && !AdrenalineManager.isAnimating) {
			// The argument is true only on the frame the shoot button went down, while holding it
			// or the UI fire button passes false. hasTakenShot latches true once fire input is
			// accepted.
			weapons[currentWeapon].Shoot(Controller.GetButtonDown("shoot"));
			hasTakenShot = true;
		}
		else {
			// Slots 0 and 3 keep their flash state when not firing; every other slot has its
			// muzzle flash forced off.
			if (currentWeapon != 0 && currentWeapon != 3) {
				weapons[currentWeapon].SetMuzzleFlash(false);
			}
			firing = false;
		}
		
		if (throwingGrenade) {
			// With threwGrenadeTime at 10.0, the grenade spawns on the first frame after 10.4583
			// and the throw ends after 10.958. grenadeReleased limits it to one spawn per throw.
			if (Time.time - threwGrenadeTime > grenadeReleaseInterval && !grenadeReleased) {
				ReleaseGrenade();	
			}
			if (Time.time - threwGrenadeTime > grenadeWholeThrowInterval) {
				initializedGrenadeThrow = false;
				throwingGrenade = false;
				grenadeReleased = false;
			}
		}
		
		if ((Input.GetKeyDown("q") && Application.isEditor) || Controller.GetButtonDown("throwGrenade") && !MultiResUIHandler.inCutscene) {
			ThrowGrenade();	
		}
		
		if (UnityEngine.Application.isEditor) {
			if (Input.GetKeyDown("1")) {ChangeWeaponKeyboard(0);}
			if (Input.GetKeyDown("2")) {ChangeWeaponKeyboard(1);}
			if (Input.GetKeyDown("3")) {ChangeWeaponKeyboard(2);}
			if (Input.GetKeyDown("4")) {ChangeWeaponKeyboard(3);}
			if (Input.GetKeyDown("5")) {ChangeWeaponKeyboard(4);}
		}
		
		if (grenadeText) {
			if (hasGrenades)
				grenadeText.text = grenadeCount.ToString();
			else
				grenadeText.text = string.Empty;
		}
	}
	
	public void BarrelLookAt (Transform t) {
		weapons[currentWeapon].barrelLocation.LookAt(t.position);
	}
	public void BarrelLookAt (Vector3 v) {
		weapons[currentWeapon].barrelLocation.LookAt(v);	
	}
	
	public void BarrelRotation (Quaternion q) {
		weapons[currentWeapon].barrelLocation.rotation = q;
	}
	
	public void PreviousWeapon () {
		if (!MultiResUIHandler.inCutscene && !MultiResUIHandler.isPaused) {
			// The first step of a cycle records the starting slot. Both branches then step down by
			// one, wrapping from slot 0 to the last slot (with 5 slots, 0 goes to 4).
			if (weaponChangingFrom == -1) {
				weaponChangingFrom = currentWeapon;
				if (currentWeapon == 0) {
					ChangeWeapon(weapons.Length - 1, true);
				}
				else {
					ChangeWeapon(currentWeapon - 1, true);
				}
			}
			else {
				if (currentWeapon == 0) {
					ChangeWeapon(weapons.Length - 1, true);
				}
				else {
					ChangeWeapon(currentWeapon - 1, true);
				}
			}
		}
	}
	
	public void NextWeapon () {
		if (!MultiResUIHandler.inCutscene && !MultiResUIHandler.isPaused) {
			// Steps up by one, wrapping from the last slot to 0, and records the starting slot on
			// the first step of a cycle.
			if (weaponChangingFrom != currentWeapon) {	
				if (weaponChangingFrom == -1) {
					weaponChangingFrom = currentWeapon;
				}
				if (currentWeapon == weapons.Length - 1) {
					ChangeWeapon(0, false);
				}
				else {
					ChangeWeapon(currentWeapon + 1, false);
				}
			}
			else {
				if (currentWeapon == weapons.Length - 1) {
					ChangeWeapon(0, false);
				}
				else {
					ChangeWeapon(currentWeapon + 1, false);
				}
			}
		}
	}
	
	public void ChangeWeaponKeyboard (int changeTo) {
		// Jumps straight to the slot, with no skipping and no more-than-one-weapon check, and does
		// nothing if the slot is locked. The reload check reads currentWeapon before it is
		// overwritten, so the cancel hits the weapon being left.
		if (weapons[changeTo].isAvailable) {
			for (int i = 0; i < weapons.Length; i++) {
				weaponIcons[i].enabled = false;
				weapons[i].isCurrent = false;
				weapons[i].gunMesh.enabled = false;
				weapons[i].SetMuzzleFlash(false);
				weapons[i].ReticlesEnabled(false);
			}
			weapons[changeTo].ReticlesEnabled(true);
			weaponIcons[changeTo].enabled = true;
			weapons[changeTo].isCurrent = true;
			weapons[changeTo].gunMesh.enabled = true;
			
			if (weapons[currentWeapon].reloading || shotgunCocking) {
				weapons[currentWeapon].CancelReload();
			}
			currentWeapon = changeTo;
		
			if (weapons[changeTo].switchToSound) {
				weapons[changeTo].transform.parent.audio.PlayOneShot(weapons[changeTo].switchToSound);
			}
		}
	}
	
	public void ChangeWeapon (int changeTo, bool isPrevious) {
		
		// With one or no weapons available, the call does nothing, so cycling with a single gun is
		// a no-op.
		if (WeaponCount() > 1) {
			if (weapons[changeTo].isAvailable) {
				for (int i = 0; i < weapons.Length; i++) {
					weaponIcons[i].enabled = false;
					weapons[i].isCurrent = false;
					weapons[i].gunMesh.enabled = false;
					weapons[i].SetMuzzleFlash(false);
					weapons[i].ReticlesEnabled(false);
				}
				weapons[changeTo].ReticlesEnabled(true);
				weaponIcons[changeTo].enabled = true;
				weapons[changeTo].isCurrent = true;
				weapons[changeTo].gunMesh.enabled = true;
				
				// As above, this cancels the reload on the old weapon, so it has to come before
				// currentWeapon changes. Stepping past a locked slot has already moved currentWeapon
				// onto it, so the old weapon is the one the cycle started from.
				int leaving = (weaponChangingFrom == -1) ? currentWeapon : weaponChangingFrom;
				if (weapons[leaving].reloading || shotgunCocking) {
					weapons[leaving].CancelReload();
				}
				
				currentWeapon = changeTo;
				
				// Clearing this ends the cycle, so the next Next or Previous call records a fresh
				// starting slot.
				weaponChangingFrom = -1;
				
				if (weapons[changeTo].switchToSound) {
					weapons[changeTo].transform.parent.audio.PlayOneShot(weapons[changeTo].switchToSound);
				}
			}
			else {
				// Don't loop back on ourselves!
				if (changeTo != weaponChangingFrom) {
					// For a locked slot, currentWeapon is moved onto it and the cycle method is
					// called again, which steps one further. E.g. with 5 slots and slot 2 locked,
					// going next from 1: ChangeWeapon(2) fails, currentWeapon becomes 2, and
					// NextWeapon calls ChangeWeapon(3).
					if (isPrevious) {
						if (currentWeapon == 0) {
							currentWeapon = weapons.Length - 1;
						}
						else {
							currentWeapon--;
						}
						PreviousWeapon();
					}
					else {
						if (currentWeapon == weapons.Length - 1) {
							currentWeapon = 0;
						}
						else {
							currentWeapon++;
						}
						NextWeapon();
					}
				}
				else {
					// The step landed on the starting slot, so it switches directly to that slot.
					ChangeWeapon(weaponChangingFrom, isPrevious);
				}
			}
		}
	}
	
	public int WeaponCount () {
		int count = 0;
		foreach (Weapon w in weapons) {
			if (w.isAvailable) {
				count++;
			}
		}
		return count;
	}
	
	public void ThrowGrenade () {
		// Only one throw runs at a time, and the grenade is spent when the throw starts, not when
		// it is released.
		if (!throwingGrenade && hasGrenades && grenadeCount > 0 && !initializedGrenadeThrow) {
			grenadeCount--;
			threwGrenadeTime = Time.time;
			throwingGrenade = true;
			initializedGrenadeThrow = true;
		}
	}
	
	public void ReleaseGrenade () {
		float originalForce = grenadePrefab.force;
		if (player.lockonObject) {
			// With a lock-on target, force grows with distance and height. Distance is clamped to
			// 3..20 and scaled by 0.05 as the Lerp factor: 10 m gives 0.5, Lerp(3,20,0.5) = 11.5,
			// times 9 is 103.5. Height adds up to 4*30 = 120 for a target above the player; a
			// target below adds nothing.
			float dist = Vector3.Distance(player.transform.position, player.lockonObject.currentTarget.position);			
			float difY = player.lockonObject.currentTarget.position.y - player.transform.position.y;
			difY = Mathf.Clamp(difY, 0.0f, 4.0f);
			// Pitch follows the camera plus half of grenadeArc, yaw follows the player's body and
			// roll is zeroed.
			grenadeSpawnPoint.eulerAngles = new Vector3(player.myCamera.transform.eulerAngles.x + grenadeArc*0.5f, player.transform.eulerAngles.y, 0.0f);						
			dist = Mathf.Clamp(dist, 3.0f, 20.0f);
			dist *= 0.05f;						
			grenadePrefab.force = (Mathf.Lerp(3.0f, 20.0f, dist))*9f + difY*30f;
			// Force is set on the prefab just for this Instantiate call and put back right after,
			// so later throws start again from originalForce.
			Instantiate(grenadePrefab.gameObject, grenadeSpawnPoint.position, grenadeSpawnPoint.rotation);
			grenadePrefab.force = originalForce;
		}
		else {
			grenadePrefab.force = originalForce;
			grenadeSpawnPoint.eulerAngles = new Vector3(player.myCamera.transform.eulerAngles.x + grenadeArc*0.5f, player.transform.eulerAngles.y, 0.0f);						
			Instantiate(grenadePrefab.gameObject, grenadeSpawnPoint.position, grenadeSpawnPoint.rotation);	
		}
		grenadeReleased = true;
	}
	
	public void DisableCurrentWeapon () {
		weapons[currentWeapon].gunMesh.enabled = false;
	}
	
	public void EnableCurrentWeapon () {
		weapons[currentWeapon].gunMesh.enabled = true;
	}
	
	public void AddGrenadeAmmo (int amount) {
		// The clamp keeps the count between 0 and maxGrenades, so pickups past the cap are lost
		// and a negative amount cannot go below zero.
		grenadeCount += amount;
		grenadeCount = Mathf.Clamp(grenadeCount, 0, maxGrenades);
	}
	
	public void ManualReload () {
		// Skips the reload when the clip is already full.
		if (weapons[currentWeapon].leftInClip != weapons[currentWeapon].clipSize) {
			weapons[currentWeapon].Reload();
		}
	}
	
	public void EnableGrenades () {
		grenadeIcon.enabled = true;
		hasGrenades = true;
	}
	
	public void SavePreCutsceneWeapon () {
		// LoadPreCutsceneWeapon restores this slot through ChangeWeaponKeyboard, so a slot that is
		// locked by then is ignored.
		preCutsceneWeapon = currentWeapon;
	}
	
	public void LoadPreCutsceneWeapon () {
		ChangeWeaponKeyboard(preCutsceneWeapon);
	}
	
	public string GetWeaponEquipped () {
		return weapons[currentWeapon].name;
	}
	
	public void CancelReload () {
		// Only the current weapon's reload is cancelled, while this manager's reloading flag is
		// always cleared; shotgunCocking is left as it is.
		if (weapons[currentWeapon].reloading) {
			weapons[currentWeapon].CancelReload();
		}
		reloading = false;
	}
	
	public void SetReticlesColor (Color color) {
		weapons[currentWeapon].SetReticlesColor(color);	
	}
	
	public bool HasTakenShot () {
		// Nothing in this class resets the flag, so it stays true once fire input has been
		// accepted on any frame.
		return hasTakenShot;
	}
}
