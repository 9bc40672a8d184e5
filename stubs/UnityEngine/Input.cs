// Stand-in for the Unity engine: Input (touches, keys, buttons, axes, mouse, acceleration as the host sets them through StandIn), Touch, TouchPhase, KeyCode.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; internal set; }
		public Vector2 position { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	public enum KeyCode
	{
		F11 = 292, F12 = 293
	}

	public sealed class Input
	{
		// Current frame's state (set in StandIn's InputBeginFrame from what the host queued).
		static readonly List<Touch> current = new List<Touch>();
		static readonly HashSet<string> held = new HashSet<string>(), pressed = new HashSet<string>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly bool[] hostMouse = new bool[3], hostPress = new bool[3], mouseHeld = new bool[3], mouseDown = new bool[3];
		static Vector3 mouse, accel;

		// What the host queued: element k runs at the start of the k-th next frame.
		static readonly List<List<Action>> queue = new List<List<Action>>();
		static readonly HashSet<int> reservedFingers = new HashSet<int>();
		internal static float? slider;

		public static int touchCount { get { return current.Count; } }
		public static Touch[] touches { get { return current.ToArray(); } }
		public static Touch GetTouch(int index) { return current[index]; }

		public static bool GetKey(string name) { return held.Contains(Norm(name)); }
		public static bool GetKey(KeyCode key) { return held.Contains(Norm(key.ToString())); }
		public static bool GetKeyDown(string name) { return pressed.Contains(Norm(name)); }
		/// <summary>Virtual buttons ("Jump", "Fire1") are pressed by the host like keys, under their own names.</summary>
		public static bool GetButtonDown(string buttonName) { return GetKeyDown(buttonName); }

		public static float GetAxis(string axisName)
		{
			float v;
			return axes.TryGetValue(axisName, out v) ? v : 0f;
		}

		public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && mouseHeld[button]; }
		public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && mouseDown[button]; }
		public static Vector3 mousePosition { get { return mouse; } }
		public static Vector3 acceleration { get { return accel; } }

		/// <summary>Key names as Unity's GetKey(string) spells them: "f11", "1", "joystick button 0"; KeyCode names map onto them.</summary>
		static string Norm(string name)
		{
			return name.Replace(" ", "").ToLowerInvariant();
		}

		// ---- host side (called from StandIn) ----

		internal static void Schedule(int frame, Action action)
		{
			while (queue.Count <= frame) queue.Add(new List<Action>());
			queue[frame].Add(action);
		}

		internal static void SetKey(string name, bool down)
		{
			string n = Norm(name);
			if (down) { if (held.Add(n)) pressed.Add(n); }
			else held.Remove(n);
		}

		internal static void SetAxis(string name, float value) { axes[name] = value; }
		internal static void SetAcceleration(Vector3 value) { accel = value; }
		internal static void SetMouse(Vector2 position, bool button0)
		{
			mouse = new Vector3(position.x, position.y, 0f);
			if (button0 && !hostMouse[0]) hostPress[0] = true;
			hostMouse[0] = button0;
		}

		internal static void SetTouch(int fingerId, Vector2 position, TouchPhase phase)
		{
			Touch t = new Touch { fingerId = fingerId, position = position, phase = phase };
			int i = current.FindIndex(x => x.fingerId == fingerId);
			if (i >= 0) current[i] = t; else current.Add(t);
			if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled) reservedFingers.Remove(fingerId);
		}

		/// <summary>The lowest finger id not down now and not promised to a queued gesture.</summary>
		internal static int FreeFinger()
		{
			int id = 0;
			while (reservedFingers.Contains(id) || current.Exists(x => x.fingerId == id)) id++;
			reservedFingers.Add(id);
			return id;
		}

		internal static void BeginFrame()
		{
			// Last frame's lifted fingers go; the others stay where they were.
			current.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
			for (int i = 0; i < current.Count; i++)
				if (current[i].phase != TouchPhase.Stationary) { Touch t = current[i]; t.phase = TouchPhase.Stationary; current[i] = t; }
			GUI.labels.Clear();
			if (queue.Count > 0)
			{
				List<Action> now = queue[0];
				queue.RemoveAt(0);
				foreach (Action a in now) a();
			}
			// As on the device, the first finger also drives the mouse (position and button 0).
			bool fingerDown = current.Exists(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled);
			if (current.Count > 0) mouse = new Vector3(current[0].position.x, current[0].position.y, 0f);
			for (int b = 0; b < 3; b++)
			{
				bool h = hostMouse[b] || (b == 0 && fingerDown);
				mouseDown[b] = (h && !mouseHeld[b]) || hostPress[b];
				hostPress[b] = false;
				mouseHeld[b] = h;
			}
		}

		internal static void EndFrame()
		{
			pressed.Clear();
			for (int b = 0; b < 3; b++) mouseDown[b] = false;
			slider = null;
		}

		internal static void Reset()
		{
			current.Clear();
			held.Clear(); pressed.Clear();
			axes.Clear();
			for (int b = 0; b < 3; b++) { hostMouse[b] = hostPress[b] = mouseHeld[b] = mouseDown[b] = false; }
			mouse = new Vector3(0f, 0f, 0f);
			accel = new Vector3(0f, 0f, 0f);
			queue.Clear();
			reservedFingers.Clear();
			slider = null;
			GUI.labels.Clear();
		}
	}
}
