/*
 * Resizes a sprite bar to the tracked character's health fraction whenever health changes, and
 * swaps its texture for the shield state. Charge saves max health, sets both values to 666 and
 * runs a two-second iTween value from 0 to 1. The tween calls ChargeAnim each update to fill
 * health from 1, and ChargingDone at the end to restore the saved maximum at full health.
 */
using UnityEngine;
using System.Collections;

public class BossHealthBar : MonoBehaviour {
	
	public HPCharacter myHPCharacter;
	public Sprite barOutline;
	public Sprite bar;
	
	private float lastFrameHealth;
	private float barInitialLength;
	private float barInitialHeight;
	
	public bool charging = false;
	
	private float tempMaxHealth;
	
	public bool shielded = false;
	
	public Texture2D health;
	public Texture2D shield;
	
	// Use this for initialization
	void Start () {
		barInitialLength = bar.width;
		barInitialHeight = bar.height;
	}
	
	// Update is called once per frame
	void Update () {
		if (shielded) {
			bar.renderer.material.SetTexture("_MainTex", shield);
		} else {
			bar.renderer.material.SetTexture("_MainTex", health);
		}
		// Resizes only on a change: an initial length of 200 at 30/60 health gives 100 pixels.
		if (myHPCharacter.health != lastFrameHealth) {
			bar.SetPixelDimensions(Mathf.RoundToInt(barInitialLength * (myHPCharacter.health / myHPCharacter.maxHealth)), Mathf.RoundToInt(barInitialHeight));
			bar.SetSize(barInitialLength * (myHPCharacter.health / myHPCharacter.maxHealth), Mathf.RoundToInt(barInitialHeight));
			bar.SetPixelDimensions(Mathf.RoundToInt(barInitialLength * (myHPCharacter.health / myHPCharacter.maxHealth)), Mathf.RoundToInt(barInitialHeight));
		}
		
		lastFrameHealth = myHPCharacter.health;
	}
	
	public void Charge () {
		tempMaxHealth = myHPCharacter.maxHealth;
		myHPCharacter.maxHealth = 666;
		myHPCharacter.health = 666;
		charging = true;
		Hashtable ht = new Hashtable();
		ht.Add("time", 2f);
		ht.Add("from", 0f);
		ht.Add("to", 1f);
		ht.Add("easetype", iTween.EaseType.linear);
		ht.Add("onupdate", "ChargeAnim");
		ht.Add("onupdatetarget", gameObject);
		ht.Add("oncomplete", "ChargingDone");
		ht.Add("oncompletetarget", gameObject);
		iTween.ValueTo(gameObject, ht);
	}
	
	public void ChargeAnim (float val) {
		// Health rises from 1 to the temporary 666 as val goes from 0 to 1, so the bar sweeps from
		// empty to full.
		myHPCharacter.health = (int)Mathf.Lerp(1, myHPCharacter.maxHealth, val);
	}
	
	public void ChargingDone () {
		charging = false;
		
		myHPCharacter.maxHealth = tempMaxHealth;
		myHPCharacter.health = tempMaxHealth;
		// The last ChargeAnim already left the bar full, and syncing this value skips a resize to
		// the same fraction.
		lastFrameHealth = myHPCharacter.health;
	}
	
}
