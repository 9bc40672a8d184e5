/*
 * Turns a touch in the left half of the screen into a floating joystick vector with components in
 * -1..1. Each frame Update latches one finger, centres a square box of side 2×joystickRadius where
 * it landed, drags the box along when the finger leaves it, and reads the finger's offset from the
 * box centre. It shares fingers with the MegaJoystick through LatchedFinger and the static
 * MultiResUIHandler.leftFingerId, and ends every frame by calling megaJoystick.CalledUpdate.
 */
using UnityEngine;

public class FlexibleJoystick : MonoBehaviour
{
	/// <summary>
	/// -1 means no finger is latched; IsFingerDown and the latch test in Update rely on this value.
	/// </summary>
	public int lastFingerId = -1;
	public Vector2 joystick = Vector2.zero;
	public MegaJoystick megaJoystick;
	
	public int joystickRadius = 100;
	
	Rect touchdownArea;
	Rect joystickExtent;
	Vector2 touchdownPoint;
	
	float fingerDownTime = 0.0f;
	
	void Start()
	{
		megaJoystick = GetComponent(typeof(MegaJoystick)) as MegaJoystick;
		
		// Left half of the screen in pixels; only touches inside it can latch this joystick.
		touchdownArea = new Rect(0,0, Screen.width / 2, Screen.height);
		joystickExtent = new Rect(0, 0, joystickRadius*2, joystickRadius*2);
	}
	
	/// <summary>
	/// Releases this joystick when another control takes the finger it holds, so that finger stops
	/// driving it.
	/// </summary>
	public void LatchedFinger(int fingerId)
	{
		if(fingerId == lastFingerId)
			ResetJoystick();
	}
	void Update()
	{
		int count = Input.touchCount;
		
		if(count == 0)
		{
			ResetJoystick();
		}
		else
		{
		
			for(int i = 0; i < count; i++)
			{
				Touch touch = Input.GetTouch(i);
				
				bool startedLeftJoystick = false;
				// A touch the MegaJoystick already holds is skipped, so the two controls don't
				// latch the same finger.
				if(touchdownArea.Contains(touch.position) &&
					megaJoystick.lastFingerId != touch.fingerId)
				{
					startedLeftJoystick = true;
				}
				
				if(startedLeftJoystick)
					MultiResUIHandler.leftFingerId = touch.fingerId;
				
#region Finger down
				if(startedLeftJoystick)
				{
					// A finger pressing in the left half is latched when none is held.
					if(lastFingerId == -1)
					{
						lastFingerId = touch.fingerId;
						
						touchdownPoint = touch.position;
						fingerDownTime = Time.time;
						
						// Centres the box on the touch: with radius 100 and a touch at (300,200)
						// the box spans x 200–400 and y 100–300.
						joystickExtent.x = touchdownPoint.x - joystickRadius;
						joystickExtent.y = touchdownPoint.y - joystickRadius;
						
						megaJoystick.LatchedFinger(touch.fingerId);
					}
				}
#endregion
				if(lastFingerId == touch.fingerId)
				{
					
		#region Finger lifted
					if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
					{
						ResetJoystick();
					}
		#endregion
		#region Finger Moved
					else
					{
						touchdownPoint = touch.position;
						
						
						// The box follows a finger that leaves it: continuing the example, a move
						// to x 450 passes xMax 400, so x becomes 250 and the centre 350.
						if(!joystickExtent.Contains(touchdownPoint))
						{
							if(touchdownPoint.x > joystickExtent.xMax)
							{
								joystickExtent.x = touchdownPoint.x - joystickRadius*2;
							}
							if(touchdownPoint.x < joystickExtent.xMin)
							{
								joystickExtent.x = touchdownPoint.x;
							}
							if(touchdownPoint.y > joystickExtent.yMax)
							{
								joystickExtent.y = touchdownPoint.y - joystickRadius*2;
							}
							if(touchdownPoint.y < joystickExtent.yMin)
							{
								joystickExtent.y = touchdownPoint.y;
							}
						}
		#endregion
						
						int baseX = (int)joystickExtent.x + joystickRadius;
						// Both give the box centre, since the box height is 2×radius and yMax −
						// radius equals y + radius.
						int baseY = (int)joystickExtent.yMax - joystickRadius;
						
						// Get the current position of the joystick in a more code-friendly value
						// handle (-1, -1) to (1, 1) as joystick positions so that we can normalize
						// the input across all controls
						joystick.x = (baseX - touchdownPoint.x) / joystickRadius;
						joystick.y = (baseY - touchdownPoint.y) / joystickRadius;
						
						// Clamp the vector to a magnitude of 1
						joystick = Vector2.ClampMagnitude(joystick, 1.0f);
						
						// Negated so the result is touch minus centre: a move to 350 inside the
						// first box gives (300−350)/100 = −0.5, then 0.5; the move to 450 gives 1.
						joystick = -joystick;
						
					}
				}
			}
		}
		
		// Runs every frame, with or without touches, after this joystick's state is settled.
		megaJoystick.CalledUpdate();
	}
	
	public void ResetJoystick()
	{
		// Clears the shared id only if it still names this finger, leaving another control's
		// finger in place.
		if(lastFingerId == MultiResUIHandler.leftFingerId)
			MultiResUIHandler.leftFingerId = -1;
	
		lastFingerId = -1;
		joystick.x = 0;
		joystick.y = 0;
	}
	public bool IsFingerDown()
	{
		return (lastFingerId != -1);
	}
	
	static void DrawRect(Rect _rect, Color _color)
	{
		 Debug.DrawLine(new Vector3(_rect.xMin, _rect.yMin, 0), new Vector3(_rect.xMax, _rect.yMin, 0), _color);
		 Debug.DrawLine(new Vector3(_rect.xMin, _rect.yMax, 0), new Vector3(_rect.xMax, _rect.yMax, 0), _color);
		 Debug.DrawLine(new Vector3(_rect.xMin, _rect.yMin, 0), new Vector3(_rect.xMin, _rect.yMax, 0), _color);
		 Debug.DrawLine(new Vector3(_rect.xMax, _rect.yMin, 0), new Vector3(_rect.xMax, _rect.yMax, 0), _color);	
	}
	static void DrawRect2(Rect _rect, Color _color)
	{
		 // Shifts by half the screen so a screen-space rect is drawn around the world origin.
		 Debug.DrawLine(new Vector3(_rect.xMin-Screen.width/2, _rect.yMin-Screen.height/2, 0), new Vector3(_rect.xMax-Screen.width/2, _rect.yMin-Screen.height/2, 0), _color);
		 Debug.DrawLine(new Vector3(_rect.xMin-Screen.width/2, _rect.yMax-Screen.height/2, 0), new Vector3(_rect.xMax-Screen.width/2, _rect.yMax-Screen.height/2, 0), _color);
		 Debug.DrawLine(new Vector3(_rect.xMin-Screen.width/2, _rect.yMin-Screen.height/2, 0), new Vector3(_rect.xMin-Screen.width/2, _rect.yMax-Screen.height/2, 0), _color);
		 Debug.DrawLine(new Vector3(_rect.xMax-Screen.width/2, _rect.yMin-Screen.height/2, 0), new Vector3(_rect.xMax-Screen.width/2, _rect.yMax-Screen.height/2, 0), _color);	
	}
}
