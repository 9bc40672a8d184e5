using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Touch swipe detector. A finger that goes down and lifts again within maxSwipeTime, having
/// moved at least minSwipeDistance (in the 768-high UI space), is a swipe. swipeDirection is the
/// main axis it moved along: 0 left, 1 right, 2 up, 3 down.
/// </summary>
public class Swipe : MonoBehaviour
{
	public float minSwipeDistance = 60f;
	// Real seconds, so a swipe still counts while the game runs in slow motion.
	public float maxSwipeTime = 1f;
	
	public bool swiped;
	public int swipeDirection = -1;
	
	private Dictionary<int, Vector2> startPositions = new Dictionary<int, Vector2>();
	private Dictionary<int, float> startTimes = new Dictionary<int, float>();
	
	void Update()
	{
		// A swipe stays up from the frame it is seen until this Update runs again, so every
		// script reads it once whatever order they run in.
		swiped = false;
		
		for (int i = 0; i < Input.touchCount; i++)
		{
			Touch touch = Input.GetTouch(i);
			if (touch.phase == TouchPhase.Began)
			{
				startPositions[touch.fingerId] = touch.position;
				startTimes[touch.fingerId] = Time.realtimeSinceStartup;
			}
			else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				if (startPositions.ContainsKey(touch.fingerId))
				{
					if (touch.phase == TouchPhase.Ended && Time.realtimeSinceStartup - startTimes[touch.fingerId] <= maxSwipeTime)
					{
						CheckSwipe(touch.position - startPositions[touch.fingerId]);
					}
					startPositions.Remove(touch.fingerId);
					startTimes.Remove(touch.fingerId);
				}
			}
		}
	}
	
	void CheckSwipe(Vector2 delta)
	{
		// Screen pixels to the 768-high UI space, so the distance is the same on every screen.
		delta = delta * (768f / Screen.height);
		if (delta.x * delta.x + delta.y * delta.y < minSwipeDistance * minSwipeDistance)
		{
			return;
		}
		if (Mathf.Abs(delta.x) >= Mathf.Abs(delta.y))
		{
			swipeDirection = delta.x < 0 ? 0 : 1;
		}
		else
		{
			swipeDirection = delta.y > 0 ? 2 : 3;
		}
		swiped = true;
	}
	
	/// <summary>
	/// The direction of the swipe just made; the swipe is used up.
	/// </summary>
	public int GetSwipe()
	{
		swiped = false;
		return swipeDirection;
	}
}
