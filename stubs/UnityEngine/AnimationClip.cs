// Stand-in for the Unity engine: AnimationClip, WrapMode, QueueMode, TrackedReference (a clip is a blank placeholder with a name and a length).
namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public enum QueueMode
	{
		CompleteOthers = 0,
		PlayNow = 2
	}

	public sealed class AnimationClip : Object
	{
		// Seconds; the host sets it when it builds a clip.
		public float length { get; set; }
		public float frameRate { get; set; }
		public WrapMode wrapMode { get; set; }

		public AnimationClip() { frameRate = 30f; }
	}

	public class TrackedReference
	{
		protected TrackedReference() { }

		public static implicit operator bool(TrackedReference exists) { return !ReferenceEquals(exists, null); }
	}
}
