using UnityEngine;

[System.Serializable]
public class MirrorSelector : MonoBehaviour { //something simple
	public MirrorFace mirrorFace;

	public virtual void  Start (){
		// Takes the first MirrorFace on this object or its children; null if there is none.
		mirrorFace = (MirrorFace) GetComponentInChildren(typeof(MirrorFace));
	}
   public virtual void Main() {}
}
