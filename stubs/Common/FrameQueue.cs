// Shared by the library stand-ins (not any library): answers run a frame or more later on the engine stand-in's frame hook; notices an engine reset.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace StandIns
{
	internal static class FrameQueue
	{
		static readonly List<KeyValuePair<int, Action>> pending = new List<KeyValuePair<int, Action>>();
		static int lastFrame;

		/// <summary>Raised when the engine's frame count went back (EngineLoop.Reset): the stand-ins drop what the old run left.</summary>
		internal static event Action EngineReset;

		internal static void CheckReset()
		{
			int frame = Time.frameCount;
			if (frame < lastFrame)
			{
				pending.Clear();
				if (EngineReset != null) EngineReset();
			}
			lastFrame = frame;
		}

		/// <summary>Hooks the frame again (a reset clears the hook); idempotent.</summary>
		internal static void Hook(Action tick)
		{
			EngineLoop.OnFrameEnd -= tick;
			EngineLoop.OnFrameEnd += tick;
		}

		internal static void Later(int frames, Action action)
		{
			CheckReset();
			pending.Add(new KeyValuePair<int, Action>(Time.frameCount + frames, action));
			Hook(Tick);
		}

		static void Tick()
		{
			CheckReset();
			foreach (KeyValuePair<int, Action> p in pending.ToArray())
			{
				if (p.Key > Time.frameCount || !pending.Remove(p)) continue;
				p.Value();
			}
		}
	}
}
