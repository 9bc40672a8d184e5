/*
 * Tracks hit points for a hero, enemy, prop or explosive. Direct hits arrive through ApplyDamage
 * and grenade blasts through GrenadeDamage, which reads a packed float array. Update sees health
 * at zero and calls Die once, guarded by the dead flag. For the hero, the side set by the latest
 * SetHitDirection call picks which edge splatter plays, and the health graphic is refreshed after
 * every change. A chain explosive does not die from the blast itself: GrenadeDamage arms it and
 * switches on god mode, and Update zeroes its health chainDelay seconds later.
 */
using UnityEngine;

public class HPCharacter : MonoBehaviour {

	public Scoring scoring;
	public GameObject owner;
	public bool isCharacterHero;
	public bool godMode;
	public float health;
	public float maxHealth;
	public float armor;
	public float damageInterval;
	public bool dead;
	public GameObject deadModelPrefab;
	public AudioSource deathSound;
	public AudioSource takeDamage;
	public TextMesh healthGUI;
	public HealthGraphicManager2 healthGraphic;
	public EdgeSplatter splatterTopLeft,splatterTopRight,splatterBottomLeft,splatterBottomRight, splatterTop;
	private EdgeSplatter currentSplat;
	public float timeSinceDamaged;
	private int hitDirection;
	private Camera parentCamera;
	public bool useParticle;
	public GameObject particleEffect;
	public bool masterNeedsToBeInformed;
	public bool isTransformer;
	private bool superSpeed;
	

	/// <summary>
	/// Seconds between a chain explosive being armed and its health being forced to zero.
	/// </summary>
	private float chainDelay = 0.1f;
	public bool isProp;
	public bool isChainExplosive;
	private bool chainSet;
	private float chainSetTime;
	
	/// <summary>
	/// Static, so it is shared by every instance; the first Awake that finds it null looks it up
	/// once.
	/// </summary>
	public static ScoringManager scoringManager;
	
	public bool isRolling;
	
	private KillCommand kill;
	
	public Vector3 grenadeKillLocation;
	public bool wasShotgunHit;
	public bool isTutorialLevel;
	public bool isAneurism;
	public float aneurismGrenadeDamageModifier;
	public bool onMountedTurret;
	
	private bool wasEnemyAttack;
	

	// Use this for initialization
	void Awake () {	
	
		kill = GetComponent<KillCommand>();
	
		if(scoringManager == null)
		{
			scoringManager = FindObjectOfType(typeof(ScoringManager)) as ScoringManager;
		}
		if(isCharacterHero)
		{
			// The hero registers itself in a static field on EnemyPickupDrop.
			EnemyPickupDrop.hp = this;
		}
	}
	
	public void SaveGame()
	{
	
	}
	
	public void NewGame()
	{
		if(isCharacterHero)
		{
			health = maxHealth;
		}
	}
	
