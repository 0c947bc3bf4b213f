// Stand-in for the Unity engine (UnityEngine): math types, time, input, GUI, resources, prefs and the application.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) : this(x, y, 0) { }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return a * d; }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Vector3 v && v == this; }
		public override int GetHashCode() { return HashCode.Combine(x, y, z); }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * Mathf.Clamp01(t); }
		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			var d = target - current;
			float m = d.magnitude;
			return m <= maxDistanceDelta || m == 0 ? target : current + d / m * maxDistanceDelta;
		}
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public static Quaternion identity { get { return new Quaternion { w = 1 }; } }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color(1, 1, 1, 1); } }
	}

	public static class Time
	{
		public static float deltaTime { get { return Player.deltaTime; } }
	}

	public static class Random
	{
		internal static System.Random rng = new System.Random();
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		public static float Range(float min, float max) { return min + (max - min) * value; }
		public static float value { get { return rng.Next(16777217) / 16777216f; } }
	}

	public static class Mathf
	{
		public static int Min(int a, int b) { return Math.Min(a, b); }
		public static float Min(float a, float b) { return Math.Min(a, b); }
		public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
		public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
		public static float Clamp01(float v) { return Clamp(v, 0f, 1f); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
	}

	public static class Debug
	{
		public static void Log(object message) { Player.Print("[log] " + message); }
		public static void LogError(object message) { Player.Print("[log] error: " + message); }
	}

	public static class Application
	{
		public static int targetFrameRate = -1;
		public static void LoadLevel(string name) { Player.pendingScene = name; }
		public static void OpenURL(string url) { Player.Print("[url] " + url); }
	}

	public static class QualitySettings
	{
		public static int vSyncCount;
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 640 by 1136 here; Unity returns the real window or display size.
		/// </summary>
		public static int width { get { return 640; } }
		public static int height { get { return 1136; } }
	}

	public static class Input
	{
		public static Vector3 mousePosition { get { return Player.mouse; } }
		/// <summary>
		/// Only button 0 is ever reported; Unity also reports the right and middle buttons (1 and
		/// 2).
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && Player.held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && Player.held && !Player.wasHeld; }
	}

	public static class GUI
	{
		/// <summary>
		/// The rect is ignored; Player decides the press from the text alone, where Unity draws and
		/// hit-tests the rect.
		/// </summary>
		public static bool Button(Rect position, string text) { return Player.GuiButton(text); }
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return Mathf.Clamp(Player.GuiSlider(value), leftValue, rightValue); }
		public static void Label(Rect position, string text) { Player.gui.Add("label " + text); }
	}

	public static class Resources
	{
		public static Object Load(string path) { return Player.resources.GetValueOrDefault(path); }
		public static T Load<T>(string path) where T : Object
		{
			// A missing Sprite or AudioClip path yields a new empty object named after its last
			// path segment; Unity returns null for a missing resource.
			if (!Player.resources.ContainsKey(path) && (typeof(T) == typeof(Sprite) || typeof(T) == typeof(AudioClip)))
			{
				var o = (T)Activator.CreateInstance(typeof(T));
				o.name = path.Split('/').Last();
				Player.resources[path] = o;
			}
			return Load(path) as T;
		}
	}

	public static class PlayerPrefs
	{
		internal static Dictionary<string, object> prefs;

		/// <summary>
		/// Prefs live in a tab-separated text file, not the platform store Unity uses.
		/// </summary>
		static string File { get { return Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? Path.Combine(Path.GetTempPath(), "tapgame-playerprefs.txt"); } }

		static Dictionary<string, object> All
		{
			get
			{
				if (prefs != null)
					return prefs;
				prefs = new Dictionary<string, object>();
				if (System.IO.File.Exists(File))
					foreach (var line in System.IO.File.ReadAllLines(File))
					{
						var p = line.Split('\t');
						string v = Uri.UnescapeDataString(p[2]);
						var c = CultureInfo.InvariantCulture;
						prefs[Uri.UnescapeDataString(p[1])] = p[0] == "i" ? int.Parse(v, c) : v;
					}
				return prefs;
			}
		}

		static T Get<T>(string key, T defaultValue) { return All.TryGetValue(key, out var v) && v is T t ? t : defaultValue; }
		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { All[key] = value; }
		public static void SetString(string key, string value) { All[key] = value; }
		public static bool HasKey(string key) { return All.ContainsKey(key); }
		public static void DeleteAll() { All.Clear(); }

		/// <summary>
		/// Nothing is written until Save is called; Unity also saves PlayerPrefs on application
		/// quit.
		/// </summary>
		public static void Save()
		{
			if (prefs == null)
				return;
			System.IO.File.WriteAllLines(File, prefs.Select(p =>
			{
				string type = p.Value is int ? "i" : "s";
				string v = Convert.ToString(p.Value, CultureInfo.InvariantCulture);
				return type + "\t" + Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(v);
			}));
		}
	}
}
