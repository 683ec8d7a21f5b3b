// Stand-in for Unity's Input (not Unity): state the player sets (one touch, keys). As on a phone,
// the touch also drives the mouse state. Down/up flags hold for the one frame after the change.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3
	}

	public enum KeyCode
	{
		Escape = 27,
		P = 112
	}

	public struct Touch
	{
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static bool s_HasTouch;
		static Touch s_Touch;
		static bool s_MouseHeld, s_MouseDown, s_MouseUp;
		static Vector3 s_MousePosition;
		static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_PrevHeld = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();

		public static bool multiTouchEnabled { get; set; } = true;

		// ---- control API (not Unity) ----

		/// <summary>The finger's state for the next frame; Began and Moved become Stationary after it, Ended removes the touch.</summary>
		public static void SetTouch(TouchPhase phase, Vector2 position)
		{
			s_Touch = new Touch { phase = phase };
			s_HasTouch = true;
			s_MousePosition = new Vector3(position.x, position.y, 0f);
		}

		/// <summary>Lifts the finger without an Ended phase.</summary>
		public static void ClearTouch()
		{
			s_HasTouch = false;
		}

		public static void SetKey(KeyCode key, bool down)
		{
			if (down) s_Held.Add(key);
			else s_Held.Remove(key);
		}

		internal static void Reset()
		{
			s_HasTouch = false;
			s_MouseHeld = s_MouseDown = s_MouseUp = false;
			s_MousePosition = Vector3.zero;
			s_Held.Clear(); s_PrevHeld.Clear(); s_Down.Clear(); s_Up.Clear();
			multiTouchEnabled = true;
		}

		internal static void BeginFrame()
		{
			bool held = s_HasTouch && s_Touch.phase != TouchPhase.Ended;
			s_MouseDown = held && !s_MouseHeld;
			s_MouseUp = !held && s_MouseHeld;
			s_MouseHeld = held;
			s_Down.Clear(); s_Up.Clear();
			foreach (KeyCode k in s_Held) if (!s_PrevHeld.Contains(k)) s_Down.Add(k);
			foreach (KeyCode k in s_PrevHeld) if (!s_Held.Contains(k)) s_Up.Add(k);
			s_PrevHeld.Clear();
			s_PrevHeld.UnionWith(s_Held);
		}

		internal static void EndFrame()
		{
			if (!s_HasTouch) return;
			if (s_Touch.phase == TouchPhase.Ended) s_HasTouch = false;
			else
			{
				Touch t = s_Touch;
				t.phase = TouchPhase.Stationary;
				s_Touch = t;
			}
		}

		// ---- Unity API ----

		public static int touchCount { get { return s_HasTouch ? 1 : 0; } }

		public static Touch GetTouch(int index)
		{
			if (!s_HasTouch || index != 0) throw new System.ArgumentException("Index out of bounds.");
			return s_Touch;
		}

		public static Vector3 mousePosition { get { return s_MousePosition; } }

		public static bool GetMouseButton(int button) { return button == 0 && s_MouseHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_MouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_MouseUp; }

		public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
	}
}
