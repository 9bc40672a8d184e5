/*
 * Drives a character's legacy Animation component from gameplay state. Awake configures the named
 * clips: wrap modes, playback speeds, and layer 2 with a spine mixing transform for the reload,
 * grenade and shotgun upper-body clips. After that, each call to UpdateMovement picks a base clip
 * from the move state, cover flag and weapon, and may add an upper-body overlay for the weapon
 * action. Reload clips left over from an earlier call are cancelled first. Most other public
 * methods wrap a single Play, CrossFade or Stop call, and several left/right or per-weapon
 * variants share one clip. UpdateLook aims the neck bone that Awake caches.
 */
using UnityEngine;

public class SidAnimation : MonoBehaviour {
	/// <summary>
	/// UpdateMovement tests IDLE, WALK, FORWARD, BACK and LEFT explicitly, so RIGHT and any other
	/// value fall into its final else branch.
	/// </summary>
	public enum MOVE_STATE
	{
		IDLE,
		WALK,
		FORWARD,
		BACK,
		LEFT,
		RIGHT
	}
	
	/// <summary>
	/// Only the shotgun branches of UpdateMovement act on COCKING, so with any other weapon that
	/// state starts no new clip. RELOAD and COCKING are also the two states that keep
	/// CancelTopAnims from running.
	/// </summary>
	public enum WEAPON_STATE
	{
		IDLE,
		SHOOTING,
		RELOAD,
		THROW_GRENADE,
		COCKING
	}
	
	/// <summary>
	/// UpdateMovement compares against PISTOL, M16, M16_LAUNCHER and SHOTGUN by name, so UZI is
	/// handled by the trailing else in each move branch.
	/// </summary>
	public enum CURRENT_WEAPON
	{
		PISTOL,
		M16,
		M16_LAUNCHER,
		SHOTGUN,
		UZI
	}
	
	/// <summary>
	/// When set in the Inspector, Awake ends by cross-fading to the pistol/Uzi idle, so the
	/// character does not start in its default clip.
	/// </summary>
	public bool idleOnStart;
	
	/// <summary>
	/// Cached once in Awake from a fixed bone path; it is null if the rig lacks that path, and
	/// UpdateLook would then throw whenever it gets a target.
	/// </summary>
	Transform neck;
	
