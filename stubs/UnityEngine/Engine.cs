/*
 * Stand-in for the Unity engine: the frame loop, which is the engine's part, and the static
 * services the scripts call (Application, Time, Input, Screen, PlayerPrefs, Debug). The host
 * registers its scenes by name, marks its prefabs, sets the input and the screen, and calls Frame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		internal static List<GameObject> objects = new List<GameObject> ();
		internal static List<KeyValuePair<float, Object>> destroy_queue = new List<KeyValuePair<float, Object>> ();
		static Dictionary<string, Action> scenes = new Dictionary<string, Action> ();
		static bool loading;
		internal static string pending_level;
		public static bool quit;
		// What the scripts threw; the loop goes on, as Unity's does.
		public static List<Exception> errors = new List<Exception> ();

		public static void AddScene (string name, Action build) { scenes [name] = build; }

		// Prefabs are objects kept out of the scene: nothing runs on them until a copy is made.
		public static T Prefab<T> (T asset) where T : Object {
			GameObject go = asset as GameObject ?? ((Component)(Object)asset).gameObject;
			foreach (GameObject o in tree (go)) {
				o.live = false;
				objects.Remove (o);
			}
			return asset;
		}

		// All of a scene's objects exist before any Awake runs.
		public static void LoadLevel (string name) {
			foreach (GameObject go in objects) {
				go.destroyed = true;
			}
			objects.Clear ();
			destroy_queue.Clear ();
			pending_level = null;
			Application.loadedLevelName = name;
			loading = true;
			scenes [name] ();
			loading = false;
			foreach (GameObject go in objects.ToArray ()) {
				awaken (go);
			}
		}

		internal static void Awaken (GameObject go) {
			if (!loading) {
				foreach (GameObject o in tree (go)) {
					awaken (o);
				}
			}
		}

		static void awaken (GameObject go) {
			foreach (MonoBehaviour b in behaviours (go)) {
				if (!b.awoken) {
					b.awoken = true;
					call (b, "Awake");
				}
			}
		}

		static List<GameObject> tree (GameObject go) {
			List<GameObject> all = new List<GameObject> { go };
			for (int i = 0; i < all.Count; i++) {
				foreach (Transform child in all [i].transform.children) {
					all.Add (child.gameObject);
				}
			}
			return all;
		}

		static List<MonoBehaviour> behaviours (GameObject go) {
			List<MonoBehaviour> list = new List<MonoBehaviour> ();
			foreach (Component c in go.components) {
				if (c is MonoBehaviour) {
					list.Add ((MonoBehaviour)c);
				}
			}
			return list;
		}

		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo> ();

		static void call (MonoBehaviour b, string name) {
			string key = b.GetType ().FullName + "." + name;
			MethodInfo m;
			if (!methods.TryGetValue (key, out m)) {
				for (Type t = b.GetType (); m == null && t != typeof(MonoBehaviour); t = t.BaseType) {
					m = t.GetMethod (name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				}
				methods [key] = m;
			}
			if (m != null) {
				try {
					m.Invoke (b, null);
				} catch (TargetInvocationException e) {
					errors.Add (e.InnerException);
					Console.Error.WriteLine (e.InnerException);
				}
			}
		}

		// One frame: Start before an enabled component's first Update, then Update, coroutines,
		// LateUpdate and OnGUI on live, enabled components; destroys and a level load come last.
		public static void Frame (float step) {
			Time.advance (step);
			Input.advance ();
			List<MonoBehaviour> all = new List<MonoBehaviour> ();
			foreach (GameObject go in objects) {
				all.AddRange (behaviours (go));
			}
			foreach (MonoBehaviour b in all) {
				if (running (b) && !b.started) {
					b.started = true;
					call (b, "Start");
				}
			}
			foreach (string phase in new string[] { "Update", "Coroutines", "LateUpdate", "OnGUI" }) {
				if (phase == "OnGUI") {
					GUI.draws.Clear ();
				}
				foreach (MonoBehaviour b in all) {
					if (running (b) && b.started) {
						if (phase == "Coroutines") {
							b.StepCoroutines ();
						} else {
							call (b, phase);
						}
					}
				}
			}
			foreach (KeyValuePair<float, Object> d in destroy_queue.ToArray ()) {
				if (d.Key <= Time.time) {
					destroy_queue.Remove (d);
					destroyNow (d.Value);
				}
			}
			if (pending_level != null) {
				LoadLevel (pending_level);
			}
		}

		static bool running (MonoBehaviour b) { return b.enabled && b.gameObject.live && !b.Destroyed; }

		static void destroyNow (Object obj) {
			GameObject go = obj as GameObject;
			if (go == null) {
				if (obj is Component) {
					obj.destroyed = true;
					((Component)obj).gameObject.components.Remove ((Component)obj);
				}
				return;
			}
			go.transform.attach (null);
			foreach (GameObject o in tree (go)) {
				o.destroyed = true;
				objects.Remove (o);
			}
		}
	}

	public static class Application {
		public static string loadedLevelName;

		// The named scene is swapped in at the end of the frame.
		public static void LoadLevel (string name) { Engine.pending_level = name; }

		public static void Quit () { Engine.quit = true; }

		// There is no browser: the URL is printed.
		public static void OpenURL (string url) { Console.WriteLine ("OpenURL " + url); }
	}

	public static class Debug {
		public static void Log (object message) { Console.WriteLine (message); }
	}

	public static class Time {
		public static float time;
		public static float deltaTime;
		public static float timeScale = 1;
		public static float unscaledDeltaTime;
		public static float realtimeSinceStartup;

		internal static void advance (float step) {
			unscaledDeltaTime = step;
			realtimeSinceStartup += step;
			deltaTime = step * timeScale;
			time += deltaTime;
		}
	}

	public enum KeyCode { Escape }

	// Set by the host for the next frame; the frame works out what went down or up.
	public static class Input {
		public static Vector3 mousePosition;
		public static bool mouseHeld;
		public static HashSet<KeyCode> keysHeld = new HashSet<KeyCode> ();
		static bool mouse_was_held;
		static bool mouse_down;
		static bool mouse_up;
		static HashSet<KeyCode> keys_were_held = new HashSet<KeyCode> ();
		static HashSet<KeyCode> keys_down = new HashSet<KeyCode> ();
		static HashSet<KeyCode> keys_up = new HashSet<KeyCode> ();

		internal static void advance () {
			mouse_down = mouseHeld && !mouse_was_held;
			mouse_up = !mouseHeld && mouse_was_held;
			mouse_was_held = mouseHeld;
			keys_down = new HashSet<KeyCode> (keysHeld);
			keys_down.ExceptWith (keys_were_held);
			keys_up = new HashSet<KeyCode> (keys_were_held);
			keys_up.ExceptWith (keysHeld);
			keys_were_held = new HashSet<KeyCode> (keysHeld);
		}

		public static bool GetMouseButton (int button) { return mouseHeld; }
		public static bool GetMouseButtonDown (int button) { return mouse_down; }
		public static bool GetMouseButtonUp (int button) { return mouse_up; }
		public static bool GetKeyDown (KeyCode key) { return keys_down.Contains (key); }
		public static bool GetKeyUp (KeyCode key) { return keys_up.Contains (key); }
	}

	public static class Screen {
		public static int width = 480;
		public static int height = 800;
	}

	// Kept in a file, so that settings and progress outlive a restart.
	public static class PlayerPrefs {
		public static string path = Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "toad-game", "PlayerPrefs.txt");
		static Dictionary<string, int> values;
		static string loaded_path;

		static Dictionary<string, int> store {
			get {
				if (values == null || loaded_path != path) {
					values = new Dictionary<string, int> ();
					loaded_path = path;
					if (File.Exists (path)) {
						foreach (string line in File.ReadAllLines (path)) {
							int split = line.LastIndexOf ('=');
							values [line.Substring (0, split)] = int.Parse (line.Substring (split + 1));
						}
					}
				}
				return values;
			}
		}

		public static int GetInt (string key) { return GetInt (key, 0); }

		public static int GetInt (string key, int defaultValue) {
			int value;
			return store.TryGetValue (key, out value) ? value : defaultValue;
		}

		public static void SetInt (string key, int value) { store [key] = value; }

		public static void Save () {
			List<string> lines = new List<string> ();
			foreach (KeyValuePair<string, int> pair in store) {
				lines.Add (pair.Key + "=" + pair.Value);
			}
			Directory.CreateDirectory (Path.GetDirectoryName (Path.GetFullPath (path)));
			File.WriteAllLines (path, lines);
		}
	}
}
