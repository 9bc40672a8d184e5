using UnityEngine;

[System.Serializable]
public class LaserManager : MonoBehaviour {

	public LaserSegment parentLaser; //Parent Laser gameobject containing the first laser.
	public LineRenderer lineRenderer; //Linerenderer
	private RaycastHit hitInfo; //Raycast info.
	private GameObject currentObject; //Holder Object for Last-found raycast collicion.
	public MirrorFace currentSelectedMirror;

	//Works out all the segments of the child lasers, and draws them to the screen.

	public virtual void  Start (){
		lineRenderer = (LineRenderer) GetComponent(typeof(LineRenderer));
		lineRenderer.useWorldSpace = true;
		// The prefab is replaced by a scene copy so the chain below is built from instances, not
		// the asset.
		parentLaser = (LaserSegment) Instantiate(parentLaser, parentLaser.transform.position, parentLaser.transform.rotation);
		parentLaser.startPoint = transform.position;
		var tempLaser = parentLaser;
		// Builds a chain of 63 segments in all: the parent plus 62 children, each cloned from the
		// one before.
		for(var i=0; i<62; i++) {
			tempLaser.childSegment = (LaserSegment) Instantiate(tempLaser, tempLaser.transform.position, tempLaser.transform.rotation);
			tempLaser = tempLaser.childSegment;
		}
		// The last clone copied its parent's child link, so it is cleared to end the chain.
		tempLaser.childSegment = null;
		currentSelectedMirror.isCurrentSelection = true;
	}

	//Does Math and Stuff.

	public virtual void  Update (){
		//Dont continue until the laser can draw every laser.  (this is a lame way of doing it but it works for now.)
		if(LaserSegment.totalSegments>= 32) { //this should usually be 32

			// With nothing hit within 128 units the beam ends there, with no object.
			var end = transform.position + transform.forward * 128;
			if(Physics.Raycast(transform.position, transform.forward, out hitInfo, 128)) end = hitInfo.point;//Forward
			lineRenderer.SetPosition(0, transform.position);
			currentObject = hitInfo.collider ? hitInfo.collider.gameObject : null;
			lineRenderer.SetPosition(1, end);
			parentLaser.endPoint = end;
			
			var counter = 1;
			var tempLaser = parentLaser;
			var inVector = transform.forward;
			lineRenderer.SetVertexCount(2);

			// The counter cap of 63 matches the 63 segments built in Start, so childSegment is
			// never null here.
			while(currentObject && currentObject.tag == "Mirror" && counter<63) {
				tempLaser = tempLaser.childSegment;
				tempLaser.transform.position = hitInfo.point;
				end = tempLaser.transform.position + Vector3.Reflect(inVector, currentObject.transform.forward) * 128;
				if(Physics.Raycast(tempLaser.transform.position, Vector3.Reflect(inVector, currentObject.transform.forward), out hitInfo, 128)) end = hitInfo.point;//Forward
				// The reflected direction becomes the incoming one for the next bounce, reflecting
				// about the mirror's forward axis.
				inVector = Vector3.Reflect(inVector, currentObject.transform.forward);
				currentObject = hitInfo.collider ? hitInfo.collider.gameObject : null;
				// Vertex count grows by one per bounce: two for the first hit, plus one for each
				// reflection.
				lineRenderer.SetVertexCount(counter+2);
				lineRenderer.SetPosition(counter+1, end);
				counter += 1;
			}
			// Only the last object hit takes damage; a mirror at the 63-bounce cap takes none.
			if(currentObject && currentObject.tag == "baddudes") currentObject.BroadcastMessage("ApplyDamage", 666);
		}
	}

	/// <summary>
	/// Clears the old selection first so only one mirror shows a slider and follows it.
	/// </summary>
	public virtual void SwapMirror ( MirrorFace newMirror  ){
		currentSelectedMirror.isCurrentSelection = false;
		currentSelectedMirror = newMirror;
		currentSelectedMirror.isCurrentSelection = true;
	}

   public virtual void Main() {}
}
