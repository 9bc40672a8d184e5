/*
 * Raises DODGED on the PlayMaker FSM from input, and PLAYERKILLED once the truck comes within 3.5
 * units of TorsoCenter. A dodge comes from a direction-0 swipe on Android or iPhone, dirLeft on
 * Android or in the editor, or a held left mouse button in the editor or a desktop player. DODGED
 * can fire on many frames.
 */
using UnityEngine;

public class TruckDodgeSwipe : MonoBehaviour {

	public Swipe mySwipe;
	public PlayMakerFSM myFSM;
	bool playerHit;
	bool playerDodged;
	public Transform truck;
	Transform player;
	 
	void Start () {
		player = GameObject.Find("TorsoCenter").transform;
	}
	 
	// Update is called once per frame
	void Update () {
		if(mySwipe.swiped){
			if(mySwipe.swipeDirection == 0){
				if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer){
					myFSM.Fsm.Event("DODGED");
				}
			}
		}
		if(Application.platform == RuntimePlatform.Android || Application.isEditor){
			if(Controller.GetButtonDown("dirLeft")){
				myFSM.Fsm.Event("DODGED");
			}
		}
		if(Input.GetMouseButton(0)){
			if(Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer){
				myFSM.Fsm.Event("DODGED");
			}
		}
		if(Vector3.Distance(truck.position, player.position) <= 3.5f){
			if(!playerHit){
				// playerHit latches, so the kill event is sent only once.
				playerHit = true;
				myFSM.Fsm.Event("PLAYERKILLED");
			}
		}
	}
}
