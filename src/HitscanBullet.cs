/*
 * One-shot hitscan bullet: the first Update after shot is set casts a ray of up to 200 units from
 * its position and spawns a tracer to the hit point. It damages an object tagged baddudes with a
 * bonus that grows at close range, then destroys itself in that same frame whether or not anything
 * was hit.
 */
using UnityEngine;

public class HitscanBullet : MonoBehaviour {

	private Vector3 origin;
	private bool gotInitialPos;
	public bool shot;
	public float damage;
	public TracerBullet tracer;
	private Ray longRay;
	private RaycastHit hit;
	public BulletHole hole;

	public float falloffDistance = 35f;
	public int multiplierBonus = 15;
	void Update () {
		if(shot){
			if(!gotInitialPos){
				longRay.origin = transform.position;
				longRay.direction = transform.forward;
				gotInitialPos = true;
			}

			//Bitmask to skip the ignored layers
			int mask = (1 << 19) | (1 << 2); 
			mask = ~mask; 
			if(Physics.Raycast(longRay, out hit, 200f, mask)){
				
				var t  = (TracerBullet)Instantiate(tracer, Vector3.zero, Quaternion.identity);
				t.startPoint.position = longRay.origin;
				t.endPoint = hit.point;
				t.startPoint.LookAt(hit.point);
				t.lineDrawPoint.position = t.startPoint.position;
				t.lineDrawPoint.LookAt(hit.point);
				//Fixes a clipping issue
				t.lineDrawPoint.Translate(Vector3.forward * 3.5f);
				
				t.init = true;
				if(hit.transform.gameObject.tag == "baddudes"){

					//Distance checking 
					float distance = Mathf.Clamp(Vector3.Distance(longRay.origin, hit.point), 3, falloffDistance);
					// Example with falloffDistance 35 and multiplierBonus 15: a 19-unit hit gives
					// 16, then 32 - 16 = 16, then 0.5, adding RoundToInt(7.5) = 8. Hits at 3 units
					// or closer add the full 15, and hits at 35 or beyond add 0.
					distance -= 3;
					distance = (falloffDistance - 3) - distance;
					distance /= falloffDistance - 3;
					damage += Mathf.RoundToInt(distance * multiplierBonus);

					// The integer max is exclusive, so this adds 0 to multiplierBonus inclusive.
					damage += Random.Range(0, multiplierBonus + 1);
					hit.transform.gameObject.BroadcastMessage("ApplyDamage", damage);
					hit.transform.gameObject.BroadcastMessage("SpawnParticle", hit.point, SendMessageOptions.DontRequireReceiver);
				}
			}

			Destroy(gameObject);
			
		}
	}

	public void ShootMe(){
		shot = true;
	}
}