	/// <summary>
	/// Every clip name indexed here must exist on the Animation component. The indexer returns null
	/// for a missing name, and the property set then throws, which stops the rest of Awake.
	/// </summary>
	void Awake()
	{
		// Passed to AddMixingTransform below so the layer-2 clips animate only this bone and its
		// children, leaving the legs to whatever base clip is playing.
		Transform spine = transform.Find("SID:Root/SID:Spine_1");
		neck = transform.Find("SID:Root/SID:Spine_1/SID:Spine_2/SID:Spine_3/SID:Neck");
		
		// Loop clips serve as the continuous base poses that UpdateMovement cross-fades between;
		// Clamp clips play once instead of repeating.
		animation["idleM16"].wrapMode = WrapMode.Loop;
		animation["idleShotgun"].wrapMode = WrapMode.Loop;
		animation["idlePistol_Uzi"].wrapMode = WrapMode.Loop;
		animation["death"].wrapMode = WrapMode.Clamp;
		animation["combatIdle"].wrapMode = WrapMode.Loop;
		animation["walk"].wrapMode = WrapMode.Loop;
		
		// On layer 2, a higher layer than the base clips, the throw takes weight first on the
		// spine bones, so the upper body throws while the legs keep the base clip chosen alongside
		// it.
		animation["throwGrenade"].AddMixingTransform(spine);
		animation["throwGrenade"].layer = 2;
		animation["throwGrenade"].wrapMode = WrapMode.Clamp;
		
		animation["weakIdle_Crouched"].wrapMode = WrapMode.Loop;
		animation["weakIdle_Standing"].wrapMode = WrapMode.Loop;
		
		animation["adrenalineShot_Standing_Weak"].wrapMode = WrapMode.Clamp;
		animation["adrenalineShot_Crouched_Weak"].wrapMode = WrapMode.Clamp;
		animation["adrenalineShotNormal"].wrapMode = WrapMode.Clamp;
		
		animation["turnFrom_Jump"].wrapMode = WrapMode.Clamp;
		animation["turnFrom_Jump"].speed = 0.5f;
		animation["turnTo_Jump"].wrapMode = WrapMode.Clamp;
		animation["turnTo_Jump"].speed = 0.5f;
		
		animation["runM16_Shotgun"].wrapMode = WrapMode.Loop;
		animation["runBackwards_M16_Shotty"].wrapMode = WrapMode.Loop;
		animation["strafeLeft_M16"].wrapMode = WrapMode.Loop;
		animation["strafeRight_M16"].wrapMode = WrapMode.Loop;
		
		animation["runShoot_M16"].wrapMode = WrapMode.Loop;
		animation["standShoot_M16"].wrapMode = WrapMode.Loop;
		animation["walkShoot_M16"].wrapMode = WrapMode.Loop;
		animation["runBackwards_Shoot_M16"].wrapMode = WrapMode.Loop;
		
		animation["reloadM16"].AddMixingTransform(spine);
		animation["reloadM16"].layer = 2;
		animation["reloadM16"].wrapMode = WrapMode.Clamp;
		
		// Reload playback speed is the reciprocal of the upgrade table entry for the current
		// level. For example, an entry of 2.0 gives speed 0.5, so the clip takes twice its
		// authored length, and 0.5 gives speed 2, halving it. The level must index into the table.
		// In the two named scenes the speed stays at its default of 1.
		if(Application.loadedLevelName != "UpgradeScreen" && Application.loadedLevelName != "MainMenu")
			animation["reloadM16"].speed = (1.0f) / UpgradeManager.m16ReloadTimeValues[UpgradeManager.m16ReloadTimeLevel];
		
		// Same upper-body layering as the other reloads, but this clip gets no upgrade-based
		// speed.
		animation["reloadGrenade_Launcher"].AddMixingTransform(spine);		animation["reloadGrenade_Launcher"].layer = 2;
		animation["reloadGrenade_Launcher"].wrapMode = WrapMode.Clamp;
		
		animation["crouchIdle_M16"].wrapMode = WrapMode.Loop;
		animation["crouchWalk_M16"].wrapMode = WrapMode.Loop;
		
		animation["standShoot_Pistol"].wrapMode = WrapMode.Loop;
		animation["runPistol_Uzi"].wrapMode = WrapMode.Loop;
		animation["runShoot_Pistol"].wrapMode = WrapMode.Loop;
		animation["runBackwards_Shoot_Pistol"].wrapMode = WrapMode.Loop;
		animation["runBackwards_Hold_Pistol_Uzi"].wrapMode = WrapMode.Loop;
		animation["strafeLeft_and_Right_shootPistol"].wrapMode = WrapMode.Loop;
		animation["strafeLeft_and_Right_holdPistol_Uzi"].wrapMode = WrapMode.Loop;
		animation["pistolAim"].wrapMode = WrapMode.Loop;
		
		animation["reloadPistol"].AddMixingTransform(spine);
		animation["reloadPistol"].layer = 2;
		animation["reloadPistol"].wrapMode = WrapMode.Clamp;
		
		animation["crouchIdle_Pistol"].wrapMode = WrapMode.Loop;
		animation["crouchWalk_Pistol"].wrapMode = WrapMode.Loop;
		
		animation["standShoot_Uzi"].wrapMode = WrapMode.Loop;
		animation["runShoot_Uzi"].wrapMode = WrapMode.Loop;
		animation["runBackwards_Shoot_Uzi"].wrapMode = WrapMode.Loop;
		animation["strafeLeft_and_Right_shootUzi"].wrapMode = WrapMode.Loop;
		animation["strafeLeft_and_Right_holdPistol_Uzi"].wrapMode = WrapMode.Loop;
		
		animation["reloadUzi"].AddMixingTransform(spine);
		animation["reloadUzi"].layer = 2;
		animation["reloadUzi"].wrapMode = WrapMode.Clamp;
		
		if(Application.loadedLevelName != "UpgradeScreen" && Application.loadedLevelName != "MainMenu")
			animation["reloadUzi"].speed = (1.0f) / UpgradeManager.uziReloadTimeValues[UpgradeManager.uziReloadTimeLevel];
		
		animation["crouchIdle_Uzi"].wrapMode = WrapMode.Clamp;
		animation["crouchWalk_Uzi"].wrapMode = WrapMode.Loop;
		
		//SHOTGUN ANIMATIONS
		animation["standShoot_ShotgunUpper"].AddMixingTransform(spine);
		// The shotgun's upper-body recoil runs on layer 2 over a separate full-body shotgun clip.
		// UpdateMovement restarts it only once it has stopped, and this Clamp mode makes it stop
		// after one pass.
		animation["standShoot_ShotgunUpper"].layer = 2;
		animation["standShoot_ShotgunUpper"].wrapMode = WrapMode.Clamp;
		animation["strafeShotgun"].wrapMode = WrapMode.Loop;
		
		animation["standShoot_Shotgun"].wrapMode = WrapMode.Clamp;
		animation["runShoot_Shotgun"].wrapMode = WrapMode.Clamp;
		animation["runBackwards_Shoot_Shotgun"].wrapMode = WrapMode.Loop;
		
		// Unlike the other reloads this one loops. It repeats for as long as the weapon state
		// stays RELOAD and ends only through CancelTopAnims or a cross-fade to another layer-2
		// clip.
		animation["reloadShotgun"].AddMixingTransform(spine);
		animation["reloadShotgun"].layer = 2;
		animation["reloadShotgun"].wrapMode = WrapMode.Loop;
		
		if(Application.loadedLevelName != "UpgradeScreen" && Application.loadedLevelName != "MainMenu")
			animation["reloadShotgun"].speed = (1.0f) / UpgradeManager.shotgunReloadTimeValues[UpgradeManager.shotgunReloadTimeLevel];
		
		// Also looping on layer 2. Going from RELOAD to COCKING skips CancelTopAnims, so the
		// cross-fade to this clip is what fades the shotgun reload out, because both share the
		// layer.
		animation["reloadShotgun_Cock"].AddMixingTransform(spine);
		animation["reloadShotgun_Cock"].layer = 2;
		animation["reloadShotgun_Cock"].wrapMode = WrapMode.Loop;
		
		animation["crouchIdle_Shotgun"].wrapMode = WrapMode.Clamp;
		animation["crouchWalk_Shotgun"].wrapMode = WrapMode.Loop;
		
		
		// Runs after all the wrap modes and layers above are set, so the first clip plays with its
		// configured settings.
		if(idleOnStart)
			AnimIdle();
	}
	
	/// <summary>
	/// Stops only the reload and cock overlays. The grenade throw and the shotgun upper-body clip
	/// are not touched here; UpdateMovement stops the latter separately when the weapon changes.
	/// </summary>
	public void CancelTopAnims()
	{
		if(animation.IsPlaying("reloadM16"))
		    animation.Stop("reloadM16");
		
		if(animation.IsPlaying("reloadGrenade_Launcher"))
			animation.Stop("reloadGrenade_Launcher");
		
		if(animation.IsPlaying("reloadPistol"))
	        animation.Stop("reloadPistol");
		
		if(animation.IsPlaying("reloadUzi"))
			animation.Stop("reloadUzi");
		
		if(animation.IsPlaying("reloadShotgun"))
			animation.Stop("reloadShotgun");
		
		if(animation.IsPlaying("reloadShotgun_Cock"))
			animation.Stop("reloadShotgun_Cock");
	}
	
