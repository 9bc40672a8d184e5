/*
 * Thrown grenade: Start gives it one push, and after lifeTime seconds Update sends GrenadeDamage
 * with a six-float payload to each collider within maxExplosionRadius, spawns the explosion prefab
 * and destroys itself. Damage and outer radius come from the upgrade tables at their current
 * levels, replacing the inspector values. HSVToRGB is a static helper that LauncherGrenade also
 * uses for trail colour.
 */
using UnityEngine;

public class Grenade : MonoBehaviour {

	public float force;
	public GameObject splodeyPrefab;
	private float startTime;
	public AudioClip tinkSound;
	public float lifeTime = 3f;
	public float innerExplosionRadius = 4f;
	public float maxExplosionRadius = 8f;
	public float damage = 150f;


	private void Start () {

		rigidbody.AddForce(transform.forward * force, ForceMode.Force);
		startTime = Time.time;

		damage = UpgradeManager.grenadeDamageValues[UpgradeManager.grenadeDamageLevel];
		maxExplosionRadius = UpgradeManager.damageRadiusValues[UpgradeManager.damageRadiusLevel];
		// Halves the inner radius's own value (4 becomes 2 by default), independent of the
		// upgraded outer radius.
		innerExplosionRadius *= 0.5f;
		if(GameSaveState.unlockedGrenadeTrail == 1){
			GetComponent<TrailRenderer>().material.SetColor("_TintColor", HSVToRGB(GameSaveState.grenadeColor, 1f, 1f));
		}
	}

	private void Update () {
		
		if(Time.time - startTime > lifeTime){
			Collider[] hits = Physics.OverlapSphere(transform.position, maxExplosionRadius);
			foreach (Collider hit in hits) {
				if (!hit)
					continue;
				
				if (hit.rigidbody) {
					hit.rigidbody.AddExplosionForce(100f, transform.position, 10f, 3f);
				}
				
				// Payload layout: indices 0 to 2 are the explosion position, 3 the damage, 4 the
				// inner radius, 5 a constant 2.
				float[] infoArray = new float[6];
				infoArray[0] = transform.position.x;
				infoArray[1] = transform.position.y;
				infoArray[2] = transform.position.z;
				infoArray[3] = damage;
				infoArray[4] = innerExplosionRadius;
				infoArray[5] = 2f;
				hit.collider.SendMessage("GrenadeDamage", infoArray, SendMessageOptions.DontRequireReceiver);
			}

			Instantiate(splodeyPrefab, transform.position, Quaternion.identity);

			Destroy(gameObject);
		}
	}

	void OnCollisionEnter(Collision collision){
		if(tinkSound != null && collision.collider.GetComponent<HPCharacter>() == null)
			audio.PlayOneShot(tinkSound);
	}

	public static Color HSVToRGB(float h, float s, float v)
	{
		Muse.Log(h);
		// h is taken as a 0 to 1 fraction and scaled to degrees.
		h *= 360;
		float r, g, b;
		if( v == 0f )
		{ r = g = b = 0f; }
		else
		if( s == 0f )
		{
			r = g = b = v;
		}
		else
		{
			float hf = h / 60f;
			// Example: h 0.25 becomes 90 degrees, hf 1.5, i 1, f 0.5; with s and v at 1, qv is
			// 0.5, giving case 1 with r 0.5, g 1, b 0.
			int i = Mathf.FloorToInt( hf );
			float f = hf - i;
			float pv = v * (1 - s);
			float qv = v * (1 - s * f);
			float tv = v * (1 - s * (1 - f));
			switch( i )
			{

				// Red is the dominant color

			case 0:
				r = v;
				g = tv;
				b = pv;
				break;

				// Green is the dominant color

			case 1:
				r = qv;
				g = v;
				b = pv;
				break;
			case 2:
				r = pv;
				g = v;
				b = tv;
				break;

				// Blue is the dominant color

			case 3:
				r = pv;
				g = qv;
				b = v;
				break;
			case 4:
				r = tv;
				g = pv;
				b = v;
				break;

				// Red is the dominant color

			case 5:
				r = v;
				g = pv;
				b = qv;
				break;

				// Just in case we overshoot on our math by a little, we put these here. Since its a switch it won't slow us down at all to put these here.

			case 6:
				r = v;
				g = tv;
				b = pv;
				break;
			case -1:
				r = v;
				g = pv;
				b = qv;
				break;

			// Sector indexes outside -1 to 6, that is h below -1/6 or at least 7/6, fall through
			// to black.
			default:
				return Color.black; // Just pretend its black
			}
		}
		Muse.Log(r + " " + g + " " + b);
		return new Color(r, g, b, 1f);
	}


}
