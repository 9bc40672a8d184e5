/*
 * Switches between two weapons by enabling one's mesh and icon and disabling the other's,
 * recording the choice in currentWeapon; SwapWeapon flips between them unless a cutscene is
 * active.
 */
using UnityEngine;

public class WeaponManager : MonoBehaviour
{
	public UIButton ezFireButton;
	public UIButton ezCycleButton;
	public GameObject[] weapons;
	public int currentWeapon;
	
	public TextMesh ammoCounterText;
	public Transform barrelLocation;
	public float cone;
	public PlayerRelativeControlDSLockon myPlayer;
	
	public bool fakeFire;
	
	public MeshRenderer m16Mesh;
	public MeshRenderer pistolMesh;
	public MeshRenderer m16Icon;
	public MeshRenderer pistolIcon;
	
	public bool firing;
	
	void Start()
	{
		myPlayer = GetComponent<PlayerRelativeControlDSLockon>();
		if (MultiResUIHandler.screenType != MultiResUIHandler.DEVICE_TYPE.IPAD)
		{
		}
		SetWeapon(currentWeapon);
	}
	
	void Update()
	{
		
	}
	
	public void SetWeapon(int weap)
	{
		// Only 0 and 1 are handled; any other value leaves the renderers and currentWeapon
		// unchanged.
		if (weap == 0) 
		{
			m16Mesh.enabled = true;
			m16Icon.enabled = true;
			pistolMesh.enabled = false;
			pistolIcon.enabled = false;
		
			currentWeapon = 0;
		}
		if (weap == 1) 
		{
			m16Mesh.enabled = false;
			m16Icon.enabled = false;
			pistolMesh.enabled = true;
			pistolIcon.enabled = true;
			
			currentWeapon = 1;
		}
	}
	
	public void SwapWeapon()
	{
		if (!MultiResUIHandler.inCutscene)
		{
			if(currentWeapon == 0)
			{
				SetWeapon(1);
			}
			else
			{
				SetWeapon(0);
			}
			
			// The swap sound plays only if an AudioSource is attached.
			if (audio)
			{
				audio.Play();
			}
		}
	}
}
