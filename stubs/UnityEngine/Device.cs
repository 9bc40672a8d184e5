// Stand-in for the Unity engine: the device side (Screen, iPhoneSettings.generation, Handheld movies as log lines).
namespace UnityEngine
{
	public enum iPhoneGeneration
	{
		Unknown = 0,
		iPhone3GS = 3,
		iPodTouch3Gen = 6,
		iPad1Gen = 7,
		iPhone4 = 8,
		iPodTouch4Gen = 9
	}

	public sealed class iPhoneSettings
	{
		internal static iPhoneGeneration _generation = iPhoneGeneration.iPhone4;

		public static iPhoneGeneration generation { get { return _generation; } }
	}

	public sealed class Screen
	{
		internal static int _width = 1024, _height = 768;

		public static int width { get { return _width; } }
		public static int height { get { return _height; } }
		public static bool lockCursor { get; set; }
		public static bool showCursor { get; set; }
		public static int sleepTimeout { get; set; }
	}

	public enum FullScreenMovieControlMode
	{
		Minimal = 1,
		CancelOnInput = 2
	}

	public enum FullScreenMovieScalingMode
	{
		AspectFit = 1
	}

	public sealed class Handheld
	{
		// Nothing is shown: the movie is logged and counts as played.
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			StandIn.WriteLog("PlayFullScreenMovie " + path);
			return true;
		}
	}
}
