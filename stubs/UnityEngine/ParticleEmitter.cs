// Stand-in for the Unity engine: ParticleEmitter (its settings as plain state; no particles are simulated).
namespace UnityEngine
{
	public class ParticleEmitter : Component
	{
		public bool enabled = true;
		public bool emit = true;
		public float minSize = 0.1f;
		public float maxSize = 0.1f;

		public void Emit() { }
	}
}
