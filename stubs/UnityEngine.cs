// Stand-in for the Unity engine's core: objects, components, transforms, scenes and the frame loop.
// Only the members the game's scripts call, plus Engine: the host's side of the player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		string objectName;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }
		internal virtual bool alive => !destroyed;

		static bool Null(Object o) => o is null || !o.alive;
		public static implicit operator bool(Object o) => !Null(o);
		public static bool operator ==(Object a, Object b) => Null(a) && Null(b) || ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => base.Equals(o);
		public override int GetHashCode() => base.GetHashCode();

		public static GameObject Instantiate(GameObject original, Transform parent = null) {
			var map = new Dictionary<Object, Object>();
			var copy = Engine.Clone(original, parent, map);
			copy.name += "(Clone)";
			foreach (var c in map.Values.OfType<Component>()) {
				Engine.Remap(c, map);
			}
			return copy;
		}

		/// <summary>
		/// Destruction is immediate here, children included; Unity's Destroy waits until the end of
		/// the frame, so there the object still tests as alive for the rest of it.
		/// </summary>
		public static void Destroy(GameObject obj) => Engine.Kill(obj);
		public static void DontDestroyOnLoad(GameObject target) => target.kept = true;
		public static T FindObjectOfType<T>() where T : Component => FindObjectsOfType<T>().FirstOrDefault();

		public static T[] FindObjectsOfType<T>() where T : Component {
			return Engine.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
		}
	}

	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool kept;
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name = "New Game Object") {
			this.name = name;
			AddComponent(typeof(Transform));
			Engine.scene.Add(this);
		}

		public bool activeSelf { get; internal set; } = true;
		internal bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
		public Transform transform => (Transform)components[0];

		public void SetActive(bool value) {
			bool was = activeInHierarchy;
			activeSelf = value;
			if (!was && activeInHierarchy) {
				Engine.Enable(this);
			}
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		internal Component AddComponent(Type type) {
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				if (!components.Any(r.type.IsInstanceOfType)) {
					AddComponent(r.type);
				}
			}
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			if (c is Transform t && components.Count > 0) {
				t.Replace(transform);
				components[0] = t;
			} else {
				components.Add(c);
			}
			return c;
		}

		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

		public T GetComponentInChildren<T>() where T : Component {
			if (!activeInHierarchy) return null;
			return GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
		}

		public static GameObject Find(string name) => Engine.scene.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

		/// <summary>
		/// A method that no behaviour has is skipped silently here; Unity's SendMessage by default
		/// logs an error when nothing receives it.
		/// </summary>
		public void SendMessage(string methodName, object value) {
			foreach (var b in components.OfType<MonoBehaviour>().ToArray()) {
				Engine.Call(b, methodName, value);
			}
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		internal override bool alive => gameObject.alive;

		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		internal virtual Component Copy() => (Component)MemberwiseClone();
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		public void StartCoroutine(IEnumerator routine) => Engine.Run(this, routine);

		internal override Component Copy() {
			var copy = (MonoBehaviour)base.Copy();
			copy.started = false;
			return copy;
		}
	}

	public class Transform : Component {
		internal Vector3 localPosition;
		internal Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		public Transform parent => parentTransform;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);
		public Vector3 right => rotation * Vector3.right;
		public Vector3 localEulerAngles { set { localRotation = Quaternion.Euler(value); } }

		public Vector3 position {
			get { return parent is null ? localPosition : parent.position + parent.rotation * localPosition; }
			set { localPosition = parent is null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
		}

		public Quaternion rotation {
			get { return parent is null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent is null ? value : Quaternion.Inverse(parent.rotation) * value; }
		}

		public void SetParent(Transform p) {
			var pos = position;
			var rot = rotation;
			parentTransform?.children.Remove(this);
			parentTransform = p;
			p?.children.Add(this);
			position = pos;
			rotation = rot;
		}

		public void Rotate(Vector3 axis, float angle) => rotation = rotation * Quaternion.AngleAxis(angle, axis);

		public void RotateAround(Vector3 point, Vector3 axis, float angle) {
			var q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		// Takes the place of the object's first Transform, as AddComponent<RectTransform> does.
		internal void Replace(Transform old) {
			(localPosition, localRotation, localScale, parentTransform, children) = (old.localPosition, old.localRotation, old.localScale, old.parentTransform, old.children);
			if (parent is not null) {
				parent.children[parent.children.IndexOf(old)] = this;
			}
			children.ForEach(c => c.parentTransform = this);
		}

		internal override Component Copy() {
			var copy = (Transform)base.Copy();
			copy.children = new List<Transform>();
			return copy;
		}
	}

	public class RectTransform : Transform {
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta = new Vector2(100, 100);
		public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = value; } }

		// The anchors stretch the rect across that share of the parent's rect; sizeDelta adds to it.
		public Rect rect {
			get {
				var size = sizeDelta;
				if (parent is RectTransform p) {
					var outer = p.rect;
					size += new Vector2((anchorMax.x - anchorMin.x) * outer.width, (anchorMax.y - anchorMin.y) * outer.height);
				}
				return new Rect { width = size.x, height = size.y };
			}
		}
	}

	/// <summary>
	/// The host's side: the running scene, the frame step, scenes by name, prefabs and keyboard axes.
	/// </summary>
	public static class Engine {
		internal static readonly List<GameObject> scene = new List<GameObject>();
		public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		class Routine {
			public MonoBehaviour owner;
			public IEnumerator steps;
			public float wait;
		}

		/// <summary>
		/// One frame: first OnEnable and Start, FixedUpdate, rigidbody motion, Update, OnAnimatorIK,
		/// then coroutines, each on the enabled behaviours of objects active in the hierarchy.
		/// </summary>
		public static void Step(int frames = 1) {
			for (int i = 0; i < frames; i++) {
				// No Awake is called anywhere in this stub, and new or instantiated objects get
				// OnEnable and Start only at the next Step; Unity calls Awake and OnEnable as soon
				// as an object is created or instantiated.
				foreach (var b in Live().Where(b => !b.started)) {
					b.started = true;
					Call(b, "OnEnable");
					Call(b, "Start");
				}
				Each("FixedUpdate");
				foreach (var rb in Object.FindObjectsOfType<Rigidbody2D>()) {
					// Bodies move only by their velocity: no gravity, forces, collisions or
					// turning, unlike Unity's 2D physics, which applies gravity by default.
					rb.transform.position += (Vector3)(rb.velocity * Time.deltaTime);
				}
				Each("Update");
				foreach (var b in Live().Where(b => b.started && b.GetComponent<Animator>() is Animator a && a.enabled)) {
					Call(b, "OnAnimatorIK");
				}
				foreach (var r in routines.ToArray()) {
					r.wait -= Time.deltaTime;
					// A routine ends only when it finishes or its owner is destroyed; Unity also
					// stops a behaviour's coroutines when its GameObject is deactivated.
					if (!r.owner || r.wait <= 0 && !Advance(r)) {
						routines.Remove(r);
					}
				}
			}
		}

		/// <summary>
		/// Destroys everything, kept objects too, and clears the stored preferences and axes.
		/// </summary>
		public static void Reset() {
			scene.ToList().ForEach(g => g.destroyed = true);
			scene.Clear();
			routines.Clear();
			axes.Clear();
			PlayerPrefs.DeleteAll();
		}

		/// <summary>
		/// Takes the object and its children out of the scene: an asset that Instantiate copies.
		/// </summary>
		public static GameObject AsPrefab(GameObject g) {
			scene.Remove(g);
			g.transform.children.ForEach(c => AsPrefab(c.gameObject));
			return g;
		}

		static MonoBehaviour[] Live() => Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.enabled).ToArray();

		static void Each(string method) {
			foreach (var b in Live().Where(b => b.started && b.alive && b.enabled)) {
				Call(b, method);
			}
		}

		internal static void Call(MonoBehaviour b, string name, object arg = null) {
			var key = (b.GetType(), name);
			if (!methods.TryGetValue(key, out var m)) {
				methods[key] = m = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			}
			// An exception from a script leaves Engine.Step and ends the frame there; Unity logs
			// it and carries on with the other scripts.
			m?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 1 ? new[] { arg } : null, null);
		}

		internal static void Enable(GameObject g) {
			foreach (var b in g.components.OfType<MonoBehaviour>().Where(b => b.started && b.enabled)) {
				Call(b, "OnEnable");
			}
			g.transform.children.Where(c => c.gameObject.activeSelf).ToList().ForEach(c => Enable(c.gameObject));
		}

		internal static void Run(MonoBehaviour owner, IEnumerator steps) {
			var r = new Routine { owner = owner, steps = steps };
			if (Advance(r)) {
				routines.Add(r);
			}
		}

		static bool Advance(Routine r) {
			if (!r.steps.MoveNext()) return false;
			r.wait = r.steps.Current is WaitForSeconds w ? w.seconds : 0;
			return true;
		}

		internal static void Kill(GameObject g) {
			g.destroyed = true;
			scene.Remove(g);
			g.transform.children.ToList().ForEach(c => Kill(c.gameObject));
			g.transform.parent?.children.Remove(g.transform);
		}

		internal static bool Kept(GameObject g) => g.kept || g.transform.parent is not null && Kept(g.transform.parent.gameObject);

		internal static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map) {
			var g = new GameObject(source.name) { tag = source.tag, layer = source.layer, activeSelf = source.activeSelf };
			map[source] = g;
			g.components.Clear();
			foreach (var c in source.components) {
				var copy = c.Copy();
				copy.gameObject = g;
				map[c] = copy;
				g.components.Add(copy);
			}
			g.transform.parentTransform = parent;
			parent?.children.Add(g.transform);
			source.transform.children.ForEach(c => Clone(c.gameObject, g.transform, map));
			return g;
		}

		// References into the copied hierarchy point at the copies, as the engine's Instantiate does.
		internal static void Remap(Component c, Dictionary<Object, Object> map) {
			for (var t = c.GetType(); t != typeof(Object); t = t.BaseType) {
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.GetValue(c) is Object o && map.TryGetValue(o, out var copy)) {
						f.SetValue(c, copy);
					}
				}
			}
		}
	}

	public static class PlayerPrefs {
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		/// <summary>
		/// Values live in memory for this process only; Unity's PlayerPrefs are written to disk and
		/// last between runs.
		/// </summary>
		public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) ? (int)v : defaultValue;
		public static void SetInt(string key, int value) => values[key] = value;
		public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) ? (string)v : defaultValue;
		public static void SetString(string key, string value) => values[key] = value;
		public static void DeleteAll() => values.Clear();
	}

	public static class Time {
		/// <summary>
		/// Every Step lasts 0.02 s and runs FixedUpdate once; in Unity deltaTime varies per frame
		/// and FixedUpdate may run several times or not at all in one.
		/// </summary>
		public static float deltaTime => 0.02f;
	}

	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Input {
		/// <summary>
		/// An axis that was never set gives 0 here; Unity throws an ArgumentException for an axis
		/// missing from its input settings.
		/// </summary>
		public static float GetAxis(string axisName) => Engine.axes.TryGetValue(axisName, out var v) ? v : 0;
	}

	public static class Random {
		static readonly System.Random random = new System.Random();

		public static int Range(int min, int max) => random.Next(min, max);
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	}

	public static class Application {
		public static void OpenURL(string url) => Console.WriteLine("Would open " + url);
	}

	public static class Network {
		public static NetworkPlayer player => new NetworkPlayer();
	}

	public struct NetworkPlayer {
		// This machine's first IPv4 address off the loopback, else the loopback.
		public string ipAddress => (NetworkInterface.GetAllNetworkInterfaces()
			.SelectMany(n => n.GetIPProperties().UnicastAddresses).Select(u => u.Address)
			.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a)) ?? IPAddress.Loopback).ToString();
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class ScriptableObject : Object {
	}

	public class Sprite : Object {
	}

	public class Canvas : Behaviour {
	}

	public class Mesh : Object {
		public Vector3[] vertices;
		public int[] triangles;
	}

	public class MeshFilter : Component {
		public Mesh mesh;
	}

	public class MeshRenderer : Component {
	}

	public class SerializeField : Attribute {
	}

	public class HeaderAttribute : Attribute {
		public HeaderAttribute(string header) { }
	}

	public class RangeAttribute : Attribute {
		public RangeAttribute(float min, float max) { }
	}

	public class ExecuteInEditMode : Attribute {
	}

	public class CreateAssetMenuAttribute : Attribute {
		public string fileName, menuName;
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute {
		internal Type type;

		public RequireComponent(Type type) { this.type = type; }
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		// Destroys all that DontDestroyOnLoad did not keep, then builds the scene registered by that name.
		public static void LoadScene(string sceneName) {
			// Loading is immediate here; Unity's LoadScene completes in the next frame, so the old
			// scene's objects live through the current one.
			Engine.scene.Where(g => !Engine.Kept(g)).ToList().ForEach(Engine.Kill);
			Engine.scenes[sceneName]();
		}
	}
}