	/// <summary>
	/// Intended to be called repeatedly with the current state, it selects clips by a three-level
	/// branch on move state, then weapon, then weapon state. In most paths that start an overlay,
	/// the base clip is started before the layer-2 overlay. The weapon-state checks are separate
	/// ifs on one value, so exactly one of them can match per call. lowHealth is read in only one
	/// place: the pistol idle-in-cover case.
	/// </summary>
	public void UpdateMovement(MOVE_STATE state, bool inCover, SidAnimation.CURRENT_WEAPON currentWeapon, SidAnimation.WEAPON_STATE weaponState, bool lowHealth)
	{
		// Any state other than RELOAD or COCKING cuts a running reload at once. For example,
		// switching from RELOAD to SHOOTING mid-reload stops the reload clip on this call, before
		// the shoot clip is chosen.
		if(weaponState != SidAnimation.WEAPON_STATE.RELOAD && weaponState != SidAnimation.WEAPON_STATE.COCKING)
			CancelTopAnims();
		
		// The shotgun upper-body clip sits on layer 2, and no base-clip cross-fade on layer 0
		// stops it. Without this check it would keep overriding the spine after a weapon switch
		// until it finished.
		if(currentWeapon != SidAnimation.CURRENT_WEAPON.SHOTGUN)
			if(animation.IsPlaying("standShoot_ShotgunUpper"))
				animation.Stop("standShoot_ShotgunUpper");
		
		
		// Standing still: cover selects the crouched clip for the weapon, and the overlays are
		// layered on top of an idle.
		if(state == MOVE_STATE.IDLE)
		{
			if(currentWeapon == SidAnimation.CURRENT_WEAPON.PISTOL)
			{
				if(weaponState == SidAnimation.WEAPON_STATE.IDLE)
				{
					if(inCover)
					{
						// A low-health character in cover crouches weakly instead of using the
						// pistol crouch idle; outside cover lowHealth has no effect.
						if(lowHealth) WeakCrouch();
						else CrouchIdlePistol();
					}
					else AnimIdle();
				}
				
				// Cover makes no difference here; both paths fade to the standing pistol shot.
				if(weaponState == SidAnimation.WEAPON_STATE.SHOOTING)
				{
					if(inCover)
						StandPistolShoot();
					else
						StandPistolShoot();
				}
				
				// The base idle is faded on layer 0 and the pistol reload on layer 2. CrossFade
				// fades out only clips on its own layer, so the two play together.
				if(weaponState == SidAnimation.WEAPON_STATE.RELOAD)
				{
					if(inCover)
						CrouchIdlePistol();
					else
						AnimIdle();
				
					AnimReloadPistol();
				}
				
				// The throw uses Play on layer 2, which stops any other clip on that layer, such
				// as a reload, while the pistol/Uzi idle holds the legs.
				if(weaponState == SidAnimation.WEAPON_STATE.THROW_GRENADE)
				{
					AnimIdle();
					AnimThrowGrenade();
				}
			}
			
			else if(currentWeapon == SidAnimation.CURRENT_WEAPON.M16)
			{
				if(weaponState == SidAnimation.WEAPON_STATE.IDLE)
				{
					if(inCover)
						CrouchIdleRifle();
					
					else
						AnimIdleM16();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.SHOOTING)
				{
					AnimStandShoot();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.RELOAD)
				{
					if(inCover)
						CrouchIdleRifle();
					else
						AnimIdleM16();
					
					AnimReloadRifle();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.THROW_GRENADE)
				{
					AnimIdleM16();
					AnimThrowGrenade();
				}
			}
			
			else if(currentWeapon == SidAnimation.CURRENT_WEAPON.M16_LAUNCHER)
			{
				if(weaponState == SidAnimation.WEAPON_STATE.IDLE)
				{
					if(inCover)	
						CrouchIdleRifle();
					else
						AnimIdleM16();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.SHOOTING)
				{
					AnimStandShoot();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.RELOAD)
				{
					if(inCover)	
						CrouchIdleRifle();
					else
						AnimIdleM16();
					
					AnimReloadLauncher();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.THROW_GRENADE)
				{
					AnimIdleM16();
					AnimThrowGrenade();
				}
			}
			
			//SHOTGUN ANIMATIONS
			else if(currentWeapon == SidAnimation.CURRENT_WEAPON.SHOTGUN)
			{
				if(weaponState == SidAnimation.WEAPON_STATE.IDLE)
				{
					if(inCover)
						CrouchIdleShotgun();
					else
						AnimIdleShotgun();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.SHOOTING)
				{
					AnimShotgunStandShoot();
					
					// The upper clip is started only when it is not already running. While
					// SHOOTING persists, the single-pass recoil therefore replays each time it
					// ends, rather than restarting on every call.
					if(!animation.IsPlaying("standShoot_ShotgunUpper"))
						AnimShotgunUpperBodyShoot();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.RELOAD)
				{
					if(inCover)
						CrouchIdleShotgun();
					else
						AnimIdleShotgun();
				
					AnimReloadShotgun();
				}
				
				// The cock overlay goes on top of the same crouched or standing shotgun idle used
				// for reloading.
				if(weaponState == SidAnimation.WEAPON_STATE.COCKING)
				{
					if(inCover)
						CrouchIdleShotgun();
					else
						AnimIdleShotgun();
					
					AnimCockShotgun();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.THROW_GRENADE)
				{
					AnimIdle();
					AnimThrowGrenade();
				}
			}
			
			//UZI
			else
			{
				if(weaponState == SidAnimation.WEAPON_STATE.IDLE)
				{
					if(inCover)
						CrouchIdleUzi();
					else
						AnimIdle();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.SHOOTING)
				{
					AnimUziStandShoot();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.RELOAD)
				{
					if(inCover)
						CrouchIdleUzi();
					else
						AnimIdle();
					
					AnimReloadUzi();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.THROW_GRENADE)
				{
					AnimIdle();
					AnimThrowGrenade();
				}
			}
		}
		
		//RUN
		else if(state == MOVE_STATE.WALK)
		{
			//PISTOL
			if(currentWeapon == SidAnimation.CURRENT_WEAPON.PISTOL)
			{
				// While walking, inCover is not consulted in any weapon branch, so no crouched
				// clip is chosen.
				if(weaponState == SidAnimation.WEAPON_STATE.IDLE)
				{
					RunPistol();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.SHOOTING)
				{
					RunPistolShoot();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.RELOAD)
				{
					RunPistol();
					AnimReloadPistol();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.THROW_GRENADE)
				{
					RunPistol();
					AnimThrowGrenade();
				}
			}
			
			else if(currentWeapon == SidAnimation.CURRENT_WEAPON.M16)
			{
				if(weaponState == SidAnimation.WEAPON_STATE.IDLE)
					AnimRunForwards();
				
				if(weaponState == SidAnimation.WEAPON_STATE.SHOOTING)
					AnimRunAndShoot();

				
				if(weaponState == SidAnimation.WEAPON_STATE.RELOAD)
				{
					AnimRunForwards();
					AnimReloadRifle();
				}
				
				// Only the overlay is started here, so the legs keep whichever layer-0 clip was
				// already playing.
				if(weaponState == SidAnimation.WEAPON_STATE.THROW_GRENADE)
				{
					AnimThrowGrenade();
				}
			}

			else if(currentWeapon == SidAnimation.CURRENT_WEAPON.M16_LAUNCHER)
			{
				if(weaponState == SidAnimation.WEAPON_STATE.IDLE)
					AnimRunForwards();
				
				if(weaponState == SidAnimation.WEAPON_STATE.SHOOTING)
					AnimRunAndShoot();

				
				if(weaponState == SidAnimation.WEAPON_STATE.RELOAD)
				{
					AnimRunForwards();
					AnimReloadLauncher();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.THROW_GRENADE)
				{
					AnimThrowGrenade();
				}
			}
			
			//SHOTGUN ANIMATIONS
			else if(currentWeapon == SidAnimation.CURRENT_WEAPON.SHOTGUN)
			{
				if(weaponState == SidAnimation.WEAPON_STATE.IDLE)
				{
					AnimShotgunRun();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.SHOOTING)
				{
					AnimShotgunRunShoot();
					
					if(!animation.IsPlaying("standShoot_ShotgunUpper"))
						AnimShotgunUpperBodyShoot();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.RELOAD)
				{
					AnimShotgunRun();
					AnimReloadShotgun();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.COCKING)
				{
					AnimShotgunRun();
					AnimCockShotgun();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.THROW_GRENADE)
				{
					AnimShotgunRun();
					AnimThrowGrenade();
				}
			}
			
			else
			{
				if(weaponState == SidAnimation.WEAPON_STATE.IDLE)
				{
					AnimUziRun();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.SHOOTING)
				{
					AnimUziRunShoot();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.RELOAD)
				{
					AnimUziRun();
					AnimReloadUzi();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.THROW_GRENADE)
				{
					AnimUziRun();
					AnimThrowGrenade();
				}
			}
		}
		
		//forward
		else if(state == MOVE_STATE.FORWARD)
		{
			// Moving forward in cover selects the weapon's crouch-walk; otherwise the weapon's
			// run.
			if(currentWeapon == SidAnimation.CURRENT_WEAPON.PISTOL)
			{
				if(weaponState == SidAnimation.WEAPON_STATE.IDLE)
				{
					if(inCover)
						CrouchWalkPistol();
					else
						RunPistol();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.SHOOTING)
				{
					RunPistolShoot();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.RELOAD)
				{
					if(inCover)
						CrouchWalkPistol();
					else
						RunPistol();
					
					AnimReloadPistol();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.THROW_GRENADE)
				{
					RunPistol();
					AnimThrowGrenade();
				}
			}
			
			else if(currentWeapon == SidAnimation.CURRENT_WEAPON.M16)
			{
				if(weaponState == SidAnimation.WEAPON_STATE.IDLE)
				{
					if(inCover)
						CrouchWalkRifle();
					else
						AnimRunForwards();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.SHOOTING)
				{
					// With the M16 only, shooting while moving forward in cover uses the walking
					// shot instead of the running shot; the launcher branch below always runs and
					// shoots.
					if(inCover)
						AnimWalkShootRifle();
					else
						AnimRunAndShoot();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.RELOAD)
				{
					if(inCover)
						CrouchWalkRifle();
					else
						AnimRunForwards();
					
					AnimReloadRifle();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.THROW_GRENADE)
				{
					AnimThrowGrenade();
				}
			}
			
			else if(currentWeapon == SidAnimation.CURRENT_WEAPON.M16_LAUNCHER)
			{
				if(weaponState == SidAnimation.WEAPON_STATE.IDLE)
				{
					if(inCover)
						CrouchWalkRifle();
					else
						AnimRunForwards();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.SHOOTING)
				{
					AnimRunAndShoot();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.RELOAD)
				{
					if(inCover)
						CrouchWalkRifle();
					else
						AnimRunForwards();
					
					AnimReloadLauncher();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.THROW_GRENADE)
				{
					AnimThrowGrenade();
				}
			}
			
			//SHOTGUN ANIMATIONS
			else if(currentWeapon == SidAnimation.CURRENT_WEAPON.SHOTGUN)
			{
				if(weaponState == SidAnimation.WEAPON_STATE.IDLE)
				{
					if(inCover)
						CrouchWalkShotgun();
					else
						AnimShotgunRun();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.SHOOTING)
				{
					AnimShotgunRunShoot();
					
					if(!animation.IsPlaying("standShoot_ShotgunUpper"))
						AnimShotgunUpperBodyShoot();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.RELOAD)
				{
					if(inCover)
						CrouchWalkShotgun();
					else
						AnimShotgunRun();
					
					AnimReloadShotgun();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.COCKING)
				{
					if(inCover)
						CrouchWalkShotgun();
					else
						AnimShotgunRun();
					
					AnimCockShotgun();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.THROW_GRENADE)
				{
					AnimShotgunRun();
					AnimThrowGrenade();
				}
			}
			
			else
			{
				if(weaponState == SidAnimation.WEAPON_STATE.IDLE)
				{
					if(inCover)
						CrouchWalkUzi();
					else
						AnimUziRun();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.SHOOTING)
				{
					AnimUziRunShoot();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.RELOAD)
				{
					if(inCover)
						CrouchWalkUzi();
					else
						AnimUziRun();
					AnimReloadUzi();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.THROW_GRENADE)
				{
					if(inCover)
						CrouchWalkUzi();
					else
						AnimUziRun();
					
					AnimThrowGrenade();
				}
			}
		}
		
		//back
		else if(state == MOVE_STATE.BACK)
		{
			// Backing off: cover selects a crouch-walk, otherwise a backward run that holds the
			// weapon.
			if(currentWeapon == SidAnimation.CURRENT_WEAPON.PISTOL)
			{
				if(weaponState == SidAnimation.WEAPON_STATE.IDLE)
				{
					if(inCover)
						CrouchWalkPistol();
					else
						AnimRunBackHoldPistol();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.SHOOTING)
				{
					AnimRunBackShootPistol();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.RELOAD)
				{
					if(inCover)
						CrouchWalkPistol();
					else
						AnimRunBackHoldPistol();
					AnimReloadPistol();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.THROW_GRENADE)
				{
					AnimRunBackHoldPistol();
					AnimThrowGrenade();
				}
			}
			
			else if(currentWeapon == SidAnimation.CURRENT_WEAPON.M16)
			{
				if(weaponState == SidAnimation.WEAPON_STATE.IDLE)
				{
					if(inCover)
						CrouchWalkRifle();
					else
						AnimRunBackwards();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.SHOOTING)
				{
					AnimRunBackShootRifle();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.RELOAD)
				{
					if(inCover)
						CrouchWalkRifle();
					else
						AnimRunBackwards();
					AnimReloadRifle();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.THROW_GRENADE)
				{
					AnimRunBackwards();
					AnimThrowGrenade();
				}
			}
			
			else if(currentWeapon == SidAnimation.CURRENT_WEAPON.M16_LAUNCHER)
			{
				if(weaponState == SidAnimation.WEAPON_STATE.IDLE)
				{
					if(inCover)
						CrouchWalkRifle();
					else
						AnimRunBackwards();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.SHOOTING)
				{
					AnimRunBackShootRifle();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.RELOAD)
				{
					if(inCover)
						CrouchWalkRifle();
					else
						AnimRunBackwards();
					
					AnimReloadLauncher();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.THROW_GRENADE)
				{
					AnimRunBackwards();
					AnimThrowGrenade();
				}
			}

			//SHOTGUN ANIMATIONS
			else if(currentWeapon == SidAnimation.CURRENT_WEAPON.SHOTGUN)
			{
				if(weaponState == SidAnimation.WEAPON_STATE.IDLE)
				{
					if(inCover)
						CrouchWalkShotgun();
					else
						AnimRunBackwards();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.SHOOTING)
				{
					// Same backward shot plus single-pass upper-body recoil pattern as the other
					// shotgun shooting cases.
					AnimShotgunRunBackShoot();
					
					if(!animation.IsPlaying("standShoot_ShotgunUpper"))
						AnimShotgunUpperBodyShoot();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.RELOAD)
				{
					if(inCover)
						CrouchWalkShotgun();
					else
						AnimRunBackwards();
					
					AnimReloadShotgun();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.COCKING)
				{
					if(inCover)
						CrouchWalkShotgun();
					else
						AnimRunBackwards();
					
					AnimCockShotgun();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.THROW_GRENADE)
				{
					AnimRunBackwards();
					AnimThrowGrenade();
				}
			}
			
			else
			{
				if(weaponState == SidAnimation.WEAPON_STATE.IDLE)
				{
					if(inCover)
						CrouchWalkUzi();
					else
						AnimUziBackwardsRun();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.SHOOTING)
				    AnimUziBackwardsShoot();
				
				if(weaponState == SidAnimation.WEAPON_STATE.RELOAD)
				{
					if(inCover)
						CrouchWalkUzi();
					else
						AnimUziBackwardsRun();
					AnimReloadUzi();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.THROW_GRENADE)
				{
					AnimUziBackwardsRun();
					AnimThrowGrenade();
				}
			}
		}
		
		/////LEFT
		else if(state == MOVE_STATE.LEFT)
		{
			// Strafing left. The pistol and Uzi strafe helpers resolve to shared left-and-right
			// clips, so left and right look the same for them.
			if(currentWeapon == SidAnimation.CURRENT_WEAPON.PISTOL)
			{
				if(weaponState == SidAnimation.WEAPON_STATE.IDLE)
				{
					if(inCover)
						CrouchWalkPistol();
					else
						AnimStrafeLeftHoldPistol();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.SHOOTING)
				{
					AnimStrafeLeftShootPistol();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.RELOAD)
				{
					if(inCover)
						CrouchWalkPistol();
					else
						AnimStrafeLeftHoldPistol();
					
					AnimReloadPistol();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.THROW_GRENADE)
				{
					AnimStrafeLeftHoldPistol();
					AnimThrowGrenade();
				}
			}

			else if(currentWeapon == SidAnimation.CURRENT_WEAPON.M16)
			{
				if(weaponState == SidAnimation.WEAPON_STATE.IDLE)
				{
					if(inCover)
						CrouchWalkRifle();
					else
						AnimStrafeLeft();
				}
				
				// While strafing with the rifle, SHOOTING keeps the plain strafe clip; no shooting
				// clip is started.
				if(weaponState == SidAnimation.WEAPON_STATE.SHOOTING)
					AnimStrafeLeft();
				
				if(weaponState == SidAnimation.WEAPON_STATE.RELOAD)
				{
					if(inCover)
						CrouchWalkRifle();
					else
						AnimStrafeLeft();
					
					AnimReloadRifle();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.THROW_GRENADE)
				{
					AnimStrafeLeft();
					AnimThrowGrenade();
				}
			}
			
			else if(currentWeapon == SidAnimation.CURRENT_WEAPON.M16_LAUNCHER)
			{
				if(weaponState == SidAnimation.WEAPON_STATE.IDLE)
				{
					if(inCover)
						CrouchWalkRifle();
					else
						AnimStrafeLeft();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.SHOOTING)
					AnimStrafeLeft();
				
					if(weaponState == SidAnimation.WEAPON_STATE.RELOAD)
					{
						if(inCover)
							CrouchWalkRifle();
						else
							AnimStrafeLeft();
						
						AnimReloadLauncher();
					}
					
					if(weaponState == SidAnimation.WEAPON_STATE.THROW_GRENADE)
					{
						AnimStrafeLeft();
						AnimThrowGrenade();
					}
			}
			
			//SHOTGUN ANIMATIONS
			else if(currentWeapon == SidAnimation.CURRENT_WEAPON.SHOTGUN)
			{
				if(weaponState == SidAnimation.WEAPON_STATE.IDLE)
				{
					if(inCover)
						CrouchWalkShotgun();
					else
						AnimStrafeLeftShotgun();
				}
				
				// This strafe shot fades to the standing full-body shotgun clip and does not start
				// the upper-body recoil.
				if(weaponState == SidAnimation.WEAPON_STATE.SHOOTING)
				{
					AnimShotgunStandShoot();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.RELOAD)
				{
					if(inCover)
						CrouchWalkShotgun();
					else
						AnimStrafeLeftShotgun();
					
					AnimReloadShotgun();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.COCKING)
				{
					if(inCover)
						CrouchWalkShotgun();
					else
						AnimStrafeLeftShotgun();
					
					AnimCockShotgun();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.THROW_GRENADE)
				{
					AnimStrafeLeftShotgun();
					AnimThrowGrenade();
				}
			}
			
			else
			{
				if(weaponState == SidAnimation.WEAPON_STATE.IDLE)
				{
					if(inCover)
						CrouchWalkUzi();
					else
						AnimUziStrafeLeft();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.SHOOTING)
				{
					AnimUziStrafeLeftShoot();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.RELOAD)
				{
					if(inCover)
						CrouchWalkUzi();
					else
						AnimUziStrafeLeft();
					AnimReloadUzi();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.THROW_GRENADE)
				{
					AnimUziStrafeLeft();
					AnimThrowGrenade();
				}
			}
		}
		
		//right
		else
		{
			// RIGHT and any unlisted move state end up here, mirroring the LEFT branch with the
			// right-hand helpers.
			if(currentWeapon == SidAnimation.CURRENT_WEAPON.PISTOL)
			{
				if(weaponState == SidAnimation.WEAPON_STATE.IDLE)
				{
					if(inCover)
						CrouchWalkPistol();
					else
						AnimStrafeRightHoldPistol();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.SHOOTING)
				{
					AnimStrafeRightShootPistol();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.RELOAD)
				{
					if(inCover)
						CrouchWalkPistol();
					else
						AnimStrafeRightHoldPistol();
					
					AnimReloadPistol();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.THROW_GRENADE)
				{
					AnimStrafeRightHoldPistol();
					AnimThrowGrenade();
				}
			}
			
			else if(currentWeapon == SidAnimation.CURRENT_WEAPON.M16)
			{
				if(weaponState == SidAnimation.WEAPON_STATE.IDLE)
				{
					if(inCover)
						CrouchWalkRifle();
					else
						AnimStrafeRight();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.SHOOTING)
					AnimStrafeRight();
				
				if(weaponState == SidAnimation.WEAPON_STATE.RELOAD)
				{
					if(inCover)
						CrouchWalkRifle();
					else
						AnimStrafeRight();
					AnimReloadRifle();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.THROW_GRENADE)
				{
					AnimStrafeRight();
					AnimThrowGrenade();
				}
			}
			
			else if(currentWeapon == SidAnimation.CURRENT_WEAPON.M16_LAUNCHER)
			{
				if(weaponState == SidAnimation.WEAPON_STATE.IDLE)
				{
					if(inCover)
						CrouchWalkRifle();
					else
						AnimStrafeRight();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.SHOOTING)
					AnimStrafeRight();
				
				if(weaponState == SidAnimation.WEAPON_STATE.RELOAD)
				{
					if(inCover)
						CrouchWalkRifle();
					else
						AnimStrafeRight();
					
					AnimReloadLauncher();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.THROW_GRENADE)
				{
					AnimStrafeRight();
					AnimThrowGrenade();
				}
			}
			
			//SHOTGUN ANIMATIONS
			else if(currentWeapon == SidAnimation.CURRENT_WEAPON.SHOTGUN)
			{
				if(weaponState == SidAnimation.WEAPON_STATE.IDLE)
				{
					if(inCover)
						CrouchWalkShotgun();
					else
						AnimStrafeRightShotgun();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.SHOOTING)
				{
					AnimShotgunStandShoot();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.RELOAD)
				{
					if(inCover)
						CrouchWalkShotgun();
					else
						AnimStrafeRightShotgun();
					
					AnimReloadShotgun();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.COCKING)
				{
					if(inCover)
						CrouchWalkShotgun();
					else
						AnimStrafeRightShotgun();
					
					AnimCockShotgun();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.THROW_GRENADE)
				{
					AnimStrafeRightShotgun();
					AnimThrowGrenade();
				}
			}
			
			else
			{
				if(weaponState == SidAnimation.WEAPON_STATE.IDLE)
				{
					if(inCover)
						CrouchWalkUzi();
					else
						AnimUziStrafeRight();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.SHOOTING)
				{
					AnimUziStrafeRightShoot();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.RELOAD)
				{
					if(inCover)
						CrouchWalkUzi();
					else
						AnimUziStrafeRight();
					AnimReloadUzi();
				}
				
				if(weaponState == SidAnimation.WEAPON_STATE.THROW_GRENADE)
				{
					AnimUziStrafeRight();
					AnimThrowGrenade();
				}
			}
		}
	}
	
