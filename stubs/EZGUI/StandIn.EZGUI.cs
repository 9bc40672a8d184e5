// Host side of the EZGUI replacement: taps a UIButton the way a touch on it would.
using System;

namespace UnityEngine
{
	public static partial class StandIn
	{
		// Taps the live UIButton whose GameObject has this name.
		public static void TapButton(string name)
		{
			foreach (Component c in LiveComponents())
			{
				UIButton b = c as UIButton;
				if (b != null && b.gameObject.name == name && b.gameObject.active)
				{
					b.Tap();
					return;
				}
			}
			throw new InvalidOperationException("no live UIButton named " + name);
		}

		public static void TapButton(UIButton button)
		{
			button.Tap();
		}
	}
}
