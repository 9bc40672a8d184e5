using UnityEngine;

/// <summary>
/// Unlocks player weapons based on their progress in the tutorial
/// </summary>
public class UnlockWeapon : MonoBehaviour 
{
	public WeaponType weapon;
	
	private float startTime;
	
	/// <summary>
	/// Cache time
	/// </summary>
	void Start()
	{
		startTime = Time.time;
	}
	
	/// <summary>
	/// Check to be sure the unlock can be shown
	/// </summary>
	void Update()
	{
		// Waits 0.05 s after Start so the FSM and player are set up before the unlock is sent.
		// enabled is set false first so the check runs once.
		if(Time.time - startTime > 0.05f)
		{
			enabled = false;
			
			PlayMakerFSM weaponUnlockFSM = GetComponent<PlayMakerFSM>();
			WeaponManager2 weaponManager = GameObject.Find("Player").GetComponent<WeaponManager2>();
			if(weapon == WeaponType.SHOTGUN && GameSaveState.unlockedShotgun == 0)
			{
				weaponUnlockFSM.Fsm.Event("UNLOCK");
				// Index 3 is the shotgun and 4 the uzi in WeaponManager2.weapons; the saved flag
				// stops the unlock from showing twice, even after a restart.
				weaponManager.weapons[3].isAvailable = true;
				P31Prefs.SetInt("UnlockedShotgun", 1);
				GameSaveState.unlockedShotgun = 1;
				return;
			}
			
			if(weapon == WeaponType.UZI && GameSaveState.unlockedUzi == 0)
			{
				weaponUnlockFSM.Fsm.Event("UNLOCK");
				weaponManager.weapons[4].isAvailable = true;
				P31Prefs.SetInt("UnlockedUzi", 1);
				GameSaveState.unlockedUzi = 1;
				return;
			}
			
			weaponUnlockFSM.Fsm.Event("SKIP");
		}
	}
	
	public enum WeaponType
	{
		SHOTGUN,
		UZI,
	}
}
