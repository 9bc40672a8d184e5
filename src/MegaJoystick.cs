using UnityEngine;

public class MegaJoystick : MonoBehaviour
{
	Rect touchZone;
	
	public bool isFingerOnButton;
	public Vector2 position;
	Vector2 lastPosition;
	public Vector2 deltaPosition;
	
	public FlexibleJoystick flexibleJoystick;
	
	public Vector2 accelerationPosition;
	
	void Start()
	{
		flexibleJoystick = GetComponent<FlexibleJoystick>();
		
		// New touches are accepted only in the right half of the screen.
		touchZone = new Rect(Screen.width/2, 0, Screen.width/2, Screen.height);
	}
	
	/// <summary>
	/// Releases the latched finger but leaves touchZone as it is.
	/// </summary>
	public void ResetJoystick()
	{
		lastFingerId = -1;
	}
	
	/// <summary>
	/// Called when another control claims a finger, so the same finger is not tracked by both.
	/// </summary>
	public void LatchedFinger (int fingerId)
	{	
		if(fingerId == lastFingerId)
		{
			ResetJoystick ();
		}
	}
	
	public int lastFingerId = -1;
	Touch touch;
	Vector2 fingerDownPos;
	int count;
	public void CalledUpdate()
	{
		count = Input.touchCount;
		
		for (int i = 0; i < count; i++)
		{
			touch = Input.touches[i];
			
			bool doTouchZoneTest = false;
			
			// Ensure that the fingers "Down Position" is within the button.
			// If not, let's not continue
			if( touchZone.Contains(touch.position) &&
				touch.fingerId != MultiResUIHandler.leftFingerId &&
				touch.fingerId != MultiResUIHandler.rightFingerId)
			{
				doTouchZoneTest = true;
				
				isFingerOnButton = true;
			}
			else
			{
				isFingerOnButton = false;
			}

			// Only set the lastFingerID if we know that the finger was down in our Zone
			if(isFingerOnButton && doTouchZoneTest)
			{
				// Latches a finger inside the zone when none is held and records its down point as
				// the stick centre. Fingers held by MultiResUIHandler are excluded.
				if(lastFingerId == -1)
				{
					lastFingerId = touch.fingerId;	
					
					fingerDownPos = touch.position;
					lastFingerId = touch.fingerId;
				
					lastPosition.x = Mathf.Clamp((touch.position.x - fingerDownPos.x) / (touchZone.width / 2), -1, 1);
					lastPosition.y = Mathf.Clamp((touch.position.y - fingerDownPos.y) / (touchZone.height / 2), -1, 1);
						
					flexibleJoystick.LatchedFinger(touch.fingerId);
						
					// While latched, the zone covers the whole screen so dragging out of the right
					// half keeps control.
					touchZone = new Rect(0, 0, Screen.width, Screen.height);
				}
			}
			
			if(lastFingerId == touch.fingerId)
			{
				if(touch.phase == TouchPhase.Ended	|| 
					touch.phase == TouchPhase.Canceled	||
					!isFingerOnButton)
				{
					isFingerOnButton = false;
					
					position = Vector2.zero;
					lastFingerId = -1;
					deltaPosition = Vector2.zero;
					
					touchZone = new Rect(Screen.width/2, 0, Screen.width/2, Screen.height);
				}
				else
				{
					// The offset is scaled by half the zone and clamped to [-1, 1]. With a
					// full-screen zone 1024 wide, 512 px gives full deflection.
					position.x = Mathf.Clamp((touch.position.x - fingerDownPos.x) / (touchZone.width / 2), -1, 1);
					position.y = Mathf.Clamp((touch.position.y - fingerDownPos.y) / (touchZone.height / 2), -1, 1);
								
					deltaPosition = position - lastPosition;
					lastPosition = position;	
				}
			}
		}
		
		// Eases from 0 toward this frame's delta at speed 5.
		accelerationPosition.x = iTween.FloatUpdate(0, deltaPosition.x, 5);	
		accelerationPosition.y = iTween.FloatUpdate(0, deltaPosition.y, 5);
	}
}
