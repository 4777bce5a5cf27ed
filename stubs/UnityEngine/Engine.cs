// Stand-in of the Unity engine: only the members that src/ and example/ call, with no rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public virtual string name { get; set; }
	}

	public class GameObject : Object {
		public readonly List<Component> components = new List<Component> ();
		public readonly List<GameObject> children = new List<GameObject> ();

		/// <summary>
		/// Unity's GameObject constructor takes no parent and parents through Transform; here the
		/// children list stands in, and every new object joins the current scene.
		/// </summary>
		public GameObject (string name, GameObject parent = null) {
			this.name = name;
			PlayerLoop.scene.Add (this);
			parent?.children.Add (this);
		}

		public T AddComponent<T> () where T : Component, new() {
			var component = new T { gameObject = this };
			components.Add (component);
			return component;
		}
	}

	public class Component : Object {
		public GameObject gameObject;

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T> () {
			return gameObject.components.OfType<T> ().FirstOrDefault ();
		}

		public T[] GetComponentsInChildren<T> () {
			return Tree (gameObject).SelectMany (g => g.components.OfType<T> ()).ToArray ();
		}

		static IEnumerable<GameObject> Tree (GameObject g) {
			return g.children.SelectMany (Tree).Prepend (g);
		}
	}

	public class MonoBehaviour : Component {
		internal bool started;

		public void StartCoroutine (IEnumerator routine) {
			PlayerLoop.Resume (routine);
		}
	}

	public class Renderer : Component {
		public int sortingOrder;
	}

	public class MeshRenderer : Renderer {
	}

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
		public Color color = new Color (1, 1, 1, 1);
	}

	public class TextMesh : Component {
		public string text;
		public Color color = new Color (1, 1, 1, 1);
	}

	public class Sprite : Object {
	}

	public struct Color {
		public float r, g, b, a;

		public Color (float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public class WaitForSeconds {
		public readonly float seconds;

		public WaitForSeconds (float seconds) {
			this.seconds = seconds;
		}
	}

	public enum KeyCode { None, Escape }

	public static class Input {
		public static bool anyKeyDown;
		public static string inputString = "";
		static KeyCode keyDown;
		static bool mouse;

		// Sets this frame's input; the host calls it before each frame.
		public static void Set (bool anyKeyDown, string inputString = "", KeyCode key = KeyCode.None, bool mouse = false) {
			Input.anyKeyDown = anyKeyDown;
			Input.inputString = inputString;
			keyDown = key;
			Input.mouse = mouse;
		}

		public static bool GetKeyDown (KeyCode key) {
			return key == keyDown;
		}

		/// <summary>
		/// True only in a frame where Set passed mouse, whereas Unity reports the button for as
		/// long as it is held.
		/// </summary>
		public static bool GetMouseButton (int button) {
			return button == 0 && mouse;
		}
	}

	public static class Time {
		public static float deltaTime;
	}

	public static class Mathf {
		public static float Abs (float f) {
			return Math.Abs (f);
		}
	}

	public static class Random {
		static System.Random random = new System.Random ();

		public static float Range (float min, float max) {
			return min + (float)random.NextDouble () * (max - min);
		}

		public static int Range (int min, int max) {
			return random.Next (min, max);
		}
	}

	public static class Debug {
		public static void Log (object message) {
			Console.WriteLine (message);
		}
	}

	public static class Resources {
		public static T Load<T> (string path) where T : Object, new() {
			var file = Path.Combine (AppContext.BaseDirectory, "Resources", path + ".png");
			// Returns an empty named object when the png exists and loads no image data, unlike
			// Unity, which loads the asset.
			return File.Exists (file) ? new T { name = Path.GetFileName (path) } : null;
		}
	}

	public static class Application {
		// Builds the scene of a level; the host sets it.
		public static Action<int> loader;

		public static void LoadLevel (int index) {
			PlayerLoop.scene = new List<GameObject> ();
			PlayerLoop.routines.Clear ();
			loader (index);
		}
	}

	public static class PlayerLoop {
		public static List<GameObject> scene = new List<GameObject> ();
		internal static readonly List<(IEnumerator routine, float wake)> routines = new List<(IEnumerator, float)> ();
		static float time;

		internal static void Resume (IEnumerator routine) {
			if (routine.MoveNext ()) {
				// Every yield must be a WaitForSeconds; Unity also accepts null to wait one frame,
				// which here throws.
				routines.Add ((routine, time + ((WaitForSeconds)routine.Current).seconds));
			}
		}

		// Runs one frame: Start on new behaviours, Update on each, then the coroutines that are due.
		public static void Frame (float deltaTime) {
			var loaded = scene;
			Time.deltaTime = deltaTime;
			time += deltaTime;
			var behaviours = scene.SelectMany (g => g.components).OfType<MonoBehaviour> ().ToList ();
			foreach (var b in behaviours.Where (b => !b.started)) {
				b.started = true;
				Call (b, "Start");
			}
			foreach (var b in behaviours) {
				if (scene != loaded) {
					return;
				}
				Call (b, "Update");
			}
			var due = routines.Where (r => r.wake <= time).ToList ();
			routines.RemoveAll (r => r.wake <= time);
			foreach (var r in due) {
				Resume (r.routine);
			}
		}

		static void Call (MonoBehaviour b, string method) {
			b.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke (b, null);
		}
	}
}
