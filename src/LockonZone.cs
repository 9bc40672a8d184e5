using UnityEngine;

public class LockonZone : MonoBehaviour
{
	// Touch stuff
	public Vector2 touchPos; // Position of the last frame touch
	public Vector2 position;
	public Rect touchZone; // Zone where accepting touch input
	public bool isFingerOnButton;

	// Lockon stuff
	public Camera cam; // Main Camera
	public Transform player;
	/// <summary>
	/// -1 means no finger is being tracked.
	/// </summary>
	private int lastFingerId = -1; // Filter first input
	
	void Update()
	{
		// Scan all the touches
		for (int i = 0, len = Input.touchCount; i < len; i++) 
		{	
			Touch touch = Input.GetTouch(i);
			bool inButton = false;
			
			// Finger is on the button
			if (touchZone.Contains(touch.position)) 
			{
				inButton = true;
				isFingerOnButton = true;
				touchPos = touch.position; 
			} 
			else isFingerOnButton = false;
			
			// Start capturing touches to button
			if (isFingerOnButton && inButton) 
			{
				// Filter first touch
				if (lastFingerId == -1 || lastFingerId != touch.fingerId) 
				{
					lastFingerId = touch.fingerId;
					lastFingerId = touch.fingerId;

					// If touches a collider touches target
					Ray cast = Camera.main.ScreenPointToRay(touch.position);
					RaycastHit hit = new RaycastHit();
					
					Physics.Raycast( cast, out hit, Mathf.Infinity );// detects anything on ray
					if( hit.collider != null )
					{
						HandleLockon(hit);
					}
				}
			}
			
			// Reset the state of button
			// finger action ended or moved out from button
			if (lastFingerId == touch.fingerId) 
			{
				if (touch.phase == TouchPhase.Ended // Action finished
				    || touch.phase == TouchPhase.Canceled // Other source touch action
				    || !isFingerOnButton) // Out of the object
				{   // Reset the button state 
					isFingerOnButton = false;
					position = Vector2.zero;
					lastFingerId = -1; // Allow pick a new finger touching
				} 
			}
		}
	}

	/*
	 * RaycastHit must find something that is a Collider Type, invoke the method here
	 */
	public void HandleLockon( RaycastHit hit )
	{
		LockonObject lockonObject = hit.collider.gameObject.GetComponent<LockonObject>();
		if( lockonObject != null )
		{
			// Sent to this object, so NewLockon needs a receiver here, and it takes the
			// LockonObject argument.
			SendMessage( "NewLockon", lockonObject );
		}
	}
}
