// Replacement for the iTween plug-in: tweens of position, rotation, scale, colour and plain values (and the camera fade) that run on the engine's frames, written from the game's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Each call adds one iTween component to its target. The component waits "delay", then runs for
// "time" (or distance / "speed"), applies the eased value every Update, and ends by setting the
// exact end value and sending "oncomplete". Callbacks are sent by name with SendMessage to their
// "...target" (default: the tweened object), so a name that reaches no method is reported the way
// SendMessage reports it. Argument keys match in any letter case. The arguments are copied when
// the call is made, and Transforms given as targets are read then too.
public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeInQuad,
		easeOutQuad,
		easeInOutQuad,
		easeInOutCubic,
		easeOutQuint,
		easeInExpo
	}

	enum Kind { Move, MoveBy, Rotate, RotateBy, Look, Scale, Color, Value, ShakePosition, ShakeRotation }

	// Live tweens, for Stop.
	static readonly List<iTween> running = new List<iTween>();
	// The shakes draw their offsets from their own generator, so they leave UnityEngine.Random's sequence alone.
	static readonly System.Random shakeRandom = new System.Random();
	static GameObject cameraFade;

	Kind kind;
	Dictionary<string, object> args;
	EaseType ease;
	float delay, duration, elapsed, lastRealtime;
	bool started, finished, local, ignoreTimeScale;

	// The end value given per axis (x, y, z), or null where the call leaves that axis alone.
	float?[] goal = new float?[3];
	bool shortestTurn;           // rotation goals given as an orientation turn the short way
	Vector3[] path;              // MoveTo "path": the points in turn (the start is put in front when the tween begins)
	Vector3 lookAt;              // LookTo
	string lookAxes;             // LookTo "axis"
	Vector3 from, to, shakeOffset;
	Color fromColor, toColor;
	object fromValue, toValue;

	// ---------------------------------------------------------------- calls

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		MoveTo(target, Hash("position", position, "time", time));
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.Move, args);
	}

	// "amount" along the object's own axes, like Transform.Translate.
	public static void MoveBy(GameObject target, Hashtable args)
	{
		Launch(target, Kind.MoveBy, args);
	}

	public static void RotateTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.Rotate, args);
	}

	// "amount" (or x/y/z) in whole turns.
	public static void RotateBy(GameObject target, Hashtable args)
	{
		Launch(target, Kind.RotateBy, args);
	}

	public static void LookTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.Look, args);
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.Scale, args);
	}

	// The colour of the object's GUITexture, else of its renderer's material ("color", or "a"/"alpha" alone).
	public static void ColorTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.Color, args);
	}

	// Runs from "from" to "to" (float, Vector3 or Color) and sends "onupdate" with the value each frame.
	public static void ValueTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.Value, args);
	}

	public static void ShakePosition(GameObject target, Vector3 amount, float time)
	{
		ShakePosition(target, Hash("amount", amount, "time", time));
	}

	// Offsets the object by up to "amount" each frame, less as the time runs out, then puts it back.
	public static void ShakePosition(GameObject target, Hashtable args)
	{
		Launch(target, Kind.ShakePosition, args);
	}

	// The same with the rotation, "amount" in degrees.
	public static void ShakeRotation(GameObject target, Hashtable args)
	{
		Launch(target, Kind.ShakeRotation, args);
	}

	// Ends every tween on the object where it stands, without its oncomplete.
	public static void Stop(GameObject target)
	{
		running.RemoveAll(t => t == null);
		foreach (iTween t in running.ToArray())
		{
			if (t.gameObject != target)
				continue;
			t.finished = true;
			running.Remove(t);
			Destroy(t);
		}
	}

	// A full-screen GUITexture object holding the texture, transparent; one at a time (a second call reuses it with the new texture).
	public static GameObject CameraFadeAdd(Texture2D texture)
	{
		if (cameraFade == null)
		{
			cameraFade = new GameObject("iTween Camera Fade");
			GUITexture added = cameraFade.AddComponent<GUITexture>();
			added.color = new Color(0.5f, 0.5f, 0.5f, 0f);
		}
		cameraFade.GetComponent<GUITexture>().texture = texture;
		return cameraFade;
	}

	public static void CameraFadeTo(float amount, float time)
	{
		CameraFadeTo(Hash("amount", amount, "time", time));
	}

	// Fades the camera fade's alpha to "amount"; callbacks default to the fade object.
	public static void CameraFadeTo(Hashtable args)
	{
		if (cameraFade == null)
		{
			Debug.LogError("iTween: CameraFadeTo with no camera fade; call CameraFadeAdd first");
			return;
		}
		Hashtable fade = (Hashtable)args.Clone();
		foreach (object key in args.Keys)
			if (key.ToString().ToLowerInvariant() == "amount")
				fade.Remove(key);
		fade["a"] = Value(args, "amount");
		ColorTo(cameraFade, fade);
	}

	// Jumps the fade's alpha to "amount", then fades back to the alpha it had.
	public static void CameraFadeFrom(float amount, float time)
	{
		if (cameraFade == null)
		{
			Debug.LogError("iTween: CameraFadeFrom with no camera fade; call CameraFadeAdd first");
			return;
		}
		GUITexture fade = cameraFade.GetComponent<GUITexture>();
		Color c = fade.color;
		float back = c.a;
		c.a = amount;
		fade.color = c;
		CameraFadeTo(back, time);
	}

	public static void CameraFadeDestroy()
	{
		if (cameraFade != null)
			Destroy(cameraFade);
		cameraFade = null;
	}

	// One step of a move toward "position" (or x/y/z): the step covers deltaTime / "time" of the remaining way.
	public static void MoveUpdate(GameObject target, Hashtable args)
	{
		Dictionary<string, object> a = Copy(args);
		bool local = Bool(a, "islocal");
		bool orientation;
		float?[] goal = ReadGoal(a, "position", local, out orientation);
		Transform tr = target.transform;
		Vector3 now = local ? tr.localPosition : tr.position;
		Vector3 next = Lerp(now, Fill(goal, now), StepFraction(Float(a, "time", 1f)));
		if (local)
			tr.localPosition = next;
		else
			tr.position = next;
	}

	// One step of a turn toward facing the point, the same way.
	public static void LookUpdate(GameObject target, Vector3 looktarget, float time)
	{
		Transform tr = target.transform;
		Vector3 now = tr.eulerAngles;
		Vector3 goal = Nearest(now, LookEuler(looktarget - tr.position));
		tr.eulerAngles = Lerp(now, goal, StepFraction(time));
	}

	// One step from the current value toward the target: speed * deltaTime of the remaining way.
	public static float FloatUpdate(float currentValue, float targetValue, float speed)
	{
		float f = Math.Min(speed * Time.deltaTime, 1f);
		return currentValue + (targetValue - currentValue) * f;
	}

	// Path drawing is an editor aid; nothing is drawn here.
	public static void DrawPath(Transform[] path, Color color) { }
	public static void DrawPathGizmos(Transform[] path, Color color) { }
	public static void DrawPathGizmos(Vector3[] path, Color color) { }

	// ---------------------------------------------------------------- setting up

	static void Launch(GameObject target, Kind kind, Hashtable args)
	{
		iTween t = target.AddComponent<iTween>();
		t.Setup(kind, Copy(args));
		running.Add(t);
	}

	static Dictionary<string, object> Copy(Hashtable args)
	{
		Dictionary<string, object> copy = new Dictionary<string, object>();
		foreach (DictionaryEntry e in args)
			copy[e.Key.ToString().ToLowerInvariant()] = e.Value;
		return copy;
	}

	static object Value(Hashtable args, string key)
	{
		foreach (DictionaryEntry e in args)
			if (e.Key.ToString().ToLowerInvariant() == key)
				return e.Value;
		return null;
	}

	// Reads what the call gives, at the time of the call.
	void Setup(Kind kind, Dictionary<string, object> args)
	{
		this.kind = kind;
		local = Bool(args, "islocal");
		ignoreTimeScale = Bool(args, "ignoretimescale");
		delay = Float(args, "delay", 0f);
		lastRealtime = Time.realtimeSinceStartup;
		object e;
		ease = EaseType.linear;
		if (args.TryGetValue("easetype", out e) && e != null)
			ease = e is EaseType ? (EaseType)e : (EaseType)Enum.Parse(typeof(EaseType), e.ToString(), true);

		switch (kind)
		{
			case Kind.Move:
				object p;
				if (args.TryGetValue("path", out p) && p != null)
				{
					Transform[] nodes = p as Transform[];
					if (nodes != null)
						path = Array.ConvertAll(nodes, n => local ? n.localPosition : n.position);
					else
						path = (Vector3[])((Vector3[])p).Clone();
				}
				else
					goal = ReadGoal(args, "position", local, out shortestTurn);
				break;
			case Kind.MoveBy:
			case Kind.RotateBy:
			case Kind.ShakePosition:
			case Kind.ShakeRotation:
				goal = ReadGoal(args, "amount", local, out shortestTurn);
				break;
			case Kind.Rotate:
				goal = ReadGoal(args, "rotation", local, out shortestTurn);
				break;
			case Kind.Look:
				object l = args["looktarget"];
				lookAt = l is Transform ? ((Transform)l).position : (Vector3)l;
				object axis;
				if (args.TryGetValue("axis", out axis) && axis != null)
					lookAxes = axis.ToString().ToLowerInvariant();
				break;
			case Kind.Scale:
				goal = ReadGoal(args, "scale", local, out shortestTurn);
				break;
			case Kind.Color:
				object c;
				if (args.TryGetValue("color", out c))
					toColor = (Color)c;
				break;
			case Kind.Value:
				fromValue = args["from"];
				toValue = args["to"];
				break;
		}
		this.args = args; // last: a call whose arguments could not be read leaves a tween that never runs
	}

	// The goal from a Vector3, a Transform or a Quaternion under the key, then x/y/z one by one;
	// null for an axis the call leaves alone. A Transform or Quaternion is an orientation.
	static float?[] ReadGoal(Dictionary<string, object> args, string key, bool local, out bool orientation)
	{
		float?[] goal = new float?[3];
		orientation = false;
		object v;
		if (args.TryGetValue(key, out v) && v != null)
		{
			Vector3 g;
			if (v is Transform)
			{
				Transform t = (Transform)v;
				if (key == "position")
					g = local ? t.localPosition : t.position;
				else if (key == "rotation")
					g = local ? t.localEulerAngles : t.eulerAngles;
				else
					g = t.localScale;
				orientation = true;
			}
			else if (v is Quaternion)
			{
				g = ((Quaternion)v).eulerAngles;
				orientation = true;
			}
			else
				g = (Vector3)v;
			goal[0] = g.x;
			goal[1] = g.y;
			goal[2] = g.z;
		}
		string[] axes = { "x", "y", "z" };
		for (int i = 0; i < 3; i++)
			if (args.ContainsKey(axes[i]))
				goal[i] = Float(args, axes[i], 0f);
		return goal;
	}

	bool HasGoal
	{
		get { return goal[0] != null || goal[1] != null || goal[2] != null; }
	}

	// The current value with the given axes replaced by the goal.
	static Vector3 Fill(float?[] goal, Vector3 current)
	{
		return new Vector3(goal[0] ?? current.x, goal[1] ?? current.y, goal[2] ?? current.z);
	}

	// The given axes only, the rest zero (amounts).
	Vector3 Amount()
	{
		return new Vector3(goal[0] ?? 0f, goal[1] ?? 0f, goal[2] ?? 0f);
	}

	static float Float(Dictionary<string, object> args, string key, float fallback)
	{
		object v;
		return args.TryGetValue(key, out v) && v != null ? Convert.ToSingle(v) : fallback;
	}

	static bool Bool(Dictionary<string, object> args, string key)
	{
		object v;
		return args.TryGetValue(key, out v) && v != null && Convert.ToBoolean(v);
	}

	// ---------------------------------------------------------------- running

	void Update()
	{
		if (finished || args == null)
			return;
		float now = Time.realtimeSinceStartup;
		float dt = ignoreTimeScale ? now - lastRealtime : Time.deltaTime;
		lastRealtime = now;
		if (!started)
		{
			delay -= dt;
			if (delay > 0f)
				return;
			dt = -delay;
			started = true;
			Begin();
			Send("onstart", null);
			if (finished)
				return;
		}
		elapsed += dt;
		float t = duration > 0f ? Math.Min(elapsed / duration, 1f) : 1f;
		Apply(t);
		if (finished)
			return;
		if (t >= 1f)
		{
			finished = true;
			running.Remove(this);
			Destroy(this);
			Send("oncomplete", null);
		}
	}

	void OnDestroy()
	{
		running.Remove(this);
	}

	// The start values, read when the delay is over; then the time.
	void Begin()
	{
		Transform tr = transform;
		float distance = 0f;
		switch (kind)
		{
			case Kind.Move:
				from = local ? tr.localPosition : tr.position;
				if (path != null)
				{
					Vector3[] all = new Vector3[path.Length + 1];
					all[0] = from;
					path.CopyTo(all, 1);
					path = all;
					for (int i = 1; i < path.Length; i++)
						distance += (path[i] - path[i - 1]).magnitude;
				}
				else
				{
					to = Fill(goal, from);
					distance = (to - from).magnitude;
				}
				break;
			case Kind.MoveBy:
				from = tr.position;
				to = from + tr.TransformDirection(Amount());
				distance = (to - from).magnitude;
				break;
			case Kind.Rotate:
				from = local ? tr.localEulerAngles : tr.eulerAngles;
				to = Fill(goal, from);
				if (shortestTurn)
					to = Nearest(from, to);
				distance = (to - from).magnitude;
				break;
			case Kind.RotateBy:
				from = local ? tr.localEulerAngles : tr.eulerAngles;
				to = from + Amount() * 360f;
				distance = (to - from).magnitude;
				break;
			case Kind.Look:
				from = tr.eulerAngles;
				Vector3 face = LookEuler(lookAt - tr.position);
				if (lookAxes != null)
					face = new Vector3(lookAxes.Contains("x") ? face.x : from.x, lookAxes.Contains("y") ? face.y : from.y, lookAxes.Contains("z") ? face.z : from.z);
				to = Nearest(from, face);
				distance = (to - from).magnitude;
				break;
			case Kind.Scale:
				from = tr.localScale;
				to = Fill(goal, from);
				distance = (to - from).magnitude;
				break;
			case Kind.Color:
				fromColor = GetColor();
				if (!args.ContainsKey("color"))
					toColor = fromColor;
				if (args.ContainsKey("a"))
					toColor.a = Float(args, "a", 0f);
				if (args.ContainsKey("alpha"))
					toColor.a = Float(args, "alpha", 0f);
				break;
			case Kind.Value:
				if (toValue is Vector3)
					distance = ((Vector3)toValue - (Vector3)fromValue).magnitude;
				else if (!(toValue is Color))
					distance = Math.Abs(Convert.ToSingle(toValue) - Convert.ToSingle(fromValue));
				break;
		}
		duration = args.ContainsKey("speed") ? distance / Float(args, "speed", 1f) : Float(args, "time", 1f);
	}

	void Apply(float t)
	{
		float p = Ease(ease, t);
		Transform tr = transform;
		switch (kind)
		{
			case Kind.Move:
			case Kind.MoveBy:
				if (path == null && kind == Kind.Move && !HasGoal)
					break; // a move with nowhere to go only counts the time
				Vector3 at = path != null ? PathPoint(p) : Lerp(from, to, p);
				if (local)
					tr.localPosition = at;
				else
					tr.position = at;
				if (Bool(args, "orienttopath") && t < 1f)
				{
					Vector3 ahead = (path != null ? PathPoint(Math.Min(p + Float(args, "lookahead", 0.05f), 1f)) : to) - at;
					if (ahead.sqrMagnitude > 0f)
						tr.eulerAngles = LookEuler(local && tr.parent != null ? tr.parent.TransformDirection(ahead) : ahead);
				}
				break;
			case Kind.Rotate:
			case Kind.RotateBy:
				if (kind == Kind.Rotate && !HasGoal)
					break;
				if (local)
					tr.localEulerAngles = Lerp(from, to, p);
				else
					tr.eulerAngles = Lerp(from, to, p);
				break;
			case Kind.Look:
				tr.eulerAngles = Lerp(from, to, p);
				break;
			case Kind.Scale:
				tr.localScale = Lerp(from, to, p);
				break;
			case Kind.Color:
				SetColor(p >= 1f ? toColor : Color.Lerp(fromColor, toColor, p));
				break;
			case Kind.Value:
				Send("onupdate", CurrentValue(p));
				return;
			case Kind.ShakePosition:
			case Kind.ShakeRotation:
				Vector3 offset = Vector3.zero;
				if (t < 1f)
				{
					Vector3 a = Amount() * (1f - t);
					offset = new Vector3(Shake(a.x), Shake(a.y), Shake(a.z));
				}
				if (kind == Kind.ShakePosition)
					tr.position = tr.position - shakeOffset + offset;
				else
					tr.eulerAngles = tr.eulerAngles - shakeOffset + offset;
				shakeOffset = offset;
				break;
		}
		Send("onupdate", null);
	}

	object CurrentValue(float p)
	{
		if (toValue is Vector3)
			return Lerp((Vector3)fromValue, (Vector3)toValue, p);
		if (toValue is Color)
			return p >= 1f ? (Color)toValue : Color.Lerp((Color)fromValue, (Color)toValue, p);
		float a = Convert.ToSingle(fromValue), b = Convert.ToSingle(toValue);
		return p >= 1f ? b : a + (b - a) * p;
	}

	// The GUITexture's colour, else the renderer's material colour; an object with neither has nothing to colour.
	Color GetColor()
	{
		GUITexture gui = GetComponent<GUITexture>();
		if (gui != null)
			return gui.color;
		return renderer != null ? renderer.material.color : toColor;
	}

	void SetColor(Color c)
	{
		GUITexture gui = GetComponent<GUITexture>();
		if (gui != null)
			gui.color = c;
		else if (renderer != null)
			renderer.material.color = c;
	}

	// Sends the callback named under the key to its "...target" (default this object), with the
	// value, else with "...params" when given; a callback needs no receiver.
	void Send(string key, object value)
	{
		object name;
		if (!args.TryGetValue(key, out name) || name == null)
			return;
		object t;
		GameObject receiver = args.TryGetValue(key + "target", out t) && t is GameObject ? (GameObject)t : gameObject;
		if (value == null)
			args.TryGetValue(key + "params", out value);
		if (value == null)
			receiver.SendMessage(name.ToString(), SendMessageOptions.DontRequireReceiver);
		else
			receiver.SendMessage(name.ToString(), value, SendMessageOptions.DontRequireReceiver);
	}

	// ---------------------------------------------------------------- maths

	static float Ease(EaseType type, float t)
	{
		switch (type)
		{
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeOutQuad: return 1f - (1f - t) * (1f - t);
			case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
			case EaseType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - 4f * (1f - t) * (1f - t) * (1f - t);
			case EaseType.easeOutQuint: return 1f - (float)Math.Pow(1f - t, 5);
			case EaseType.easeInExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10f * (t - 1f));
			default: return t;
		}
	}

	// Exact at the end, so a finished tween leaves exactly its end value.
	static Vector3 Lerp(Vector3 a, Vector3 b, float p)
	{
		return p >= 1f ? b : a + (b - a) * p;
	}

	// The point a fraction p of the way along the path's length.
	Vector3 PathPoint(float p)
	{
		if (p >= 1f)
			return path[path.Length - 1];
		float total = 0f;
		for (int i = 1; i < path.Length; i++)
			total += (path[i] - path[i - 1]).magnitude;
		float left = p * total;
		for (int i = 1; i < path.Length; i++)
		{
			float leg = (path[i] - path[i - 1]).magnitude;
			if (left <= leg && leg > 0f)
				return path[i - 1] + (path[i] - path[i - 1]) * (left / leg);
			left -= leg;
		}
		return path[path.Length - 1];
	}

	// The fraction of the remaining way one *Update step covers.
	static float StepFraction(float time)
	{
		return time > 0f ? Math.Min(Time.deltaTime / time, 1f) : 1f;
	}

	static float Shake(float amount)
	{
		return (float)(shakeRandom.NextDouble() * 2.0 - 1.0) * amount;
	}

	// Euler angles (degrees) that face along the direction with the world up kept up, like Transform.LookAt.
	static Vector3 LookEuler(Vector3 dir)
	{
		double yaw = Math.Atan2(dir.x, dir.z) * 180.0 / Math.PI;
		double pitch = -Math.Atan2(dir.y, Math.Sqrt(dir.x * dir.x + dir.z * dir.z)) * 180.0 / Math.PI;
		return new Vector3(Wrap((float)pitch), Wrap((float)yaw), 0f);
	}

	static float Wrap(float angle)
	{
		angle %= 360f;
		return angle < 0f ? angle + 360f : angle;
	}

	// The goal angles moved by whole turns to lie within half a turn of the start, so the turn takes the short way.
	static Vector3 Nearest(Vector3 start, Vector3 goal)
	{
		return new Vector3(start.x + DeltaAngle(start.x, goal.x), start.y + DeltaAngle(start.y, goal.y), start.z + DeltaAngle(start.z, goal.z));
	}

	static float DeltaAngle(float a, float b)
	{
		float d = ((b - a) % 360f + 540f) % 360f - 180f;
		return d;
	}
}
