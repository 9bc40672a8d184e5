/*
 * Loading-screen ball indicator. LoadScreen broadcasts UpdateBalls at intervals to grow and shrink
 * the count of shown balls, and DisableBalls once the level is ready, which hides them and shows
 * the continue button.
 */
using UnityEngine;

public class LoadBalls : MonoBehaviour
{
	public GameObject continueButton;

	public GameObject[] balls = new GameObject[5];

	private bool incr = true;

	private int ballVisible = 1;

	/// <summary>
	/// Ping-pongs the count. With five balls it goes 2, 3, 4, 5, then 4, 3, 2, 1, then rises again,
	/// and balls below the count are shown.
	/// </summary>
	public void UpdateBalls()
	{
		if (incr)
		{
			ballVisible++;
		}
		else
		{
			ballVisible--;
		}
		if (ballVisible > balls.Length - 1)
		{
			incr = false;
		}
		if (ballVisible == 1)
		{
			incr = true;
		}
		for (int i = 0; i < balls.Length; i++)
		{
			if (i < ballVisible)
			{
				balls[i].active = true;
			}
			else
			{
				balls[i].active = false;
			}
		}
	}

	public void DisableBalls()
	{
		foreach (GameObject ball in balls)
		{
			ball.SetActiveRecursively(false);
		}
		// With a Moga controller or in the editor, the prompt switches to a controller
		// instruction.
		if (Controller.IsMogaConnected || Application.isEditor)
		{
			GetComponentInChildren<TextMesh>().text = "press a to continue";
		}
		continueButton.active = true;
	}
}
