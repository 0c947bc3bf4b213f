// Stand-in for the Unity player: scenes, prefabs, the frame loop and the commands of the running game.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class Player
	{
		public static List<string> Output = new List<string>();
		internal static int nextId, prefabDepth, buildDepth, frameCount, slider, sliderCount;
		internal static List<GameObject> live = new List<GameObject>(), pendingAwake = new List<GameObject>();
		internal static List<Object> toDestroy = new List<Object>();
		internal static List<Coroutine> routines = new List<Coroutine>();
		internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
		internal static string pendingScene, guiPress;
		internal static double time, last;
		internal static float deltaTime, sliderValue;
		internal static bool press, held, wasHeld, guiHit, paused;
		internal static Vector3 pointer, mouse;
		internal static List<string> gui = new List<string>(), lastGui = new List<string>();
		static Stopwatch clock = Stopwatch.StartNew();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		public static void Print(string line)
		{
			Console.WriteLine(line);
			Output.Add(line);
		}

		public static void Reset()
		{
			foreach (var g in live.Where(g => g.transform.parent == null).ToList())
				Kill(g);
			Output.Clear();
			live = new List<GameObject>();
			pendingAwake = new List<GameObject>();
			toDestroy = new List<Object>();
			routines = new List<Coroutine>();
			scenes = new Dictionary<string, Action>();
			resources = new Dictionary<string, Object>();
			pendingScene = guiPress = null;
			prefabDepth = buildDepth = frameCount = slider = 0;
			time = 0;
			deltaTime = 0;
			last = clock.Elapsed.TotalSeconds;
			press = held = wasHeld = paused = false;
			pointer = mouse = Vector3.zero;
			gui = new List<string>();
			lastGui = new List<string>();
			PlayerPrefs.prefs = null;
			Application.targetFrameRate = -1;
			Random.rng = new System.Random();
		}

		public static void Scene(string name, Action build) { scenes[name] = build; }

		public static void LoadScene(string name)
		{
			foreach (var g in live.Where(g => g.transform.parent == null && !g.keep).ToList())
				Kill(g);
			Print("[scene] " + name);
			Build(scenes[name]);
		}

		public static GameObject Prefab(Func<GameObject> build)
		{
			prefabDepth++;
			var root = build();
			prefabDepth--;
			root.builder = build;
			return root;
		}

		public static void Resource(string path, Object asset) { resources[path] = asset; }

		internal static Object Clone(Object original, Vector3? position, Quaternion rotation)
		{
			var g = original as GameObject ?? ((Component)original).gameObject;
			if (g.builder == null)
				throw new InvalidOperationException(g.name + " was not made by Player.Prefab");
			GameObject copy = null;
			Build(() =>
			{
				copy = g.builder();
				copy.builder = g.builder;
				if (position != null)
				{
					copy.transform.position = position.Value;
					copy.transform.rotation = rotation;
				}
			});
			return original is Component c ? copy.comps[g.comps.IndexOf(c)] : copy;
		}

		static void Build(Action build)
		{
			buildDepth++;
			build();
			if (--buildDepth > 0)
				return;
			var list = pendingAwake;
			pendingAwake = new List<GameObject>();
			foreach (var g in list)
				if (!g.destroyed && g.activeInHierarchy)
					foreach (var c in g.comps.ToList())
						Awaken(c);
		}

		internal static void Awaken(Component c)
		{
			if (c.awoken || c.destroyed)
				return;
			c.awoken = true;
			c.OnAwake();
		}

		internal static void Activate(GameObject g)
		{
			foreach (var c in g.comps.ToList())
				Awaken(c);
			foreach (var ch in g.transform.children.ToList())
				if (ch.gameObject.activeSelf)
					Activate(ch.gameObject);
		}

		static void Kill(Object o)
		{
			if (o.destroyed)
				return;
			if (o is GameObject g)
			{
				foreach (var ch in g.transform.children.ToList())
					Kill(ch.gameObject);
				foreach (var c in g.comps)
					Gone(c);
				live.Remove(g);
				g.transform.SetParent(null, false);
			}
			else if (o is Component c && !(c is Transform))
			{
				Gone(c);
				c.gameObject.comps.Remove(c);
			}
			o.destroyed = true;
		}

		static void Gone(Component c)
		{
			// Unity calls OnDisable before OnDestroy on an enabled, active behaviour; this stub
			// calls only OnDestroy.
			if (c.awoken && c is MonoBehaviour)
				Call(c, "OnDestroy");
			c.destroyed = true;
		}

		internal static object Call(Component c, string name, params object[] args)
		{
			var key = (c.GetType(), name);
			if (!methods.TryGetValue(key, out var m))
			{
				const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
				for (var t = key.Item1; m == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
					m = t.GetMethods(all).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
				methods[key] = m;
			}
			return Catch(() => m?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null), null);
		}

		// Like the Unity player, an exception thrown by the game is logged and the loop goes on.
		internal static T Catch<T>(Func<T> call, T onError)
		{
			try
			{
				return call();
			}
			catch (Exception e)
			{
				Debug.LogError(e.GetType().Name + ": " + e.Message.Replace("\n", " "));
				return onError;
			}
		}

		static IEnumerable<MonoBehaviour> Behaviours() { return live.Where(g => g.activeInHierarchy).SelectMany(g => g.comps).OfType<MonoBehaviour>(); }
		static bool Runs(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

		public static void Frame()
		{
			frameCount++;
			double now = clock.Elapsed.TotalSeconds;
			// Unity caps Time.deltaTime at maximumDeltaTime, a third of a second by default; this
			// player caps its step at 0.1 seconds.
			deltaTime = (float)Math.Min(now - last, 0.1);
			last = now;
			time += deltaTime;
			wasHeld = held;
			held = press;
			mouse = pointer;
			List<MonoBehaviour> todo;
			while ((todo = Behaviours().Where(b => b.awoken && !b.started && b.enabled).ToList()).Count > 0)
				foreach (var b in todo)
					if (!b.started && Runs(b))
					{
						b.started = true;
						if (Call(b, "Start") is IEnumerator e)
							b.StartCoroutine(e);
					}
			foreach (var b in Behaviours().Where(b => b.started).ToList())
				if (Runs(b))
					Call(b, "Update");
			foreach (var c in routines.ToList())
				if (c.done || c.frame == frameCount)
					continue;
				else if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
					c.done = true;
				else if (c.Ready())
					c.Step();
			routines.RemoveAll(c => c.done);
			gui = new List<string>();
			sliderCount = 0;
			// Unity may call OnGUI several times a frame, once per GUI event; here it runs once
			// per frame, after the coroutines.
			foreach (var b in Behaviours().Where(b => b.started).ToList())
				if (Runs(b))
					Call(b, "OnGUI");
			lastGui = gui;
			var dead = toDestroy;
			toDestroy = new List<Object>();
			foreach (var o in dead)
				Kill(o);
			if (pendingScene != null)
			{
				var s = pendingScene;
				pendingScene = null;
				LoadScene(s);
			}
			double rest = 1 / 60.0 - (clock.Elapsed.TotalSeconds - now);
			if (rest > 0)
				Thread.Sleep(TimeSpan.FromSeconds(rest));
		}

		public static void Wait(float seconds)
		{
			double end = time + seconds;
			while (time < end)
				Frame();
		}

		internal static bool GuiButton(string label)
		{
			gui.Add("button " + label);
			if (guiPress == null || guiHit || !label.StartsWith(guiPress))
				return false;
			return guiHit = true;
		}

		internal static float GuiSlider(float value) { return ++sliderCount == slider ? sliderValue : value; }

		static void Tap(Vector3 at)
		{
			press = true;
			pointer = at;
			Frame();
			press = false;
			Frame();
		}

		static bool Nums(string[] a, int count, out float[] f)
		{
			f = new float[count];
			if (a.Length != count + 1)
				return false;
			for (int i = 0; i < count; i++)
				if (!float.TryParse(a[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out f[i]))
					return false;
			return true;
		}

		static GameObject Named(string name, bool button)
		{
			return live.FirstOrDefault(g => g.name == name && g.activeInHierarchy && (!button || g.GetComponent<UI.Button>() != null));
		}

		public static bool Execute(string line)
		{
			var a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (a.Length == 0)
				return true;
			string rest = line.Trim().Substring(a[0].Length).Trim();
			float[] f;
			if (paused && new[] { "tap", "drag", "click", "gui", "slider", "pause" }.Contains(a[0]))
			{
				Print("[paused] the app is paused: " + a[0] + " does nothing until resume");
				return true;
			}
			switch (a[0])
			{
				case "wait" when Nums(a, 1, out f) && paused:
					Thread.Sleep(TimeSpan.FromSeconds(f[0]));
					break;
				case "wait" when Nums(a, 1, out f):
					Wait(f[0]);
					break;
				case "tap" when Nums(a, 2, out f):
					Tap(new Vector3(f[0], f[1]));
					break;
				case "tap" when rest != "":
					var g = Named(rest, false);
					if (g == null)
						Print("[tap] no object " + rest);
					else
						Tap(Camera.main.WorldToScreenPoint(g.transform.position));
					break;
				case "drag" when Nums(a, 4, out f):
					Vector3 from = new Vector3(f[0], f[1]), to = new Vector3(f[2], f[3]);
					press = true;
					pointer = from;
					Frame();
					for (int i = 1; i <= 10; i++)
					{
						pointer = Vector3.Lerp(from, to, i / 10f);
						Frame();
					}
					press = false;
					Frame();
					break;
				case "click" when rest != "":
					var b = Named(rest, true)?.GetComponent<UI.Button>();
					if (b == null)
						Print("[click] no button " + rest);
					else if (!b.interactable)
						Print("[click] " + rest + " is not interactable");
					else
					{
						Catch(() => { b.onClick.Invoke(); return 0; }, 0);
						Frame();
					}
					break;
				case "gui" when rest != "":
					guiPress = rest;
					guiHit = false;
					Frame();
					guiPress = null;
					if (!guiHit)
						Print("[gui] no button " + rest);
					break;
				case "slider" when Nums(a, 2, out f) && f[0] >= 1:
					slider = (int)f[0];
					sliderValue = f[1];
					Frame();
					slider = 0;
					break;
				case "pause":
				case "resume":
					paused = a[0] == "pause";
					foreach (var m in Behaviours().ToList())
						Call(m, "OnApplicationPause", paused);
					if (!paused)
						Frame();
					break;
				case "show":
					foreach (var r in live.Where(o => o.transform.parent == null).ToList())
						Show(r.transform, "");
					foreach (var l in lastGui)
						Print("[show] gui " + l);
					break;
				case "quit":
					PlayerPrefs.Save();
					return false;
				default:
					Print("[error] unknown or malformed command: " + line.Trim());
					break;
			}
			return true;
		}

		static string N(float v) { return v.ToString("0.##", CultureInfo.InvariantCulture); }

		static void Show(Transform t, string indent)
		{
			var g = t.gameObject;
			string s = indent + g.name + " (" + N(t.position.x) + ", " + N(t.position.y) + ")";
			if (!g.activeSelf)
				s += " (inactive)";
			var text = g.GetComponent<UI.Text>();
			if (text != null)
				s += " text=\"" + text.text?.Replace("\n", "\\n") + "\"";
			var button = g.GetComponent<UI.Button>();
			if (button != null)
				s += " interactable=" + (button.interactable ? "true" : "false");
			var image = g.GetComponent<UI.Image>();
			if (image != null)
				s += " fill=" + N(image.fillAmount);
			var sprite = g.GetComponent<SpriteRenderer>()?.sprite ?? image?.sprite;
			if (sprite != null)
				s += " sprite=" + sprite.name;
			Print("[show] " + s);
			foreach (var c in t.children)
				Show(c, indent + "  ");
		}

		public static void Run(TextReader input)
		{
			string line;
			while ((line = input.ReadLine()) != null && Execute(line))
			{
			}
			PlayerPrefs.Save();
		}
	}
}
