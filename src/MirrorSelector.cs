using UnityEngine;

[System.Serializable]
public class MirrorSelector : MonoBehaviour { //something simple
	public MirrorFace mirrorFace;

	public virtual void  Start (){
		// Takes the first MirrorFace on this object or its children; null if there is none.
		mirrorFace = (MirrorFace) GetComponentInChildren(typeof(MirrorFace));
	}

	// A tap on the mirror selects it: the scene's laser manager turns it from now on.
	public virtual void  OnMouseDown (){
		((LaserManager) FindObjectOfType(typeof(LaserManager))).SwapMirror(mirrorFace);
	}
   public virtual void Main() {}
}
