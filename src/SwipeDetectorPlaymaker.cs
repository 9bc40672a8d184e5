/*
 * Holds a swipe direction set from outside. On the frame Q or E is pressed, that key overrides it
 * with 1 or 2.
 */
using UnityEngine;

public class SwipeDetectorPlaymaker : MonoBehaviour {
	public int swipeDir;
	// Use this for initialization
	void Start () {
		
	}
	
	public void SetSwipeDir(int dir){
		swipeDir = dir;
	}
	
	public int GetSwipeDir(){
		if(Input.GetKeyDown("q")){
			return 1;
		}else if(Input.GetKeyDown("e")){
			return 2;
		}
		return swipeDir;
	}
}
