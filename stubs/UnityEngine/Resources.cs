// Stand-in for the Unity engine: Resources.Load (text assets from Resources/<path>.txt, else what the host registered) and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal string content = "";

		public string text { get { return content; } }
	}

	public sealed class Resources
	{
		internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
		internal static readonly Dictionary<string, TextAsset> loaded = new Dictionary<string, TextAsset>();
		static string folder;

		public static Object Load(string path)
		{
			TextAsset asset;
			if (loaded.TryGetValue(path, out asset))
				return asset;
			string dir = Folder();
			string file = dir == null ? null : Path.Combine(dir, path.Replace('/', Path.DirectorySeparatorChar) + ".txt");
			if (file != null && File.Exists(file))
			{
				asset = new TextAsset { name = Path.GetFileName(path), content = File.ReadAllText(file) };
				loaded[path] = asset;
				return asset;
			}
			Object obj;
			return registered.TryGetValue(path, out obj) ? obj : null;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object obj = Load(path);
			return obj != null && systemTypeInstance.IsInstanceOfType(obj) ? obj : null;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			// Nothing is unloaded, not even the cached text assets, and the operation comes back
			// already done; Unity frees unreferenced assets in the background.
			return new AsyncOperation { done = true };
		}

		// Resources/ in the working folder, the program's folder, or one of their parents.
		static string Folder()
		{
			if (folder != null)
				return folder;
			foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
				{
					string candidate = Path.Combine(d.FullName, "Resources");
					if (Directory.Exists(candidate))
						return folder = candidate;
				}
			return null;
		}
	}
}
