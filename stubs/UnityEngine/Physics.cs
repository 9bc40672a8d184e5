// Stand-in for the Unity engine: Physics queries (raycasts, sphere casts, overlaps) and the per-frame physics step (triggers, falling rigidbodies), RaycastHit, Collision.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
		public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
		/// <summary>The rigidbody's transform when the collider has one, else the collider's, like Unity.</summary>
		public Transform transform
		{
			get
			{
				if (collider == null) return null;
				Rigidbody rb = rigidbody;
				return rb != null ? rb.transform : collider.transform;
			}
		}
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
		public Vector3 relativeVelocity { get; internal set; }
	}

	public class Physics
	{
		public const int kIgnoreRaycastLayer = 1 << 2;
		public const int kDefaultRaycastLayers = ~kIgnoreRaycastLayer;
		public const int kAllLayers = ~0;
		const float Infinity = float.PositiveInfinity;

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		static readonly HashSet<Pair> ignored = new HashSet<Pair>();
		static HashSet<Pair> triggerPairs = new HashSet<Pair>();

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
		{
			Pair p = new Pair(collider1, collider2);
			if (ignore) ignored.Add(p); else ignored.Remove(p);
		}

		internal static bool IsIgnored(Collider a, Collider b) { return ignored.Count > 0 && ignored.Contains(new Pair(a, b)); }

		// ---- queries ----

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = Infinity, int layerMask = kDefaultRaycastLayers)
		{
			RaycastHit hit;
			return Cast(origin, direction, 0f, distance, layerMask, null, out hit);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Infinity, int layerMask = kDefaultRaycastLayers)
		{
			return Cast(origin, direction, 0f, distance, layerMask, null, out hitInfo);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Infinity, int layerMask = kDefaultRaycastLayers)
		{
			return Cast(ray.origin, ray.direction, 0f, distance, layerMask, null, out hitInfo);
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = kDefaultRaycastLayers)
		{
			return Cast(start, end - start, 0f, (end - start).magnitude, layerMask, null, out hitInfo);
		}

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance = Infinity, int layerMask = kDefaultRaycastLayers)
		{
			return Cast(origin, direction, radius, distance, layerMask, null, out hitInfo);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = kAllLayers)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in LiveColliders())
				if (InMask(c, layerMask) && c.WorldShape().Distance(position) <= radius) found.Add(c);
			return found.ToArray();
		}

		public static bool CheckCapsule(Vector3 start, Vector3 end, float radius, int layermask = kDefaultRaycastLayers)
		{
			Shape capsule = Shape.Capsule((start + end) * 0.5f, (end - start) * 0.5f, radius);
			foreach (Collider c in LiveColliders())
				if (InMask(c, layermask) && Shape.Between(capsule, c.WorldShape()) <= 0f) return true;
			return false;
		}

		/// <summary>A sphere swept for a CharacterController: solid colliders only, not its own hierarchy, not ignored pairs, every layer.</summary>
		internal static bool Sweep(CharacterController self, Vector3 origin, float radius, Vector3 direction, float distance, out RaycastHit hit)
		{
			Func<Collider, bool> accept = c => !c.isTrigger && !Under(c.transform, self.transform) && !IsIgnored(c, self);
			return Cast(origin, direction, radius, distance, kAllLayers, accept, out hit);
		}

		static bool Under(Transform t, Transform root)
		{
			for (; t != null; t = t.parent) if (t == root) return true;
			return false;
		}

		static bool InMask(Collider c, int mask) { return (mask & (1 << c.gameObject.layer)) != 0; }

		internal static List<Collider> LiveColliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (Component comp in StandIn.LiveComponents())
			{
				Collider c = comp as Collider;
				if ((object)c != null && c.Live) list.Add(c);
			}
			return list;
		}

		/// <summary>The nearest collider a sphere of the given radius (0 for a ray) meets along the direction. Colliders that already contain the start are not hit, as in Unity.</summary>
		static bool Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int mask, Func<Collider, bool> accept, out RaycastHit hit)
		{
			hit = new RaycastHit();
			float len = direction.magnitude;
			if (len <= 0f) return false;
			Vector3 dir = direction / len;
			bool found = false;
			float best = maxDistance;
			foreach (Collider c in LiveColliders())
			{
				if (!InMask(c, mask) || (accept != null && !accept(c))) continue;
				Shape s = c.WorldShape();
				float t;
				if (!Trace(s, origin, dir, radius, best, out t)) continue;
				best = t;
				found = true;
				Vector3 p = origin + dir * t;
				Vector3 core = s.ClosestCore(p);
				Vector3 n = p - core;
				n = n.sqrMagnitude > 1e-12f ? n / n.magnitude : -dir;
				hit = new RaycastHit { collider = c, point = core + n * s.radius, normal = n, distance = t };
			}
			return found;
		}

		/// <summary>Sphere tracing along the ray with the shape's exact distance.</summary>
		static bool Trace(Shape s, Vector3 o, Vector3 dir, float radius, float maxDistance, out float t)
		{
			t = 0f;
			float d = s.Distance(o) - radius;
			// A start inside the shape or on its surface (a ray from a hit point) does not hit it.
			if (d <= 1e-4f) return false;
			// The march gives up and reports no hit after 512 steps or past 1e7 units. A ray
			// running close alongside a surface takes tiny steps and can use them all up, where
			// Unity's exact cast would still hit.
			for (int i = 0; i < 512; i++)
			{
				t += d;
				if (t > maxDistance || t > 1e7f) return false;
				d = s.Distance(o + dir * t) - radius;
				if (d < 1e-4f + t * 1e-6f) return true;
			}
			return false;
		}

		// ---- the frame step ----

		internal static void ResetState()
		{
			ignored.Clear();
			triggerPairs = new HashSet<Pair>();
		}

		internal static void Step(float dt)
		{
			List<Rigidbody> bodies = new List<Rigidbody>();
			foreach (Component comp in StandIn.LiveComponents())
			{
				Rigidbody rb = comp as Rigidbody;
				if ((object)rb != null) bodies.Add(rb);
			}
			foreach (Rigidbody rb in bodies)
				if (rb != null && rb.gameObject.active && !rb.isKinematic) rb.Step(dt, LiveColliders());
			Triggers(LiveColliders());
		}

		/// <summary>OnTriggerEnter/Stay/Exit for every trigger that overlaps a collider, when one of the two moves with a Rigidbody or CharacterController.</summary>
		static void Triggers(List<Collider> cols)
		{
			int n = cols.Count;
			Shape[] shapes = new Shape[n];
			Transform[] owners = new Transform[n];
			for (int i = 0; i < n; i++) { shapes[i] = cols[i].WorldShape(); owners[i] = cols[i].BodyOwner; }
			HashSet<Pair> now = new HashSet<Pair>();
			for (int i = 0; i < n; i++)
				for (int j = i + 1; j < n; j++)
				{
					Collider a = cols[i], b = cols[j];
					if (!a.isTrigger && !b.isTrigger) continue;
					if ((object)owners[i] == null && (object)owners[j] == null) continue;
					if ((object)owners[i] == (object)owners[j]) continue;
					if ((object)a.gameObject == (object)b.gameObject || IsIgnored(a, b)) continue;
					if (Unstarted(a) || Unstarted(b)) continue;
					if (Shape.Between(shapes[i], shapes[j]) <= 0f) now.Add(new Pair(a, b));
				}
			HashSet<Pair> before = triggerPairs;
			triggerPairs = now;
			foreach (Pair p in now) Send(p, before.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
			foreach (Pair p in before)
				if (!now.Contains(p) && p.a.Live && p.b.Live) Send(p, "OnTriggerExit");
		}

		/// <summary>An object made during this frame's updates joins the physics step after its Start, as in Unity.</summary>
		static bool Unstarted(Collider c)
		{
			foreach (Component comp in c.gameObject.components)
			{
				MonoBehaviour mb = comp as MonoBehaviour;
				if ((object)mb != null && mb.enabledRaw && !mb.started) return true;
			}
			return false;
		}

		static void Send(Pair p, string message)
		{
			if (p.a != null) p.a.gameObject.SendMessage(message, p.b, SendMessageOptions.DontRequireReceiver);
			if (p.b != null) p.b.gameObject.SendMessage(message, p.a, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>An unordered pair of colliders, compared by reference.</summary>
		internal struct Pair : IEquatable<Pair>
		{
			public readonly Collider a, b;
			public Pair(Collider a, Collider b) { this.a = a; this.b = b; }
			public bool Equals(Pair o)
			{
				return ((object)a == (object)o.a && (object)b == (object)o.b) || ((object)a == (object)o.b && (object)b == (object)o.a);
			}
			public override bool Equals(object o) { return o is Pair && Equals((Pair)o); }
			public override int GetHashCode() { return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b); }
		}
	}
}
