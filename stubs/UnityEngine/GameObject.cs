// Stand-in for Unity's GameObject (not Unity): components, active state, tag, layer, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_DontDestroyOnLoad;
		// A prefab or other asset: not part of the scene, gets no messages.
		internal bool m_IsAsset;
		internal bool m_Registered;
		string m_Tag = "Untagged";

		public Transform transform { get; private set; }
		/// <summary>
		/// Any value is kept here; Unity accepts only layers 0 to 31 and logs an error for others.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is stored here; Unity throws for a tag that is not defined in the project.
		/// </summary>
		public string tag { get { return m_Tag; } set { m_Tag = value; } }
		public GameObject gameObject { get { return this; } }

		public GameObject(string name) : this(name, true)
		{
			EngineLoop.Activate(this);
		}

		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (Type t in components)
			{
				if (t == typeof(RectTransform)) ReplaceTransform(new RectTransform());
				else if (t != typeof(Transform)) AddComponentInternal(t, false);
			}
			EngineLoop.Activate(this);
		}

		// Made detached: not yet in the scene (see EngineLoop.Activate).
		internal GameObject(string name, bool detached)
		{
			this.name = name;
			m_IsAsset = true;
			AttachComponent(new Transform());
		}

		internal bool IsLive { get { return !m_IsAsset && !m_Destroyed; } }

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (!m_ActiveSelf) return false;
				Transform p = transform.m_Parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			bool now = activeInHierarchy;
			if (IsLive && was != now) EngineLoop.HierarchyActiveChanged(this, now);
		}

		/// <summary>
		/// An undefined tag just compares unequal here; Unity also reports that the tag is not
		/// defined.
		/// </summary>
		public bool CompareTag(string tag) { return m_Tag == tag; }

		// ---- components ----

		internal void AttachComponent(Component c)
		{
			c.m_GameObject = this;
			if (c is Transform t) transform = t;
			m_Components.Add(c);
		}

		internal void ReplaceTransform(Transform nt)
		{
			Transform old = transform;
			old.CopyLocalTo(nt);
			nt.m_Parent = old.m_Parent;
			if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = nt;
			nt.m_Children.AddRange(old.m_Children);
			foreach (Transform c in nt.m_Children) c.m_Parent = nt;
			old.m_Children.Clear();
			nt.m_GameObject = this;
			m_Components[m_Components.IndexOf(old)] = nt;
			transform = nt;
			old.m_Destroyed = true;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			return AddComponentInternal(componentType, IsLive);
		}

		Component AddComponentInternal(Type type, bool live)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type == typeof(RectTransform) && !(transform is RectTransform)) ReplaceTransform(new RectTransform());
				return transform;
			}
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(rc.m_Type0) == null) AddComponentInternal(rc.m_Type0, live);
			}
			var c = (Component)CreateLike(type);
			AttachComponent(c);
			if (c is Collider col) col.FitToMesh();
			if (live) EngineLoop.ComponentAdded(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components)
				if (c is T t) return t;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (Component c in m_Components)
				if (c is T t) list.Add(t);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			var list = new List<T>();
			Collect(this, false, list, true);
			return list.Count > 0 ? list[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			Collect(this, includeInactive, list, false);
			return list.ToArray();
		}

		static bool Collect<T>(GameObject go, bool includeInactive, List<T> list, bool firstOnly)
		{
			if (includeInactive || go.activeInHierarchy)
			{
				foreach (Component c in go.m_Components)
				{
					if (c is T t)
					{
						list.Add(t);
						if (firstOnly) return true;
					}
				}
			}
			foreach (Transform child in go.transform.m_Children.ToArray())
				if (Collect(child.gameObject, includeInactive, list, firstOnly) && firstOnly) return true;
			return false;
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.m_Parent)
			{
				if (!t.gameObject.activeInHierarchy) continue;
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		// ---- find ----

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string path = name.TrimStart('/');
				int slash = path.IndexOf('/');
				string first = slash < 0 ? path : path.Substring(0, slash);
				foreach (GameObject go in EngineLoop.SceneObjects())
				{
					if (go.transform.m_Parent != null || go.name != first) continue;
					Transform t = slash < 0 ? go.transform : go.transform.Find(path.Substring(slash + 1));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			foreach (GameObject go in EngineLoop.SceneObjects())
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			// A tag that is not defined gives null here, unlike Unity, which throws.
			foreach (GameObject go in EngineLoop.SceneObjects())
				if (go.m_Tag == tag && go.activeInHierarchy) return go;
			return null;
		}
	}
}
