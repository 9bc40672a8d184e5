// Stand-in for the Unity engine: GameObject (name, tag, layer, Unity 3.x own "active" flag, components, Find, messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf = true;
		internal bool isPrefab;
		internal bool keepOnLoad;
		readonly Transform _transform;

		/// <summary>
		/// Any string is kept here, while Unity throws when a script sets a tag that is not defined
		/// in its tag manager.
		/// </summary>
		public string tag = "Untagged";
		/// <summary>
		/// Any int is kept here, while Unity only accepts layers 0 to 31. The physics masks shift
		/// by this value, and C# uses only the low five bits of a shift count, so layer 32 acts
		/// like layer 0.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, true) { }

		// The raw constructor: the object and its Transform, registered with the world.
		internal GameObject(string name, bool raw)
		{
			this.name = name;
			_transform = new Transform();
			_transform.go = this;
			this.components.Add(_transform);
			StandIn.objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return _transform; } }

		// Part of a prefab (an asset, not in the scene) when its root was made by StandIn.NewPrefab.
		internal bool IsAsset
		{
			get { return _transform.root.gameObject.isPrefab; }
		}

		internal bool IsLive
		{
			get { return !destroyed && !IsAsset; }
		}

		// Unity 3.x: the object's own flag; children keep theirs.
		public bool active
		{
			get { return activeSelf; }
			set
			{
				if (activeSelf == value)
					return;
				activeSelf = value;
				if (!IsLive)
					return;
				if (value)
					StandIn.WakeObject(this);
				else
					StandIn.Deactivated(this);
			}
		}

		public void SetActiveRecursively(bool state)
		{
			active = state;
			foreach (Transform child in _transform.children.ToArray())
				if (!child.destroyed)
					child.gameObject.SetActiveRecursively(state);
		}

		// ---- components ----

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform))
				return _transform;
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.go = this;
			components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && IsLive && activeSelf)
				StandIn.Wake(mb);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		// By class name (the game's script names).
		public Component GetComponent(string type)
		{
			foreach (Component c in components)
				if (!c.destroyed && c.GetType().Name == type)
					return c;
			return null;
		}

		// Depth first over this object and its children; only active objects, like Unity.
		public Component GetComponentInChildren(Type type)
		{
			if (activeSelf)
			{
				Component c = GetComponent(type);
				if (c != null)
					return c;
			}
			foreach (Transform child in _transform.children)
			{
				if (child.destroyed)
					continue;
				Component c = child.gameObject.GetComponentInChildren(type);
				if (c != null)
					return c;
			}
			return null;
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return (T)GetComponentInChildren(typeof(T));
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			List<Component> found = new List<Component>();
			CollectInChildren(type, includeInactive, found);
			return found.ToArray();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
		{
			return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => (T)c);
		}

		void CollectInChildren(Type type, bool includeInactive, List<Component> into)
		{
			if (activeSelf || includeInactive)
				foreach (Component c in components)
					if (!c.destroyed && type.IsInstanceOfType(c))
						into.Add(c);
			foreach (Transform child in _transform.children)
				if (!child.destroyed)
					child.gameObject.CollectInChildren(type, includeInactive, into);
		}

		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		// ---- messages ----

		public void SendMessage(string methodName) { Messages.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver, false); }
		public void SendMessage(string methodName, SendMessageOptions options) { Messages.Send(this, methodName, null, false, options, false); }
		public void SendMessage(string methodName, object value) { Messages.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver, false); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Messages.Send(this, methodName, value, true, options, false); }

		public void BroadcastMessage(string methodName) { Messages.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver, true); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { Messages.Send(this, methodName, null, false, options, true); }
		public void BroadcastMessage(string methodName, object parameter) { Messages.Send(this, methodName, parameter, true, SendMessageOptions.RequireReceiver, true); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { Messages.Send(this, methodName, parameter, true, options, true); }

		// ---- finding ----

		// By name, or by a "/"-path ("/Root/Child" from a root, "A/B" anywhere); active live objects only.
		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				bool fromRoot = name.StartsWith("/");
				string[] parts = name.Trim('/').Split('/');
				foreach (GameObject go in StandIn.LiveObjects())
				{
					if (go.name != parts[0] || (fromRoot && go._transform.parentRaw != null))
						continue;
					Transform t = go._transform.Find(string.Join("/", parts, 1, parts.Length - 1));
					if (t != null && t.gameObject.activeSelf)
						return t.gameObject;
				}
				return null;
			}
			foreach (GameObject go in StandIn.LiveObjects())
				if (go.activeSelf && go.name == name)
					return go;
			return null;
		}

		/// <summary>
		/// An undefined tag just finds nothing and gives null in this stub, unlike Unity, which
		/// throws for a tag it does not know.
		/// </summary>
		public static GameObject FindWithTag(string tag)
		{
			foreach (GameObject go in StandIn.LiveObjects())
				if (go.activeSelf && go.tag == tag)
					return go;
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return FindWithTag(tag);
		}
	}
}