	/// <summary>
	/// Rotates the cached neck bone so its forward axis points at the target's position.
	/// </summary>
	public void UpdateLook(Transform lookTarget)
	{
		// Unity object truthiness skips the rotation both for a null reference and for a destroyed
		// target.
		if(lookTarget)
		{
			neck.LookAt(lookTarget);
		}
		
		// Logs on every call, whether or not a target was given.
		Debug.Log("???");
	}
	
	//crouch
	
	public void WeakCrouch()
	{
		// Each crouch method cross-fades to one looping clip with the default fade, replacing the
		// current layer-0 clip.
		animation.CrossFade("weakIdle_Crouched");
	}
	
	public void CrouchIdleRifle()
	{
		animation.CrossFade("crouchIdle_M16");
	}
	
	public void CrouchWalkRifle()
	{
		animation.CrossFade("crouchWalk_M16");
	}
	
	public void CrouchIdlePistol()
	{
		animation.CrossFade("crouchIdle_Pistol");
	}
	
	public void CrouchWalkPistol()
	{
		animation.CrossFade("crouchWalk_Pistol");
	}
	
	public void CrouchIdleShotgun()
	{
		animation.CrossFade("crouchIdle_Shotgun");
	}
	
	public void CrouchWalkShotgun()
	{
		animation.CrossFade("crouchWalk_Shotgun");
	}
	
