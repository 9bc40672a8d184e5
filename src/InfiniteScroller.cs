/*
 * Moves every strip along one axis at speed units per real second and wraps any strip that leaves
 * the min–max band of local positions, which gives an endless scroll.
 */
using UnityEngine;

public class InfiniteScroller : MonoBehaviour
{
	
	public Transform[] strips;
	
	public float minimumLocalLocation;
	public float maximumLocalLocation;
	public float speed;
	
	public enum ScrollAxis {X, Y, Z}; 
	
	public ScrollAxis axis;
	
	float lastFrameTime;
	
	void Start()
	{
		lastFrameTime = Time.realtimeSinceStartup;
	}
	
	void Update()
	{
		// Using real time rather than deltaTime keeps the scroll at full speed when Time.timeScale
		// is slowed or zero; the first frame measures from Start.
		float dT = (Time.realtimeSinceStartup - lastFrameTime);
		lastFrameTime = Time.realtimeSinceStartup;
		if(axis == ScrollAxis.X)
		{
			foreach(Transform t in strips)
			{
				t.Translate(speed * dT, 0, 0);
				if(t.localPosition.x > maximumLocalLocation)
				{
					// The X axis keeps the overshoot: with bounds -10 and 10, a strip at 10.3
					// moves to -9.7.
					t.localPosition = new Vector3(minimumLocalLocation + (t.localPosition.x - maximumLocalLocation), t.localPosition.y, t.localPosition.z);
				}
				
				if(t.localPosition.x < minimumLocalLocation)
				{
					t.localPosition = new Vector3(maximumLocalLocation - (minimumLocalLocation - t.localPosition.x), t.localPosition.y, t.localPosition.z);
				}
			}
		}
			
		if(axis == ScrollAxis.Y)
		{
			foreach(Transform t in strips)
			{
				t.Translate(0 , speed * dT, 0);
				if(t.localPosition.y > maximumLocalLocation)
				{
					// The Y and Z axes snap straight to the opposite bound and drop any overshoot.
					t.localPosition = new Vector3(t.localPosition.x, minimumLocalLocation, t.localPosition.z);
				}
				
				if(t.localPosition.y < minimumLocalLocation)
				{
					t.localPosition = new Vector3(t.localPosition.x, maximumLocalLocation, t.localPosition.z);
				}
			}
		}
		
		if(axis == ScrollAxis.Z)
		{
			foreach(Transform t in strips)
			{
				t.Translate(0 , 0, speed * dT);
				if(t.localPosition.z > maximumLocalLocation)
				{
					t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y, minimumLocalLocation);
				}
				
				if(t.localPosition.z < minimumLocalLocation)
				{
					t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y, maximumLocalLocation);
				}
			}
		}
	}
}
