// Stand-in for the Unity engine: Camera (Camera.main, a perspective projection over Screen.width/height from the camera's transform).
using System;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float depth;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public float[] layerCullDistances = new float[32];

		/// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (Component comp in StandIn.LiveComponents())
				{
					Camera c = comp as Camera;
					if ((object)c != null && c.enabled && c.gameObject.active && c.gameObject.tag == "MainCamera") return c;
				}
				return null;
			}
		}

		/// <summary>Screen pixels (origin bottom left); z is the distance in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Quaternion r = transform.rotation;
			Vector3 l = new Quaternion(-r.x, -r.y, -r.z, r.w) * (position - transform.position);
			float px, py, w, h, tan;
			View(out px, out py, out w, out h, out tan);
			float nx = l.x / (l.z * tan * (w / h)), ny = l.y / (l.z * tan);
			return new Vector3(px + (nx + 1f) * 0.5f * w, py + (ny + 1f) * 0.5f * h, l.z);
		}

		/// <summary>The ray from the near plane through a screen pixel.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 dir = ScreenDirection(position);
			return new Ray(transform.position + dir * nearClipPlane, dir / dir.magnitude);
		}

		/// <summary>The world point under a screen pixel, position.z in front of the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return transform.position + ScreenDirection(position) * position.z;
		}

		// The world direction through a screen pixel, scaled to 1 along the camera's forward axis.
		Vector3 ScreenDirection(Vector3 position)
		{
			float px, py, w, h, tan;
			View(out px, out py, out w, out h, out tan);
			float nx = (position.x - px) / w * 2f - 1f, ny = (position.y - py) / h * 2f - 1f;
			return transform.rotation * new Vector3(nx * tan * (w / h), ny * tan, 1f);
		}

		void View(out float px, out float py, out float w, out float h, out float tan)
		{
			px = rect.x * Screen.width;
			py = rect.y * Screen.height;
			w = rect.width * Screen.width;
			h = rect.height * Screen.height;
			tan = (float)Math.Tan(fieldOfView * 0.5f * Math.PI / 180.0);
		}
	}
}
