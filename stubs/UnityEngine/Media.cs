// Stand-in for the Unity engine (UnityEngine): sprites, sound, animation, camera, 2D colliders and WWW, without a renderer.
using System;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public class Texture2D : Object
	{
		public int width, height;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, name = texture.name }; }
	}

	public class AudioClip : Object { }

	public class Renderer : Component
	{
		public string sortingLayerName = "Default";
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}

	public class Canvas : Behaviour
	{
		public string sortingLayerName = "Default";
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1, pitch = 1;
		/// <summary>
		/// Stays true until Stop; in Unity it turns false when a non-looping clip ends.
		/// </summary>
		public bool isPlaying { get; private set; }
		public void Play()
		{
			if (clip == null)
				return;
			Player.Print("[bgm] " + clip.name);
			isPlaying = true;
		}
		public void Stop()
		{
			if (isPlaying)
				Player.Print("[bgm] stop");
			isPlaying = false;
		}
		public void PlayOneShot(AudioClip clip, float volume = 1)
		{
			if (clip != null)
				Player.Print("[se] " + clip.name);
		}
	}

	public class Animation : Behaviour
	{
		public float length = 1f;
		public bool playAutomatically = true;
		double startedAt = double.NaN;
		public bool isPlaying { get { return Player.time - startedAt < length; } }
		public void Play() { startedAt = Player.time; }
		internal override void OnAwake()
		{
			if (playAutomatically)
				Play();
		}
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// With no camera this stub creates one and ignores tags; Unity returns null when no camera
		/// is tagged MainCamera.
		/// </summary>
		public static Camera main { get { return FindObjectOfType<Camera>() ?? new GameObject("Main Camera").AddComponent<Camera>(); } }
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			// Fixed 100 pixels per unit around the screen centre; Unity uses the camera's
			// projection.
			return new Vector3((p.x - Screen.width / 2) / 100f, (p.y - Screen.height / 2) / 100f, p.z) + transform.position;
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			p = p - transform.position;
			return new Vector3(p.x * 100 + Screen.width / 2, p.y * 100 + Screen.height / 2, p.z);
		}
	}

	public class Collider2D : Behaviour
	{
		internal virtual bool Hit(Vector3 p, Vector3 scale) { return false; }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		internal override bool Hit(Vector3 p, Vector3 s) { return Math.Abs(p.x) <= Math.Abs(size.x * s.x) / 2 && Math.Abs(p.y) <= Math.Abs(size.y * s.y) / 2; }
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal override bool Hit(Vector3 p, Vector3 s) { return p.magnitude <= radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
	}

	public static class Physics2D
	{
		/// <summary>
		/// Direction is ignored: this tests only whether origin lies inside a collider, whereas
		/// Unity casts along the ray.
		/// </summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			Collider2D best = null;
			foreach (var g in Player.live)
				if (g.activeInHierarchy)
					foreach (var c in g.comps)
					{
						var t = c.transform;
						if (c is Collider2D k && k.enabled && k.Hit(new Vector3(origin.x - t.position.x, origin.y - t.position.y), t.Scale())
							&& (best == null || t.position.z < best.transform.position.z || t.position.z == best.transform.position.z && k.id > best.id))
							best = k;
					}
			return new RaycastHit2D { collider = best };
		}
	}

	public class WWW
	{
		static readonly HttpClient http = new HttpClient();
		volatile bool done;
		public bool isDone { get { return done; } }
		byte[] bytes = new byte[0];
		public string error { get; private set; }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public Texture2D texture
		{
			get
			{
				var b = bytes;
				if (b.Length < 24 || b[1] != 'P' || b[2] != 'N' || b[3] != 'G' || Encoding.ASCII.GetString(b, 12, 4) != "IHDR")
					return null;
				return new Texture2D(b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23]);
			}
		}

		public WWW(string url) { Fetch(url); }

		async void Fetch(string url)
		{
			try
			{
				using var r = await http.GetAsync(url);
				bytes = await r.Content.ReadAsByteArrayAsync();
				if (!r.IsSuccessStatusCode)
					error = (int)r.StatusCode + " " + r.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e.Message;
			}
			done = true;
		}
	}
}