	public void CrouchIdleUzi()
	{
		animation.CrossFade("crouchIdle_Uzi");
	}
	
	public void CrouchWalkUzi()
	{
		animation.CrossFade("crouchWalk_Uzi");
	}
	
	public void AnimStandToCrouch()
	{
		
	}
	
	public void CrouchWalk()
	{
		
	}
	
	//grenade
	public void AnimThrowGrenade()
	{
		// Play, not CrossFade: the throw starts without blending and stops any reload on layer 2
		// immediately.
		animation.Play("throwGrenade");
	}
	
	
	
	//SHOTGUN ANIMATIONS
	public void AnimShotgunUpperBodyShoot()
	{
		// Play rather than CrossFade, so the recoil snaps in; UpdateMovement guards the call with
		// IsPlaying to avoid overlapping shots.
		animation.Play("standShoot_ShotgunUpper");
	}
	
	public void AnimShotgunStandShoot()
	{
		animation.CrossFade("standShoot_Shotgun");
	}
	
	public void AnimShotgunRunShoot()
	{
		animation.CrossFade("runShoot_Shotgun");
	}
	
	public void AnimShotgunRunBackShoot()
	{
		animation.CrossFade("runBackwards_Shoot_Shotgun");
	}
	
	/// <summary>
	/// The shotgun shares the M16 forward run clip.
	/// </summary>
	public void AnimShotgunRun()
	{
		AnimRunForwards();
	}
	
