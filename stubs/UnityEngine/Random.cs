// Stand-in for the Unity engine: Random (float ranges include max, int ranges exclude it).
namespace UnityEngine
{
	public sealed class Random
	{
		static System.Random rng = new System.Random();

		// Each reset of the world starts the same sequence, so a run repeats.
		internal static void Reset() { rng = new System.Random(0); }

		public static float value { get { return (float)rng.NextDouble(); } }

		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }

		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
	}
}
