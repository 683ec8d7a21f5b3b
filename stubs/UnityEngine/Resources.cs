// Stand-in for Unity's Resources and TextAsset (not Unity): text assets are read from the Resources
// folder beside the build; other assets come from a table the player fills (Register); missing art
// is a blank object of the asked type.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;

		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

		public string text { get { return System.Text.Encoding.UTF8.GetString(m_Bytes); } }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Table = new Dictionary<string, Object>();
		static readonly string[] s_TextExtensions = { ".txt", ".json", ".bytes", ".csv", ".xml", ".html", ".htm", ".yaml", ".fnt" };

		/// <summary>Puts an asset (a prefab from EngineLoop.NewPrefab, a sprite, ...) under a path (not Unity).</summary>
		public static void Register(string path, Object asset)
		{
			if (asset is GameObject go && go.IsLive) EngineLoop.MakeAsset(go);
			s_Table[path] = asset;
		}

		internal static void Reset() { s_Table.Clear(); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (s_Table.TryGetValue(path, out Object asset) && asset != null)
			{
				if (systemTypeInstance.IsInstanceOfType(asset)) return asset;
				if (asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
			}
			if (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(TextAsset))
			{
				string basePath = Path.Combine(AppContext.BaseDirectory, "Resources", path);
				foreach (string ext in s_TextExtensions)
				{
					if (File.Exists(basePath + ext))
						return new TextAsset(File.ReadAllBytes(basePath + ext)) { name = Path.GetFileName(path) };
				}
				return null;
			}
			if (typeof(GameObject).IsAssignableFrom(systemTypeInstance) || typeof(Component).IsAssignableFrom(systemTypeInstance)
				|| systemTypeInstance.IsAbstract)
				return null;
			// Missing art: a blank object of the asked type.
			var blank = Blank(systemTypeInstance);
			blank.name = Path.GetFileName(path);
			return blank;
		}

		// Made with its simplest constructor: sizes 2, other arguments empty.
		static Object Blank(Type type)
		{
			System.Reflection.ConstructorInfo best = null;
			foreach (var c in type.GetConstructors(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
				if (best == null || c.GetParameters().Length < best.GetParameters().Length) best = c;
			var ps = best.GetParameters();
			var args = new object[ps.Length];
			for (int i = 0; i < ps.Length; i++)
				args[i] = ps[i].ParameterType == typeof(int) ? 2 : ps[i].ParameterType.IsValueType ? Activator.CreateInstance(ps[i].ParameterType) : null;
			return (Object)best.Invoke(args);
		}

		/// <summary>Nothing to unload here.</summary>
		public static void UnloadUnusedAssets() { }
	}
}
