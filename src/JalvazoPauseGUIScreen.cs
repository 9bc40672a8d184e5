using System.Collections;
using UnityEngine;

/// <summary>
/// One screen of the pause menu (JalvazoPauseGUI): the main menu's JalvazoGUIScreen behaviour -
/// cursor grid, sideways slide of the edge groups, vertical slide between screens - reporting to
/// the pause menu. It is deliberately not a JalvazoGUIScreen: NewOptionsMenu tells the pause
/// options screen from the main menu's by GetComponent&lt;JalvazoGUIScreen&gt;() being null, and then
/// goes back through the parent's OptionsBack. Only what the pause menu uses is here.
/// </summary>
public class JalvazoPauseGUIScreen : MonoBehaviour
{
	public JalvazoPauseGUI jalvazoGui;
	public JalvazoGUIScreen.JalvazoGUIRow[] rows;
	public UIButton backButton;
	public int defaultCursorX;
	public int defaultCursorY;
	public Transform[] leftAligned;
	public Transform[] rightAligned;
	public Transform[] leftAlignedNoAnimation;

	private int cursorX;
	private int cursorY;
	private Vector3[] leftHomePositions;
	private Vector3[] rightHomePositions;
	private bool homePositionsSet;
	private bool switchingToThis;
	private int enterFromTop;
	private JalvazoPauseGUIScreen switchTo;

	/// <summary>
	/// Same as JalvazoGUIScreen.Animate: the first call shifts the edge groups out to the screen's
	/// sides and takes their home positions; a screen switched to starts at the origin with its
	/// groups parked 512 out and slides in vertically (enterFromTop 1 from above, 2 from below);
	/// a screen switched away from slides its groups out first.
	/// </summary>
	public void Animate(int _enterFromTop, bool _switchingToThis, JalvazoPauseGUIScreen _switchTo)
	{
		if (!homePositionsSet)
		{
			homePositionsSet = true;
			int shift = (Mathf.RoundToInt((float)Screen.width / Screen.height * 768f) - 1024) / 2;
			foreach (Transform t in leftAligned)
			{
				if (t) t.Translate(-shift, 0f, 0f);
			}
			foreach (Transform t in rightAligned)
			{
				if (t) t.Translate(shift, 0f, 0f);
			}
			foreach (Transform t in leftAlignedNoAnimation)
			{
				if (t) t.Translate(-shift, 0f, 0f);
			}
			leftHomePositions = new Vector3[leftAligned.Length];
			rightHomePositions = new Vector3[rightAligned.Length];
			for (int i = 0; i < leftAligned.Length; i++)
			{
				if (leftAligned[i]) leftHomePositions[i] = leftAligned[i].localPosition;
			}
			for (int i = 0; i < rightAligned.Length; i++)
			{
				if (rightAligned[i]) rightHomePositions[i] = rightAligned[i].localPosition;
			}
		}
		switchTo = _switchTo;
		enterFromTop = _enterFromTop;
		switchingToThis = _switchingToThis;
		if (switchingToThis)
		{
			transform.localPosition = Vector3.zero;
			for (int i = 0; i < leftAligned.Length; i++)
			{
				if (leftAligned[i])
				{
					leftAligned[i].localPosition = leftHomePositions[i];
					leftAligned[i].Translate(Vector3.left * 512f);
				}
			}
			for (int i = 0; i < rightAligned.Length; i++)
			{
				if (rightAligned[i])
				{
					rightAligned[i].localPosition = rightHomePositions[i];
					rightAligned[i].Translate(Vector3.right * 512f);
				}
			}
			if (enterFromTop == 1)
			{
				transform.Translate(Vector3.up * 768f);
			}
			else if (enterFromTop == 2)
			{
				transform.Translate(Vector3.down * 768f);
			}
			AnimateVert();
		}
		else
		{
			AnimateHor();
		}
	}

	public void AnimateHor()
	{
		// Leaving: the groups slide out by 512. Arriving (no target): they slide back in.
		float outward = (switchTo != null) ? 1 : -1;
		Hashtable ht = new Hashtable();
		ht.Add("amount", Vector3.left * 512f * outward);
		ht.Add("time", 0.3f);
		ht.Add("easetype", iTween.EaseType.easeInQuad);
		ht.Add("ignoretimescale", true);
		foreach (Transform t in leftAligned)
		{
			if (t) iTween.MoveBy(t.gameObject, ht);
		}
		ht.Clear();
		ht.Add("amount", Vector3.right * 512f * outward);
		ht.Add("time", 0.3f);
		ht.Add("easetype", iTween.EaseType.easeInQuad);
		ht.Add("ignoretimescale", true);
		foreach (Transform t in rightAligned)
		{
			if (t) iTween.MoveBy(t.gameObject, ht);
		}
		ht.Clear();
		// A zero move on the parent is only a timer that ends just after the slides.
		ht.Add("amount", Vector3.zero);
		ht.Add("time", 0.31f);
		ht.Add("ignoretimescale", true);
		ht.Add("oncompletetarget", gameObject);
		ht.Add("oncomplete", "FinishedHorAnimation");
		iTween.MoveBy(transform.parent.gameObject, ht);
	}

	public void AnimateVert()
	{
		Hashtable ht = new Hashtable();
		ht.Add("time", 0.3f);
		ht.Add("easetype", iTween.EaseType.easeOutQuad);
		ht.Add("ignoretimescale", true);
		ht.Add("oncompletetarget", gameObject);
		ht.Add("oncomplete", "FinishedVerticalAnimation");
		if (!switchingToThis)
		{
			ht.Add("amount", Vector3.up * 768f * ((enterFromTop == 1) ? -1 : 1));
		}
		else
		{
			ht.Add("amount", Vector3.down * 768f * ((enterFromTop == 1) ? 1 : -1));
		}
		iTween.MoveBy(gameObject, ht);
	}

