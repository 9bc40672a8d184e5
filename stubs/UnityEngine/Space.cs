// Stand-in for the Unity engine: Space (world or local axes for Transform.Rotate/Translate).
namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1
	}
}
