/*
 * Plays the engine's part: registers the MainMenu and Level1 scenes, loads MainMenu (or the scene
 * named as the argument) and runs 60 frames a second on a 480x800 screen, reading one command a
 * line from stdin: click X Y, down X Y, move X Y, up, key escape, wait S. Screen pixels have
 * their origin at the bottom left, as Input.mousePosition.
 */
using System;
using System.Globalization;
using UnityEngine;

public static class Program {
	public const float STEP = 1f / 60f;
	static string shown_level;

	public static void Main (string[] args) {
		Start (args.Length > 0 ? args [0] : "MainMenu");
		string line;
		while (!Engine.quit && (line = Console.ReadLine ()) != null) {
			Run (line);
		}
	}

	public static void Start (string scene) {
		Screen.width = 480;
		Screen.height = 800;
		Scenes.Register ();
		Engine.quit = false;
		shown_level = null;
		Engine.LoadLevel (scene);
		showLevel ();
	}

	public static void Run (string command) {
		string[] words = command.Trim ().Split (new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) {
			return;
		}
		if (words.Length == 3) {
			Input.mousePosition = new Vector3 (number (words [1]), number (words [2]), 0);
		}
		switch (words [0]) {
		case "click":
			Input.mouseHeld = true;
			Frames (1);
			Input.mouseHeld = false;
			Frames (1);
			break;
		case "down":
			Input.mouseHeld = true;
			Frames (1);
			break;
		case "move":
			Frames (1);
			break;
		case "up":
			Input.mouseHeld = false;
			Frames (1);
			break;
		case "key":
			Input.keysHeld.Add (KeyCode.Escape);
			Frames (1);
			Input.keysHeld.Remove (KeyCode.Escape);
			Frames (1);
			break;
		case "wait":
			Frames ((int)Math.Round (number (words [1]) / STEP));
			break;
		default:
			Console.WriteLine ("unknown command: " + command);
			break;
		}
	}

	public static void Frames (int count) {
		for (int i = 0; i < count && !Engine.quit; i++) {
			Engine.Frame (STEP);
			showLevel ();
		}
	}

	static float number (string word) { return float.Parse (word, CultureInfo.InvariantCulture); }

	static void showLevel () {
		if (Application.loadedLevelName != shown_level) {
			shown_level = Application.loadedLevelName;
			Console.WriteLine ("Scene " + shown_level);
		}
	}
}
