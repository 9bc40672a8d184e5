// Stand-in for the Unity engine: the host's input side of StandIn (touches, keys, axes, mouse, clicks, sliders, OnMouseDown/Up) and the physics step of the frame loop.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class StandIn
	{
		/// <summary>The texts GUI.Label drew in the last frame.</summary>
		public static IReadOnlyList<string> Labels { get { return GUI.labels; } }

		/// <summary>Sets a finger from the next frame on; it stays (Stationary) until changed, and an Ended or Canceled finger is gone the frame after.</summary>
		public static void Touch(int fingerId, Vector2 position, TouchPhase phase)
		{
			Input.Schedule(0, () => Input.SetTouch(fingerId, position, phase));
		}

		/// <summary>A finger down next frame (Began) and up the frame after (Ended).</summary>
		public static void Tap(Vector2 position)
		{
			int id = Input.FreeFinger();
			Input.Schedule(0, () => Input.SetTouch(id, position, TouchPhase.Began));
			Input.Schedule(1, () => Input.SetTouch(id, position, TouchPhase.Ended));
		}

		/// <summary>A finger that goes down at from, moves to `to` over the given seconds (counted in 1/30 s frames), then lifts.</summary>
		public static void Swipe(Vector2 from, Vector2 to, float seconds)
		{
			int id = Input.FreeFinger();
			int n = Math.Max(1, (int)Math.Round(seconds * 30f));
			Input.Schedule(0, () => Input.SetTouch(id, from, TouchPhase.Began));
			for (int k = 1; k <= n; k++)
			{
				Vector2 p = from + (to - from) * ((float)k / n);
				Input.Schedule(k, () => Input.SetTouch(id, p, TouchPhase.Moved));
			}
			Input.Schedule(n + 1, () => Input.SetTouch(id, to, TouchPhase.Ended));
		}

		/// <summary>Presses (down) or releases a key or virtual button from the next frame on: KeyCode names or GetKey names ("space", "f11", "joystick button 0", "Jump").</summary>
		public static void Key(string name, bool down)
		{
			Input.Schedule(0, () => Input.SetKey(name, down));
		}

		public static void Axis(string name, float value)
		{
			Input.Schedule(0, () => Input.SetAxis(name, value));
		}

		public static void Acceleration(Vector3 value)
		{
			Input.Schedule(0, () => Input.SetAcceleration(value));
		}

		/// <summary>Mouse button 0 goes down at the position next frame (clicking any GUI.Button there) and up the frame after.</summary>
		public static void Click(Vector2 screenPosition)
		{
			Input.Schedule(0, () => Input.SetMouse(screenPosition, true));
			Input.Schedule(1, () => Input.SetMouse(screenPosition, false));
		}

		/// <summary>The value every GUI.HorizontalSlider drawn in the next frame returns.</summary>
		public static void Slider(float value)
		{
			Input.Schedule(0, () => Input.slider = value);
		}

		// The collider that got OnMouseDown: it gets OnMouseUp when the button is released.
		static Collider mouseTarget;

		// As Unity: the collider under the mouse (a touch on iOS), cast from the main camera, gets OnMouseDown.
		static partial void InputBeginFrame()
		{
			Input.BeginFrame();
			RaycastHit hit;
			if (Input.GetMouseButtonDown(0) && Camera.main != null && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
			{
				mouseTarget = hit.collider;
				mouseTarget.gameObject.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
			}
			else if (!Input.GetMouseButton(0) && mouseTarget != null)
			{
				mouseTarget.gameObject.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
				mouseTarget = null;
			}
		}

		static partial void PhysicsStep(float deltaTime) { Physics.Step(deltaTime); }

		static partial void InputEndFrame() { Input.EndFrame(); }

		static partial void ResetInput()
		{
			Input.Reset();
			Physics.ResetState();
			mouseTarget = null;
		}
	}
}