	/// <summary>
	/// Left delegates to right because one clip covers both strafe directions.
	/// </summary>
	public void AnimUziStrafeLeftShoot()
	{
		AnimUziStrafeRightShoot();
	}
	
	public void AnimUziStrafeRightShoot()
	{
		animation.CrossFade("strafeLeft_and_Right_shootUzi");
	}
	
	public void AnimUziStrafeLeft()
	{
		AnimUziStrafeRight();
	}
	
	public void AnimUziStrafeRight()
	{
		animation.CrossFade("strafeLeft_and_Right_holdPistol_Uzi");
	}
	
	/// <summary>
	/// Each reload cross-fades on layer 2, so it blends in over the upper body without stopping the
	/// layer-0 base clip.
	/// </summary>
	public void AnimReloadRifle()
	{
		animation.CrossFade("reloadM16");
	}
	
	public void AnimReloadLauncher()
	{
		animation.CrossFade("reloadGrenade_Launcher");
	}
	
	public void AnimReloadPistol()
	{
		animation.CrossFade("reloadPistol");
	}
	
	public void AnimReloadShotgun()
	{
		animation.CrossFade("reloadShotgun");
	}
	
	public void AnimReloadUzi()
	{
		animation.CrossFade("reloadUzi");
	}
	
	public void AnimCockShotgun()
	{
		// Fades in over 0.1 seconds instead of the default, so the cock follows quickly after the
		// reload it replaces.
		animation.CrossFade("reloadShotgun_Cock", 0.1f);
	}
	
