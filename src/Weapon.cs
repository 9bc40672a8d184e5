/*
 * Base class for weapons, holding the clip, reserve, timing, spread, damage and display fields
 * that subclasses such as Uzi drive, with Shoot, Reload and CancelReload left as empty virtual
 * methods to override.
 */
using UnityEngine;

public class Weapon : MonoBehaviour 
{
	public bool infiniteAmmo;
	public bool isAvailable;
	public bool isCurrent;
	public bool reloading;
	public float reloadTime;
	/// <summary>
	/// Time.time when the current reload began; subclasses compare it with reloadTime.
	/// </summary>
	protected float startedReloadTime;
	public AudioClip switchToSound;
	public GameObject projectile;
	public int clipSize;
	public int leftInClip;
	public int maxAmmo;
	public int currentAmmo;
	public float timeBetweenShots;
	public float lastShootTime;
	public Transform muzzleRoot;
	public MeshRenderer[] muzzleFlashes;
	public UIButton[] reticles;
	public float cone;
	public Transform barrelLocation;
	public AudioClip fireSound;
	public AudioClip reloadSound;
	public AudioClip emptySound;
	public WeaponManager2 weaponManager;
	public MeshRenderer gunMesh;
	public float tracerLength;
	
	public float baseDamage;
	public float fallOffDistance;
	public float multiplierBonus;
	
	/// <summary>
	/// Set by a CancelReload override and consumed by that subclass's Update.
	/// </summary>
	protected bool cancelReload;
	
	public virtual void Shoot(bool isButtonDown)
	{
	}
	
	public virtual void Reload()
	{
	}
	
	public virtual void CancelReload()
	{
	}
	
	public void SetMuzzleFlash(bool enable)
	{
		// Every renderer gets the same state, so all flashes show or hide together.
		foreach(MeshRenderer flash in muzzleFlashes)
		{
			flash.enabled = enable;
		}
	}
	
	public void SetReticlesColor(Color color)
	{
		foreach(UIButton reticle in reticles)
		{
			reticle.SetColor(color);
		}
	}
	
	public void ReticlesEnabled(bool areEnabled)
	{
		foreach(UIButton reticle in reticles)
		{
			reticle.renderer.enabled = areEnabled;
		}
	}
}
