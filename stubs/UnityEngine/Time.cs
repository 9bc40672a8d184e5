// Stand-in for the Unity engine: Time, advanced by StandIn.Frame (deltaTime = step * timeScale).
namespace UnityEngine
{
	public sealed class Time
	{
		internal static float _time, _deltaTime, _realtime, _sinceLevelLoad, _timeScale = 1f;
		internal static int _frameCount;

		public static float time { get { return _time; } }
		public static float deltaTime { get { return _deltaTime; } }
		public static float realtimeSinceStartup { get { return _realtime; } }
		public static float timeSinceLevelLoad { get { return _sinceLevelLoad; } }
		public static int frameCount { get { return _frameCount; } }

		public static float timeScale
		{
			get { return _timeScale; }
			set { _timeScale = value; }
		}

		internal static void Advance(float step)
		{
			_deltaTime = step * _timeScale;
			_time += _deltaTime;
			_sinceLevelLoad += _deltaTime;
			_realtime += step;
			_frameCount++;
		}

		internal static void Reset()
		{
			_time = _deltaTime = _realtime = _sinceLevelLoad = 0f;
			_timeScale = 1f;
			// frameCount only grows, as in a running player, so a script that remembers the frame it last ran is not fooled by a reset.
		}
	}
}
