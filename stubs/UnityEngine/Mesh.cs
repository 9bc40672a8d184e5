// Stand-in for the Unity engine: Mesh and MeshFilter (the geometry arrays as plain data).
namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		internal MeshFilter owner;   // the filter that uses this mesh as its own

		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];

		public Mesh() { }

		internal Mesh(Mesh source)
		{
			name = source.name;
			vertices = (Vector3[])source.vertices.Clone();
			normals = (Vector3[])source.normals.Clone();
			uv = (Vector2[])source.uv.Clone();
			triangles = (int[])source.triangles.Clone();
		}

		public void Clear()
		{
			vertices = new Vector3[0];
			normals = new Vector3[0];
			uv = new Vector2[0];
			triangles = new int[0];
		}
	}

	public sealed class MeshFilter : Component
	{
		Mesh m_Mesh;

		// This filter's own mesh: one assigned through here, else a copy of the shared one made on first use.
		public Mesh mesh
		{
			get
			{
				if (ReferenceEquals(m_Mesh, null) || ReferenceEquals(m_Mesh.owner, this))
					return m_Mesh;
				Mesh copy = new Mesh(m_Mesh);
				copy.name = m_Mesh.name + " Instance";
				copy.owner = this;
				m_Mesh = copy;
				return copy;
			}
			set
			{
				m_Mesh = value;
				if (!ReferenceEquals(value, null) && ReferenceEquals(value.owner, null))
					value.owner = this;
			}
		}
	}
}
