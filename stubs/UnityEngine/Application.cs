// Stand-in for the Unity engine: Application (scenes through the builders the host registers, platform, data path, OpenURL/Quit as log lines).
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11
	}

	public sealed class Application
	{
		internal static RuntimePlatform _platform = RuntimePlatform.IPhonePlayer;
		internal static string _loadedLevelName = "";

		// As in Unity: true when running on an editor platform (the host sets the platform).
		public static bool isEditor { get { return _platform == RuntimePlatform.OSXEditor || _platform == RuntimePlatform.WindowsEditor; } }
		public static RuntimePlatform platform { get { return _platform; } }
		public static string loadedLevelName { get { return _loadedLevelName; } }

		// The folder of the save: GAME_DATA, else GameData under the working folder.
		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA");
				return string.IsNullOrEmpty(dir) ? Path.Combine(Directory.GetCurrentDirectory(), "GameData") : dir;
			}
		}

		// At the end of the current frame (at once when no frame is running).
		public static void LoadLevel(string name)
		{
			StandIn.RequestLoad(name, false, null);
		}

		public static void LoadLevelAdditive(string name)
		{
			StandIn.RequestLoad(name, true, null);
		}

		// Done on a later frame.
		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			AsyncOperation op = new AsyncOperation();
			StandIn.RequestLoad(levelName, false, op);
			return op;
		}

		public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
		{
			AsyncOperation op = new AsyncOperation();
			StandIn.RequestLoad(levelName, true, op);
			return op;
		}

		public static void OpenURL(string url)
		{
			StandIn.WriteLog("OpenURL " + url);
		}

		public static void Quit()
		{
			StandIn.WriteLog("Quit");
		}
	}
}
