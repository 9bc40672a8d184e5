/*
 * Moves a pooled tracer line forward at 100 units per second. Initialize places startPoint and
 * lineDrawPoint length apart along the shot direction and puts it in play, and CalledUpdate, which
 * is called from outside rather than by Unity, advances both ends. The tracer is taken out of play
 * when its lifeSpan runs out or a linecast between the ends hits anything outside layers 2, 19 and
 * 29.
 */
using UnityEngine;

public class TracerBullet : MonoBehaviour{

public Transform startPoint;
public Vector3 endPoint;

private float remainingLife;

public float lifeSpan = 2f;
public float length = 1.0f;

// started fresh.
public bool init;

public LineRenderer myLine;	// the actual representative line
public Transform lineDrawPoint;	// the drawing point the line follows.

public RaycastHit hitInfo;

public bool inPlay;

void Start(){
	}
	
	public void CalledUpdate () {	// move toward target
	if(inPlay){
	remainingLife -= Time.deltaTime;
	if(remainingLife >= 0) {
	
		
		startPoint.Translate(Vector3.forward  * Time.deltaTime * 100.0f);
		lineDrawPoint.Translate(Vector3.forward * Time.deltaTime * 100.0f);
		
		myLine.SetPosition(0, startPoint.position);
		myLine.SetPosition(1, lineDrawPoint.position);
		
		int layerMask = (1 << 2) | (1 << 19) | (1 << 29);
		layerMask = ~layerMask;
		// Casting in both directions catches a surface whichever end of the segment it faces.
		Physics.Linecast(lineDrawPoint.position, startPoint.position, out hitInfo, layerMask);	
		if(hitInfo.collider != null){		// we hit something
			ReturnToPool();
		}
		Physics.Linecast(startPoint.position, lineDrawPoint.position, out hitInfo, layerMask);	
		if(hitInfo.collider != null){		// we hit something
			ReturnToPool();
		
		}
		
	}else{
	ReturnToPool();
	}
	}
	}
	
	public void Initialize(Vector3 pos, Vector3 direction, float _length){
	length = _length;
	myLine.enabled = true;
	remainingLife = lifeSpan;
	startPoint.position = pos;
	startPoint.forward = direction;
	lineDrawPoint.position = startPoint.position;
	lineDrawPoint.rotation = startPoint.rotation;
	lineDrawPoint.Translate(Vector3.forward * (length));
	inPlay = true;
	}
	
	/// <summary>
	/// Only hides the line and clears inPlay, so the object stays ready for reuse.
	/// </summary>
	public void ReturnToPool(){
	myLine.enabled = false;
	inPlay = false;
	}
	
}
