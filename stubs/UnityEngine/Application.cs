// Stand-in for Unity's Application (not Unity): an Android phone; OpenURL prints the address.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		Android = 11
	}

	public enum ThreadPriority
	{
		Low = 0,
		BelowNormal = 1
	}

	public static class Application
	{
		static string s_PersistentDataPath;

		/// <summary>The save folder; settable (not Unity) so each run can start clean. Made on first use.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (s_PersistentDataPath == null) s_PersistentDataPath = Path.Combine(AppContext.BaseDirectory, "persistent");
				Directory.CreateDirectory(s_PersistentDataPath);
				return s_PersistentDataPath;
			}
			set { s_PersistentDataPath = value; }
		}

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static int targetFrameRate { get; set; } = -1;
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL: " + url);
		}

		public static void Quit()
		{
			Console.WriteLine("Application.Quit");
			EngineLoop.QuitRequested = true;
		}
	}
}
