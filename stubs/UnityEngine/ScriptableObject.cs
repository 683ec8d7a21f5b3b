// Stand-in for Unity's ScriptableObject (not Unity): a data asset; CreateInstance sends Awake and OnEnable.
using System;
using System.Reflection;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			var so = (T)Activator.CreateInstance(typeof(T), true);
			so.name = "";
			Send(so, "Awake");
			Send(so, "OnEnable");
			return so;
		}

		static void Send(ScriptableObject so, string message)
		{
			for (Type t = so.GetType(); t != null && t != typeof(ScriptableObject); t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m == null) continue;
				try { m.Invoke(so, null); }
				catch (TargetInvocationException e) { EngineLoop.LogException(e.InnerException ?? e); }
				return;
			}
		}
	}
}
