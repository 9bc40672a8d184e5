// Stand-in for the Unity engine: colliders (box, sphere, capsule, character controller) as shapes in world space, and PhysicMaterial.
using System;

namespace UnityEngine
{
	public abstract class Collider : Component
	{
		PhysicMaterial _material;

		public bool enabled { get { return enabledRaw; } set { enabledRaw = value; } }
		public bool isTrigger { get; set; }
		public PhysicMaterial material { get { return _material; } set { _material = value; } }
		public PhysicMaterial sharedMaterial { get { return _material; } set { _material = value; } }

		/// <summary>The world-space box around the collider.</summary>
		public Bounds bounds
		{
			get
			{
				Shape s = WorldShape();
				Vector3 e = Abs(s.rot * new Vector3(s.half.x, 0, 0)) + Abs(s.rot * new Vector3(0, s.half.y, 0)) + Abs(s.rot * new Vector3(0, 0, s.half.z))
					+ Abs(s.seg) + new Vector3(s.radius, s.radius, s.radius);
				return new Bounds(s.center, e * 2f);
			}
		}

		/// <summary>The first Rigidbody on this object or a parent, like Unity's attachedRigidbody.</summary>
		internal Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody rb = t.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}

		/// <summary>The nearest transform (self or parent) that carries a Rigidbody or a CharacterController; null for a static collider.</summary>
		internal Transform BodyOwner
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
					if (t.GetComponent<Rigidbody>() != null || t.GetComponent<CharacterController>() != null) return t;
				return null;
			}
		}

		/// <summary>Usable by queries and the physics step: alive, enabled, on an active object.</summary>
		internal bool Live { get { return this != null && enabledRaw && gameObject.active; } }

		internal abstract Shape WorldShape();

		internal static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }
		internal static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

		internal Vector3 WorldScale()
		{
			Vector3 s = new Vector3(1, 1, 1);
			for (Transform t = transform; t != null; t = t.parent) s = Mul(s, t.localScale);
			return Abs(s);
		}

		internal Vector3 WorldPoint(Vector3 local)
		{
			return transform.position + transform.rotation * Mul(local, WorldScale());
		}

		/// <summary>A capsule along a local axis (0 x, 1 y, 2 z), scaled like Unity scales capsules.</summary>
		internal Shape Capsule(Vector3 center, float radius, float height, int direction)
		{
			Vector3 sc = WorldScale();
			float along = direction == 0 ? sc.x : direction == 2 ? sc.z : sc.y;
			float across = direction == 0 ? Math.Max(sc.y, sc.z) : direction == 2 ? Math.Max(sc.x, sc.y) : Math.Max(sc.x, sc.z);
			float r = radius * across;
			float halfSeg = Math.Max(0f, height * along * 0.5f - r);
			Vector3 axis = direction == 0 ? new Vector3(1, 0, 0) : direction == 2 ? new Vector3(0, 0, 1) : new Vector3(0, 1, 0);
			return Shape.Capsule(WorldPoint(center), transform.rotation * axis * halfSeg, r);
		}
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center = new Vector3(0, 0, 0);
		public Vector3 size = new Vector3(1, 1, 1);

		internal override Shape WorldShape()
		{
			return Shape.Box(WorldPoint(center), transform.rotation, Abs(Mul(size, WorldScale())) * 0.5f);
		}
	}

	public sealed class SphereCollider : Collider
	{
		public Vector3 center = new Vector3(0, 0, 0);
		public float radius = 0.5f;

		internal override Shape WorldShape()
		{
			Vector3 sc = WorldScale();
			return Shape.Capsule(WorldPoint(center), new Vector3(0, 0, 0), radius * Math.Max(sc.x, Math.Max(sc.y, sc.z)));
		}
	}

	public sealed class CapsuleCollider : Collider
	{
		public Vector3 center = new Vector3(0, 0, 0);
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1;

		internal override Shape WorldShape() { return Capsule(center, radius, height, direction); }
	}

	[Flags]
	public enum CollisionFlags { None = 0, Above = 2, Below = 4 }

	/// <summary>An upright capsule moved by Move/SimpleMove. Only vertical motion is stopped by solid colliders (it settles on the ground).</summary>
	public sealed class CharacterController : Collider
	{
		const float Skin = 0.08f;
		const float StepOffset = 0.3f;

		public Vector3 center = new Vector3(0, 0, 0);
		public float height = 2f;
		public float radius = 0.5f;
		float fallSpeed;

		public bool isGrounded { get; private set; }
		public CollisionFlags collisionFlags { get; private set; }

		internal override Shape WorldShape() { return Capsule(center, radius, height, 1); }

		public CollisionFlags Move(Vector3 motion)
		{
			if (!Live) return CollisionFlags.None;
			CollisionFlags flags = CollisionFlags.None;
			transform.position = transform.position + new Vector3(motion.x, 0, motion.z);
			if (motion.y != 0)
			{
				Shape s = WorldShape();
				bool down = motion.y < 0;
				Vector3 dir = down ? new Vector3(0, -1, 0) : new Vector3(0, 1, 0);
				// Cast the end sphere of the capsule; downwards it starts a step higher so the controller climbs small steps and slopes.
				float lift = down ? StepOffset : 0f;
				Vector3 end = s.center + (down ? -1f : 1f) * Abs(s.seg) + (-dir * lift);
				float dist = Math.Abs(motion.y);
				RaycastHit hit;
				if (Physics.Sweep(this, end, s.radius, dir, dist + lift, out hit))
				{
					float moved = hit.distance - lift - 0.001f;
					transform.position = transform.position + dir * moved;
					flags |= down ? CollisionFlags.Below : CollisionFlags.Above;
				}
				else transform.position = transform.position + dir * dist;
			}
			bool grounded = (flags & CollisionFlags.Below) != 0;
			if (!grounded)
			{
				Shape s = WorldShape();
				RaycastHit hit;
				grounded = Physics.Sweep(this, s.center - Abs(s.seg) + new Vector3(0, Skin, 0), s.radius, new Vector3(0, -1, 0), 2f * Skin, out hit);
			}
			isGrounded = grounded;
			collisionFlags = flags;
			return flags;
		}

		/// <summary>Like Unity: moves at the horizontal speed (y ignored) for this frame and adds gravity while not grounded.</summary>
		public bool SimpleMove(Vector3 speed)
		{
			if (!Live) return false;
			float dt = Time.deltaTime;
			fallSpeed = isGrounded ? 0f : fallSpeed;
			fallSpeed += Physics.gravity.y * dt;
			Move(new Vector3(speed.x * dt, fallSpeed * dt, speed.z * dt));
			if (isGrounded) fallSpeed = 0f;
			return isGrounded;
		}
	}

	public sealed class PhysicMaterial : Object
	{
	}

	/// <summary>A convex shape: a box (center, rotation, half size) or a capsule (segment center±seg, radius; a sphere when seg is zero).</summary>
	internal struct Shape
	{
		public bool box;
		public Vector3 center;
		public Quaternion rot;
		public Vector3 half;
		public Vector3 seg;
		public float radius;

		public static Shape Box(Vector3 c, Quaternion q, Vector3 half)
		{
			return new Shape { box = true, center = c, rot = q, half = half, seg = new Vector3(0, 0, 0), radius = 0f };
		}

		public static Shape Capsule(Vector3 c, Vector3 seg, float r)
		{
			return new Shape { box = false, center = c, rot = new Quaternion(0, 0, 0, 1), half = new Vector3(0, 0, 0), seg = seg, radius = r };
		}

		/// <summary>The closest point of the shape's core (the box, or the capsule's segment) to p.</summary>
		public Vector3 ClosestCore(Vector3 p)
		{
			Vector3 d = p - center;
			if (box)
			{
				Vector3 l = new Quaternion(-rot.x, -rot.y, -rot.z, rot.w) * d;
				l = new Vector3(Clamp(l.x, half.x), Clamp(l.y, half.y), Clamp(l.z, half.z));
				return center + rot * l;
			}
			float ss = Vector3.Dot(seg, seg);
			if (ss <= 0f) return center;
			float t = Vector3.Dot(d, seg) / ss;
			return center + seg * Math.Max(-1f, Math.Min(1f, t));
		}

		static float Clamp(float v, float h) { return Math.Max(-h, Math.Min(h, v)); }

		/// <summary>Distance from p to the surface (0 or less inside).</summary>
		public float Distance(Vector3 p) { return (p - ClosestCore(p)).magnitude - radius; }

		/// <summary>Distance between two shapes (0 or less when they overlap), by alternating projections between their convex cores.</summary>
		public static float Between(Shape a, Shape b)
		{
			Vector3 p = a.center, q = b.ClosestCore(p);
			for (int i = 0; i < 48; i++)
			{
				Vector3 p2 = a.ClosestCore(q);
				Vector3 q2 = b.ClosestCore(p2);
				bool done = (p2 - p).sqrMagnitude < 1e-12f && (q2 - q).sqrMagnitude < 1e-12f;
				p = p2; q = q2;
				if (done) break;
			}
			// Overlapping cores meet in a common point, which float error leaves a hair apart.
			float gap = (p - q).magnitude;
			return (gap < 1e-4f ? 0f : gap) - a.radius - b.radius;
		}
	}
}
