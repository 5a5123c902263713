// Stand-in for the Unity engine's player loop: levels, the frame loop (one frame = 0.02 s of game
// time), messages, coroutines, destruction, and the console device that replaces the keyboard,
// mouse and screen (commands read from standard input, `show` prints the screen).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<GameObject> prefabs = new List<GameObject>();
		internal static List<Object> toDestroy = new List<Object>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		internal static bool prefabMode, building;
		internal static int frameCount;
		static readonly Dictionary<int, (string name, Action build)> levels = new Dictionary<int, (string, Action)>();
		internal static int loadedLevel = -1;
		internal static string loadedLevelName = string.Empty;
		static int? pendingLevel;
		static bool inFrame;
		public static bool quit;
		public static TextWriter Out = Console.Out;

		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static readonly HashSet<string> buttons = new HashSet<string>();
		internal static HashSet<string> keysDown = new HashSet<string>(), keysNext = new HashSet<string>();
		internal static HashSet<int> mouseDown = new HashSet<int>(), mouseNext = new HashSet<int>();
		internal static Vector3 mousePosition;
		internal static List<string> guiDrawn = new List<string>(), guiLast = new List<string>();

		/// <summary>Starts a fresh engine: no objects, levels or input, time 0.</summary>
		public static void Reset()
		{
			Network.Shutdown();
			objects = new List<GameObject>();
			prefabs = new List<GameObject>();
			toDestroy = new List<Object>();
			coroutines = new List<Coroutine>();
			levels.Clear();
			axes.Clear();
			buttons.Clear();
			keysDown.Clear(); keysNext.Clear(); mouseDown.Clear(); mouseNext.Clear();
			guiDrawn = new List<string>(); guiLast = new List<string>();
			frameCount = 0;
			logged.Clear();
			loadedLevel = -1;
			loadedLevelName = string.Empty;
			pendingLevel = null;
			quit = inFrame = building = prefabMode = false;
			// The generator is seeded with a fixed 1 so that runs repeat. Unity seeds its
			// generator with a random value at startup.
			Random.rng = new System.Random(1);
		}

		public static void RegisterLevel(int index, string name, Action build) => levels[index] = (name, build);

		/// <summary>Builds an object kept out of the scene, as a prefab asset is.</summary>
		public static GameObject Prefab(Func<GameObject> build)
		{
			prefabMode = true;
			try
			{
				var prefab = build();
				prefabs.Add(prefab);
				return prefab;
			}
			finally { prefabMode = false; }
		}

		/// <summary>Builds scene objects the way a scene is loaded: fields first, then Awake.</summary>
		public static void Build(Action build)
		{
			int first = objects.Count;
			building = true;
			try { build(); } finally { building = false; }
			foreach (var o in objects.Skip(first).ToList()) AwakeTree(o);
		}

		internal static void LoadLevel(int index)
		{
			if (inFrame) pendingLevel = index;
			else DoLoad(index);
		}

		internal static void LoadLevel(string name) => LoadLevel(levels.First(l => l.Value.name == name).Key);

		static void DoLoad(int index)
		{
			pendingLevel = null;
			foreach (var o in objects.ToList())
				if (!Root(o).keep) DestroyNow(o);
			loadedLevel = index;
			loadedLevelName = levels[index].name;
			Build(levels[index].build);
			Broadcast("OnLevelWasLoaded", index);
		}

		static GameObject Root(GameObject o) => o.transform.parent_ == null ? o : Root(o.transform.parent_.gameObject);

		internal static void AwakeTree(GameObject go)
		{
			if (building || go.prefab || !go.activeInHierarchy) return;
			foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
				if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
			foreach (var c in go.transform.children.ToList()) AwakeTree(c.gameObject);
		}

		static IEnumerable<MonoBehaviour> Behaviours() => objects.ToList().SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
		static bool Live(MonoBehaviour b) => !b.destroyed && b.awoken && b.enabled && b.go.activeInHierarchy;

		public static void Frames(int n)
		{
			for (int i = 0; i < n && !quit; i++) Frame();
		}

		static void Frame()
		{
			inFrame = true;
			frameCount++;
			keysDown = keysNext; keysNext = new HashSet<string>();
			mouseDown = mouseNext; mouseNext = new HashSet<int>();
			Network.Poll();
			var list = Behaviours();
			foreach (var b in list)
				if (Live(b) && !b.started) { b.started = true; Call(b, "Start"); }
			// FixedUpdate runs exactly once per frame here, after every pending Start. Unity runs
			// it once for each whole fixed step in the elapsed time, which can be none or several
			// in one frame.
			foreach (var b in list) if (Live(b) && b.started) Call(b, "FixedUpdate");
			foreach (var b in list) if (Live(b) && b.started) Call(b, "Update");
			foreach (var c in coroutines.ToList())
				if (c.owner.destroyed || !c.owner.go.activeInHierarchy) coroutines.Remove(c);
				else if (c.Ready()) Step(c);
			foreach (var b in list) if (Live(b) && b.started) Call(b, "LateUpdate");
			guiDrawn = new List<string>();
			GUILayout.areas.Clear();
			// OnGUI is called once per frame into a fresh list, which becomes guiLast for Show.
			// Unity calls OnGUI several times a frame, once per GUI event such as layout and
			// repaint.
			foreach (var b in list) if (Live(b) && b.started) Call(b, "OnGUI");
			guiLast = guiDrawn;
			foreach (var o in toDestroy.ToList()) DestroyNow(o);
			toDestroy.Clear();
			inFrame = false;
			if (pendingLevel.HasValue) DoLoad(pendingLevel.Value);
		}

		static void DestroyNow(Object o)
		{
			if (o is Component c)
			{
				c.destroyed = true;
				c.go.components.Remove(c);
				if (c is Transform) DestroyNow(c.go);
				return;
			}
			var go = (GameObject)o;
			foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
			go.destroyed = true;
			foreach (var comp in go.components) comp.destroyed = true;
			go.transform.parent_?.children.Remove(go.transform);
			objects.Remove(go);
			coroutines.RemoveAll(k => k.owner.go == go);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner, routine = routine };
			Step(c);
			if (!c.done) coroutines.Add(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			try
			{
				c.done = !c.routine.MoveNext();
			}
			catch (Exception e)
			{
				c.done = true;
				LogException(e);
			}
			if (c.done) { coroutines.Remove(c); return; }
			c.current = c.routine.Current;
			c.frame = frameCount;
			if (c.current is WaitForSeconds w) c.resumeAt = Time.time + w.seconds - 1e-4;
		}

		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static MethodInfo Method(Type t, string name, int argc)
		{
			if (methods.TryGetValue((t, name, argc), out var m)) return m;
			var all = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(x => x.Name == name).ToList();
			m = all.FirstOrDefault(x => x.GetParameters().Length == argc) ?? all.FirstOrDefault(x => x.GetParameters().Length == 0);
			return methods[(t, name, argc)] = m;
		}

		/// <summary>Calls a message on one script; an exception is logged and the frame goes on.</summary>
		internal static void Call(MonoBehaviour b, string name, params object[] args)
		{
			var m = Method(b.GetType(), name, args.Length);
			if (m == null) return;
			try
			{
				object r = m.Invoke(b, m.GetParameters().Length == 0 ? null : args);
				if (r is IEnumerator e) StartCoroutine(b, e);
			}
			catch (TargetInvocationException e) { LogException(e.InnerException); }
		}

		internal static void SendMessage(GameObject go, string name, params object[] args)
		{
			foreach (var b in go.components.OfType<MonoBehaviour>().ToList()) if (!b.destroyed) Call(b, name, args);
		}

		internal static void Broadcast(string name, params object[] args)
		{
			foreach (var o in objects.ToList())
				if (!o.destroyed && o.activeInHierarchy) SendMessage(o, name, args);
		}

		static readonly HashSet<string> logged = new HashSet<string>();

		/// <summary>Logs a script's exception, each distinct one once, as Unity's collapsed console.</summary>
		internal static void LogException(Exception e)
		{
			string line = e.GetType().Name + ": " + e.Message + " " + (e.StackTrace?.Split('\n').FirstOrDefault()?.Trim() ?? string.Empty);
			if (logged.Add(line)) Out.WriteLine(line);
		}

		internal static List<FieldInfo> Fields(Type t)
		{
			var list = new List<FieldInfo>();
			for (; t != typeof(Component); t = t.BaseType)
				list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
			return list;
		}

		/// <summary>Reads device commands, one a line, until the input ends or the game quits.</summary>
		public static void Run(TextReader input)
		{
			string line;
			while (!quit && (line = input.ReadLine()) != null) Execute(line);
			Network.Shutdown();
		}

		public static void Execute(string line)
		{
			var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) return;
			string Name() => string.Join(" ", w.Skip(1).Take(w.Length - 2));
			float Num(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
			switch (w[0])
			{
				case "frames": Frames((int)Num(1)); break;
				case "axis": axes[Name()] = Num(w.Length - 1); break;
				case "button": if (Num(w.Length - 1) != 0) buttons.Add(Name()); else buttons.Remove(Name()); break;
				case "key": keysNext.Add(w[1]); break;
				case "mouse": mousePosition = new Vector3(Num(1), Num(2), 0); break;
				case "click": mouseNext.Add((int)Num(1)); break;
				case "show": Out.Write(Show()); break;
				default: Out.WriteLine("unknown command: " + line); break;
			}
		}

		/// <summary>The screen: the last frame's GUI, the GUI elements, and what shows or sounds.</summary>
		public static string Show()
		{
			var s = new StringBuilder();
			s.AppendFormat(CultureInfo.InvariantCulture, "frame {0} time {1:0.00} level {2} {3}\n", frameCount, Time.time, loadedLevel, loadedLevelName);
			foreach (var g in guiLast) s.Append("  gui ").Append(g).Append('\n');
			foreach (var o in objects.Where(o => !o.destroyed && o.activeInHierarchy))
			{
				var parts = new List<string>();
				foreach (var c in o.components)
				{
					if (c is GUIText t && t.enabled) parts.Add("text \"" + t.text.Replace("\n", "\\n") + "\"");
					else if (c is GUITexture x && x.enabled) parts.Add("guitexture " + x.ScreenRect() + " " + Texture.Source(x.texture));
					else if (c is Renderer r) parts.Add("renderer " + (r.enabled ? "on " : "off ") + Texture.Source(r.material.mainTexture));
					else if (c is Light l && l.enabled) parts.Add(string.Format(CultureInfo.InvariantCulture, "light {0} {1:0.##}", l.color, l.intensity));
					else if (c is Camera cam) parts.Add("camera " + (cam.enabled ? "on" : "off"));
					else if (c is AudioSource a && a.isPlaying) parts.Add("playing " + a.clip.source + (a.mute ? " (muted)" : string.Empty));
				}
				if (parts.Count > 0) s.Append("  ").Append(o.name).Append(' ').Append(o.transform.position).Append(": ").Append(string.Join("; ", parts)).Append('\n');
			}
			return s.ToString();
		}
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object current;
		internal int frame;
		internal double resumeAt;
		internal bool done;

		internal bool Ready()
		{
			if (Engine.frameCount <= frame) return false;
			switch (current)
			{
				case WaitForSeconds _: return Time.time >= resumeAt;
				case WWW w: return w.isDone;
				case Coroutine c: return c.done;
				default: return true;
			}
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
