// Stand-in for Unity's ScriptableObject (not Unity): a data asset; CreateInstance sends Awake and OnEnable.
using System.Reflection;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			var so = (T)CreateLike(typeof(T));
			so.name = "";
			Send(so, "Awake");
			Send(so, "OnEnable");
			return so;
		}

		static void Send(ScriptableObject so, string message)
		{
			MethodInfo m = EngineLoop.FindMethod(so.GetType(), message);
			if (m != null) EngineLoop.Call(so, m, null);
		}
	}
}
