using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The gamepad layer (Moga Pocket and Moga Pro). The pad is read through Unity's Input:
///   joystick button 0 A       selectDodge
///   joystick button 1 B       backAdren
///   joystick button 2 X       reload
///   joystick button 3 Y       cycleRight
///   joystick button 4 L       throwGrenade
///   joystick button 5 R       shoot
///   joystick button 6 select  crouch
///   joystick button 7 start   pause
///   axes "Horizontal", "Vertical"              left stick (also dirLeft/dirRight/dirDown/dirUp, for the
///                                              Pocket, which has no d-pad)
///   axes "Right Horizontal", "Right Vertical"  right stick
///   axes "DPad Horizontal", "DPad Vertical"    the Pro's d-pad: dir*, and left/right cycle weapons
/// A pad counts as connected once it has reported anything since Init, and as a Pro once its d-pad
/// has. While the tutorial's restrictions are set, a button or stick they don't allow reads as
/// untouched.
/// </summary>
public static class Controller
{
	public class TutorialRestrictions
	{
		public Dictionary<string, bool> buttonsAllowed = new Dictionary<string, bool>();
		public bool leftStickAllowed;
		public bool rightStickAllowed;
	}
	
	public static TutorialRestrictions restrictions;
	
	// Shapes the right stick's response; set by the player from its inspector curve.
	public static AnimationCurve lookStickCurve;
	
	private static readonly string[] buttonNames = new string[] {
		"dirUp", "dirDown", "dirLeft", "dirRight", "selectDodge", "backAdren", "reload",
		"cycleLeft", "cycleRight", "throwGrenade", "shoot", "crouch", "pause"
	};
	
	private const float deadZone = 0.2f;
	private const float pressPoint = 0.5f;
	
	private static Dictionary<string, bool> held = new Dictionary<string, bool>();
	private static Dictionary<string, bool> heldBefore = new Dictionary<string, bool>();
	private static Vector2 leftStickState;
	private static Vector2 rightStickState;
	private static Vector2 dPad;
	private static int lastTickFrame = -1;
	private static bool connected;
	private static bool isPro;
	
	public static bool IsMogaConnected
	{
		get
		{
			Tick();
			return connected;
		}
	}
	
	public static bool IsMogaPro
	{
		get
		{
			Tick();
			return isPro;
		}
	}
	
	public static Vector2 leftStick
	{
		get { return GetLeftStick(); }
	}
	
	/// <summary>
	/// Called as each scene starts: clears the tutorial's restrictions and looks for the pad again.
	/// </summary>
	public static void Init()
	{
		restrictions = null;
		connected = false;
		isPro = false;
		ReadPad();
	}
	
	/// <summary>
	/// Reads the pad once a frame; the first call in a frame does the work. Every read calls it,
	/// so the state is this frame's whatever order the scripts run in.
	/// </summary>
	public static void Tick()
	{
		if (Time.frameCount == lastTickFrame)
		{
			return;
		}
		lastTickFrame = Time.frameCount;
		
		ReadPad();
		
		Dictionary<string, bool> swap = heldBefore;
		heldBefore = held;
		held = swap;
		foreach (string name in buttonNames)
		{
			held[name] = ReadButton(name);
		}
	}
	
	public static bool GetButton(string name)
	{
		Tick();
		return Allowed(name) && IsHeld(held, name);
	}
	
	/// <summary>
	/// True in the frame the button goes down.
	/// </summary>
	public static bool GetButtonDown(string name)
	{
		Tick();
		return Allowed(name) && IsHeld(held, name) && !IsHeld(heldBefore, name);
	}
	
	public static bool GetAnyButtonDown()
	{
		foreach (string name in buttonNames)
		{
			if (GetButtonDown(name))
			{
				return true;
			}
		}
		return false;
	}
	
	public static Vector2 GetLeftStick()
	{
		Tick();
		if (restrictions != null && !restrictions.leftStickAllowed)
		{
			return new Vector2(0f, 0f);
		}
		return leftStickState;
	}
	
	public static Vector2 GetRightStick()
	{
		Tick();
		if (restrictions != null && !restrictions.rightStickAllowed)
		{
			return new Vector2(0f, 0f);
		}
		Vector2 stick = rightStickState;
		if (lookStickCurve != null)
		{
			stick.x = (stick.x < 0f ? -1f : 1f) * lookStickCurve.Evaluate(Mathf.Abs(stick.x));
			stick.y = (stick.y < 0f ? -1f : 1f) * lookStickCurve.Evaluate(Mathf.Abs(stick.y));
		}
		return stick;
	}
	
	private static bool Allowed(string name)
	{
		if (restrictions == null)
		{
			return true;
		}
		bool allowed;
		return restrictions.buttonsAllowed.TryGetValue(name, out allowed) && allowed;
	}
	
	private static bool IsHeld(Dictionary<string, bool> state, string name)
	{
		bool down;
		return state.TryGetValue(name, out down) && down;
	}
	
	private static void ReadPad()
	{
		Vector2 left = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
		Vector2 right = new Vector2(Input.GetAxis("Right Horizontal"), Input.GetAxis("Right Vertical"));
		dPad = new Vector2(Input.GetAxis("DPad Horizontal"), Input.GetAxis("DPad Vertical"));
		
		bool anyButton = false;
		for (int i = 0; i < 8; i++)
		{
			if (JoystickButton(i))
			{
				anyButton = true;
			}
		}
		if (anyButton || left.x != 0f || left.y != 0f || right.x != 0f || right.y != 0f || dPad.x != 0f || dPad.y != 0f)
		{
			connected = true;
		}
		if (dPad.x != 0f || dPad.y != 0f)
		{
			isPro = true;
		}
		
		leftStickState = DeadZone(left);
		rightStickState = DeadZone(right);
	}
	
	private static Vector2 DeadZone(Vector2 stick)
	{
		if (stick.x * stick.x + stick.y * stick.y < deadZone * deadZone)
		{
			return new Vector2(0f, 0f);
		}
		return stick;
	}
	
	private static bool JoystickButton(int number)
	{
		return Input.GetKey("joystick button " + number);
	}
	
	private static bool ReadButton(string name)
	{
		switch (name)
		{
		case "dirUp": return dPad.y > pressPoint || leftStickState.y > pressPoint;
		case "dirDown": return dPad.y < -pressPoint || leftStickState.y < -pressPoint;
		case "dirLeft": return dPad.x < -pressPoint || leftStickState.x < -pressPoint;
		case "dirRight": return dPad.x > pressPoint || leftStickState.x > pressPoint;
		case "selectDodge": return JoystickButton(0);
		case "backAdren": return JoystickButton(1);
		case "reload": return JoystickButton(2);
		case "cycleLeft": return dPad.x < -pressPoint;
		case "cycleRight": return JoystickButton(3) || dPad.x > pressPoint;
		case "throwGrenade": return JoystickButton(4);
		case "shoot": return JoystickButton(5);
		case "crouch": return JoystickButton(6);
		case "pause": return JoystickButton(7);
		}
		return false;
	}
}
