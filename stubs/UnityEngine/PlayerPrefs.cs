// Stand-in for the Unity engine: PlayerPrefs, a key/value store kept in a text file (PlayerPrefs.txt) in Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public sealed class PlayerPrefs
	{
		static Dictionary<string, object> store;
		internal static bool dirty;

		/// <summary>
		/// Unity keeps PlayerPrefs in the registry on Windows and in a plist on macOS; this stub
		/// uses a plain file under persistentDataPath instead.
		/// </summary>
		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
		}

		static Dictionary<string, object> Store
		{
			get
			{
				if (store == null)
					Load();
				return store;
			}
		}

		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return Store.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue)
		{
			object v;
			return Store.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }

		static void Set(string key, object value)
		{
			Store[key] = value;
			dirty = true;
		}

		// Writes the file: one "type<TAB>key<TAB>value" line per key (i or f), the key's tabs, newlines and backslashes escaped.
		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in Store)
			{
				string type = kv.Value is int ? "i" : "f";
				string value = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : ((int)kv.Value).ToString(CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(value).Append('\n');
			}
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, sb.ToString());
			dirty = false;
		}

		// (Re)reads the file; an absent file is an empty store.
		internal static void Load()
		{
			store = new Dictionary<string, object>();
			dirty = false;
			if (!File.Exists(FilePath))
				return;
			foreach (string line in File.ReadAllLines(FilePath))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3)
					continue;
				string key = Unescape(parts[1]);
				if (parts[0] == "i")
					store[key] = int.Parse(parts[2], CultureInfo.InvariantCulture);
				else
					store[key] = float.Parse(parts[2], CultureInfo.InvariantCulture);
			}
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				}
				else
					sb.Append(c);
			}
			return sb.ToString();
		}
	}
}
