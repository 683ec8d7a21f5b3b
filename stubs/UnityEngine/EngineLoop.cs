// Stand-in for Unity's player loop (not Unity): the control API the player and the tests use to run
// frames of a fixed 1/60 s step, and the lifecycle bookkeeping (messages, Start, Invoke, coroutines,
// destroys) that Unity's engine does for the scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineLoop
	{
		public const float FrameTime = 1f / 60f;

		/// <summary>Runs at the end of every frame, after LateUpdate (tweens, ad and dialog stand-ins).</summary>
		public static event Action OnFrameEnd;

		/// <summary>Exceptions thrown by game code inside messages, invokes and coroutines (Unity logs them and goes on).</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();

		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested { get; internal set; }

		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<Component> s_Components = new List<Component>();
		static readonly List<Component> s_PendingStart = new List<Component>();
		static readonly List<Object> s_PendingDestroy = new List<Object>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
		static bool s_InFrame;
		static double s_FixedTime;

		class InvokeEntry
		{
			public MonoBehaviour owner;
			public string name;
			public double time;
			public bool done;
		}

		// ================= control API =================

		/// <summary>Runs one frame of 1/60 s.</summary>
		public static void Frame()
		{
			if (s_InFrame) throw new InvalidOperationException("EngineLoop.Frame called inside a frame");
			s_InFrame = true;
			try
			{
				Time.s_FrameCount++;
				Time.s_Time += Time.deltaTime;
				Time.s_Unscaled += FrameTime;
				Input.BeginFrame();

				RunPendingStarts();
				while (s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + 1e-6)
				{
					s_FixedTime += Time.fixedDeltaTime;
					Time.s_InFixed = true;
					try
					{
						// Physics.Integrate is called before FixedUpdate here; in Unity,
						// FixedUpdate runs before each physics simulation step.
						Physics.Integrate(Time.fixedDeltaTime);
						SendToAll("FixedUpdate", null, true);
					}
					finally { Time.s_InFixed = false; }
				}
				RunPendingStarts();
				SendToAll("Update", null, true);
				RunCoroutines(false);
				RunInvokes();
				Physics.DetectContacts();
				SendToAll("LateUpdate", null, true);
				OnFrameEnd?.Invoke();
				RunCoroutines(true);
				RunDestroys();
				Input.EndFrame();
			}
			finally { s_InFrame = false; }
			SceneManager.RunPendingLoad();
		}

		/// <summary>Runs frames for the given (unscaled) seconds.</summary>
		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds * 60.0);
			for (int i = 0; i < frames; i++) Frame();
		}

		/// <summary>Drops every object, pending call, coroutine, hook and time, for a fresh start.</summary>
		public static void Reset()
		{
			foreach (GameObject go in s_Objects) go.m_Destroyed = true;
			foreach (Component c in s_Components) c.m_Destroyed = true;
			s_Objects.Clear();
			s_Components.Clear();
			s_PendingStart.Clear();
			s_PendingDestroy.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			Exceptions.Clear();
			OnFrameEnd = null;
			QuitRequested = false;
			s_FixedTime = 0;
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			PlayerPrefs.Reset();
			Resources.Reset();
			Physics.Reset();
			SceneManager.Reset();
			Random.Reset();
		}

		/// <summary>The app going to the background (true) and back (false).</summary>
		public static void SetPaused(bool paused)
		{
			if (paused)
			{
				SendToAll("OnApplicationFocus", false, false);
				SendToAll("OnApplicationPause", true, false);
			}
			else
			{
				SendToAll("OnApplicationPause", false, false);
				SendToAll("OnApplicationFocus", true, false);
			}
		}

		/// <summary>The app quitting: OnApplicationQuit to the live objects, then every object is destroyed (OnDisable, OnDestroy).</summary>
		public static void Quit()
		{
			SendToAll("OnApplicationQuit", null, false);
			foreach (GameObject go in SceneObjects())
				if (go.transform.m_Parent == null) DestroyNow(go);
			Compact();
		}

		/// <summary>A prefab root: not in the scene, gets no messages; objects parented under it are
		/// prefab parts too. Instantiate makes live copies.</summary>
		public static GameObject NewPrefab(string name)
		{
			return new GameObject(name, true);
		}

		// ================= registry =================

		internal static IEnumerable<GameObject> SceneObjects()
		{
			foreach (GameObject go in s_Objects.ToArray())
				if (go.IsLive) yield return go;
		}

		internal static IEnumerable<Object> FindLive(Type type)
		{
			foreach (GameObject go in SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) { yield return go; continue; }
				foreach (Component c in go.m_Components)
					if (type.IsInstanceOfType(c)) yield return c;
			}
		}

		static void Collect(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform t in go.transform.m_Children) Collect(t.gameObject, list);
		}

		/// Puts a detached hierarchy into the scene: Awake/OnEnable for its active parts.
		internal static void Activate(GameObject root)
		{
			Transform p = root.transform.m_Parent;
			if (p != null && p.gameObject.m_IsAsset) return;
			var list = new List<GameObject>();
			Collect(root, list);
			foreach (GameObject go in list)
			{
				go.m_IsAsset = false;
				if (!go.m_Registered) { go.m_Registered = true; s_Objects.Add(go); }
				foreach (Component c in go.m_Components)
					if (!(c is Transform) && !c.m_Registered) { c.m_Registered = true; s_Components.Add(c); }
			}
			foreach (GameObject go in list)
			{
				if (!go.activeInHierarchy || go.m_Destroyed) continue;
				foreach (Component c in go.m_Components.ToArray()) AwakeEnable(c);
			}
		}

		internal static void MakeAsset(GameObject root)
		{
			var list = new List<GameObject>();
			Collect(root, list);
			foreach (GameObject go in list) go.m_IsAsset = true;
		}

		internal static void ComponentAdded(Component c)
		{
			c.m_Registered = true;
			s_Components.Add(c);
			if (c.m_GameObject.activeInHierarchy) AwakeEnable(c);
		}

		static void AwakeEnable(Component c)
		{
			if (c is Transform || c.m_Destroyed) return;
			if (!c.m_Awoken)
			{
				c.m_Awoken = true;
				CallMessage(c, "Awake", null);
			}
			if (c.m_Destroyed || !c.m_GameObject.activeInHierarchy || !c.IsEnabled) return;
			if (!c.m_EnableCalled)
			{
				c.m_EnableCalled = true;
				CallMessage(c, "OnEnable", null);
			}
			if (!c.m_Started && !c.m_StartQueued && !c.m_Destroyed)
			{
				c.m_StartQueued = true;
				s_PendingStart.Add(c);
			}
		}

		static void Disable(Component c, bool stopCoroutines)
		{
			if (c.m_EnableCalled)
			{
				c.m_EnableCalled = false;
				CallMessage(c, "OnDisable", null);
			}
			if (stopCoroutines && c is MonoBehaviour mb) StopCoroutines(mb, x => true);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b.m_Enabled) AwakeEnable(b);
			else Disable(b, false);
		}

		internal static void HierarchyActiveChanged(GameObject root, bool active)
		{
			Visit(root, root, active);
		}

		static void Visit(GameObject go, GameObject root, bool active)
		{
			// Going inactive, a child that an OnDisable above it switched off still gets its own OnDisable.
			if (go != root && !go.m_ActiveSelf && active) return;
			foreach (Component c in go.m_Components.ToArray())
			{
				if (active) { if (go.activeInHierarchy) AwakeEnable(c); }
				else Disable(c, true);
			}
			foreach (Transform t in go.transform.m_Children.ToArray()) Visit(t.gameObject, root, active);
		}

		static void RunPendingStarts()
		{
			while (s_PendingStart.Count > 0)
			{
				Component[] batch = s_PendingStart.ToArray();
				s_PendingStart.Clear();
				foreach (Component c in batch)
				{
					c.m_StartQueued = false;
					if (c.m_Destroyed || c.m_Started || !c.m_GameObject.IsLive) continue;
					if (!c.m_GameObject.activeInHierarchy || !c.IsEnabled) continue;
					c.m_Started = true;
					CallMessage(c, "Start", null);
				}
			}
		}

		/// The update messages go only to enabled, started components; the app messages to every live one.
		internal static void SendToAll(string message, object arg, bool startedOnly)
		{
			foreach (Component c in LiveComponents())
			{
				if (startedOnly && (!c.IsEnabled || !c.m_Started)) continue;
				CallMessage(c, message, arg);
			}
		}

		// ================= messages by reflection =================

		static readonly Type[] s_StopTypes = { typeof(MonoBehaviour), typeof(Behaviour), typeof(Component), typeof(Object), typeof(object) };

		internal static MethodInfo FindMethod(Type type, string name)
		{
			var key = (type, name);
			if (s_Methods.TryGetValue(key, out MethodInfo m)) return m;
			m = null;
			for (Type t = type; t != null && Array.IndexOf(s_StopTypes, t) < 0 && m == null; t = t.BaseType)
			{
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (mi.Name != name || mi.IsGenericMethodDefinition || mi.GetParameters().Length > 1) continue;
					if (m == null || mi.GetParameters().Length == 0) m = mi; // a parameterless overload first, as Invoke needs
				}
			}
			s_Methods[key] = m;
			return m;
		}

		/// Calls a message if the component has it; an IEnumerator result runs as a coroutine.
		internal static bool CallMessage(Component c, string name, object arg)
		{
			MethodInfo m = FindMethod(c.GetType(), name);
			if (m == null) return false;
			object r = Call(c, m, arg);
			// Any message that returns an IEnumerator starts a coroutine here; Unity accepts this
			// only for some messages such as Start, and reports an error for Awake or Update.
			if (r is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e, null);
			return true;
		}

		internal static object CallByName(Component c, string name, out bool found)
		{
			MethodInfo m = FindMethod(c.GetType(), name);
			found = m != null;
			return found ? Call(c, m, null) : null;
		}

		internal static object Call(object target, MethodInfo m, object arg)
		{
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				if (arg == null && pt.IsValueType) arg = Activator.CreateInstance(pt);
				args = new[] { arg };
			}
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException ?? e);
				return null;
			}
			catch (ArgumentException e)
			{
				LogException(e);
				return null;
			}
		}

		internal static void LogException(Exception e)
		{
			Exceptions.Add(e);
			Debug.LogException(e);
		}

		// ================= Invoke =================

		internal static void AddInvoke(MonoBehaviour owner, string name, float delay)
		{
			s_Invokes.Add(new InvokeEntry { owner = owner, name = name, time = Time.s_Time + delay });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string name)
		{
			foreach (InvokeEntry e in s_Invokes)
				if (e.owner == (object)owner && (name == null || e.name == name)) e.done = true;
			s_Invokes.RemoveAll(x => x.done);
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in s_Invokes.ToArray())
			{
				if (e.done) continue;
				if (e.owner.m_Destroyed) { e.done = true; continue; }
				if (e.time > Time.s_Time + 1e-6) continue;
				e.done = true;
				MethodInfo m = FindMethod(e.owner.GetType(), e.name);
				if (m == null || m.GetParameters().Length != 0)
				{
					Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.name + " couldn't be called.");
					continue;
				}
				Call(e.owner, m, null);
			}
			s_Invokes.RemoveAll(x => x.done);
		}

		// ================= coroutines =================

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			GameObject go = owner.m_GameObject;
			if (owner.m_Destroyed || go == null || !go.IsLive || !go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + (go != null ? go.name : "") + "' is inactive!");
				return null;
			}
			var c = new Coroutine(owner, routine, methodName);
			c.m_LastFrame = Time.s_FrameCount;
			s_Coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in s_Coroutines)
				if (!c.m_Done && c.m_Owner == (object)owner && match(c)) c.m_Done = true;
		}

		static void Step(Coroutine c)
		{
			while (!c.m_Done)
			{
				IEnumerator top = c.m_Stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e)
				{
					LogException(e);
					Finish(c);
					return;
				}
				if (c.m_Done) return;
				if (!moved)
				{
					c.m_Stack.Pop();
					if (c.m_Stack.Count == 0) { Finish(c); return; }
					continue;
				}
				object y = top.Current;
				c.m_Wait = null;
				// WaitUntil/WaitWhile are first checked on the next pass, after Update, as in Unity.
				if (y is CustomYieldInstruction custom) { c.m_Stack.Push(custom); return; }
				if (y is IEnumerator nested) { c.m_Stack.Push(nested); continue; }
				if (y is Coroutine sub)
				{
					if (sub.m_Done) continue;
					c.m_Wait = sub;
					return;
				}
				if (y is WaitForSeconds w)
				{
					c.m_Wait = w;
					c.m_WaitUntil = Time.s_Time + w.m_Seconds;
					return;
				}
				if (y is WaitForEndOfFrame) c.m_Wait = y;
				return;
			}
		}

		static void Finish(Coroutine c)
		{
			c.m_Done = true;
			foreach (Coroutine w in s_Coroutines.ToArray())
			{
				if (!w.m_Done && w.m_Wait == c)
				{
					w.m_Wait = null;
					w.m_LastFrame = Time.s_FrameCount;
					Step(w);
				}
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (c.m_Done) continue;
				MonoBehaviour o = c.m_Owner;
				if (o.m_Destroyed || !o.m_GameObject.IsLive || !o.m_GameObject.activeInHierarchy) { c.m_Done = true; continue; }
				bool eof = c.m_Wait is WaitForEndOfFrame;
				if (eof != endOfFrame) continue;
				if (!eof)
				{
					if (c.m_LastFrame >= Time.s_FrameCount) continue;
					if (c.m_Wait is Coroutine) continue;
					if (c.m_Wait is WaitForSeconds && Time.s_Time + 1e-6 < c.m_WaitUntil) continue;
				}
				c.m_LastFrame = Time.s_FrameCount;
				Step(c);
			}
			s_Coroutines.RemoveAll(x => x.m_Done);
		}

		// ================= destroy =================

		internal static void ScheduleDestroy(Object obj)
		{
			if (!s_PendingDestroy.Contains(obj)) s_PendingDestroy.Add(obj);
		}

		static void RunDestroys()
		{
			while (s_PendingDestroy.Count > 0)
			{
				Object[] batch = s_PendingDestroy.ToArray();
				s_PendingDestroy.Clear();
				foreach (Object o in batch) DestroyNow(o);
			}
			Compact();
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed) return;
			if (obj is GameObject go)
			{
				var list = new List<GameObject>();
				Collect(go, list);
				bool live = go.IsLive;
				if (live)
				{
					foreach (GameObject g in list)
						foreach (Component c in g.m_Components.ToArray()) Disable(c, true);
					foreach (GameObject g in list)
						foreach (Component c in g.m_Components.ToArray())
							if (c.m_Awoken && !c.m_Destroyed) { c.m_Awoken = false; CallMessage(c, "OnDestroy", null); }
				}
				if (go.m_Destroyed) return;
				Transform parent = go.transform.m_Parent;
				if (parent != null) parent.m_Children.Remove(go.transform);
				go.transform.m_Parent = null;
				foreach (GameObject g in list)
				{
					g.m_Destroyed = true;
					foreach (Component c in g.m_Components)
					{
						c.m_Destroyed = true;
						if (c is MonoBehaviour mb) CancelInvoke(mb, null);
					}
				}
			}
			else if (obj is Component comp)
			{
				if (comp is Transform)
				{
					Debug.LogError("Destroying the transform component is not allowed.");
					return;
				}
				if (comp.m_GameObject != null && comp.m_GameObject.IsLive)
				{
					Disable(comp, true);
					if (comp.m_Awoken) { comp.m_Awoken = false; CallMessage(comp, "OnDestroy", null); }
				}
				comp.m_Destroyed = true;
				comp.m_GameObject?.m_Components.Remove(comp);
				if (comp is MonoBehaviour mb) CancelInvoke(mb, null);
			}
			else
			{
				obj.m_Destroyed = true;
			}
		}

		/// Scene change: destroys every root object that is not DontDestroyOnLoad.
		internal static void UnloadScene()
		{
			foreach (GameObject go in SceneObjects())
				if (go.transform.m_Parent == null && !go.m_DontDestroyOnLoad) DestroyNow(go);
			Compact();
		}

		static void Compact()
		{
			s_Objects.RemoveAll(go => { if (go.IsLive) return false; go.m_Registered = false; return true; });
			s_Components.RemoveAll(c => { if (!c.m_Destroyed && c.m_GameObject.IsLive) return false; c.m_Registered = false; return true; });
		}

		internal static bool InFrame { get { return s_InFrame; } }

		internal static IEnumerable<Component> LiveComponents()
		{
			foreach (Component c in s_Components.ToArray())
				if (!c.m_Destroyed && c.m_GameObject.IsLive && c.m_GameObject.activeInHierarchy) yield return c;
		}
	}
}
