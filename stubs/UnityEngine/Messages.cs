// Stand-in for the Unity engine: message dispatch by method name (SendMessage, BroadcastMessage, Awake/Start/Update...).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

		// Every method of that name on the type and its bases, any access; the most derived first, overridden ones once.
		static MethodInfo[] Methods(Type type, string name)
		{
			MethodInfo[] found;
			if (cache.TryGetValue((type, name), out found))
				return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition || m.GetParameters().Length > 1)
						continue;
					MethodInfo baseDef = m.GetBaseDefinition();
					if (list.Exists(x => x.GetBaseDefinition() == baseDef))
						continue;
					list.Add(m);
				}
			found = list.ToArray();
			cache[(type, name)] = found;
			return found;
		}

		static bool IsNumeric(Type t)
		{
			switch (Type.GetTypeCode(t))
			{
				case TypeCode.SByte: case TypeCode.Byte: case TypeCode.Int16: case TypeCode.UInt16:
				case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64:
				case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal:
					return !t.IsEnum;
			}
			return false;
		}

		// The overload that fits the argument: exact type, then assignable, then a numeric conversion, then no parameter.
		static MethodInfo Pick(Type type, string name, object arg, bool hasArg, out object[] args)
		{
			MethodInfo[] ms = Methods(type, name);
			args = null;
			if (hasArg && arg != null)
			{
				Type at = arg.GetType();
				foreach (MethodInfo m in ms)
					if (m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == at)
					{
						args = new[] { arg };
						return m;
					}
				foreach (MethodInfo m in ms)
					if (m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(arg))
					{
						args = new[] { arg };
						return m;
					}
				foreach (MethodInfo m in ms)
				{
					if (m.GetParameters().Length != 1)
						continue;
					Type pt = m.GetParameters()[0].ParameterType;
					if (IsNumeric(pt) && IsNumeric(at))
					{
						args = new[] { Convert.ChangeType(arg, pt) };
						return m;
					}
				}
			}
			foreach (MethodInfo m in ms)
				if (m.GetParameters().Length == 0)
					return m;
			if (hasArg && arg == null)
				foreach (MethodInfo m in ms)
					if (!m.GetParameters()[0].ParameterType.IsValueType)
					{
						args = new object[] { null };
						return m;
					}
			return null;
		}

		// Calls a method without argument on one behaviour (lifecycle messages, Invoke); false when it has none.
		internal static bool Call(MonoBehaviour target, string name)
		{
			object[] args;
			MethodInfo m = Pick(target.GetType(), name, null, false, out args);
			if (m == null)
				return false;
			Run(target, m, args);
			return true;
		}

		// Calls a method with one argument (or none if it takes none) on one behaviour; false when no method fits.
		internal static bool Call(MonoBehaviour target, string name, object arg)
		{
			object[] args;
			MethodInfo m = Pick(target.GetType(), name, arg, true, out args);
			if (m == null)
				return false;
			Run(target, m, args);
			return true;
		}

		// Exceptions are logged and the frame goes on, like Unity; a routine returned by the method runs as a coroutine.
		static void Run(MonoBehaviour target, MethodInfo m, object[] args)
		{
			object result;
			try
			{
				result = m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException.ToString());
				return;
			}
			IEnumerator routine = result as IEnumerator;
			if (routine != null)
				Coroutines.Start(target, routine);
		}

		internal static void Send(GameObject go, string name, object arg, bool hasArg, SendMessageOptions options, bool broadcast)
		{
			bool received = Deliver(go, name, arg, hasArg, broadcast);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		// Every MonoBehaviour (enabled or not) of an active live object gets it; Broadcast goes down the children too.
		static bool Deliver(GameObject go, string name, object arg, bool hasArg, bool broadcast)
		{
			bool received = false;
			if (go.IsLive && go.activeSelf)
				foreach (Component c in go.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && !mb.destroyed && (hasArg ? Call(mb, name, arg) : Call(mb, name)))
						received = true;
				}
			if (broadcast)
				foreach (Transform child in go.transform.children.ToArray())
					if (!child.destroyed && Deliver(child.gameObject, name, arg, hasArg, true))
						received = true;
			return received;
		}
	}
}
