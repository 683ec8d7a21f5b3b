// Stand-in for Easy Save 2 (ES2, Moodkie) (not ES2): typed values kept by tag in one JSON file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

public class ES2
{
	/// <summary>
	/// All tags are kept together as JSON text in this one file, whereas Easy Save 2 writes its own
	/// binary format.
	/// </summary>
	const string FileName = "ES2.json";

	static string loadedPath;
	static Dictionary<string, JsonNode> values;

	static string FilePath
	{
		get { return Path.Combine(Application.persistentDataPath, FileName); }
	}

	/// <summary>The tags of the save file, read again whenever the save folder changes.</summary>
	static Dictionary<string, JsonNode> Values
	{
		get
		{
			string path = FilePath;
			if (values == null || loadedPath != path)
			{
				values = new Dictionary<string, JsonNode>();
				if (File.Exists(path))
				{
					JsonObject root = JsonNode.Parse(File.ReadAllText(path)) as JsonObject;
					if (root != null)
					{
						foreach (KeyValuePair<string, JsonNode> kv in root)
							values[kv.Key] = kv.Value == null ? null : kv.Value.DeepClone();
					}
				}
				loadedPath = path;
			}
			return values;
		}
	}

	static void Write()
	{
		JsonObject root = new JsonObject();
		foreach (KeyValuePair<string, JsonNode> kv in values)
			root[kv.Key] = kv.Value == null ? null : kv.Value.DeepClone();
		Directory.CreateDirectory(Path.GetDirectoryName(loadedPath));
		File.WriteAllText(loadedPath, root.ToJsonString());
	}

	public static void Save<T>(T data, string tag)
	{
		Dictionary<string, JsonNode> v = Values;
		v[tag] = new JsonObject
		{
			["type"] = typeof(T).FullName,
			["value"] = JsonSerializer.SerializeToNode(data, typeof(T))
		};
		Write();
	}

	public static T Load<T>(string tag)
	{
		return (T)Read(tag, typeof(T));
	}

	public static T[] LoadArray<T>(string tag)
	{
		return (T[])Read(tag, typeof(T[]));
	}

	public static bool Exists(string tag)
	{
		return Values.ContainsKey(tag);
	}

	/// <summary>A missing tag throws, as Easy Save does.</summary>
	static object Read(string tag, Type type)
	{
		JsonNode entry;
		if (!Values.TryGetValue(tag, out entry) || entry == null)
			throw new Exception("Easy Save 2 Error: The data you are trying to load does not exist: tag '" + tag + "' in " + FileName);
		JsonNode value = entry["value"];
		return value == null ? null : value.Deserialize(type);
	}
}
