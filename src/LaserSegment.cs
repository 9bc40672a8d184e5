/*
 * One link in a chain of beam segments, counting how many have started.
 */
using UnityEngine;

[System.Serializable]
public class LaserSegment : MonoBehaviour {

	public Vector3 startPoint;
	public Vector3 endPoint;
	public LaserSegment childSegment;
	//Vars
	[System.NonSerialized]
	public static int totalSegments;

	public virtual void  Start (){
		// LaserManager draws no beam until this count reaches 32.
		totalSegments+=1;
	}

	public virtual void  Update (){
	}
   public virtual void Main() {}
}
