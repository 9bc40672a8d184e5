// Stand-in for the Unity engine: Light and LensFlare (plain state; nothing is lit).
namespace UnityEngine
{
	public sealed class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f;
		public float range = 10f;
	}

	public sealed class LensFlare : Behaviour
	{
		public float brightness = 1f;
		public Color color = Color.white;
	}
}
