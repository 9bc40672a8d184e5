// Stand-in for the Unity engine: StandIn, the host's side (frames, world reset, scenes, resources, prefabs, device settings, log).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class StandIn
	{
		internal sealed class PendingInvoke
		{
			public MonoBehaviour target;
			public string method;
			public float due;
		}

		sealed class PendingLoad
		{
			public string name;
			public bool additive;
			public AsyncOperation op;
			public int frame;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
		static readonly List<MonoBehaviour> pendingWake = new List<MonoBehaviour>();
		static readonly List<PendingLoad> pendingLoads = new List<PendingLoad>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static bool inFrame, flushing;
		static int building;

		/// <summary>Every line written by Debug.Log/LogWarning/LogError (exceptions of the scripts included), OpenURL, Quit and PlayFullScreenMovie.</summary>
		public static readonly List<string> Log = new List<string>();

		static partial void InputBeginFrame();
		static partial void PhysicsStep(float deltaTime);
		static partial void InputEndFrame();
		static partial void ResetInput();

		// ---- frames ----

		/// <summary>One frame: input, time, Start, Update, Invokes, coroutines, physics, LateUpdate, OnGUI, then destroys, level loads and the save.</summary>
		public static void Frame(float seconds = 1f / 30f)
		{
			if (inFrame)
				throw new InvalidOperationException("StandIn.Frame called from inside a frame");
			inFrame = true;
			try
			{
				InputBeginFrame();
				Time.Advance(seconds);
				foreach (MonoBehaviour mb in Behaviours())
					if (Runs(mb) && !mb.started)
					{
						mb.started = true;
						Messages.Call(mb, "Start");
					}
				Each("Update");
				RunInvokes();
				Coroutines.StepAll();
				PhysicsStep(Time.deltaTime);
				Each("LateUpdate");
				Each("OnGUI");
				EndOfFrame();
				InputEndFrame();
			}
			finally
			{
				inFrame = false;
			}
		}

		/// <summary>Frames of the given step until the given time has passed.</summary>
		public static void Run(float seconds, float step = 1f / 30f)
		{
			for (int i = Frames(seconds, step); i > 0; i--)
				Frame(step);
		}

		/// <summary>Frames until done() is true (checked before each frame and after the last); false if maxSeconds pass first.</summary>
		public static bool RunUntil(Func<bool> done, float maxSeconds, float step = 1f / 30f)
		{
			for (int i = Frames(maxSeconds, step); i > 0; i--)
			{
				if (done())
					return true;
				Frame(step);
			}
			return done();
		}

		static int Frames(float seconds, float step)
		{
			return (int)Math.Ceiling(seconds / step - 1e-4);
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (Component c in LiveComponents())
				if (c is MonoBehaviour)
					list.Add((MonoBehaviour)c);
			return list;
		}

		static bool Runs(MonoBehaviour mb)
		{
			return mb.awoken && !mb.destroyed && mb.enabledRaw && mb.go.activeSelf && mb.go.IsLive;
		}

		static void Each(string message)
		{
			foreach (MonoBehaviour mb in Behaviours())
				if (Runs(mb) && mb.started)
					Messages.Call(mb, message);
		}

		static void RunInvokes()
		{
			foreach (PendingInvoke inv in invokes.ToArray())
			{
				if (inv.target.destroyed)
					invokes.Remove(inv);
				else if (Time.time >= inv.due)
				{
					invokes.Remove(inv);
					if (!Messages.Call(inv.target, inv.method))
						Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called.");
				}
			}
		}

		static void EndOfFrame()
		{
			while (pendingDestroy.Count > 0)
			{
				Object o = pendingDestroy[0];
				pendingDestroy.RemoveAt(0);
				DestroyNow(o);
			}
			foreach (PendingLoad load in pendingLoads.ToArray())
				if (load.op == null || Time.frameCount > load.frame)
				{
					pendingLoads.Remove(load);
					DoLoad(load.name, load.additive);
					if (load.op != null)
						load.op.done = true;
				}
			if (PlayerPrefs.dirty)
				PlayerPrefs.Save();
		}

		// ---- lifecycle ----

		// Objects made by a scene builder wake together when it returns, like a loaded scene's; all others at once.
		static bool Deferring
		{
			get { return building > 0 && !flushing; }
		}

		internal static void Wake(MonoBehaviour mb)
		{
			if (mb.awoken || mb.destroyed || !mb.go.IsLive || !mb.go.activeSelf)
				return;
			if (Deferring)
			{
				if (!pendingWake.Contains(mb))
					pendingWake.Add(mb);
				return;
			}
			mb.awoken = true;
			Messages.Call(mb, "Awake");
			if (mb.enabledRaw && !mb.destroyed && mb.go.activeSelf)
				Messages.Call(mb, "OnEnable");
		}

		static void FlushWake()
		{
			bool was = flushing;
			flushing = true;
			try
			{
				while (pendingWake.Count > 0)
				{
					MonoBehaviour mb = pendingWake[0];
					pendingWake.RemoveAt(0);
					Wake(mb);
				}
			}
			finally
			{
				flushing = was;
			}
		}

		// The object became active (or was made): Awake for what never woke, OnEnable for the rest.
		internal static void WakeObject(GameObject go)
		{
			if (!go.IsLive || !go.activeSelf)
				return;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed)
					continue;
				if (!mb.awoken)
					Wake(mb);
				else if (mb.enabledRaw)
					Messages.Call(mb, "OnEnable");
			}
		}

		// Unity 3: OnDisable, and the object's coroutines stop.
		internal static void Deactivated(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed)
					continue;
				if (mb.awoken && mb.enabledRaw)
					Messages.Call(mb, "OnDisable");
				Coroutines.StopAll(mb);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed)
				return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go != null)
			{
				List<GameObject> tree = new List<GameObject>();
				CollectTree(go, tree);
				foreach (GameObject g in tree)
					foreach (Component c in g.components.ToArray())
						Ending(c);
				foreach (GameObject g in tree)
				{
					foreach (Component c in g.components)
						c.destroyed = true;
					g.destroyed = true;
					objects.Remove(g);
				}
				Transform p = go.transform.parentRaw;
				if (!ReferenceEquals(p, null))
					p.children.Remove(go.transform);
			}
			else if (comp != null)
			{
				if (comp is Transform)
					return;
				Ending(comp);
				comp.destroyed = true;
				comp.go.components.Remove(comp);
			}
			else
				obj.destroyed = true;
		}

		static void CollectTree(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform t in go.transform.children)
				if (!t.destroyed)
					CollectTree(t.gameObject, into);
		}

		static void Ending(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || mb.destroyed)
				return;
			if (mb.awoken)
			{
				if (mb.enabledRaw && mb.go.activeSelf)
					Messages.Call(mb, "OnDisable");
				Messages.Call(mb, "OnDestroy");
			}
			Coroutines.StopAll(mb);
			pendingWake.Remove(mb);
		}

		// ---- scenes ----

		internal static void RequestLoad(string name, bool additive, AsyncOperation op)
		{
			if (op == null && !inFrame)
				DoLoad(name, additive);
			else
				pendingLoads.Add(new PendingLoad { name = name, additive = additive, op = op, frame = Time.frameCount });
		}

		// As in Unity, a name that is not in the build (no registered builder) loads nothing and logs an error.
		static void DoLoad(string name, bool additive)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			if (!additive)
			{
				foreach (GameObject go in LiveObjects())
					if (!go.destroyed && ReferenceEquals(go.transform.parentRaw, null) && !go.keepOnLoad)
						DestroyNow(go);
				Application._loadedLevelName = name;
				Time._sinceLevelLoad = 0f;
			}
			building++;
			try
			{
				build();
			}
			finally
			{
				building--;
			}
			FlushWake();
		}

		// ---- host API ----

		/// <summary>A blank world: no objects (DontDestroyOnLoad ones too), scenes, resources, pending loads or log; time 0, timeScale 1;
		/// device defaults; PlayerPrefs saved if changed and read back from the file, as after a restart.</summary>
		public static void Reset()
		{
			if (inFrame)
				throw new InvalidOperationException("StandIn.Reset called from inside a frame");
			foreach (GameObject go in LiveObjects())
				if (ReferenceEquals(go.transform.parentRaw, null))
					DestroyNow(go);
			foreach (GameObject go in objects)
			{
				foreach (Component c in go.components)
					c.destroyed = true;
				go.destroyed = true;
			}
			objects.Clear();
			pendingDestroy.Clear();
			invokes.Clear();
			pendingWake.Clear();
			pendingLoads.Clear();
			scenes.Clear();
			Resources.registered.Clear();
			Resources.loaded.Clear();
			Coroutines.Clear();
			Time.Reset();
			Application._loadedLevelName = "";
			Application._platform = RuntimePlatform.IPhonePlayer;
			iPhoneSettings._generation = iPhoneGeneration.iPhone4;
			SetScreen(1024, 768);
			if (PlayerPrefs.dirty)
				PlayerPrefs.Save();
			PlayerPrefs.Load();
			Log.Clear();
			Random.Reset();
			ResetInput();
		}

		/// <summary>What Application.LoadLevel(name) builds after clearing the scene.</summary>
		public static void RegisterScene(string name, Action build)
		{
			scenes[name] = build;
		}

		/// <summary>What Resources.Load(path) returns when Resources/ has no text asset of that path.</summary>
		public static void RegisterResource(string path, Object obj)
		{
			Resources.registered[path] = obj;
		}

		/// <summary>An asset GameObject: not in the scene, gets no messages, not found; Instantiate makes live clones of it (with what is parented under it).</summary>
		public static GameObject NewPrefab(string name)
		{
			GameObject go = new GameObject(name, true);
			go.isPrefab = true;
			return go;
		}

		public static void SetPlatform(RuntimePlatform platform)
		{
			Application._platform = platform;
		}

		public static void SetGeneration(iPhoneGeneration generation)
		{
			iPhoneSettings._generation = generation;
		}

		public static void SetScreen(int width, int height)
		{
			Screen._width = width;
			Screen._height = height;
		}

		// ---- for the rest of the stand-in ----

		internal static List<GameObject> LiveObjects()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in objects)
				if (go.IsLive)
					list.Add(go);
			return list;
		}

		/// <summary>Every component of every live (non-prefab, not destroyed) object, active or not.</summary>
		internal static IEnumerable<Component> LiveComponents()
		{
			foreach (GameObject go in LiveObjects())
				foreach (Component c in go.components.ToArray())
					if (!c.destroyed)
						yield return c;
		}

		internal static void WriteLog(string line)
		{
			Log.Add(line);
			Console.WriteLine(line);
		}
	}
}
