// Stand-in for the game engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement): not the
// engine, only the members that the game's scripts call and that the start in host/ needs. It runs the
// scripts in frames of 1/60 s of game time (Awake, Start, trigger overlaps, Update, Invoke, Destroy,
// scene loads), keeps PlayerPrefs in a text file and prints to the console what a phone would show or do.
// It renders nothing and plays no sound.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Q = System.Numerics.Quaternion;

namespace UnityEngine
{
	/// <summary>The frame loop and scene list that the engine runs; the start drives it.</summary>
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject> ();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour> ();
		static readonly List<(MonoBehaviour target, string method, double due, long order)> invokes = new List<(MonoBehaviour, string, double, long)> ();
		static readonly List<(GameObject target, double due)> destroys = new List<(GameObject, double)> ();
		static readonly List<(string name, Action build)> scenes = new List<(string, Action)> ();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)> ();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo> ();
		static object pendingScene;
		static double now;
		static long order;

		public static string ActiveScene { get; private set; }
		public static bool HasQuit { get; internal set; }
		/// <summary>Every live object, in creation order, children after their parent.</summary>
		public static IEnumerable<GameObject> Objects => objects;

		/// <summary>Forgets every object, scene and pending call, as a new launch of the game does.</summary>
		public static void Reset (int seed)
		{
			objects.Clear (); behaviours.Clear (); invokes.Clear (); destroys.Clear (); scenes.Clear ();
			touching.Clear (); pendingScene = null; now = 0; ActiveScene = null; HasQuit = false;
			Time.timeScale = 1; Input.Clear (); Input.acceleration = Vector3.zero; AudioListener.volume = 1;
			Random.rng = new System.Random (seed);
		}

		public static void AddScene (string name, Action build) => scenes.Add ((name, build));

		public static void LoadScene (object scene)
		{
			pendingScene = null;
			int index = scene is int i ? i : scenes.FindIndex (s => s.name == (string)scene);
			foreach (var root in objects.Where (o => o.transform.parent == null && !o.kept).ToList ())
				Kill (root);
			ActiveScene = scenes [index].name;
			scenes [index].build ();
		}

		public static void Frame ()
		{
			// Each frame is a fixed 1/60 s times timeScale, whatever the real time taken; in
			// Unity, deltaTime follows the real frame time.
			Time.deltaTime = Time.timeScale / 60f;
			now += Time.deltaTime;
			// Awake waits for the next Frame after an object is made or activated. Unity calls it
			// at once, in AddComponent, at scene load or on activation.
			foreach (var b in Live ())
				if (!b.awoken && b.gameObject.activeInHierarchy) {
					b.awoken = true;
					Call (b, "Awake");
				}
			foreach (var b in Live ())
				if (b.awoken && !b.started && b.enabled && b.gameObject.activeInHierarchy) {
					b.started = true;
					Call (b, "Start");
				}
			Triggers ();
			foreach (var b in Live ())
				if (b.started && b.enabled && b.gameObject.activeInHierarchy)
					Call (b, "Update");
			foreach (var call in invokes.Where (c => c.due <= now + 1e-6).OrderBy (c => c.order).ToList ()) {
				invokes.Remove (call);
				if (call.target)
					Call (call.target, call.method);
			}
			foreach (var d in destroys.Where (d => d.due <= now + 1e-6).ToList ()) {
				destroys.Remove (d);
				Kill (d.target);
			}
			if (pendingScene != null)
				LoadScene (pendingScene);
			Input.Clear ();
		}

		static List<MonoBehaviour> Live () => behaviours.Where (b => !b.destroyed).ToList ();

		/// <summary>
		/// Any two overlapping active boxes raise OnTriggerEnter on both, once, when they start
		/// touching. Unity also requires a Rigidbody and a trigger collider, and sends
		/// OnTriggerStay and OnTriggerExit, which are never sent here.
		/// </summary>
		static void Triggers ()
		{
			var colliders = objects.Where (o => o.activeInHierarchy).SelectMany (o => o.components.OfType<Collider> ()).ToList ();
			var overlapping = new HashSet<(Collider, Collider)> ();
			var entered = new List<(Collider, Collider)> ();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
					if (colliders [i].Overlaps (colliders [j])) {
						overlapping.Add ((colliders [i], colliders [j]));
						if (!touching.Contains ((colliders [i], colliders [j])))
							entered.Add ((colliders [i], colliders [j]));
					}
			touching = overlapping;
			foreach (var (a, b) in entered) {
				a.gameObject.SendMessage ("OnTriggerEnter", b);
				b.gameObject.SendMessage ("OnTriggerEnter", a);
			}
		}

		internal static void Call (object target, string method, params object[] args)
		{
			var key = (target.GetType (), method, args.Length);
			if (!methods.TryGetValue (key, out var m))
				methods [key] = m = target.GetType ().GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.FirstOrDefault (x => x.Name == method && x.GetParameters ().Length == args.Length);
			try {
				m?.Invoke (target, args);
			} catch (TargetInvocationException e) {
				Console.WriteLine ("Exception: " + e.InnerException);
			}
		}

		internal static void Invoke (MonoBehaviour target, string method, float seconds) => invokes.Add ((target, method, now + seconds, order++));

		internal static void CancelInvoke (MonoBehaviour target) => invokes.RemoveAll (i => i.target == target);

		internal static void LoadLater (object scene) => pendingScene = scene;

		/// <summary>
		/// Only GameObjects can be destroyed here: a component fails the cast and throws, whereas
		/// Unity's Destroy removes just that component.
		/// </summary>
		internal static void Destroy (Object obj, float seconds) => destroys.Add (((GameObject)obj, now + seconds));

		static void Kill (GameObject obj)
		{
			if (obj.destroyed)
				return;
			foreach (Transform child in obj.transform)
				Kill (child.gameObject);
			obj.transform.parent?.children.Remove (obj.transform);
			obj.destroyed = true;
			objects.Remove (obj);
			foreach (var c in obj.components) {
				c.destroyed = true;
				if (c is MonoBehaviour b)
					behaviours.Remove (b);
			}
			invokes.RemoveAll (i => i.target.gameObject == obj);
		}

		/// <summary>A deep copy: public fields copied, references inside the copied tree pointed at the copies.</summary>
		internal static GameObject Clone (GameObject original)
		{
			var copies = new Dictionary<Object, Object> ();
			var copy = CopyTree (original, null, copies);
			copy.name = original.name + "(Clone)";
			copy.transform.localPosition = original.transform.position;
			copy.transform.localEulerAngles = original.transform.eulerAngles;
			foreach (var (from, to) in copies.Where (p => p.Key is Component && !(p.Key is Transform)).ToList ())
				foreach (var field in from.GetType ().GetFields (BindingFlags.Instance | BindingFlags.Public))
					field.SetValue (to, Remap (field.GetValue (from), copies));
			return copy;
		}

		static GameObject CopyTree (GameObject original, Transform parent, Dictionary<Object, Object> copies)
		{
			var copy = new GameObject (original.name);
			copy.SetActive (original.activeSelf);
			copy.transform.parentTransform = parent;
			parent?.children.Add (copy.transform);
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localEulerAngles = original.transform.localEulerAngles;
			copies [original] = copy;
			copies [original.transform] = copy.transform;
			foreach (var c in original.components.Where (c => !(c is Transform)))
				copies [c] = copy.Attach ((Component)Activator.CreateInstance (c.GetType ()));
			foreach (Transform child in original.transform)
				CopyTree (child.gameObject, copy.transform, copies);
			return copy;
		}

		static object Remap (object value, Dictionary<Object, Object> copies)
		{
			if (value is Object o && copies.TryGetValue (o, out var copy))
				return copy;
			if (value is Object[] array) {
				var mapped = (Array)array.Clone ();
				for (int i = 0; i < array.Length; i++)
					mapped.SetValue (Remap (array [i], copies), i);
				return mapped;
			}
			return value;
		}
	}

	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		/// <summary>
		/// Only the bool conversion treats a destroyed object as gone; == null stays false for it.
		/// Unity's == overload reports destroyed objects as null.
		/// </summary>
		public static implicit operator bool (Object obj) => obj != null && !obj.destroyed;

		public static void Destroy (Object obj, float t = 0f) => Engine.Destroy (obj, t);

		public static GameObject Instantiate (GameObject original) => Engine.Clone (original);

		public static void DontDestroyOnLoad (Object target)
		{
			var root = (target as GameObject ?? ((Component)target).gameObject).transform;
			while (root.parent != null)
				root = root.parent;
			root.gameObject.kept = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component> ();
		internal bool kept;

		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public Transform transform { get; }

		public GameObject (string name)
		{
			this.name = name;
			Engine.objects.Add (this);
			transform = Attach (new Transform ());
		}

		public void SetActive (bool value) => activeSelf = value;

		public T AddComponent<T> () where T : Component, new() => Attach (new T ());

		internal T Attach<T> (T component) where T : Component
		{
			component.gameObject = this;
			components.Add (component);
			if (component is MonoBehaviour b)
				Engine.behaviours.Add (b);
			return component;
		}

		public T GetComponent<T> () where T : Component => components.OfType<T> ().FirstOrDefault ();

		public T[] GetComponents<T> () where T : Component => components.OfType<T> ().ToArray ();

		/// <summary>Calls the method, whatever its visibility, on each behaviour of this object.</summary>
		public void SendMessage (string methodName, params object[] value)
		{
			foreach (var b in components.OfType<MonoBehaviour> ().ToList ())
				Engine.Call (b, methodName, value);
		}

		public static GameObject Find (string name) => Engine.objects.FirstOrDefault (o => o.name == name && o.activeInHierarchy);
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public override string name { get => gameObject.name; set => gameObject.name = value; }

		public T GetComponent<T> () where T : Component => gameObject.GetComponent<T> ();

		public void SendMessage (string methodName) => gameObject.SendMessage (methodName);
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		/// <summary>Calls the method after that many seconds of scaled game time.</summary>
		public void Invoke (string methodName, float time) => Engine.Invoke (this, methodName, time);

		/// <summary>Drops every pending Invoke of this behaviour.</summary>
		public void CancelInvoke () => Engine.CancelInvoke (this);

		public static void print (object message) => Debug.Log (message);
	}

	public sealed class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform> ();
		Vector3 euler;

		public Vector3 localPosition { get; set; }

		/// <summary>Setting the parent keeps the world position.</summary>
		public Transform parent {
			get => parentTransform;
			set {
				var world = position;
				parentTransform?.children.Remove (this);
				parentTransform = value;
				value?.children.Add (this);
				position = world;
			}
		}

		Q rotation => (parent == null ? Q.Identity : parent.rotation) * Q.CreateFromYawPitchRoll (Radians (euler.y), Radians (euler.x), Radians (euler.z));

		public Vector3 position {
			get => parent == null ? localPosition : parent.position + Turn (parent.rotation, localPosition);
			set => localPosition = parent == null ? value : Turn (Q.Inverse (parent.rotation), value - parent.position);
		}

		/// <summary>Always read in [0, 360).</summary>
		public Vector3 localEulerAngles {
			get => euler;
			set => euler = new Vector3 (Wrap (value.x), Wrap (value.y), Wrap (value.z));
		}

		/// <summary>
		/// Adds the parent's angles axis by axis, where Unity combines rotations; the two agree
		/// only for turns about a single axis.
		/// </summary>
		public Vector3 eulerAngles => parent == null ? euler : new Vector3 (Wrap (parent.eulerAngles.x + euler.x), Wrap (parent.eulerAngles.y + euler.y), Wrap (parent.eulerAngles.z + euler.z));

		/// <summary>
		/// Adds to the local angles axis by axis. Unity's Rotate applies a rotation about the
		/// object's own axes, which differs once more than one axis turns.
		/// </summary>
		public void Rotate (Vector3 eulers) => localEulerAngles = euler + eulers;

		public void Rotate (float xAngle, float yAngle, float zAngle) => Rotate (new Vector3 (xAngle, yAngle, zAngle));

		/// <summary>Moves along the object's own axes.</summary>
		public void Translate (Vector3 translation) => position = position + Turn (rotation, translation);

		public IEnumerator GetEnumerator () => children.ToList ().GetEnumerator ();

		static float Wrap (float angle) => ((angle % 360f) + 360f) % 360f;

		static float Radians (float degrees) => degrees * (float)Math.PI / 180f;

		static Vector3 Turn (Q q, Vector3 v)
		{
			var t = System.Numerics.Vector3.Transform (new System.Numerics.Vector3 (v.x, v.y, v.z), q);
			return new Vector3 (t.X, t.Y, t.Z);
		}
	}

	/// <summary>A box trigger: its world box is position +- size / 2, rotation ignored.</summary>
	public class Collider : Component
	{
		public Vector3 size = new Vector3 (1, 1, 1);

		internal bool Overlaps (Collider other)
		{
			Vector3 a = transform.position, b = other.transform.position;
			return Math.Abs (a.x - b.x) * 2 < size.x + other.size.x && Math.Abs (a.y - b.y) * 2 < size.y + other.size.y
				&& Math.Abs (a.z - b.z) * 2 < size.z + other.size.z;
		}
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1;

		public bool isPlaying { get; private set; }

		/// <summary>
		/// The flag stays set until Stop, even for a disabled source or one with no clip. In Unity,
		/// a disabled source does not play, and a clip that ends without looping stops.
		/// </summary>
		public void Play () => isPlaying = true;

		public void Stop () => isPlaying = false;

		public void PlayOneShot (AudioClip clip)
		{
		}
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> values = new Dictionary<string, bool> ();

		public void SetBool (string name, bool value) => values [name] = value;
	}

	public class Material
	{
		public Color color;
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color (float r, float g, float b, float a = 1)
		{
			this.r = r; this.g = g; this.b = b; this.a = a;
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x; this.y = y; this.z = z;
		}

		public static Vector3 zero => new Vector3 (0, 0, 0);
		public static Vector3 up => new Vector3 (0, 1, 0);
		public static Vector3 forward => new Vector3 (0, 0, 1);
		public static Vector3 right => new Vector3 (1, 0, 0);

		public static Vector3 operator * (Vector3 v, float f) => new Vector3 (v.x * f, v.y * f, v.z * f);
		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);

		public static float Distance (Vector3 a, Vector3 b) => (float)Math.Sqrt ((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));

		public override string ToString () => string.Format (CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2 (float x, float y)
		{
			this.x = x; this.y = y;
		}
	}

	public enum KeyCode
	{
		None,
		Escape
	}

	public enum TouchPhase
	{
		Began,
		Moved
	}

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 deltaPosition;
	}

	/// <summary>The start sets what the player does: a key released or a finger moved last one frame, the tilt lasts.</summary>
	public static class Input
	{
		public static KeyCode keyReleased;
		public static Vector3 acceleration;
		public static Touch[] touches = new Touch[0];

		public static bool GetKeyUp (KeyCode key) => keyReleased == key;

		internal static void Clear ()
		{
			keyReleased = KeyCode.None;
			touches = new Touch[0];
		}
	}

	public static class Time
	{
		public static float deltaTime;
		public static float timeScale = 1;
	}

	public static class Random
	{
		internal static System.Random rng = new System.Random ();

		public static int Range (int min, int max) => rng.Next (min, max);
	}

	public static class Mathf
	{
		public static float Abs (float f) => Math.Abs (f);
	}

	/// <summary>Ints kept in a small text file of key=value lines, read at first use and written by Save.</summary>
	public static class PlayerPrefs
	{
		static string file;
		static Dictionary<string, int> values;

		public static string File {
			get => file;
			set {
				file = value;
				values = null;
			}
		}

		static Dictionary<string, int> Values => values ??= System.IO.File.Exists (file)
			? System.IO.File.ReadAllLines (file).Select (l => l.Split ('=')).ToDictionary (p => p [0], p => int.Parse (p [1]))
			: new Dictionary<string, int> ();

		public static bool HasKey (string key) => Values.ContainsKey (key);

		public static int GetInt (string key) => Values.TryGetValue (key, out var v) ? v : 0;

		public static void SetInt (string key, int value) => Values [key] = value;

		public static void Save () => System.IO.File.WriteAllLines (file, Values.Select (p => p.Key + "=" + p.Value));
	}

	public static class Screen
	{
		public static int sleepTimeout;
		public static int width = 1080;
		public static int height = 1920;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Application
	{
		/// <summary>
		/// Only sets HasQuit. Unity writes PlayerPrefs to disk on quit; here, values not saved with
		/// Save are not written.
		/// </summary>
		public static void Quit ()
		{
			Console.WriteLine ("Application.Quit: the game closes");
			Engine.HasQuit = true;
		}

		public static void OpenURL (string url) => Console.WriteLine ("Application.OpenURL: " + url);
	}

	public static class Debug
	{
		public static void Log (object message) => Console.WriteLine (message);
	}

	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute (string header)
		{
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text;
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
	}

	/// <summary>A load takes effect at the end of the frame.</summary>
	public static class SceneManager
	{
		public static void LoadScene (string sceneName) => Engine.LoadLater (sceneName);

		public static void LoadScene (int sceneBuildIndex) => Engine.LoadLater (sceneBuildIndex);

		public static Scene GetActiveScene () => new Scene { name = Engine.ActiveScene };
	}
}