	/// <summary>
	/// A leaving screen slides away and brings its target in (initialising the options screen);
	/// an arriving screen hands control back to the pause menu and shows the cursor.
	/// </summary>
	public void FinishedHorAnimation()
	{
		if (switchTo != null)
		{
			AnimateVert();
			switchTo.gameObject.SetActiveRecursively(true);
			switchTo.SetActive(true);
			if (switchTo.GetComponent<NewOptionsMenu>())
			{
				switchTo.GetComponent<NewOptionsMenu>().Initialize();
			}
			switchTo.Animate(enterFromTop, !switchingToThis, null);
		}
		else
		{
			jalvazoGui.DoneAnimating();
			if (rows.Length > 0 && rows[cursorY].buttons[cursorX] == null)
			{
				while (rows[cursorY].buttons[cursorX] == null)
				{
					Action(JalvazoGUI.JalvazoGUIAction.DOWN);
				}
			}
			else
			{
				SetOverToCursor();
			}
		}
	}

	public void FinishedVerticalAnimation()
	{
		if (switchTo != null)
		{
			gameObject.SetActiveRecursively(false);
		}
		else
		{
			AnimateHor();
		}
	}

	/// <summary>
	/// Moves the cursor like JalvazoGUIScreen.Action: moves wrap, empty slots and the rest of a
	/// button spanning several cells are skipped, PRESS invokes the button's method and BACK the
	/// back button's.
	/// </summary>
	public void Action(JalvazoGUI.JalvazoGUIAction actionToTake)
	{
		int oldX = cursorX;
		int oldY = cursorY;
		Screen.showCursor = false;
		int width = rows[0].buttons.Length;
		if (actionToTake == JalvazoGUI.JalvazoGUIAction.LEFT)
		{
			cursorX = (cursorX == 0) ? width - 1 : cursorX - 1;
		}
		if (actionToTake == JalvazoGUI.JalvazoGUIAction.RIGHT)
		{
			cursorX = (cursorX == width - 1) ? 0 : cursorX + 1;
		}
		if (actionToTake == JalvazoGUI.JalvazoGUIAction.UP)
		{
			cursorY = (cursorY == 0) ? rows.Length - 1 : cursorY - 1;
		}
		if (actionToTake == JalvazoGUI.JalvazoGUIAction.DOWN)
		{
			cursorY = (cursorY == rows.Length - 1) ? 0 : cursorY + 1;
		}
		if (actionToTake == JalvazoGUI.JalvazoGUIAction.PRESS)
		{
			UIButton pressed = rows[cursorY].buttons[cursorX];
			pressed.scriptWithMethodToInvoke.Invoke(pressed.methodToInvoke, 0f);
			return;
		}
		if (actionToTake == JalvazoGUI.JalvazoGUIAction.BACK && backButton)
		{
			backButton.scriptWithMethodToInvoke.Invoke(backButton.methodToInvoke, 0f);
		}
		if (rows[cursorY].buttons[cursorX] == null)
		{
			Action(actionToTake);
		}
		else if (object.ReferenceEquals(rows[cursorY].buttons[cursorX], rows[oldY].buttons[oldX]) && (cursorX != oldX || cursorY != oldY))
		{
			if (!IsInfiniteLoop(actionToTake))
			{
				Action(actionToTake);
			}
		}
		else
		{
			SetOverToCursor();
		}
	}

	/// <summary>
	/// True when the cursor's column (UP/DOWN) or row (LEFT/RIGHT) holds at most one distinct
	/// button, so repeating the move could never reach another.
	/// </summary>
	private bool IsInfiniteLoop(JalvazoGUI.JalvazoGUIAction actionToTake)
	{
		UIButton first = null;
		bool vertical = actionToTake == JalvazoGUI.JalvazoGUIAction.UP || actionToTake == JalvazoGUI.JalvazoGUIAction.DOWN;
		int count = vertical ? rows.Length : rows[0].buttons.Length;
		for (int i = 0; i < count; i++)
		{
			UIButton button = vertical ? rows[i].buttons[cursorX] : rows[cursorY].buttons[i];
			if (button == null)
			{
				continue;
			}
			if (first == null)
			{
				first = button;
			}
			else if (!object.ReferenceEquals(first, button))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Every button goes back to NORMAL and the cursor's to OVER; buttons named with HIGHLIGHT
	/// are left to the AltButton receivers instead.
	/// </summary>
	public void SetOverToCursor()
	{
		if (rows.Length == 0)
		{
			return;
		}
		foreach (JalvazoGUIScreen.JalvazoGUIRow row in rows)
		{
			foreach (UIButton button in row.buttons)
			{
				if (button && !button.gameObject.name.Contains("HIGHLIGHT"))
				{
					button.SetControlState(UIButton.CONTROL_STATE.NORMAL);
				}
			}
		}
		UIButton current = rows[cursorY].buttons[cursorX];
		if (current != null)
		{
			if (!current.gameObject.name.Contains("HIGHLIGHT"))
			{
				current.SetControlState(UIButton.CONTROL_STATE.OVER);
				SendMessage("AltButtonOff", SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				SendMessage("AltButtonOver", current, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>
	/// Shows or hides the screen's buttons and puts the cursor back on its default cell.
	/// </summary>
	public void SetActive(bool isActive)
	{
		foreach (JalvazoGUIScreen.JalvazoGUIRow row in rows)
		{
			foreach (UIButton button in row.buttons)
			{
				if (button) button.gameObject.SetActiveRecursively(isActive);
			}
		}
		cursorX = defaultCursorX;
		cursorY = defaultCursorY;
	}
}
