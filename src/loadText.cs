/*
 * Scrolls story text on the loading screen. LoadScreen passes the first press position, and after
 * that each new mouse press above it moves the text up 5 units.
 */
using UnityEngine;

public class LoadText : MonoBehaviour
{
	private Vector3 downPos;

	public bool inputStarted;

	private void Start()
	{
	}

	public void GetInitialFingerDown(Vector3 pos)
	{
		// Only the first press is recorded, and later calls are ignored.
		if (!inputStarted)
		{
			downPos = pos;
			inputStarted = true;
		}
	}

	private void Update()
	{
		if (!inputStarted || !Input.GetMouseButtonDown(0))
		{
			return;
		}
		float y = Input.mousePosition.y;
		if (y > downPos.y)
		{
			base.transform.position += new Vector3(0f, 5f, 0f);
		}
	}
}
