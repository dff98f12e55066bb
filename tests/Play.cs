/*
 * Drives the example's loop and input as a player would, with PlayerPrefs in a fresh file.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

static class Play {
	public static void Start (string scene, params string[] prefs) {
		PlayerPrefs.path = Path.Combine (Path.GetTempPath (), "toad-tests", Guid.NewGuid () + ".txt");
		for (int i = 0; i < prefs.Length; i += 2) {
			PlayerPrefs.SetInt (prefs [i], int.Parse (prefs [i + 1]));
		}
		Time.timeScale = 1;
		Engine.errors.Clear ();
		Program.Start (scene);
	}

	public static void Wait (float seconds) { Program.Run ("wait " + seconds.ToString (CultureInfo.InvariantCulture)); }

	public static void Click (float x, float y) {
		Program.Run (string.Format (CultureInfo.InvariantCulture, "click {0} {1}", x, y));
	}

	// Taps the point of the world that the main camera shows
	public static void Tap (Vector3 world) {
		Vector3 p = Camera.main.WorldToScreenPoint (world);
		Click (p.x, p.y);
	}

	public static void Tap (Component target) { Tap (target.transform.position); }

	// Taps a GUI rect (origin top left) on the screen (origin bottom left)
	public static void Tap (Rect gui) { Click (gui.center.x, Screen.height - gui.center.y); }

	public static void Escape () { Program.Run ("key escape"); }

	public static T Find<T> () where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T> (); }

	// Every live component of a type
	public static System.Collections.Generic.List<T> All<T> () where T : Component {
		System.Collections.Generic.List<T> all = new System.Collections.Generic.List<T> ();
		foreach (GameObject go in Engine.objects) {
			all.AddRange (go.components.FindAll (c => c is T).ConvertAll (c => (T)c));
		}
		return all;
	}

	public static bool Drawn (Texture texture) {
		return GUI.draws.Exists (d => d.Value == texture);
	}

	public static void NoErrors () { Assert.Empty (Engine.errors); }
}
