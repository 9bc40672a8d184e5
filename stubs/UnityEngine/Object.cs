// Stand-in for the Unity engine: UnityEngine.Object (identity with "destroyed equals null", Destroy, Instantiate, FindObjectOfType).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		string _name = "";
		internal bool destroyed;

		public virtual string name
		{
			get { return _name; }
			set { _name = value; }
		}

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xn = IsNull(x), yn = IsNull(y);
			if (xn || yn)
				return xn && yn;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object exists)
		{
			return !IsNull(exists);
		}

		public override bool Equals(object o)
		{
			if (o == null)
				return destroyed;
			Object other = o as Object;
			return !ReferenceEquals(other, null) && this == other;
		}

		public override int GetHashCode()
		{
			return RuntimeHelpers.GetHashCode(this);
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		// ---- destruction ----

		// Takes effect at the end of the frame.
		public static void Destroy(Object obj)
		{
			if (!IsNull(obj))
				StandIn.pendingDestroy.Add(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			StandIn.DestroyNow(obj);
		}

		// Keeps the object's whole tree (from its root) through Application.LoadLevel.
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (ReferenceEquals(go, null) && target is Component)
				go = ((Component)target).gameObject;
			if (!ReferenceEquals(go, null))
				go.transform.root.gameObject.keepOnLoad = true;
		}

		// ---- finding ----

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		// Components (enabled or not) of the given type on active live objects; or the active live GameObjects.
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in StandIn.LiveObjects())
			{
				if (!go.activeSelf)
					continue;
				if (type.IsInstanceOfType(go))
					found.Add(go);
				foreach (Component c in go.components)
					if (!c.destroyed && type.IsInstanceOfType(c))
						found.Add(c);
			}
			// The array is of the type asked for, so `as GameObject[]` works as in Unity.
			Object[] result = (Object[])Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Count);
			found.CopyTo(result);
			return result;
		}

		// ---- cloning ----

		public static Object Instantiate(Object original)
		{
			return Clone(original, null, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, position, rotation);
		}

		static Object Clone(Object original, Vector3? position, Quaternion rotation)
		{
			if (IsNull(original))
				throw new ArgumentException("The thing you want to instantiate is null.");
			GameObject srcRoot = original as GameObject;
			if (ReferenceEquals(srcRoot, null) && original is Component)
				srcRoot = ((Component)original).gameObject;
			if (ReferenceEquals(srcRoot, null))
			{
				// An asset (material, clip...): a shallow copy.
				Object copy = (Object)ShallowCopy(original);
				copy.destroyed = false;
				copy.name = original.name + "(Clone)";
				return copy;
			}

			// Make the new objects and components, remembering which original each one copies.
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<GameObject> sources = new List<GameObject>();
			Collect(srcRoot.transform, sources);
			foreach (GameObject src in sources)
			{
				GameObject dst = new GameObject(src.name, true);
				dst.tag = src.tag;
				dst.layer = src.layer;
				dst.activeSelf = src.activeSelf;
				map[src] = dst;
				map[src.transform] = dst.transform;
				foreach (Component c in src.components)
				{
					if (c.destroyed || c is Transform)
						continue;
					Component n = (Component)Activator.CreateInstance(c.GetType(), true);
					n.go = dst;
					dst.components.Add(n);
					map[c] = n;
				}
			}
			// Hierarchy and local placement.
			foreach (GameObject src in sources)
			{
				Transform s = src.transform, d = ((GameObject)map[src]).transform;
				d.localPositionRaw = s.localPositionRaw;
				d.localRotationRaw = s.localRotationRaw;
				d.localScaleRaw = s.localScaleRaw;
				if (src != srcRoot)
				{
					Transform p = (Transform)map[s.parentRaw];
					d.parentRaw = p;
					p.children.Add(d);
				}
			}
			// Fields, with references into the original tree pointed at the clone's objects.
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
			{
				Component c = pair.Key as Component;
				if (c == null || c is Transform)
					continue;
				CopyFields(c, pair.Value, c.GetType(), map);
				((Component)pair.Value).enabledRaw = c.enabledRaw;
			}

			GameObject root = (GameObject)map[srcRoot];
			root.name = srcRoot.name + "(Clone)";
			if (position.HasValue)
			{
				root.transform.localPositionRaw = position.Value;
				root.transform.localRotationRaw = rotation;
			}
			else
			{
				root.transform.localPositionRaw = srcRoot.transform.position;
				root.transform.localRotationRaw = srcRoot.transform.rotation;
			}
			foreach (GameObject src in sources)
				StandIn.WakeObject((GameObject)map[src]);
			return map[original] as Object;
		}

		static void Collect(Transform t, List<GameObject> into)
		{
			into.Add(t.gameObject);
			foreach (Transform c in t.children)
				if (!c.destroyed)
					Collect(c, into);
		}

		static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		static object ShallowCopy(object o)
		{
			return memberwiseClone.Invoke(o, null);
		}

		// Copies the instance fields declared by the type and its bases, down to (not including) the engine's own bookkeeping classes:
		// all of an engine or plug-in component's state, but of the game's own classes only what Unity serializes (public fields that
		// aren't [NonSerialized]); the rest keep the values the new object's constructor gave them.
		static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
		{
			for (Type t = type; t != null && !IsCoreType(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (t.Assembly == typeof(Object).Assembly || (f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute), false)))
						f.SetValue(to, Remap(f.GetValue(from), map));
		}

		static bool IsCoreType(Type t)
		{
			return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour);
		}

		static object Remap(object value, Dictionary<object, object> map)
		{
			if (value == null)
				return null;
			object mapped;
			if (value is Object)
				return map.TryGetValue(value, out mapped) ? mapped : value;
			Type t = value.GetType();
			if (t.IsArray)
			{
				Array src = (Array)value;
				Array dst = Array.CreateInstance(t.GetElementType(), src.Length);
				for (int i = 0; i < src.Length; i++)
					dst.SetValue(Remap(src.GetValue(i), map), i);
				return dst;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList src = (IList)value;
				IList dst = (IList)Activator.CreateInstance(t);
				foreach (object e in src)
					dst.Add(Remap(e, map));
				return dst;
			}
			// A serializable class of the game's own (not the runtime's) is data of the object: copied with it, like Unity does.
#pragma warning disable SYSLIB0050
			bool serializable = (t.Attributes & TypeAttributes.Serializable) != 0;
#pragma warning restore SYSLIB0050
			if (t.IsClass && serializable && !(value is string) && !(value is Delegate) && (t.Namespace == null || !t.Namespace.StartsWith("System")))
			{
				if (map.TryGetValue(value, out mapped))
					return mapped;
				object copy = RuntimeHelpers.GetUninitializedObject(t);
				map[value] = copy;
				CopyFields(value, copy, t, map);
				return copy;
			}
			return value;
		}
	}
}
