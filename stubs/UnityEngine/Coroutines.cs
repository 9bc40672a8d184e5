// Stand-in for the Unity engine: coroutines (YieldInstruction, WaitForSeconds, Coroutine, AsyncOperation, WWW) and their scheduler.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal object wait;
		internal float resumeAt;
		internal int lastStep;
	}

	public sealed class AsyncOperation : YieldInstruction
	{
		internal bool done;

		public bool isDone
		{
			get { return done; }
		}
	}

	// There is no network: a file:// URL is read from disk, anything else fails; either way it is done on the next frame.
	public sealed class WWW
	{
		readonly string url;
		readonly int startFrame;
		string _text = "";
		bool fetched;

		public WWW(string url)
		{
			this.url = url;
			startFrame = Time.frameCount;
		}

		public bool isDone
		{
			get
			{
				if (!fetched && Time.frameCount > startFrame)
				{
					fetched = true;
					if (url != null && url.StartsWith("file://") && File.Exists(url.Substring(7)))
						_text = File.ReadAllText(url.Substring(7));
				}
				return fetched;
			}
		}

		public string text
		{
			get { return isDone ? _text : ""; }
		}
	}

	internal static class Coroutines
	{
		internal static readonly List<Coroutine> running = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			if (routine == null || owner.destroyed || owner.go.IsAsset)
			{
				c.done = true;
				return c;
			}
			if (!owner.go.activeSelf)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				c.done = true;
				return c;
			}
			running.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			c.lastStep = Time.frameCount;
			bool more;
			try
			{
				more = c.routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogError(e.ToString());
				more = false;
			}
			if (c.done)
				return; // stopped while it ran
			if (!more)
			{
				Finish(c);
				return;
			}
			c.wait = c.routine.Current;
			WaitForSeconds w = c.wait as WaitForSeconds;
			if (w != null)
				c.resumeAt = Time.time + w.seconds;
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			running.Remove(c);
			// A routine waiting on this one goes on at once.
			foreach (Coroutine p in running.ToArray())
				if (!p.done && p.wait == c && p.lastStep < Time.frameCount)
					Step(p);
		}

		static bool Ready(Coroutine c)
		{
			if (c.lastStep >= Time.frameCount)
				return false;
			object w = c.wait;
			if (w is WaitForSeconds)
				return Time.time >= c.resumeAt;
			if (w is Coroutine)
				return ((Coroutine)w).done;
			if (w is AsyncOperation)
				return ((AsyncOperation)w).isDone;
			if (w is WWW)
				return ((WWW)w).isDone;
			return true;
		}

		// One pass of the frame: every routine whose wait is over goes on to its next yield.
		internal static void StepAll()
		{
			foreach (Coroutine c in running.ToArray())
				if (!c.done && Ready(c))
					Step(c);
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine c in running.ToArray())
				if (c.owner == (object)owner)
				{
					c.done = true;
					running.Remove(c);
				}
		}

		internal static void Clear()
		{
			running.Clear();
		}
	}
}
