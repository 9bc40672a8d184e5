/*
 * Builds 21 copies of a progress bar, filled from 0 to 1 in steps of 0.05. Only the copy nearest
 * the current health fraction is visible, and this object's alpha pulses while health is low.
 * ChangeHealthIndicator indexes the copies that Awake creates.
 */
using UnityEngine;
/*
 * FOR USE ONLY WITH PLAYER, MAKE SURE THE HEALTH DISPLAY IS A CHILD OF PLAYER
 */

public class HealthGraphicManager2 : MonoBehaviour 
{
	private UIProgressBar[] progBars = new UIProgressBar[ 21 ];
	public UIButton thisButton;
	public UIProgressBar progBar;

	private UIProgressBar currentBar;
	private int currentBarIndex;
	private bool throb;

	private bool decr = true;

	public HealthGraphicManager2()
	{
	}

	void Awake()
	{
		for( int a = 0; a <= 20; ++a )
		{
			progBars[a] = ( GameObject.Instantiate( progBar.gameObject, progBar.transform.position, progBar.transform.rotation ) as GameObject).GetComponent<UIProgressBar>();
			progBars[a].transform.parent = transform;
			progBars[a].Value = a*0.05f;

			if( a <= 10 )
			{
				// Bars 0 to 10 shade from red to white; for example, bar 5 gets a factor of 0.5.
				// Bars above 10 keep the template's color.
				progBars[a].SetColor( Color.Lerp( new Color( 1, 0, 0, 1 ), new Color( 1, 1, 1, 1 ), a*2*0.05f ) );
			}
			progBars[a].renderer.enabled = false;
			progBars[a].name = "HealthBar" + a.ToString();
		}
	}

	void Update()
	{
		if( throb )
			ToggleAlpha( 0.3f, 1 );
	}

	public void ChangeHealthIndicator( float health, float maxHealth )
	{
		if( !currentBar )
		{
			// The index is the health fraction times 20, rounded; for example, 35 of 100 gives 7.
			// Health must stay within 0..maxHealth so the index stays in 0..20.
			currentBarIndex = Mathf.RoundToInt( (health/maxHealth)*20 );
			progBars[currentBarIndex].renderer.enabled = true;
			currentBar = progBars[currentBarIndex];
		}
		float val = health;
		if( health/maxHealth <= 0.5f )
		{
			val *= 2;
			val *= 0.5f;
		}

		// The doubling and halving cancel, so throbbing runs at or below 20 of 100.
		if( val/maxHealth <= 0.2f )
		{
			throb = true;
		}
		else
		{
			throb = false;
		}

		if( currentBarIndex != Mathf.RoundToInt( (health/maxHealth)*20) )
		{
			progBars[currentBarIndex].renderer.enabled = false;
			currentBarIndex = Mathf.RoundToInt( (health/maxHealth)*20 );
			progBars[currentBarIndex].renderer.enabled = true;
		}
	}

	/// <summary>
	/// Alpha moves one unit per second, and decr flips the direction at minV and maxV.
	/// </summary>
	void ToggleAlpha( float minV, float maxV )
	{
		float a = renderer.material.color.a;
		if( renderer.material.color.a > minV && decr == true )
		{
			a -= 1*Time.deltaTime;
			renderer.material.color = new Vector4( renderer.material.color.r, renderer.material.color.g, renderer.material.color.b, a );
		}
		else
		{
			a += 1*Time.deltaTime;
			renderer.material.color = new Vector4( renderer.material.color.r, renderer.material.color.g, renderer.material.color.b, a );
		}

		if( renderer.material.color.a > maxV )
			decr = true;
		else if( renderer.material.color.a < minV )
			decr = false;
	}

}
