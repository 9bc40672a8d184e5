// Stand-in for the Unity engine: Renderer and its kinds (enabled flag and materials; nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		bool m_Enabled = true;
		Material[] m_Materials = new Material[0];

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		// Nothing is drawn: an enabled renderer on an active object counts as seen.
		public bool isVisible { get { return m_Enabled && gameObject.active; } }

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set
			{
				if (m_Materials.Length == 0)
					m_Materials = new Material[1];
				m_Materials[0] = value;
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; }
		}

		// This renderer's own copy of its first material, made on first use (a renderer with none gets a default one).
		public Material material
		{
			get
			{
				if (m_Materials.Length == 0)
					m_Materials = new Material[] { new Material { name = "Default-Diffuse" } };
				return Instance(0);
			}
			set { sharedMaterial = value; }
		}

		public Material[] materials
		{
			get
			{
				for (int i = 0; i < m_Materials.Length; i++)
					Instance(i);
				return (Material[])m_Materials.Clone();
			}
			set { sharedMaterials = value; }
		}

		Material Instance(int i)
		{
			Material m = m_Materials[i];
			if (ReferenceEquals(m, null) || ReferenceEquals(m.owner, this))
				return m;
			Material copy = new Material(m);
			copy.name = m.name + " (Instance)";
			copy.owner = this;
			m_Materials[i] = copy;
			return copy;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public sealed class TrailRenderer : Renderer
	{
		public float time = 5f;
	}

	public sealed class LineRenderer : Renderer
	{
		// A new line has two points, as in Unity.
		List<Vector3> m_Positions = new List<Vector3> { Vector3.zero, Vector3.zero };

		public bool useWorldSpace = true;


		public void SetVertexCount(int count)
		{
			while (m_Positions.Count < count) m_Positions.Add(Vector3.zero);
			if (m_Positions.Count > count) m_Positions.RemoveRange(count, m_Positions.Count - count);
		}

		public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }

	}
}
