// Stand-in for Unity's PlayerPrefs (not Unity): the values live in a JSON file under
// Application.persistentDataPath, read on first use and written on Save and on every change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, int> s_Ints;
		static string s_LoadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, int> Values
		{
			get
			{
				string path = FilePath;
				if (s_Ints == null || s_LoadedFrom != path)
				{
					s_LoadedFrom = path;
					s_Ints = File.Exists(path)
						? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(path)) ?? new Dictionary<string, int>()
						: new Dictionary<string, int>();
				}
				return s_Ints;
			}
		}

		internal static void Reset() { s_Ints = null; s_LoadedFrom = null; }

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static int GetInt(string key, int defaultValue)
		{
			return Values.TryGetValue(key, out int v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
			Save();
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}

		public static void Save()
		{
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}
	}
}
