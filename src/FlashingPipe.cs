/*
 * Boss-fight pipe that is invulnerable until EnableFlashing, then pulses a tint on its second
 * material that reddens with damage; its first Kill starts steam, plays a sound and reports
 * pipeNum to bossMan.
 */
using UnityEngine;

public class FlashingPipe : KillCommand
{
	
	public bool flashing;
	public bool isSteaming;
	public ParticleEmitter emitter;
	HPCharacter hpChar;
	public float maxOpacity = 0.4f;
	bool dead;
	public AudioClip[] clips;
	public int pipeNum;
	
	public GameObject bossMan;
	
	void Start()
	{
		hpChar = GetComponent<HPCharacter>();
		hpChar.godMode = true;
	}
	
	void Update()
	{
		if(flashing)
		{
			renderer.materials[1].SetColor("_Color", new Color(1, HpToRedness(), HpToRedness(), Mathf.PingPong(Time.time / 4, maxOpacity)));
		}
		else
		{
			renderer.materials[1].SetColor("_Color", new Color(255, 255, 255, 0));
		}
		
		if(isSteaming)
		{
			emitter.emit = true;
		}
		else
		{
			emitter.emit = false;
		}
		
	}
	
	public void EnableFlashing()
	{
		hpChar.godMode = false;
		flashing = true;
	}
	
	public override void Kill()
	{
		if(!dead)
		{
			dead = true;
			isSteaming = true;
			flashing = false;
			audio.PlayOneShot(clips[0]);
			bossMan.BroadcastMessage("PipeWasBlown", pipeNum);
		}
	}
	
	float HpToRedness()
	{
		// Green and blue scale with the health ratio: full health gives 100/255 ≈ 0.39 and zero
		// health gives 0, so the tint turns pure red as the pipe is damaged.
		return 100f * (hpChar.health / hpChar.maxHealth) / 255f;
	}
	
	public void SetPipeNumber(int num)
	{
		pipeNum = num;
	}
	
	public void CallMeDaddy(GameObject o)
	{
		bossMan = o;
	}
}
