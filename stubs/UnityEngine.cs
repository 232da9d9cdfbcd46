// A plain stand-in for the Unity engine, which can't be had here; it is not the real engine. It holds only the
// members that the game's scripts call, and Engine.Frame(), one frame of the engine's loop. It draws nothing,
// plays no sound (an AudioSource only keeps its state and time), and takes touch and tilt from the host's program.
// Transforms carry their parent's position, not its rotation, and box colliders are not rotated.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public enum Space { World, Self }

	public struct Vector3 {
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 forward { get { return new Vector3 (0, 0, 1); } }
		public static Vector3 left { get { return new Vector3 (-1, 0, 0); } }
		public static Vector3 right { get { return new Vector3 (1, 0, 0); } }
		public float magnitude { get { return MathF.Sqrt (x * x + y * y + z * z); } }
		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3 (a.x * d, a.y * d, a.z * d); }
		public static Vector3 MoveTowards (Vector3 current, Vector3 target, float maxDistanceDelta) {
			float distance = (target - current).magnitude;
			return distance <= maxDistanceDelta ? target : current + (target - current) * (maxDistanceDelta / distance);
		}
	}

	// Keeps a rotation as its Euler angles in degrees.
	public struct Quaternion {
		public Vector3 eulerAngles;
	}

	public class Object {
		public string name;
		// Destroys a game object after t seconds of game time.
		public static void Destroy (Object obj, float t = 0) {
			GameObject gameObject = (GameObject)obj;
			Engine.After (t, () => Engine.Remove (gameObject.transform));
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public Transform transform;
		bool active = true;
		internal List<Component> components = new List<Component> ();
		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<Transform> ();
			Engine.objects.Add (this);
		}
		internal bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public void SetActive (bool value) { active = value; }
		public T AddComponent<T> () where T : Component, new () {
			T component = new T ();
			component.gameObject = this;
			components.Add (component);
			return component;
		}
		public T GetComponent<T> () { return components.OfType<T> ().FirstOrDefault (); }
		// Active objects only: an object under an inactive parent is not found.
		public static GameObject Find (string name) { return Engine.objects.Find (g => g.name == name && g.activeInHierarchy); }
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T> () { return gameObject.GetComponent<T> (); }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class Transform : Component {
		Vector3 localPosition;
		Transform parentTransform;
		internal List<Transform> children = new List<Transform> ();
		public Vector3 localEulerAngles;
		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}
		// A new parent keeps the object where it stands.
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 keep = position;
				if (parentTransform != null) parentTransform.children.Remove (this);
				parentTransform = value;
				if (value != null) value.children.Add (this);
				position = keep;
			}
		}
		public Quaternion localRotation {
			get { return new Quaternion { eulerAngles = localEulerAngles }; }
			set { localEulerAngles = value.eulerAngles; }
		}
		// A direct child, active or not.
		public Transform FindChild (string name) { return children.Find (c => c.gameObject.name == name); }
		public void Rotate (Vector3 eulerAngles, Space relativeTo) { localEulerAngles = localEulerAngles + eulerAngles; }
		// Turns a direction by the rotation about z, then x, then y, as the engine applies Euler angles.
		public Vector3 TransformDirection (Vector3 v) {
			Vector3 r = localEulerAngles * (MathF.PI / 180);
			v = new Vector3 (v.x * MathF.Cos (r.z) - v.y * MathF.Sin (r.z), v.x * MathF.Sin (r.z) + v.y * MathF.Cos (r.z), v.z);
			v = new Vector3 (v.x, v.y * MathF.Cos (r.x) - v.z * MathF.Sin (r.x), v.y * MathF.Sin (r.x) + v.z * MathF.Cos (r.x));
			return new Vector3 (v.x * MathF.Cos (r.y) + v.z * MathF.Sin (r.y), v.y, v.z * MathF.Cos (r.y) - v.x * MathF.Sin (r.y));
		}
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;
		internal void Call (string methodName) {
			MethodInfo method = GetType ().GetMethod (methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null) method.Invoke (this, BindingFlags.DoNotWrapExceptions, null, null, null);
		}
		// Runs the routine up to its first yield, then on after each WaitForSeconds, or in the next frame.
		public void StartCoroutine (IEnumerator routine) {
			if (routine.MoveNext ()) {
				WaitForSeconds wait = routine.Current as WaitForSeconds;
				Engine.After (wait == null ? 0 : wait.seconds, () => StartCoroutine (routine));
			}
		}
		public void Invoke (string methodName, float time) { Engine.After (time, () => Call (methodName)); }
	}

	public class WaitForSeconds {
		public float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public class BoxCollider : Component {
		public Vector3 size = new Vector3 (1, 1, 1);
	}

	public struct RaycastHit {
		public Transform transform;
		public float distance;
	}

	public static class Physics {
		// The nearest box of an active object that the ray enters within maxDistance; a ray that starts inside a
		// box does not hit it.
		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = new RaycastHit ();
			float[] o = { origin.x, origin.y, origin.z };
			float length = direction.magnitude;
			float[] d = { direction.x / length, direction.y / length, direction.z / length };
			foreach (GameObject g in Engine.objects) {
				BoxCollider box = g.GetComponent<BoxCollider> ();
				if (box == null || !g.activeInHierarchy) continue;
				float[] c = { g.transform.position.x, g.transform.position.y, g.transform.position.z };
				float[] s = { box.size.x, box.size.y, box.size.z };
				float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
				for (int i = 0; i < 3; i++) {
					if (d[i] == 0) {
						if (Math.Abs (o[i] - c[i]) > s[i] / 2) exit = -1;
						continue;
					}
					float near = (c[i] - s[i] / 2 - o[i]) / d[i], far = (c[i] + s[i] / 2 - o[i]) / d[i];
					enter = Math.Max (enter, Math.Min (near, far));
					exit = Math.Min (exit, Math.Max (near, far));
				}
				if (enter >= 0 && enter <= exit && enter <= maxDistance && (hitInfo.transform == null || enter < hitInfo.distance)) {
					hitInfo.transform = g.transform;
					hitInfo.distance = enter;
				}
			}
			return hitInfo.transform != null;
		}
	}

	public class Camera : Behaviour {
		// The active camera tagged "MainCamera".
		public static Camera main {
			get {
				GameObject camera = Engine.objects.Find (g => g.tag == "MainCamera" && g.activeInHierarchy);
				return camera == null ? null : camera.GetComponent<Camera> ();
			}
		}
	}

	public class AudioClip : Object {
	}

	// Keeps what it would play and where; its time advances while it plays.
	public class AudioSource : Behaviour {
		AudioClip current;
		bool paused;
		public bool loop;
		public float time;
		public bool isPlaying { get; private set; }
		public AudioClip clip {
			get { return current; }
			set { current = value; time = 0; }
		}
		public void Play () { isPlaying = true; paused = false; }
		public void Stop () { isPlaying = false; paused = false; time = 0; }
		public void Pause () {
			paused = isPlaying;
			isPlaying = false;
		}
		public void UnPause () { if (paused) Play (); }
	}

	public class Animator : Behaviour {
		public Dictionary<string, object> values = new Dictionary<string, object> ();
		public void SetBool (string name, bool value) { values[name] = value; }
		public void SetFloat (string name, float value) { values[name] = value; }
	}

	// Kept in memory for the run.
	public static class PlayerPrefs {
		static Dictionary<string, int> ints = new Dictionary<string, int> ();
		public static int GetInt (string key, int defaultValue) { return ints.TryGetValue (key, out int value) ? value : defaultValue; }
		public static void SetInt (string key, int value) { ints[key] = value; }
	}

	public static class Application {
		public static string loadedLevelName;
		// Builds the named scene's objects; the host's program sets it.
		public static Action<string> sceneLoader;
		public static void LoadLevel (string name) {
			Engine.objects.Clear ();
			Engine.timers.Clear ();
			loadedLevelName = name;
			sceneLoader (name);
		}
		public static void LoadLevelAsync (string name) { LoadLevel (name); }
	}

	// Touch and tilt, set by the host; there is no keyboard or joystick, so every axis reads 0.
	public static class Input {
		public static int touchCount;
		public static Vector3 acceleration;
		public static float GetAxis (string axisName) { return 0; }
	}

	public static class Time {
		public static float timeScale = 1;
		public static float deltaTime { get { return Engine.frameSeconds * timeScale; } }
	}

	public static class Debug {
		public static void Log (object message) { Console.WriteLine (message); }
	}

	// The engine's loop: the host calls Frame() once a frame.
	public static class Engine {
		// Real time of one frame; game time runs timeScale times as fast.
		public const float frameSeconds = 0.02f;
		static double gameTime;
		internal static List<GameObject> objects = new List<GameObject> ();
		internal static List<(double due, Action run)> timers = new List<(double, Action)> ();

		internal static void After (float seconds, Action run) { timers.Add ((gameTime + seconds, run)); }

		internal static void Remove (Transform transform) {
			transform.parent = null;
			objects.Remove (transform.gameObject);
			foreach (Transform child in transform.children.ToArray ()) Remove (child);
		}

		// Start once, FixedUpdate (not while timeScale is 0), Update and LateUpdate on the enabled behaviours of
		// active objects; then the audio time, and the coroutines, invokes and destroys that are due.
		public static void Frame () {
			gameTime += Time.deltaTime;
			List<MonoBehaviour> behaviours = objects.SelectMany (g => g.components).OfType<MonoBehaviour> ().ToList ();
			foreach (string step in new[] { "Start", "FixedUpdate", "Update", "LateUpdate" }) {
				if (step == "FixedUpdate" && Time.timeScale == 0) continue;
				foreach (MonoBehaviour behaviour in behaviours) {
					if (!behaviour.enabled || !behaviour.gameObject.activeInHierarchy || behaviour.started != (step != "Start")) continue;
					behaviour.started = true;
					behaviour.Call (step);
				}
			}
			foreach (AudioSource audio in objects.SelectMany (g => g.components).OfType<AudioSource> ()) {
				if (audio.isPlaying) audio.time += frameSeconds;
			}
			foreach (var timer in timers.ToArray ()) {
				if (timer.due <= gameTime && timers.Remove (timer)) timer.run ();
			}
		}
	}
}

namespace UnityEngine.UI {

	public class Text : Component {
		public string text = "";
	}

	public class Image : Component {
		public float fillAmount = 1;
	}
}
