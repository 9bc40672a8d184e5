// Stand-in for the Unity engine: Rigidbody (falls with gravity, moves with its velocity, stops on the first solid collider it touches) and ForceMode.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, Acceleration = 5 }

	public sealed class Rigidbody : Component
	{
		/// <summary>Unity's default fixed time step: a ForceMode.Force push acts for one physics step.</summary>
		const float FixedStep = 0.02f;
		/// <summary>Colliders this close count as still touching.</summary>
		const float Slop = 0.02f;

		public Vector3 velocity;
		public float mass = 1f;
		public bool useGravity = true;
		public bool isKinematic;
		HashSet<Collider> contacts = new HashSet<Collider>(ReferenceEqualityComparer.Instance);

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic) return;
			switch (mode)
			{
				case ForceMode.Force: velocity = velocity + force * (FixedStep / mass); break;
				case ForceMode.Acceleration: velocity = velocity + force * FixedStep; break;
				case ForceMode.Impulse: velocity = velocity + force * (1f / mass); break;
				default: velocity = velocity + force; break;
			}
		}

		public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			AddForce(transform.TransformDirection(force), mode);
		}

		/// <summary>A push away from the explosion (its centre lowered by upwardsModifier), fading linearly to nothing at explosionRadius.</summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
		{
			float dist = (transform.position - explosionPosition).magnitude;
			if (explosionRadius > 0f && dist > explosionRadius) return;
			float fade = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
			Vector3 d = transform.position - (explosionPosition - new Vector3(0f, upwardsModifier, 0f));
			Vector3 dir = d.sqrMagnitude > 0f ? d / d.magnitude : new Vector3(0f, 1f, 0f);
			AddForce(dir * (explosionForce * fade), mode);
		}

		internal void Step(float dt, List<Collider> all)
		{
			if (useGravity) velocity = velocity + Physics.gravity * dt;
			List<Collider> mine = new List<Collider>(), others = new List<Collider>();
			foreach (Collider c in all)
			{
				if (c.isTrigger) continue;
				if ((object)c.attachedRigidbody == (object)this) mine.Add(c); else others.Add(c);
			}
			Vector3 start = transform.position, end = start + velocity * dt;
			Dictionary<Collider, Collider> before = Touching(mine, others, 0f);
			transform.position = end;
			Dictionary<Collider, Collider> hit = Touching(mine, others, 0f);
			List<Collider> fresh = new List<Collider>();
			foreach (Collider c in hit.Keys) if (!before.ContainsKey(c)) fresh.Add(c);
			Vector3 relative = velocity;
			if (fresh.Count > 0)
			{
				// Back off along the step to where it first touches, and stop there.
				float lo = 0f, hi = 1f;
				for (int i = 0; i < 12; i++)
				{
					float mid = (lo + hi) * 0.5f;
					transform.position = start + (end - start) * mid;
					if (Touching(mine, fresh, 0f).Count > 0) hi = mid; else lo = mid;
				}
				transform.position = start + (end - start) * lo;
				velocity = new Vector3(0f, 0f, 0f);
			}
			Dictionary<Collider, Collider> touching = Touching(mine, others, Slop);
			foreach (Collider c in fresh) touching[c] = hit[c];
			HashSet<Collider> last = contacts;
			contacts = new HashSet<Collider>(touching.Keys, ReferenceEqualityComparer.Instance);
			foreach (KeyValuePair<Collider, Collider> t in touching)
			{
				if (last.Contains(t.Key)) continue;
				gameObject.SendMessage("OnCollisionEnter", new Collision { collider = t.Key, relativeVelocity = relative }, SendMessageOptions.DontRequireReceiver);
				if (t.Key != null) t.Key.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = t.Value, relativeVelocity = -relative }, SendMessageOptions.DontRequireReceiver);
			}
		}

		/// <summary>Each other collider within the distance of one of mine (overlapping when 0), with the one of mine it meets.</summary>
		static Dictionary<Collider, Collider> Touching(List<Collider> mine, List<Collider> others, float within)
		{
			Dictionary<Collider, Collider> found = new Dictionary<Collider, Collider>(ReferenceEqualityComparer.Instance);
			foreach (Collider m in mine)
			{
				Shape ms = m.WorldShape();
				foreach (Collider o in others)
				{
					if (found.ContainsKey(o) || Physics.IsIgnored(m, o)) continue;
					if (Shape.Between(ms, o.WorldShape()) <= within) found[o] = m;
				}
			}
			return found;
		}
	}
}
