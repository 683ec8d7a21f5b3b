// Stand-in for Unity's UnityEngine.Object (not Unity): names, Unity's null semantics for destroyed
// objects, Instantiate (deep copy of a hierarchy), Destroy, DontDestroyOnLoad, FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string m_Name = "";
		internal bool m_Destroyed;
		static int s_NextId;
		readonly int m_InstanceId = ++s_NextId;

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName() { return m_Name; }
		internal virtual void SetName(string value) { m_Name = value; }

		public int GetInstanceID() { return m_InstanceId; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (ReferenceEquals(o, null) && other != null) return false;
			return this == o;
		}
		public override int GetHashCode() { return m_InstanceId; }

		static bool IsAlive(Object o) { return !o.m_Destroyed; }

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = ReferenceEquals(x, null), yNull = ReferenceEquals(y, null);
			if (xNull && yNull) return true;
			if (yNull) return !IsAlive(x);
			if (xNull) return !IsAlive(y);
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && IsAlive(o); }

		// ---- Destroy ----

		public static void Destroy(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
			EngineLoop.ScheduleDestroy(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
			EngineLoop.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (ReferenceEquals(go, null) && target is Component c) go = c.gameObject;
			if (ReferenceEquals(go, null)) return;
			if (go.transform.parent != null)
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			go.m_DontDestroyOnLoad = true;
		}

		// ---- Find ----

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (Object o in EngineLoop.FindLive(typeof(T))) return (T)o;
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var list = new List<T>();
			foreach (Object o in EngineLoop.FindLive(typeof(T))) list.Add((T)o);
			return list.ToArray();
		}


		// ---- Instantiate ----

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Clone(original, null, false, null, null);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Clone(original, parent, false, null, null);
		}

		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			return (T)Clone(original, parent, worldPositionStays, null, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Clone(original, null, false, position, rotation);
		}

		static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject;
			if (ReferenceEquals(srcGo, null) && original is Component comp) srcGo = comp.gameObject;
			if (ReferenceEquals(srcGo, null))
			{
				// A plain asset (ScriptableObject, Material, ...): copy its fields.
				Object copy = (Object)CreateLike(original.GetType());
				CopyFields(original, copy, new Dictionary<Object, Object>());
				copy.m_Name = original.m_Name + "(Clone)";
				return copy;
			}

			var map = new Dictionary<Object, Object>();
			GameObject root = CopyHierarchy(srcGo, map);
			foreach (var pair in map)
			{
				if (pair.Key is Component sc && !(sc is Transform))
					CopyFields(sc, pair.Value, map);
			}
			root.name = srcGo.name + "(Clone)";
			Transform rt = root.transform, st = srcGo.transform;
			if (position.HasValue)
			{
				rt.SetParent(parent, false);
				rt.position = position.Value;
				rt.rotation = rotation.Value;
			}
			else if (parent != null && worldPositionStays)
			{
				// Only position and rotation are restored after parenting, so the copy keeps the
				// original's local scale; Unity keeps the world scale as well, as SetParent with
				// worldPositionStays does.
				Vector3 p = st.position; Quaternion r = st.rotation;
				rt.SetParent(parent, false);
				rt.position = p;
				rt.rotation = r;
			}
			else
			{
				rt.SetParent(parent, false);
			}
			EngineLoop.Activate(root);
			return original is Component c2 ? map[c2] : root;
		}

		static GameObject CopyHierarchy(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, true);
			go.tag = src.tag;
			go.layer = src.layer;
			go.m_ActiveSelf = src.m_ActiveSelf;
			map[src] = go;
			foreach (Component sc in src.m_Components)
			{
				Component dc;
				if (sc is Transform)
				{
					if (sc is RectTransform && !(go.transform is RectTransform)) go.ReplaceTransform(new RectTransform());
					dc = go.transform;
					((Transform)sc).CopyLocalTo((Transform)dc);
				}
				else
				{
					dc = (Component)CreateLike(sc.GetType());
					go.AttachComponent(dc);
					if (sc is Behaviour sb) ((Behaviour)dc).m_Enabled = sb.m_Enabled;
				}
				map[sc] = dc;
			}
			foreach (Transform child in src.transform.m_Children)
			{
				GameObject cc = CopyHierarchy(child.gameObject, map);
				cc.transform.SetParent(go.transform, false);
			}
			return go;
		}

		internal static object CreateLike(Type t)
		{
			return Activator.CreateInstance(t, true);
		}

		static readonly Type[] s_EngineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour) };

		// Copies the fields the way Unity's serializer does: values, structs, arrays, lists and
		// [Serializable] classes are copied; references to objects inside the copied hierarchy point
		// at the copies, other object references are shared. Other reference types (dictionaries,
		// delegates, ...) keep the value the new instance got from its constructor.
		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != null && Array.IndexOf(s_EngineBases, t) < 0; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Private fields without [SerializeField] and [NonSerialized] fields are
					// copied too; Unity's Instantiate copies only serialized fields, so those keep
					// the values the new instance was constructed with.
					if (!IsCopyable(f.FieldType)) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
				}
			}
		}

		static bool IsCopyable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t.IsValueType) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return IsCopyable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsCopyable(t.GetGenericArguments()[0]);
			if (t == typeof(object)) return false;
			return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			// A null array, list or [Serializable] class field stays null in the copy; Unity's
			// serializer turns such fields into an empty array, an empty list or a new instance.
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out Object c) ? c : o;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
			if (depth > 10) return v;
			if (t.IsArray)
			{
				var a = (Array)v;
				var na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var l = (IList)v;
				var nl = (IList)Activator.CreateInstance(t);
				foreach (object e in l) nl.Add(CopyValue(e, map, depth + 1));
				return nl;
			}
			if (t.IsValueType)
			{
				if (t.Namespace == "UnityEngine") return v;
				object boxed = v;
				CopyObjectFields(v, boxed, map, depth);
				return boxed;
			}
			if (!IsCopyable(t)) return v;
			object copy = CreateLike(t);
			CopyObjectFields(v, copy, map, depth);
			return copy;
		}

		static Delegate CopyDelegate(Delegate d, Dictionary<Object, Object> map)
		{
			if (d.Target is Object o && map.TryGetValue(o, out Object c)) return Delegate.CreateDelegate(d.GetType(), c, d.Method);
			return d;
		}

		static void CopyObjectFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = src.GetType(); t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
			{
				// UnityEvent listeners stand for the ones set in the editor: copied, pointing at the copies.
				bool events = t.Namespace == "UnityEngine.Events";
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (events && f.FieldType == typeof(List<Delegate>))
					{
						var list = (List<Delegate>)f.GetValue(dst);
						list.Clear();
						foreach (Delegate d in (List<Delegate>)f.GetValue(src)) list.Add(CopyDelegate(d, map));
						continue;
					}
					if (!IsCopyable(f.FieldType)) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map, depth + 1));
				}
			}
		}
	}
}
