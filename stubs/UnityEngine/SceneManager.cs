// Stand-in for Unity's SceneManagement (not Unity): scenes are builders the player registers by name;
// loading one destroys what is not DontDestroyOnLoad and runs the builder.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		internal Scene(string name) { this.name = name; }

		public string name { get; }
	}

	public static class SceneManager
	{
		static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
		static Scene s_Active = new Scene(null);
		static string s_Pending;

		/// <summary>Registers the code that builds a scene (not Unity).</summary>
		public static void Register(string sceneName, Action build)
		{
			s_Builders[sceneName] = build;
		}

		internal static void Reset()
		{
			s_Active = new Scene(null);
			s_Pending = null;
		}

		public static Scene GetActiveScene() { return s_Active; }

		/// <summary>Inside a frame the load happens when the frame ends, as in Unity; outside at once.</summary>
		public static void LoadScene(string sceneName)
		{
			if (!s_Builders.ContainsKey(sceneName))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
				return;
			}
			s_Pending = sceneName;
			if (!EngineLoop.InFrame) RunPendingLoad();
		}

		internal static void RunPendingLoad()
		{
			while (s_Pending != null)
			{
				string name = s_Pending;
				s_Pending = null;
				EngineLoop.UnloadScene();
				s_Active = new Scene(name);
				s_Builders[name]();
			}
		}
	}
}
