// The player: does Unity's part and no more. Boots the first scene, runs frames and reads commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Player
{
	public static class GamePlayer
	{
		static readonly Assembly Game = typeof(GameManager).Assembly;
		static readonly Assembly Engine = typeof(MonoBehaviour).Assembly;
		static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

		public static bool Quit { get; private set; }

		/// <summary>
		/// A fresh start, as launching the app: the engine is cleared, the game's statics are set back
		/// to their initial values (a new process would have them so), the save folder is set, the
		/// scenes are registered and the first scene is loaded.
		/// </summary>
		public static void Boot(string saveDir)
		{
			Quit = false;
			EngineLoop.Reset();
			ResetGameStatics();
			Directory.CreateDirectory(saveDir);
			Application.persistentDataPath = Path.GetFullPath(saveDir);
			// The native plugin's settings asset: the store id is the game's package name (RateUsBar names it).
			VoxelBusters.NativePlugins.NPSettings.Application.StoreIdentifier = "com.telbetor.gravityswitch";

			Prefabs.Build();
			Scenes.Register();
			SceneManager.LoadScene(Scenes.Loading);
		}

		static List<KeyValuePair<FieldInfo, object>> initialStatics;

		/// <summary>
		/// Puts every static field of the game's code back to the value its initializer gave it (taken
		/// once, at the first boot, before any game code ran); lists and arrays are copied.
		/// </summary>
		static void ResetGameStatics()
		{
			if (initialStatics == null)
			{
				initialStatics = new List<KeyValuePair<FieldInfo, object>>();
				foreach (Type t in Game.GetTypes())
				{
					if (t.IsGenericTypeDefinition) continue;
					RuntimeHelpers.RunClassConstructor(t.TypeHandle);
					foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (!f.IsLiteral && !f.IsInitOnly) initialStatics.Add(new KeyValuePair<FieldInfo, object>(f, Copy(f.GetValue(null))));
					}
				}
			}
			foreach (var entry in initialStatics)
			{
				entry.Key.SetValue(null, Copy(entry.Value));
			}
		}

		static object Copy(object value)
		{
			if (value is Array array) return array.Clone();
			Type t = value?.GetType();
			if (t != null && t.IsGenericType && value is IEnumerable && t.Namespace == "System.Collections.Generic")
				return Activator.CreateInstance(t, value);
			return value;
		}

		/// <summary>Runs one command line and returns what it printed.</summary>
		public static string Execute(string line)
		{
			line = (line ?? "").Trim();
			if (line.Length == 0 || line.StartsWith("#")) return "";
			string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			string cmd = parts[0].ToLowerInvariant();
			string[] args = parts.Skip(1).ToArray();
			try
			{
				switch (cmd)
				{
					case "wait": EngineLoop.Run(float.Parse(args[0], Inv)); return "";
					case "call": return Call(args[0], args.Skip(1).ToArray());
					case "get": return Get(args[0]);
					case "set": Set(args[0], args[1]); return "";
					case "drag": Drag(float.Parse(args[0], Inv)); return "";
					case "scroll": Drag(0, float.Parse(args[1], Inv), Find(args[0]).GetComponent<ScrollRect>()); return "";
					case "tap": Tap(); return "";
					case "press": Press(string.Join(" ", args)); return "";
					case "slide": Slide(string.Join(" ", args.Take(args.Length - 1)), float.Parse(args.Last(), Inv)); return "";
					case "key": Key((KeyCode)Convert(args[0], typeof(KeyCode))); return "";
					case "pause": EngineLoop.SetPaused(true); return "";
					case "resume": EngineLoop.SetPaused(false); return "";
					case "answer": return NPBinding.AnswerDialog(string.Join(" ", args)) ? "" : "no open dialog has the button " + string.Join(" ", args) + "\n";
					case "screen": return Screen();
					case "quit": EngineLoop.Quit(); PlayerPrefs.Save(); Quit = true; return "";
					default: return "unknown command: " + cmd + "\n";
				}
			}
			catch (Exception e)
			{
				if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
				return "error: " + e.GetType().Name + ": " + e.Message + "\n";
			}
		}

		// ---------------------------------------------------------------- input

		static readonly Vector2 Centre = new Vector2(540, 960);

		/// <summary>A one-finger drag of (dx, dy) pixels over ten frames; a list under the finger takes it as
		/// its drag (begin, drag, end) and is let go; step gets the part of the way gone before each move.</summary>
		static void Drag(float dx, float dy = 0, ScrollRect list = null, Action<float> step = null)
		{
			const int steps = 10;
			PointerEventData e = new PointerEventData(EventSystem.current) { position = Centre, delta = new Vector2(dx, dy) / steps };
			Input.SetTouch(TouchPhase.Began, Centre);
			list?.OnBeginDrag(e);
			EngineLoop.Frame();
			for (int i = 1; i <= steps; i++)
			{
				step?.Invoke((float)i / steps);
				e.position = Centre + new Vector2(dx, dy) * i / steps;
				Input.SetTouch(TouchPhase.Moved, e.position);
				list?.OnDrag(e);
				EngineLoop.Frame();
			}
			Input.SetTouch(TouchPhase.Ended, e.position);
			list?.OnEndDrag(e);
			EngineLoop.Frame();
			Input.ClearTouch();
		}

		static void Tap()
		{
			Input.SetTouch(TouchPhase.Began, Centre);
			EngineLoop.Frame();
			Input.SetTouch(TouchPhase.Ended, Centre);
			EngineLoop.Frame();
			Input.ClearTouch();
		}

		/// <summary>The active object at the path (as `screen` shows paths); "Name#N" takes the Nth active child of that name
		/// in the scene's order (as `screen` lists them), counting from 0.</summary>
		static GameObject Find(string path)
		{
			Transform[] all = Object.FindObjectsOfType<Transform>();
			Transform found = null;
			foreach (string part in path.Split('/'))
			{
				int hash = part.LastIndexOf('#');
				string name = hash < 0 ? part : part.Substring(0, hash);
				found = all.Where(t => t.parent == found && t.name == name && t.gameObject.activeInHierarchy).ElementAtOrDefault(hash < 0 ? 0 : int.Parse(part.Substring(hash + 1), Inv));
				if (found == null) throw new ArgumentException("no active object " + path);
			}
			return found.gameObject;
		}

		/// <summary>A tap on the active button or toggle at the path.</summary>
		static void Press(string path)
		{
			Selectable control = Find(path).GetComponent<Selectable>();
			// The finger selects it going down (a frame sees the touch) and clicks it coming up.
			control.OnPointerDown(null);
			Tap();
			((IPointerClickHandler)control).OnPointerClick(null);
		}

		/// <summary>A finger moving the slider at the path to the value, over the frames of a drag.</summary>
		static void Slide(string path, float value)
		{
			Slider slider = Find(path).GetComponent<Slider>();
			float from = slider.value;
			slider.OnPointerDown(null);
			Drag(0, step: part => slider.value = from + (value - from) * part);
		}

		/// <summary>The key held for one frame (down in it, up in the next).</summary>
		static void Key(KeyCode key)
		{
			Input.SetKey(key, true);
			EngineLoop.Frame();
			Input.SetKey(key, false);
			EngineLoop.Frame();
		}

		// ---------------------------------------------------------------- screen

		/// <summary>Every active UI Text by its object's path.</summary>
		static string Screen()
		{
			StringBuilder sb = new StringBuilder();
			foreach (Text t in Object.FindObjectsOfType<Text>())
			{
				if (!t.isActiveAndEnabled) continue;
				sb.Append(Kit.PathOf(t.transform)).Append(": ").Append((t.text ?? "").Replace("\n", "\\n")).Append('\n');
			}
			return sb.ToString();
		}

		// ---------------------------------------------------------------- call / get

		static Type FindType(string name)
		{
			Type t = Game.GetType(name) ?? Game.GetTypes().FirstOrDefault(x => x.Name == name)
				?? Engine.GetTypes().FirstOrDefault(x => x.Name == name || x.FullName == name);
			if (t == null) throw new ArgumentException("no type " + name);
			return t;
		}

		/// <summary>"[Object/]Type[#N].member" split into the object name (or null), the type, the index
		/// among the live objects carrying it (or -1) and the member.</summary>
		static void Split(string spec, out string objectName, out Type type, out int index, out string member)
		{
			objectName = null;
			index = -1;
			int slash = spec.LastIndexOf('/');
			if (slash >= 0)
			{
				objectName = spec.Substring(0, slash);
				spec = spec.Substring(slash + 1);
			}
			int dot = spec.IndexOf('.');
			if (dot < 0) throw new ArgumentException("expected Type.member: " + spec);
			string typeName = spec.Substring(0, dot);
			int hash = typeName.IndexOf('#');
			if (hash >= 0)
			{
				index = int.Parse(typeName.Substring(hash + 1), Inv);
				typeName = typeName.Substring(0, hash);
			}
			type = FindType(typeName);
			member = spec.Substring(dot + 1);
		}

		/// <summary>The live (active) component of the type; by object name or path, or by its index in the
		/// scene's order (index >= 0), when several carry it.</summary>
		static Object Live(Type type, string objectName, int index)
		{
			MethodInfo find = typeof(Object).GetMethod("FindObjectsOfType", Type.EmptyTypes).MakeGenericMethod(type);
			Object[] all = ((Array)find.Invoke(null, null)).Cast<Object>().ToArray();
			if (objectName != null)
			{
				all = all.Where(o => o is Component c && (c.gameObject.name == objectName || Kit.PathOf(c.transform).EndsWith(objectName))).ToArray();
			}
			if (all.Length == 0) throw new ArgumentException("no live " + type.Name + (objectName != null ? " on " + objectName : ""));
			if (index >= 0)
			{
				if (index >= all.Length) throw new ArgumentException("only " + all.Length + " objects carry " + type.Name);
				return all[index];
			}
			if (all.Length > 1) throw new ArgumentException(all.Length + " objects carry " + type.Name + ": " + string.Join(", ", all.Select(o => ((Component)o).gameObject.name)) + " (use Object/Type.method or Type#N.method)");
			return all[0];
		}

		/// <summary>What only a paid purchase unlocks (IAPPurchaser); no command may do it.</summary>
		static readonly string[] PaidOnly = { "GameManager.unlockPremium", "CharacterSelectionManager.unlockPremiumCharacters", "TrailMaterialSpawner.unlockPremiumTrails",
			"ScreenManager.showPremiumReward", "PremiumMembershipReward.claimReward" };

		static string Call(string spec, string[] args)
		{
			Split(spec, out string objectName, out Type type, out int index, out string name);
			MethodInfo m = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
				.Where(x => x.Name == name && x.GetParameters().Length >= args.Length && x.GetParameters().Skip(args.Length).All(p => p.IsOptional))
				.OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			if (m == null) throw new ArgumentException("no public method " + type.Name + "." + name + " taking " + args.Length + " arguments");
			if (PaidOnly.Contains(type.Name + "." + name)) throw new ArgumentException(spec + " is done by the store's paid answer alone");
			ParameterInfo[] ps = m.GetParameters();
			object[] values = new object[ps.Length];
			for (int i = 0; i < ps.Length; i++)
			{
				values[i] = i < args.Length ? Convert(args[i], ps[i].ParameterType) : ps[i].DefaultValue;
			}
			object target = m.IsStatic ? null : Live(type, objectName, index);
			object result = m.Invoke(target, values);
			if (result is IEnumerator routine && target is MonoBehaviour mb)
			{
				mb.StartCoroutine(routine);
				return "";
			}
			return m.ReturnType == typeof(void) ? "" : Show(result) + "\n";
		}

		static string Get(string spec)
		{
			Split(spec, out string objectName, out Type type, out int index, out string path);
			string[] names = path.Split('.');
			object value = null;
			MemberInfo first = Member(type, names[0]);
			bool isStatic = first is FieldInfo f0 ? f0.IsStatic : ((PropertyInfo)first).GetGetMethod(true).IsStatic;
			value = Read(first, isStatic ? null : Live(type, objectName, index));
			for (int i = 1; i < names.Length; i++)
			{
				if (value == null) throw new NullReferenceException(string.Join(".", names.Take(i)) + " is null");
				value = Read(Member(value.GetType(), names[i]), value);
			}
			return Show(value) + "\n";
		}

		/// <summary>
		/// Sets a serialized field of a live component of the game's own code, as the inspector would (e.g.
		/// `set GameManager.alwaysShowRevive true`); statics, properties and the stand-ins' switches are not settings.
		/// </summary>
		static void Set(string spec, string text)
		{
			Split(spec, out string objectName, out Type type, out int index, out string name);
			FieldInfo f = type.GetField(name, BindingFlags.Public | BindingFlags.Instance);
			if (type.Assembly != Game || f == null) throw new ArgumentException("set takes a public field of a game component, not " + spec);
			f.SetValue(Live(type, objectName, index), Convert(text, f.FieldType));
		}

		static MemberInfo Member(Type type, string name)
		{
			const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;
			MemberInfo m = (MemberInfo)type.GetField(name, all) ?? type.GetProperty(name, all);
			if (m == null) throw new ArgumentException("no member " + type.Name + "." + name);
			return m;
		}

		static object Read(MemberInfo m, object target)
		{
			return m is FieldInfo f ? f.GetValue(target) : ((PropertyInfo)m).GetValue(target);
		}

		static string Show(object value)
		{
			if (value == null) return "null";
			if (value is string s) return s;
			if (value is Object o) return o.ToString();
			if (value is IFormattable fmt) return fmt.ToString(null, Inv);
			if (value is IEnumerable list) return "[" + string.Join(", ", list.Cast<object>().Select(Show)) + "]";
			return value.ToString();
		}

		static object Convert(string text, Type type)
		{
			if (type == typeof(string)) return text;
			if (type.IsEnum) return Enum.Parse(type, text, true);
			if (type == typeof(bool)) return bool.Parse(text);
			return System.Convert.ChangeType(text, type, Inv);
		}
	}
}
