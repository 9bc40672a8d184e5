// Stand-in for the Unity engine: Transform (local position/rotation/scale under a parent; world values computed through the parents).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Vector3 localPositionRaw = Vector3.zero;
		internal Quaternion localRotationRaw = Quaternion.identity;
		internal Vector3 localScaleRaw = Vector3.one;
		internal Transform parentRaw;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition
		{
			get { return localPositionRaw; }
			set { localPositionRaw = value; }
		}

		public Quaternion localRotation
		{
			get { return localRotationRaw; }
			set { localRotationRaw = value; }
		}

		public Vector3 localScale
		{
			get { return localScaleRaw; }
			set { localScaleRaw = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotationRaw.eulerAngles; }
			set { localRotationRaw = Quaternion.Euler(value); }
		}

		public Vector3 position
		{
			get { return parentRaw == null ? localPositionRaw : parentRaw.TransformPoint(localPositionRaw); }
			set { localPositionRaw = parentRaw == null ? value : parentRaw.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentRaw == null ? localRotationRaw : parentRaw.rotation * localRotationRaw; }
			set { localRotationRaw = parentRaw == null ? value : Quaternion.Inverse(parentRaw.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		/// <summary>
		/// Multiplies the parents' scales axis by axis and ignores their rotation; Unity reads this
		/// from the world matrix, so under a turned parent with uneven scale the two results
		/// differ.
		/// </summary>
		public Vector3 lossyScale
		{
			get { return parentRaw == null ? localScaleRaw : Vector3.Scale(parentRaw.lossyScale, localScaleRaw); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		// Setting the parent keeps the world position, rotation and (roughly) scale, like Unity.
		public Transform parent
		{
			get { return parentRaw; }
			set
			{
				if (value == parentRaw)
					return;
				for (Transform t = value; t != null; t = t.parentRaw)
					if (t == this)
						return;
				Vector3 pos = position, scale = lossyScale;
				Quaternion rot = rotation;
				if (parentRaw != null)
					parentRaw.children.Remove(this);
				parentRaw = value;
				if (value != null)
					value.children.Add(this);
				position = pos;
				rotation = rot;
				Vector3 ps = value == null ? Vector3.one : value.lossyScale;
				localScaleRaw = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
		}

		static float Div(float a, float b)
		{
			return b == 0f ? a : a / b;
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.parentRaw != null)
					t = t.parentRaw;
				return t;
			}
		}

		public IEnumerator GetEnumerator()
		{
			return new List<Transform>(children).GetEnumerator();
		}

		// A child by name, or a "/"-path of names below this transform.
		public Transform Find(string name)
		{
			Transform t = this;
			if (name.Length == 0)
				return t;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children)
					if (!c.destroyed && c.go.name == part)
					{
						next = c;
						break;
					}
				if (next == null)
					return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		// ---- space conversions ----

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 p = localPositionRaw + localRotationRaw * Vector3.Scale(localScaleRaw, position);
			return parentRaw == null ? p : parentRaw.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 p = parentRaw == null ? position : parentRaw.InverseTransformPoint(position);
			p = Quaternion.Inverse(localRotationRaw) * (p - localPositionRaw);
			return new Vector3(Div(p.x, localScaleRaw.x), Div(p.y, localScaleRaw.y), Div(p.z, localScaleRaw.z));
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return rotation * direction;
		}

		public Vector3 InverseTransformDirection(Vector3 direction)
		{
			return Quaternion.Inverse(rotation) * direction;
		}

		// ---- moves ----

		// In the object's own space.
		public void Translate(Vector3 translation)
		{
			position += TransformDirection(translation);
		}

		public void Translate(float x, float y, float z)
		{
			Translate(new Vector3(x, y, z));
		}

		public void Rotate(Vector3 eulerAngles)
		{
			Rotate(eulerAngles, Space.Self);
		}

		/// <summary>
		/// Private here, while Unity offers Rotate(Vector3, Space) publicly; in this stub only the
		/// float overloads reach it.
		/// </summary>
		void Rotate(Vector3 eulerAngles, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self)
				localRotationRaw = localRotationRaw * q;
			else
				rotation = q * rotation;
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self);
		}

		public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo)
		{
			Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);
		}

		public void LookAt(Transform target)
		{
			LookAt(target.position);
		}

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 0f)
				rotation = Quaternion.LookRotation(d, Vector3.up);
		}
	}
}
