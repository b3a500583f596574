// Stand-in for the Unity engine (not rebuilt): only what the scripts, the example and the tests call.
// Engine plays the host's part: it keeps the level's objects, runs frames and loads the levels that the example registers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine
{
	public static class Engine
	{
		public static readonly List<GameObject> objects = new List<GameObject>();
		public static (string name, Action build)[] levels;
		public static bool quit;
		internal static readonly List<Object> doomed = new List<Object>();
		internal static readonly List<Routine> routines = new List<Routine>();
		internal static object pendingLevel;
		internal static KeyCode[] keys = new KeyCode[0];

		internal class Routine { public MonoBehaviour owner; public IEnumerator steps; public float wait; }

		/// <summary>Destroys every object not kept by DontDestroyOnLoad, then builds the level (an index or a name)
		/// and starts it, so that its Start methods have run before any input reaches it.</summary>
		public static void Load(object level)
		{
			int index = level is string name ? Array.FindIndex(levels, l => l.name == name) : (int)level;
			foreach (var o in objects.ToArray()) if (!o.keep) o.Remove();
			Application.loadedLevel = index;
			Application.loadedLevelName = levels[index].name;
			levels[index].build();
			Start();
		}

		/// <summary>Runs one frame of the given length, with the given keys held.</summary>
		public static void Frame(float seconds, params KeyCode[] held)
		{
			keys = held;
			Time.deltaTime = seconds * Time.timeScale;
			Start();
			foreach (var b in Behaviours()) b.Call("Update");
			foreach (var r in routines.ToArray()) if ((r.wait -= Time.deltaTime) <= 0f) Step(r);
			foreach (var o in objects.Where(o => o.activeSelf))
			{
				var body = o.GetComponent<Rigidbody>();
				if (body != null) o.transform.position += body.velocity * Time.deltaTime;
			}
			foreach (var o in doomed.ToArray()) o.Remove();
			doomed.Clear();
			var level = pendingLevel;
			pendingLevel = null;
			if (level != null) Load(level);
		}

		static void Start()
		{
			foreach (var b in Behaviours().Where(b => !b.started))
			{
				b.started = true;
				if (b.Call("Start") is IEnumerator steps) Step(new Routine { owner = b, steps = steps });
			}
		}

		static IEnumerable<MonoBehaviour> Behaviours() =>
			objects.ToArray().SelectMany(o => o.components.OfType<MonoBehaviour>().ToArray()).Where(b => b.gameObject.activeSelf && !b.destroyed);

		static void Step(Routine r)
		{
			routines.Remove(r);
			if (!r.steps.MoveNext()) return;
			r.wait = r.steps.Current is WaitForSeconds w ? w.seconds : 0f;
			routines.Add(r);
		}
	}

	/// <summary>
	/// No == operator is defined here, so a destroyed object still differs from null, unlike Unity,
	/// where a destroyed Object compares equal to null.
	/// </summary>
	public class Object
	{
		public string name;
		internal bool destroyed;

		public static void Destroy(Object obj) { if (obj != null) Engine.doomed.Add(obj); }
		/// <summary>
		/// A Component passed here throws an InvalidCastException, unlike Unity, which keeps that
		/// component's GameObject across loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { ((GameObject)target).keep = true; }
		internal virtual void Remove() { }
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keep;
		public bool activeSelf { get; private set; } = true;
		public Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public static GameObject Find(string name) => Engine.objects.Find(o => o.activeSelf && o.name == name);

		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { gameObject = this };
			components.Add(c);
			if (activeSelf && c is MonoBehaviour b) { b.Call("Awake"); b.Call("OnEnable"); }
			return c;
		}

		/// <summary>
		/// Coroutines of this object keep stepping in Frame while it is inactive, unlike Unity,
		/// which stops them when the GameObject is deactivated.
		/// </summary>
		public void SetActive(bool value)
		{
			if (value == activeSelf) return;
			activeSelf = value;
			foreach (var b in components.OfType<MonoBehaviour>().ToArray()) b.Call(value ? "OnEnable" : "OnDisable");
		}

		/// <summary>Calls the named method, private ones included, on each MonoBehaviour of this object that has it.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			// A name that no component has is skipped silently, unlike Unity's SendMessage, which
			// by default logs an error when nothing receives it.
			foreach (var b in components.OfType<MonoBehaviour>().ToArray()) b.Call(methodName, value);
		}

		internal override void Remove()
		{
			foreach (var c in components.ToArray()) c.Remove();
			destroyed = true;
			Engine.objects.Remove(this);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public Rigidbody rigidbody => gameObject.GetComponent<Rigidbody>();
		public Collider collider => gameObject.GetComponent<Collider>();

		internal override void Remove()
		{
			if (destroyed) return;
			// Only OnDisable is called here; Unity also calls OnDestroy on a MonoBehaviour that is
			// destroyed.
			if (this is MonoBehaviour b && gameObject.activeSelf) b.Call("OnDisable");
			destroyed = true;
			gameObject.components.Remove(this);
			Engine.routines.RemoveAll(r => r.owner == this);
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool started;

		internal object Call(string method, params object[] args)
		{
			var m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return m?.Invoke(this, m.GetParameters().Length == 0 ? null : args);
		}
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1f, 1f, 1f);
		public Quaternion localRotation { get => rotation; set => rotation = value; }

		public void LookAt(Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position); }
		public void Rotate(float xAngle, float yAngle, float zAngle) { rotation = rotation * Quaternion.Euler(xAngle, yAngle, zAngle); }
		public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
	}

	public class Rigidbody : Component { public Vector3 velocity; }
	public class Collider : Component { }
	public class Camera : Component { }

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Time
	{
		public static float timeScale = 1f;
		public static float deltaTime;
	}

	public static class AudioListener { public static bool pause; }

	public enum KeyCode { Escape }

	public enum RuntimePlatform { Android }

	public static class Input
	{
		public static bool GetKey(KeyCode key) => Engine.keys.Contains(key);
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; }
		/// <summary>
		/// A fixed value, unlike Unity, which reports the platform it runs on.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;

		public static void LoadLevel(int index) { Engine.pendingLevel = index; }
		public static void LoadLevel(string name) { Engine.pendingLevel = name; }
		public static void Quit() { Engine.quit = true; }
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	/// <summary>Held in memory for the run.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static void SetInt(string key, int value) { values[key] = value; }
		public static string GetString(string key) => values.TryGetValue(key, out var v) ? v as string : "";
		public static void SetString(string key, string value) { values[key] = value; }
		public static bool HasKey(string key) => values.ContainsKey(key);
		public static void DeleteAll() { values.Clear(); }
	}

	public class WWW
	{
		public static string EscapeURL(string s) => System.Net.WebUtility.UrlEncode(s);
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 forward => new Vector3(0f, 0f, 1f);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		internal N.Vector3 n => new N.Vector3(x, y, z);
		internal static Vector3 From(N.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
		public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
	}

	/// <summary>Unity's conventions (left-handed, +Z forward, +Y up); the math is System.Numerics'.</summary>
	public struct Quaternion
	{
		internal N.Quaternion q;

		Quaternion(N.Quaternion q) { this.q = q; }

		public static Quaternion identity => new Quaternion(N.Quaternion.Identity);

		public static Quaternion Euler(float x, float y, float z)
		{
			const float radians = MathF.PI / 180f;
			return new Quaternion(N.Quaternion.CreateFromYawPitchRoll(y * radians, x * radians, z * radians));
		}

		/// <summary>Turns +Z to face forward, keeping +Y up; a zero vector gives identity, as in Unity.</summary>
		public static Quaternion LookRotation(Vector3 forward)
		{
			if (forward.n == N.Vector3.Zero) return identity;
			var z = N.Vector3.Normalize(forward.n);
			var x = N.Vector3.Normalize(N.Vector3.Cross(N.Vector3.UnitY, z));
			var y = N.Vector3.Cross(z, x);
			return new Quaternion(N.Quaternion.CreateFromRotationMatrix(new N.Matrix4x4(x.X, x.Y, x.Z, 0f, y.X, y.Y, y.Z, 0f, z.X, z.Y, z.Z, 0f, 0f, 0f, 0f, 1f)));
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => new Quaternion(N.Quaternion.Slerp(a.q, b.q, Math.Clamp(t, 0f, 1f)));
		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.q * b.q);
		public static Vector3 operator *(Quaternion rotation, Vector3 point) => Vector3.From(N.Vector3.Transform(point.n, rotation.q));
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public struct RaycastHit { }

	public class HideInInspector : Attribute { }

	/// <summary>There is no JVM here: a Java class or object is stood for by its class name.</summary>
	public class AndroidJavaObject
	{
		readonly string className;

		public AndroidJavaObject(string className) { this.className = className; }

		/// <summary>
		/// The method or field name is ignored and no Java code runs: the result is a new object
		/// with the same class name, unlike Unity, which calls the Java member.
		/// </summary>
		public T CallStatic<T>(string methodName) => (T)(object)new AndroidJavaObject(className);
		public T GetStatic<T>(string fieldName) => (T)(object)new AndroidJavaObject(className);
		public override string ToString() => className;
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
