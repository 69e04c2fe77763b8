// Stand-in for the Unity engine: only what the scripts in src/ call, and what the host needs to run them.
// It draws, animates, plays and simulates nothing. It keeps the scene's objects, sends the scripts their
// messages (OnEnable, Start, Update, OnDisable, OnDestroy, by name) and runs frames, coroutines and Invoke
// in engine time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	/// <summary>The host's side: the scene's objects and the frames, each <see cref="step"/> seconds long.</summary>
	public static class Engine {
		public const float step = 0.1f;
		public static int frame;
		public static float time => frame * step;
		public static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<(int due, MonoBehaviour owner, Action run)> timers = new List<(int, MonoBehaviour, Action)>();

		public static void Frame() {
			frame++;
			foreach (var b in objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList()) {
				if (!b.isActiveAndEnabled) continue;
				if (!b.started) { b.started = true; b.Call("Start"); }
				if (b.isActiveAndEnabled) b.Call("Update");
			}
			var due = timers.Where(t => t.due <= frame).ToList();
			timers.RemoveAll(t => t.due <= frame);
			foreach (var t in due) if (t.owner) t.run();
		}

		/// <summary>Destroys every object, and with them their coroutines and invokes.</summary>
		public static void Clear() {
			// Only root objects are destroyed here; Destroy recurses into their children.
			foreach (var o in objects.Where(o => o.transform.parent == null).ToList()) Object.Destroy(o);
			timers.Clear();
		}

		internal static void Schedule(MonoBehaviour owner, float wait, Action run) =>
			timers.Add((frame + Math.Max(1, (int)Math.Ceiling(wait / step - 0.001f)), owner, run));

		internal static void Run(MonoBehaviour owner, IEnumerator routine) {
			try { if (!routine.MoveNext()) return; }
			catch (Exception e) { Debug.LogException(e); return; }
			Schedule(owner, routine.Current is WaitForSeconds w ? w.seconds : 0, () => Run(owner, routine));
		}
	}

	public class Object {
		internal bool destroyed;
		public virtual string name { get; set; }

		public static implicit operator bool(Object obj) => obj != null && !obj.destroyed;

		/// <summary>
		/// Destruction happens at once here, with OnDisable and OnDestroy called immediately and
		/// the object dropped from Engine.objects, unlike Unity, which delays destruction until
		/// after the current update loop.
		/// </summary>
		public static void Destroy(Object obj) {
			bool live = obj is Behaviour b && b.isActiveAndEnabled;
			obj.destroyed = true;
			if (obj is GameObject go) {
				foreach (var child in go.transform.children.ToList()) Destroy(child.gameObject);
				foreach (var c in go.components.ToList()) Destroy(c);
				go.transform.parent = null;
				Engine.objects.Remove(go);
			}
			if (obj is Component component) {
				if (live) component.Call("OnDisable");
				component.Call("OnDestroy");
				component.gameObject.components.Remove(component);
			}
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public readonly Transform transform = new Transform();
		internal readonly List<Component> components = new List<Component>();
		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public GameObject(string name) {
			this.name = name;
			Attach(transform);
			Engine.objects.Add(this);
		}

		public T[] GetComponents<T>() => components.OfType<T>().ToArray();
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T AddComponent<T>() where T : Component, new() {
			var c = new T();
			Attach(c);
			if (c is Behaviour b) b.Changed(false);
			return c;
		}

		void Attach(Component c) {
			c.gameObject = this;
			components.Add(c);
		}

		public void SetActive(bool value) {
			var all = transform.GetComponentsInChildren<Behaviour>();
			var was = all.Select(b => b.isActiveAndEnabled).ToList();
			activeSelf = value;
			for (int i = 0; i < all.Length; i++) all[i].Changed(was[i]);
		}

		/// <summary>Calls the method of that name, public or not, on every script of this object.</summary>
		public void SendMessage(string methodName, object value = null) {
			// A method name no script defines is silently ignored in this stub, unlike Unity,
			// whose default SendMessage logs an error when there is no receiver.
			foreach (var b in components.OfType<MonoBehaviour>().ToList()) b.Call(methodName, value);
		}

		/// <summary>
		/// A tag that no object carries gives null here; Unity throws for a tag that is not defined
		/// in the project.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) =>
			Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }

		public T GetComponent<T>() => gameObject.GetComponent<T>();

		/// <summary>
		/// Inactive children are included in this stub, unlike Unity, whose parameterless
		/// GetComponentsInChildren skips inactive objects.
		/// </summary>
		public T[] GetComponentsInChildren<T>() =>
			gameObject.components.OfType<T>().Concat(transform.children.SelectMany(c => c.GetComponentsInChildren<T>())).ToArray();

		internal void Call(string method, object value = null) {
			var m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try { m?.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}
	}

	public class Transform : Component {
		Transform up;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 position;
		public Quaternion rotation;

		public Transform parent {
			get => up;
			set { up?.children.Remove(this); up = value; value?.children.Add(this); }
		}

		public Transform GetChild(int index) => children[index];
		public Transform FindChild(string name) => children.FirstOrDefault(c => c.name == name);
	}

	public class Behaviour : Component {
		bool on = true;
		public bool enabled {
			get => on;
			set { bool was = isActiveAndEnabled; on = value; Changed(was); }
		}
		public bool isActiveAndEnabled => on && !destroyed && gameObject.activeInHierarchy;

		internal void Changed(bool was) {
			if (was != isActiveAndEnabled) Call(was ? "OnDisable" : "OnEnable");
		}
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		/// <summary>Runs the coroutine up to its first yield; the engine resumes it when its wait is over.</summary>
		public void StartCoroutine(IEnumerator routine) => Engine.Run(this, routine);
		public void Invoke(string methodName, float time) => Engine.Schedule(this, time, () => Call(methodName));
	}

	public class Collider : Behaviour { }
	public class BoxCollider : Collider { }
	public class CharacterController : Collider {
		public float radius = 0.5f, height = 2f;
	}
	public class Rigidbody : Component {
		public bool isKinematic;
	}
	public class AudioSource : Behaviour { }

	public class Material : Object {
		public Material(string name) { this.name = name; }
	}

	public class Renderer : Behaviour {
		Material[] list = new Material[0];
		/// <summary>A copy of the materials; assigning replaces them.</summary>
		public Material[] materials {
			get => (Material[])list.Clone();
			set => list = (Material[])value.Clone();
		}
	}
	public class MeshRenderer : Renderer { }

	public enum WrapMode { Default, Once, PingPong }
	public class AnimationClip : Object {
		public float length;
	}
	public class AnimationState {
		public float speed = 1, time, length;
	}

	public class Animation : Behaviour {
		public AnimationClip clip;
		public WrapMode wrapMode;
		/// <summary>The clip last cross-faded to.</summary>
		public string playing;
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationState this[string name] => states.GetValueOrDefault(name);
		public void AddClip(AnimationClip clip, string newName) => states[newName] = new AnimationState { length = clip.length };
		public void CrossFade(string animation) => playing = animation;
	}

	public class Collision {
		public GameObject gameObject;
	}
	public class ControllerColliderHit {
		public GameObject gameObject;
	}

	public class WaitForSeconds {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public override string ToString() => $"({x}, {y})";
	}
	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public override string ToString() => $"({x}, {y}, {z})";
	}
	public struct Quaternion {
		public float x, y, z, w;
	}

	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
		/// <summary>
		/// Only the exception's type name and message are printed, unlike Unity, which also logs
		/// the stack trace.
		/// </summary>
		public static void LogException(Exception exception) => Console.WriteLine(exception.GetType().Name + ": " + exception.Message);
	}

	public static class Random {
		static readonly System.Random random = new System.Random();
		/// <summary>A whole number from min up to, not including, max.</summary>
		public static int Range(int min, int max) => random.Next(min, max);
	}

	public static class Mathf {
		public static float Abs(float f) => Math.Abs(f);
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class AddComponentMenu : Attribute {
		public AddComponentMenu(string menuName) { }
	}
}
