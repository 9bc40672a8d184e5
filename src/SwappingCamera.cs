/*
 * Moves this object from its current pose to a target transform over a given number of seconds,
 * then notifies the player object. SwapTo records the start pose and the target. Update lerps
 * position and rotation by moveTimer, which reaches 1 after _time seconds, then snaps to the
 * target and sends DoneSwapping with that transform.
 */
using UnityEngine;

public class SwappingCamera : MonoBehaviour {
	private Transform cameraSwappingTo;
	private float time;
	private GameObject player;
	private bool swapping;
	private float moveTimer;
	private Vector3 startPosition;
	private Quaternion startRotation;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(swapping){
			if(moveTimer < 1f){
				moveTimer += Time.deltaTime * (1f / time);
				transform.position = Vector3.Lerp(startPosition, cameraSwappingTo.position, moveTimer);
				transform.rotation = Quaternion.Lerp(startRotation, cameraSwappingTo.rotation, moveTimer);
			}else{
				transform.position = cameraSwappingTo.position;
				transform.rotation = cameraSwappingTo.rotation;
				swapping = false;
				player.SendMessage("DoneSwapping", cameraSwappingTo);
			}
		}
	}
	
	public void SwapTo(Transform cam, float _time, GameObject _player){
		cameraSwappingTo = cam;
		time = _time;
		player = _player;
		swapping = true;
		moveTimer = 0f;
		startPosition = transform.position;
		startRotation = transform.rotation;
	}
}