	// Use this for initialization
	void Start () {
		// Starting one second past the interval lets the very first hit pass the interval check in
		// ApplyDamage.
		timeSinceDamaged = damageInterval+1;
		if(isCharacterHero)
			parentCamera = GameObject.Find("ParentCamera").GetComponent<Camera>();
		if(healthGraphic != null)
		{
			healthGraphic.ChangeHealthIndicator(health,maxHealth);
		}
		if(GetComponent<ExplodingCar>())
		{
			isChainExplosive = true;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		// With an interval of 0 the timer never moves, but it starts at 1, so the check `1 > 0`
		// always passes.
		if(damageInterval != 0)
			timeSinceDamaged += Time.deltaTime;
		
		if(chainSet && isChainExplosive)
		{
			// For example, armed at 10.0 s, health drops to zero once Time.time passes 10.1 s; the
			// check at the end of Update then calls Die in the same frame.
			if(Time.time-chainDelay > chainSetTime)	
			{
				isChainExplosive = false;
				health = 0;
			}
		}
		else if(!chainSet)
		{
			if(health <= 0 && !dead)
			{
				if(isTransformer)
				{
					gameObject.BroadcastMessage("SplodeyShockyDeath");
				}
				dead = true;
				Die();	
			}
	
			if(healthGUI != null)
			{
				healthGUI.text = health.ToString();
			}
	
			if(isCharacterHero)
			{
				// Editor only: G switches the time scale between 5 and 1.
				if(Input.GetKeyDown("g") && Application.isEditor)
				{
					if(!superSpeed)
					{
						Time.timeScale = 5.0f;
						superSpeed = true;
					}
					else
					{
						superSpeed = false;
						Time.timeScale = 1.0f;
					}
				}
				
				// A splat is dropped once UpdateColor returns true, so it is no longer updated
				// each frame.
				if(currentSplat && currentSplat.UpdateColor())
				{
					currentSplat = null;
				}
			}
		}
		
		if(health <= 0 && !dead)
		{
			dead = true;
			Die();	
		}
	}
	
	
	public void SetHitDirection(Vector3 damagerPosition)
	{
		// A negative z means the damager is behind the camera. Those hits map to 2 or 1, which the
		// switch in ApplyDamage plays as bottom-left or bottom-right. Hits in front use x against
		// the screen edges: at or left of 0, within the width, or beyond it.
		Vector3 hitPoint = parentCamera.WorldToScreenPoint(damagerPosition);
			
		if(hitPoint.z < 0)
		{
			if(hitPoint.x <= 0)
			{
				hitDirection = 2;//left
			}
			else
			{
				hitDirection = 1;//right
			}
		}
		else if(hitPoint.z >= 0)
		{
			if(hitPoint.x <= 0)
			{
				hitDirection = 3;//top left
			}
			else if(hitPoint.x > 0 && hitPoint.x <= Screen.width)
			{
				hitDirection = 4;//top
			}
			else
			{
				hitDirection = 0;//top right
			}
		}
	}
	
	public void ApplyDamage(float damage)
	{
		ApplyDamage(damage,false);
	}	
	
	public void ApplyDamage(float damage, bool isEnemyAttack)
	{
		wasEnemyAttack = isEnemyAttack;
		
		// Random.Range with ints returns 0, 1 or 2, so a rolling character ignores two hits in
		// three.
		if(isRolling && Random.Range(0,3) != 0)
		{
			return;
		}
		// Runs before the interval and god mode checks, so a damage of 666 zeroes health even in
		// god mode.
		if(damage == 666)
		{
			health = 0;
		}
		
		if(timeSinceDamaged > damageInterval && !godMode)
		{
			float damageAfterArmor;
			
			if(armor != 0)
			{  
				// Armor is a fraction removed. With armor 0.25 and damage 20, health drops by 15 +
				// 0.5 = 15.5.
				float negArmor = (1-armor);
				
				damageAfterArmor = negArmor* damage;
			}
			else
			{
				damageAfterArmor = damage;
			}

			health -= damageAfterArmor + 0.5f;
			if(takeDamage)
			{
				takeDamage.Play();
			}
			
			if(damageInterval != 0)
				timeSinceDamaged = 0;
				
			health = Mathf.Clamp(health,0,maxHealth);
			
			// Kill ids 0 to 3 are passed with false, marking a non-grenade kill. This runs on
			// every accepted hit that leaves health at zero.
			if(health <= 0 && !isCharacterHero)
			{
				if(GetComponent<MinionAI>())
				{
					MinionAI.MinionType type = GetComponent<MinionAI>().type;
					if(type == MinionAI.MinionType.Basic)
					{
						ChievoManager.EnemyKilled(0, false);
					}
					else if(type == MinionAI.MinionType.Rocket)
					{
						ChievoManager.EnemyKilled(1, false);
					}
				}
				else if(GetComponent<LaserOrb>())
				{
					ChievoManager.EnemyKilled(2, false);
				}
				else
				{
					ChievoManager.EnemyKilled(3, false);
				}
			}

			if(isCharacterHero)
			{
				switch(hitDirection)
				{
					case 0://top right
						if(currentSplat != null)
						{
							currentSplat.EndSplatter();
						}
						splatterTopRight.Splat();
						currentSplat = splatterTopRight;
						break;
					case 1://bottom right
						if(currentSplat != null)
						{
							currentSplat.EndSplatter();
						}
						splatterBottomRight.Splat();
						currentSplat = splatterBottomRight;
						break;
					case 2://bottom left
						if(currentSplat != null)
						{
							currentSplat.EndSplatter();
						}
						splatterBottomLeft.Splat();
						currentSplat = splatterBottomLeft;
						break;	
					case 3://top left
						if(currentSplat != null)
						{
							currentSplat.EndSplatter();
						}
						splatterTopLeft.Splat();
						currentSplat = splatterTopLeft;
						break;	
					case 4://top
						if(currentSplat != null)
						{
							currentSplat.EndSplatter();
						}
						splatterTop.Splat();
						currentSplat = splatterTop;
						break;
				}
			}
			if(healthGraphic != null)
			{
				healthGraphic.ChangeHealthIndicator(health,maxHealth);
			}
		}
		
		// Sent even when the hit was blocked by the interval or by god mode, as long as the master
		// flag is set.
		if(masterNeedsToBeInformed || (isCharacterHero && !godMode))
		{
			SendMessage("BeenShot");
		}
		

		// On tutorial levels the hero is held at 1 health and never reaches zero.
		if(isCharacterHero && isTutorialLevel && health < 1)
		{
			health = 1;
		}
	}
	
	public void SpawnParticle(Vector3 pos)
	{
		if(!useParticle || health <= 0)
		{
			return;
		}
		
		if(particleEffect)
		{
			Instantiate(particleEffect,pos,Quaternion.identity);
		}	
	}
	
	public void GrenadeDamage(float[] dat)
	{	
		if(chainSet)
		{
			return;
		}
	
		// Layout: [0..2] blast position, [3] damage (-1 selects the hero's fixed falloff), [4]
		// full-damage range, [5] mode. A mode of 1 marks a fake frag and mode 2 a plain one; both
		// clear the enemy-attack flag, and other values leave it as it was.
		Vector3 pos = new Vector3(dat[0],dat[1],dat[2]);
		float damage = dat[3];
		float range = dat[4];
		bool fakeFrag = false;
		if(dat[5] == 1)
		{
			fakeFrag = true;
			wasEnemyAttack = false;
		}
		if(dat[5] == 2)
		{
			fakeFrag = false;
			wasEnemyAttack = false;
		}
		
		float dist = (transform.position - pos).magnitude;
		
		float damageDist;
		
		if(dist <= range)
		{
			damageDist = damage;
		}
		else
		{
			// Outside the range, damage falls off as 1/(dist-1): damage 100 at dist 9 gives 100/8
			// = 12.5. The reduced dist is also used by the hero branch below.
			dist -= 1;
			damageDist = Mathf.Lerp(0,damage,1/dist);
		}
	
		if(isChainExplosive)
		{
			// If the rounded damage would be lethal, no damage is applied; the object is armed and
			// made invulnerable until Update zeroes it.
			if(health-(int)(damageDist+0.5f)<=0)
			{
				godMode = true;
				chainSet = true;
				chainSetTime = Time.time;
				return;
			}
		}
		
		if(isCharacterHero)
		{
			if(dat[3] != -1)
			{
				if(dist <= range)
				{
					// Hero grenade damage is capped at half of maxHealth and quartered on a
					// mounted turret. With maxHealth 100 and damage 80 in range, the result is 50,
					// or 12.5 on a turret. Inside the range the quarter applies only when the cap
					// is hit.
					if(damageDist > maxHealth/2)
					{
						damageDist = maxHealth/2;
						damageDist *= (onMountedTurret)? 0.25f : 1;
					}	
				}
				else
				{
					damageDist = Mathf.Lerp(0,maxHealth/2,1/dist);
					damageDist *= (onMountedTurret)? 0.25f : 1;
				}
				
			}
			else
			{
				damageDist = Mathf.Lerp(0,4,1/dist);
				damageDist *= (onMountedTurret)? 0.25f : 1;
			}
		}
		
		if(!godMode)
		{
			if(isAneurism)
			{
				damageDist *= aneurismGrenadeDamageModifier;
			}
			
			
			
			// Rounded to the nearest whole point before subtracting.
			health -= (int)(damageDist+0.5);
			
			health = Mathf.Clamp(health,0,maxHealth);
			
			if(health <= 0 && !dead && !isCharacterHero)
			{
				grenadeKillLocation = pos;
				
				if(!isProp)
				{
					// The current frame number is recorded for the achievement tracker.
					ChievoManager.SetTwoBirds(Time.frameCount);
				}
				if(fakeFrag)
				{
					ChievoManager.SetHotPotato();
				}
				
				if(GetComponent<MinionAI>())
				{
					MinionAI.MinionType type = GetComponent<MinionAI>().type;
					if(type == MinionAI.MinionType.Basic)
					{
						ChievoManager.EnemyKilled(0, true);
					}
					else if(type == MinionAI.MinionType.Rocket)
					{
						ChievoManager.EnemyKilled(1, true);
					}
				}
				// A separate check, and unlike ApplyDamage it sends no id 3 for other object
				// types.
				if(GetComponent<LaserOrb>())
				{
					ChievoManager.EnemyKilled(2, true);
				}
			}	
			
			if(healthGraphic != null)
			{
				healthGraphic.ChangeHealthIndicator(health,maxHealth);
			}
		}
		
		if(isCharacterHero && isTutorialLevel && health < 1)
		{
			health = 1;
		}
		
		
	}
	
	public void Heal(float amount)
	{
		// A character at exactly zero health cannot be healed.
		if(health == 0)
		{
			return;
		}
		
		health += amount;
		health = Mathf.Clamp(health,0,maxHealth);
	
		if(healthGraphic != null)
		{
			healthGraphic.ChangeHealthIndicator(health,maxHealth);
		}
	}


	public void Die()
  {
    // Points are awarded only if the last damage did not come from an enemy attack. The adrenaline
    // call below ignores that flag.
    if (scoring.baseScore != 0 && !wasEnemyAttack)
    {
      RegisterPoints();
    }
    if (deathSound)
    {
      deathSound.Play();
    }
    if (!isCharacterHero && !isTransformer)
    {
      kill.Kill();
    }
    if (isCharacterHero)
    {
      // The MinionManager is found by object name on each hero death.
      GameObject.Find("MinionManager").GetComponent<MinionManager>().SidIsDead();
      ChievoManager.PlayerDied();
    }
    if ((!isCharacterHero && scoring.baseScore != 0))
    {
      AdrenalineManager.EnemyKill();
    }
  }
	
	public void RegisterPoints()
	{
		RegisterPoints(scoring.baseScore);
	}
	
	public void RegisterPoints(int points)
	{
		// A value of zero is ignored before the shared scoringManager is used.
		if(points == 0)
		{
			return;
		}
		scoringManager.RegisterPoints(points,transform);
	}
	
	public void ResetToCheckpoint()
	{
		// Clearing dead lets Update trigger Die again the next time health reaches zero.
		dead = false;
		health = maxHealth;
		
		if(healthGraphic != null)
		{
			healthGraphic.ChangeHealthIndicator(health,maxHealth);
		}
	}
	
	public void SetGodMode(bool mode)
	{
		godMode = mode;
	}
	
	public void SetGodMode(int mode)
	{
		// Only 1 turns god mode on; any other value turns it off.
		godMode = mode == 1;
	}
}
