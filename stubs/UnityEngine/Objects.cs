// Stand-in for the Unity engine (UnityEngine): objects, components, transforms and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal int id = ++Player.nextId;
		internal bool destroyed;
		public virtual string name { get; set; } = "";

		/// <summary>
		/// Unlike Unity, which copies any object, this stub rebuilds the object by running its
		/// Player.Prefab builder again, and throws for anything made another way.
		/// </summary>
		public static Object Instantiate(Object original) { return Player.Clone(original, null, default); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Player.Clone(original, position, rotation); }
		public static void Destroy(Object obj)
		{
			if (obj is not null)
				Player.toDestroy.Add(obj);
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type)
		{
			foreach (var g in Player.live)
			{
				if (!g.activeInHierarchy || g.destroyed)
					continue;
				if (type.IsInstanceOfType(g))
					return g;
				var c = g.comps.FirstOrDefault(type.IsInstanceOfType);
				if (c != null)
					return c;
			}
			return null;
		}
		/// <summary>
		/// Unity applies this only to root objects and warns otherwise; this stub walks up and
		/// keeps the whole root instead.
		/// </summary>
		public static void DontDestroyOnLoad(Object obj)
		{
			var t = (obj as GameObject ?? ((Component)obj).gameObject).transform;
			while (t.parent != null)
				t = t.parent;
			t.gameObject.keep = true;
		}

		static bool Alive(Object o) { return o is not null && !o.destroyed; }
		public static implicit operator bool(Object o) { return Alive(o); }
		public static bool operator ==(Object a, Object b) { return Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true; }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return id; }
	}

	public class GameObject : Object
	{
		internal List<Component> comps = new List<Component>();
		internal bool live = Player.prefabDepth == 0, keep;
		internal Func<GameObject> builder;
		public string tag = "Untagged";
		public Transform transform;
		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			comps.Add(transform);
			if (live)
			{
				Player.live.Add(this);
				if (Player.buildDepth > 0)
					Player.pendingAwake.Add(this);
			}
		}

		/// <summary>
		/// Unlike Unity, no OnEnable or OnDisable is called; activating only runs Awake on
		/// components that never had it.
		/// </summary>
		public void SetActive(bool value)
		{
			if (activeSelf == value)
				return;
			bool was = activeInHierarchy;
			activeSelf = value;
			if (value && !was && live && Player.buildDepth == 0)
				Player.Activate(this);
		}

		public T AddComponent<T>() where T : Component
		{
			var c = (T)Activator.CreateInstance(typeof(T));
			c.gameObject = this;
			comps.Add(c);
			if (live && Player.buildDepth == 0 && activeInHierarchy)
				Player.Awaken(c);
			return c;
		}
		public T GetComponent<T>() { return comps.OfType<T>().FirstOrDefault(); }
		public T GetComponentInChildren<T>()
		{
			if (!activeInHierarchy)
				return default;
			foreach (var c in comps)
				if (c is T t)
					return t;
			foreach (var ch in transform.children)
			{
				var r = ch.gameObject.GetComponentInChildren<T>();
				if (r is not null)
					return r;
			}
			return default;
		}
		/// <summary>
		/// Inactive children are included here, while Unity's default overload skips them.
		/// </summary>
		public T[] GetComponentsInChildren<T>() { return All().SelectMany(g => g.comps).OfType<T>().ToArray(); }
		internal IEnumerable<GameObject> All() { return transform.children.SelectMany(c => c.gameObject.All()).Prepend(this); }
	}

	public class Component : Object
	{
		public GameObject gameObject;
		internal bool awoken;
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
		internal virtual void OnAwake() { }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		internal override void OnAwake() { Player.Call(this, "Awake"); }
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var c = new Coroutine { owner = this, routine = routine, frame = Player.frameCount };
			c.Step();
			if (!c.done)
				Player.routines.Add(c);
			return c;
		}
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine((IEnumerator)Player.Call(this, methodName)); }
	}

	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform>();
		Transform up;
		public Vector3 localPosition;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		/// <summary>
		/// Position ignores the parents' rotation and scale, which Unity applies, and SetParent
		/// keeps only the world position, not rotation or scale.
		/// </summary>
		public Vector3 position
		{
			get { return up == null ? localPosition : up.position + localPosition; }
			set { localPosition = up == null ? value : value - up.position; }
		}
		public Transform parent { get { return up; } set { SetParent(value); } }
		public Transform FindChild(string name) { return children.FirstOrDefault(c => c.name == name); }
		public void SetParent(Transform parent, bool worldPositionStays = true)
		{
			var p = position;
			up?.children.Remove(this);
			up = parent;
			parent?.children.Add(this);
			if (worldPositionStays)
				position = p;
		}
		internal Vector3 Scale()
		{
			var s = up == null ? Vector3.one : up.Scale();
			return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
		}
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal double until;
		internal int frame;
		internal bool done;

		internal bool Ready()
		{
			switch (wait)
			{
				case WaitForSeconds _: return Player.time >= until;
				case WWW w: return w.isDone;
				case Coroutine c: return c.done;
				default: return true;
			}
		}
		internal void Step()
		{
			if (!Player.Catch(routine.MoveNext, false))
			{
				done = true;
				return;
			}
			wait = routine.Current;
			if (wait is WaitForSeconds s)
				until = Player.time + s.seconds;
		}
	}

	public class MultilineAttribute : Attribute
	{
		public MultilineAttribute() { }
		public MultilineAttribute(int lines) { }
	}
	public class SerializeField : Attribute { }
}
