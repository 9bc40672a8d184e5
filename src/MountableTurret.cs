using UnityEngine;
using System.Collections;

/// <summary>
/// A turret in the final brain fight. The player mans it by walking into its trigger: he stops
/// walking, his body is hidden in the gun and he takes a quarter of blast damage, and the fight
/// counts his time in turrets. He leaves it by rolling out of the trigger. The brain answers a
/// long stay with its chest laser: LaserWarning puts the turret in danger, and DestroyedByLaser
/// kills a player who is still inside.
/// </summary>
public class MountableTurret : MonoBehaviour
{
	public enum TurretState
	{
		Empty,
		Mounted,
		InDanger
	}
	
	public TurretState state;
	
	PlayerRelativeControlDSLockon player;
	HPCharacter playerHP;
	FinalBrainFight fight;
	bool destroyed;
	
	void Start()
	{
		player = GameObject.Find("Player").GetComponent<PlayerRelativeControlDSLockon>();
		playerHP = player.GetComponent<HPCharacter>();
		fight = FindObjectOfType(typeof(FinalBrainFight)) as FinalBrainFight;
	}
	
	void Update()
	{
		if(state == TurretState.Empty)
			return;
		
		if(player.isDead)
		{
			DismountTurret();
			return;
		}
		
		fight.accumulatedTimeInTurret += Time.deltaTime;
	}
	
	void OnTriggerEnter(Collider collider)
	{
		if(collider.tag == "Player" && state == TurretState.Empty && !destroyed && !player.inTurret && !player.isDead)
		{
			MountTurret();
		}
	}
	
	void OnTriggerExit(Collider collider)
	{
		if(collider.tag == "Player")
		{
			DismountTurret();
		}
	}
	
	void MountTurret()
	{
		state = TurretState.Mounted;
		player.EnterTurret();
		player.AllowMovementOff();
		playerHP.onMountedTurret = true;
		fight.playersCurrentTurret = this;
	}
	
	public void DismountTurret()
	{
		if(state == TurretState.Empty)
			return;
		
		// Leaving in danger ends the laser's slow motion.
		if(state == TurretState.InDanger)
			Time.timeScale = 1f;
		
		state = TurretState.Empty;
		player.ExitTurret(new Vector3(0, player.transform.eulerAngles.y, 0));
		player.AllowMovementOn();
		playerHP.onMountedTurret = false;
		if(fight.playersCurrentTurret == this)
			fight.playersCurrentTurret = null;
	}
	
	public void LaserWarning()
	{
		if(state == TurretState.Mounted)
			state = TurretState.InDanger;
	}
	
	/// <summary>
	/// Called each frame of the laser's sweep past its hit angle; acts once.
	/// </summary>
	public void DestroyedByLaser()
	{
		if(destroyed)
			return;
		destroyed = true;
		
		if(state != TurretState.Empty)
		{
			DismountTurret();
			player.gameObject.SendMessage("ApplyDamage", 666, SendMessageOptions.DontRequireReceiver);
		}
		
		// The fight only resets time while the turret exists, so the turret does it on its way out.
		Time.timeScale = 1f;
		Destroy(gameObject);
	}
}
