// Replacement for the EZGUI plug-in: UIButton, a control whose tap calls methodToInvoke on scriptWithMethodToInvoke and whose state the game reads.
using UnityEngine;

public class UIButton : AutoSpriteControlBase
{
	public enum CONTROL_STATE
	{
		NORMAL,
		OVER,
		ACTIVE,
		DISABLED
	}

	private CONTROL_STATE state = CONTROL_STATE.NORMAL;
	private bool releasePending;

	public CONTROL_STATE controlState
	{
		get { return state; }
	}

	public void SetControlState(CONTROL_STATE s)
	{
		state = s;
	}

	// A touch down and up on the button: it is ACTIVE for the next frame, the method is invoked with
	// no delay (as the game's own menu code does), and the button returns to NORMAL after that frame.
	// Nothing happens while the scene's UIManager is disabled or the button's object is inactive.
	internal void Tap()
	{
		if (!gameObject.active || state == CONTROL_STATE.DISABLED || !UIManager.TakesInput())
			return;
		state = CONTROL_STATE.ACTIVE;
		releasePending = true;
		if (scriptWithMethodToInvoke != null && !string.IsNullOrEmpty(methodToInvoke))
			scriptWithMethodToInvoke.Invoke(methodToInvoke, 0f);
	}

	void LateUpdate()
	{
		if (!releasePending)
			return;
		releasePending = false;
		if (state == CONTROL_STATE.ACTIVE)
			state = CONTROL_STATE.NORMAL;
	}
}
