// Stand-in for the Unity engine: Debug (log lines go to standard output and StandIn.Log; the Draw calls draw nothing).
namespace UnityEngine
{
	public sealed class Debug
	{
		public static void Log(object message)
		{
			StandIn.WriteLog(message == null ? "Null" : message.ToString());
		}

		public static void LogWarning(object message)
		{
			StandIn.WriteLog("Warning: " + message);
		}

		public static void LogError(object message)
		{
			StandIn.WriteLog("Error: " + message);
		}

		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}
}
