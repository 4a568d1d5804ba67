// Stand-in for the Unity engine (namespace UnityEngine): only the members the scripts and the host call, and a plain frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }
		/// <summary>
		/// Any non-null object converts to true here; in Unity a destroyed object also converts to
		/// false.
		/// </summary>
		public static implicit operator bool (Object o) => o is not null;
		public static Object FindObjectOfType (Type type) => PlayerLoop.Live<Object> ().FirstOrDefault (type.IsInstanceOfType);
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T> () => gameObject.GetComponent<T> ();
		public T GetComponentInParent<T> () where T : Component => GetComponent<T> () ?? transform.parent?.GetComponentInParent<T> ();
	}

	public class Transform : Component
	{
		Transform up;
		internal List<Transform> children = new ();
		public Transform parent { get => up; set { up?.children.Remove (this); up = value; up?.children.Add (this); } }
		public void SetAsLastSibling () => parent = up;
	}

	public class GameObject : Object
	{
		internal List<Component> components = new ();
		public Transform transform;
		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy => activeSelf && (transform.parent?.gameObject.activeInHierarchy ?? true);

		public GameObject (string name)
		{
			this.name = name;
			transform = AddComponent<Transform> ();
			PlayerLoop.scene.Add (this);
		}

		public void SetActive (bool value) => activeSelf = value;
		public T AddComponent<T> () where T : Component => (T)Add (typeof (T));
		public T GetComponent<T> () => components.OfType<T> ().FirstOrDefault ();
		public T[] GetComponentsInChildren<T> (bool includeInactive) => Tree ().Where (g => includeInactive || g.activeInHierarchy).SelectMany (g => g.components.OfType<T> ()).ToArray ();
		public static GameObject Find (string name) => PlayerLoop.scene.FirstOrDefault (g => g.activeInHierarchy && g.name == name);
		IEnumerable<GameObject> Tree () => transform.children.SelectMany (t => t.gameObject.Tree ()).Prepend (this);

		Component Add (Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes (typeof (RequireComponent), true))
				if (!components.Any (r.type.IsInstanceOfType))
					Add (r.type);
			var c = (Component)Activator.CreateInstance (type);
			c.gameObject = this;
			components.Add (c);
			return c;
		}
	}

	public class MonoBehaviour : Component
	{
		internal List<IEnumerator> routines = new ();
		internal bool started;
		public void StartCoroutine (IEnumerator routine)
		{
			// The first step runs at once and each later step once per Frame, ignoring what the
			// routine yields; Unity waits on yielded instructions such as WaitForSeconds.
			if (routine.MoveNext ())
				routines.Add (routine);
		}
	}

	public class Animator : Component
	{
		Dictionary<int, bool> bools = new ();
		string state = "Closed";
		public static int StringToHash (string name) => name.GetHashCode ();
		public void SetBool (int id, bool value) => bools[id] = value;
		public bool GetBool (int id) => bools.GetValueOrDefault (id);
		/// <summary>
		/// Always false in this stub, so transitions finish instantly; Unity reports true while a
		/// transition plays.
		/// </summary>
		public bool IsInTransition (int layer) => false;
		public AnimatorStateInfo GetCurrentAnimatorStateInfo (int layer) => new (state);
		internal void Play () => state = GetBool (StringToHash ("Open")) ? "Open" : "Closed";
	}

	public record struct AnimatorStateInfo (string state)
	{
		public bool IsName (string name) => name == state;
	}

	public class Camera : Component { }
	public class Texture : Object { }
	public class Texture2D : Texture { }
	public class WaitForEndOfFrame { }
	public record struct Color (float r, float g, float b, float a);
	public enum KeyCode { Escape }

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent (Type type) : Attribute
	{
		public Type type = type;
	}

	public class HeaderAttribute (string header) : Attribute { }

	public class WWW
	{
		public Texture2D texture;
		/// <summary>
		/// Downloads synchronously inside the constructor, unlike Unity's WWW, which loads in the
		/// background until isDone.
		/// </summary>
		public WWW (string url)
		{
			try {
				if (new System.Net.WebClient ().DownloadData (url) is [0x89, 0x50, 0x4E, 0x47, ..] or [0xFF, 0xD8, 0xFF, ..])
					texture = new Texture2D { name = url };
			} catch (Exception e) {
				Debug.Log ("WWW " + url + ": " + e.Message);
			}
		}
	}

	public static class Debug
	{
		public static void Log (object message) => Console.WriteLine (message);
	}

	public static class AudioListener
	{
		public static bool pause;
	}

	public static class Time
	{
		public static float timeScale = 1;
		/// <summary>
		/// Fixed at a tenth of a second per frame here; Unity measures the real frame time.
		/// </summary>
		public const float unscaledDeltaTime = 0.1f;
		public static float deltaTime => unscaledDeltaTime * timeScale;
	}

	public static class Input
	{
		public static HashSet<string> down = new (), up = new ();
		public static bool GetKeyUp (KeyCode key) => up.Contains (key.ToString ());
		public static bool GetButtonDown (string name) => down.Contains (name);
		public static bool GetButtonUp (string name) => up.Contains (name);
	}

	public static class PlayerPrefs
	{
		public static Dictionary<string, object> data = new ();
		public static bool HasKey (string key) => data.ContainsKey (key);
		public static int GetInt (string key) => data.GetValueOrDefault (key) is int i ? i : 0;
		public static string GetString (string key) => data.GetValueOrDefault (key) as string ?? "";
		public static void SetInt (string key, int value) => data[key] = value;
		public static void SetFloat (string key, float value) => data[key] = value;
		public static void SetString (string key, string value) => data[key] = value;
	}

	public static class Application
	{
		public static bool quit;
		public static int loadedLevel, pending = -1;
		public static void OpenURL (string url) => Console.WriteLine ("OpenURL " + url);
		public static void Quit () { Console.WriteLine ("Quit"); quit = true; }
		public static void LoadLevel (string name) => pending = Array.IndexOf (PlayerLoop.levels, name);
		public static void LoadLevel (int index) => pending = index;
	}

	public static class PlayerLoop
	{
		public static string[] levels;
		public static Action<string> build;
		public static List<GameObject> scene = new ();

		internal static List<T> Live<T> () => scene.Where (g => g.activeInHierarchy).SelectMany (g => g.components).OfType<T> ().ToList ();
		static object Call (MonoBehaviour b, string method) => b.GetType ().GetMethod (method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)?.Invoke (b, null);

		public static void Load (int index)
		{
			scene.Clear ();
			Application.loadedLevel = index;
			Console.WriteLine ("Loaded " + levels[index]);
			build (levels[index]);
			// All Awake calls run before any OnEnable; Unity calls OnEnable right after each
			// object's own Awake.
			foreach (var method in new[] { "Awake", "OnEnable" })
				foreach (var b in Live<MonoBehaviour> ())
					Call (b, method);
		}

		public static void Frame ()
		{
			var steps = Live<MonoBehaviour> ().SelectMany (b => b.routines.Select (r => (b, r))).ToList ();
			foreach (var b in Live<MonoBehaviour> ().Where (b => !b.started)) {
				b.started = true;
				if (Call (b, "Start") is IEnumerator routine)
					b.StartCoroutine (routine);
			}
			foreach (var b in Live<MonoBehaviour> ())
				Call (b, "Update");
			foreach (var (b, r) in steps)
				if (!r.MoveNext ())
					b.routines.Remove (r);
			foreach (var a in Live<Animator> ())
				a.Play ();
			Input.down.Clear ();
			Input.up.Clear ();
			if (Application.pending >= 0) {
				Load (Application.pending);
				Application.pending = -1;
				Frame ();
			}
		}
	}
}