	public void AnimFreakOut()
	{
		animation.CrossFade("freakOut");
	}
	
	public void AnimFreakOutStart()
	{
		animation.CrossFade("freakOutStart");
	}
	
	public void AnimHitFromFront()
	{
		// Queues a fade back to the idle clip, which starts when the hit clip finishes, with a
		// 0.3-second blend.
		animation.CrossFade("hitFromFront");
		animation.CrossFadeQueued("idle", 0.3f);
	}
	
	public void AnimHitFromBack()
	{
		animation.CrossFade("hitFromBack");
		animation.CrossFadeQueued("idle", 0.3f);
	}
	
	/// <summary>
	/// The Uzi reuses the pistol run and the pistol backward run.
	/// </summary>
	public void AnimUziRun()
	{
		RunPistol();
	}
	
	public void AnimUziBackwardsRun()
	{
		AnimRunBackHoldPistol();
	}
	
	//uzi!!!
	
	public void AnimUziStandShoot()
	{
		// The Uzi shooting clips use Play, so they switch in instantly and stop the other layer-0
		// clips without blending.
		animation.Play("standShoot_Uzi");
	}
	
	public void AnimUziRunShoot()
	{
		animation.Play("runShoot_Uzi");
	}
	
	public void AnimUziBackwardsShoot()
	{
		animation.Play("runBackwards_Shoot_Uzi");
	}
	
