// Replacement for the EZGUI plug-in: UIManager, the scene's input dispatcher; while it is disabled the controls take no taps.
using UnityEngine;

public class UIManager : MonoBehaviour
{
	// True unless the live scene holds a UIManager and every one of them is disabled.
	internal static bool TakesInput()
	{
		bool any = false;
		foreach (Component c in StandIn.LiveComponents())
		{
			UIManager m = c as UIManager;
			if (m == null)
				continue;
			if (m.enabled)
				return true;
			any = true;
		}
		return !any;
	}
}
