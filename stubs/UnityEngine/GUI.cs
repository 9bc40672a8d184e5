// Stand-in for the Unity engine: immediate-mode GUI (Button clicked by the host, Label text kept for the host, HorizontalSlider set by the host).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUI
	{
		/// <summary>The texts GUI.Label drew in the current (or last) frame, in order.</summary>
		internal static readonly List<string> labels = new List<string>();

		/// <summary>True in the frame mouse button 0 went down (a host click or tap) inside the rect; GUI y runs from the top of the screen.</summary>
		public static bool Button(Rect position, string text)
		{
			Vector3 m = Input.mousePosition;
			return Input.GetMouseButtonDown(0) && position.Contains(new Vector2(m.x, Screen.height - m.y));
		}

		public static void Label(Rect position, string text) { labels.Add(text); }

		public static void Label(Rect position, Texture image) { }

		/// <summary>The value the host set with StandIn.Slider for this frame, else the slider's own value.</summary>
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			float v = Input.slider ?? value;
			return Math.Max(Math.Min(leftValue, rightValue), Math.Min(Math.Max(leftValue, rightValue), v));
		}
	}
}