	public void AnimRunBackShootRifle()
	{
		animation.Play("runBackwards_Shoot_M16");
	}
	
	public void AnimRunBackShootPistol()
	{
		animation.Play("runBackwards_Shoot_Pistol");
	}
	
	public void AnimRunBackHoldPistol()
	{
		animation.CrossFade("runBackwards_Hold_Pistol_Uzi");
	}
	
	public void AnimStrafeLeftShootPistol()
	{
		AnimStrafeRightShootPistol();
	}
	
	public void AnimStrafeRightShootPistol()
	{
		animation.Play("strafeLeft_and_Right_shootPistol");
	}
	
	public void AnimStrafeLeftHoldPistol()
	{
		AnimStrafeRightHoldPistol();
	}
	
	public void AnimStrafeRightHoldPistol()
	{
		animation.CrossFade("strafeLeft_and_Right_holdPistol_Uzi");
	}
	
	public void AnimRunForwards()
	{
		animation.CrossFade("runM16_Shotgun");
	}
	
	public void AnimRunBackwards()
	{
		animation.CrossFade("runBackwards_M16_Shotty");
	}
	
	/// <summary>
	/// The generic idle is the pistol/Uzi idle; the pistol, Uzi, and shotgun grenade paths in
	/// UpdateMovement all go through it.
	/// </summary>
	public void AnimIdle()
	{
		AnimIdlePistolUzi();
	}
	
	public void AnimIdleM16()
	{
		animation.CrossFade("idleM16");
	}
	
	public void AnimIdleShotgun()
	{
		animation.CrossFade("idleShotgun");
	}
	
	public void AnimIdlePistolUzi()
	{
		animation.CrossFade("idlePistol_Uzi");
	}
	
	public void AnimJump()
	{
		// Not configured in Awake, so the clip keeps whatever wrap mode and speed it has on the
		// component.
		animation.Play("jump");
	}
	
	public void AnimStrafeLeft()
	{
		animation.CrossFade("strafeLeft_M16");
	}
	
	public void AnimStrafeLeftShotgun()
	{
		animation.CrossFade("strafeShotgun");
	}
	
	public void AnimStrafeRightShotgun()
	{
		animation.CrossFade("strafeShotgun");
	}
	
	public void AnimStrafeRight()
	{
		animation.CrossFade("strafeRight_M16");
	}
	
	/// <summary>
	/// The M16 shooting clips use Play for an instant switch; the launcher uses them as well.
	/// </summary>
	public void AnimRunAndShoot()
	{
		animation.Play("runShoot_M16");
	}
	
	public void AnimStandShoot()
	{
		animation.Play("standShoot_M16");
	}
	
	public void CombatIdle()
	{
		animation.CrossFade("combatIdle");
	}
	
	//pistol
	public void StandPistolShoot()
	{
		// A short 0.1-second fade brings the standing pistol shot in faster than the default
		// cross-fade.
		animation.CrossFade("standShoot_Pistol", 0.1f);
	}
	
	public void PistolCrouchShoot()
	{
		animation.Play("pistolCrouchShoot");
	}
	
	public void RunPistol()
	{
		animation.CrossFade("runPistol_Uzi");
	}
	
	public void RunPistolShoot()
	{
		animation.Play("runShoot_Pistol");
	}
	
	//rolls/////////////
	
	public void StopRollLeft()
	{
		// Each Stop method halts only its own roll clip, leaving the other clips as they are.
		animation.Stop("rollLeft");
	}
	
	public void RollLeft()
	{
		// Rolls cross-fade in. Their wrap mode is not set in Awake, so whether they loop depends
		// on the clip's own setting.
		animation.CrossFade("rollLeft");
	}
	
	public void StopRollRight()
	{
		animation.Stop("rollRight");
	}
	
	public void RollRight()
	{
		animation.CrossFade("rollRight");
	}
	
	public void StopRollForward()
	{
		animation.Stop("rollForward");
	}
	
	public void RollForward()
	{
		animation.CrossFade("rollForward");
	}
	
	public void StopRollBackwards()
	{
		animation.Stop("rollBackwards");
	}
	
	public void RollBackwards()
	{
		animation.CrossFade("rollBackwards");
	}
	
	public void TurnFromJump()
	{
		// Awake set this clip's speed to 0.5, so it plays at half speed and takes twice its
		// authored length, as does the turn-to clip below.
		animation.Play("turnFrom_Jump");
	}
	
	public void TurnToJump()
	{
		animation.Play("turnTo_Jump");
	}
	
	public void AnimDeath()
	{
		// Awake set this clip to Clamp, so death plays through once rather than looping.
		animation.CrossFade("death");
	}
	
	public void AnimStrutWalkRifle()
	{
		animation.CrossFade("strutWalkRifle");
	}
	
	public void AnimWalk()
	{
		animation.CrossFade("walk");
	}
	
	public void AnimWalkShootRifle()
	{
		animation.CrossFade("walkShoot_M16");
	}
	
	public void AimingPistol()
	{
		animation.CrossFade("pistolAim");
	}
	
	public void AnimAdrenalineStand()
	{
		animation.CrossFade("adrenalineShotNormal");
	}
	
	public void AnimAdrenalineCrouch()
	{
		// Plays the crouched weak variant; the standing weak adrenaline clip configured in Awake
		// is not started by any method here.
		animation.CrossFade("adrenalineShot_Crouched_Weak");
	}
}
