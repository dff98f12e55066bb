/*
 * The MainMenu scene's jobs: the menu, settings, credits, stage choice, its scenery, and sharing a score.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>
/// Most tests open their scene through Play.Start, which gives PlayerPrefs a fresh file, so
/// settings and stage progress saved by one test never reach the next.
/// </summary>
public class MenuTests {
	// Starts the menu and waits for its bubbles to grow in
	static MainMenu open (params string[] prefs) {
		// prefs come as name and value pairs, each value parsed as an int and saved before the
		// scene starts. For example, ("Level 1 Stage", "2") opens stages 0 to 2.
		Play.Start ("MainMenu", prefs);
		Play.Wait (2);
		return Play.Find<MainMenu> ();
	}

	/// <summary>
	/// Gives the camera two seconds of game time to finish its pan, then requires it within 0.1
	/// units of the target. The target's name labels a failure.
	/// </summary>
	static void at (Transform place) {
		Play.Wait (2);
		Assert.True (Vector3.Distance (Camera.main.transform.position, place.position) < 0.1f, "camera at " + place.name);
	}

	/// <summary>
	/// The menu's tap blip plays on the main camera's AudioSource, so isPlaying right after a tap
	/// shows whether a sound played. With Sound saved as off it stays false.
	/// </summary>
	static bool blipped { get { return Camera.main.audio.isPlaying; } }

	/// <summary>
	/// The three textures that show a toggle's state, in order: the bubble's own, its first
	/// child's, and the label's. They are compared with SettingsMenu's matching on or off triples.
	/// </summary>
	static Texture[] looks (MenuBubble bubble, Renderer text) {
		return new Texture[] { bubble.renderer.material.mainTexture, bubble.transform.GetChild (0).renderer.material.mainTexture, text.material.mainTexture };
	}

	[Fact]
	public void MainMenuPansToEachPlaceAndBack () {
		MainMenu m = open ();
		// Both themes play at once, and the view picks which is heard by volume: the fairy theme
		// at the menu, the war theme on the map.
		Assert.True (m.fairy_theme.isPlaying && m.war_theme.isPlaying);
		Assert.False (blipped);
		Play.Tap (m.play_bubble);
		Assert.True (blipped);
		at (m.cam_pos_map);
		Assert.True (m.war_theme.volume > 0.9f && m.fairy_theme.volume < 0.1f);
		// main_menu_button holds one back button per place: 0 on the map, 1 in settings and 2 in
		// credits.
		Play.Tap (m.main_menu_button [0]);
		at (m.cam_pos_main_menu);
		Assert.True (m.fairy_theme.volume > 0.9f && m.war_theme.volume < 0.1f);
		Play.Tap (m.settings_bubble);
		Assert.True (blipped);
		at (m.cam_pos_settings);
		Play.Tap (m.main_menu_button [1]);
		at (m.cam_pos_main_menu);
		Play.Tap (m.credits_bubble);
		Assert.True (blipped);
		at (m.cam_pos_credits);
		Play.Tap (m.main_menu_button [2]);
		at (m.cam_pos_main_menu);
		Play.NoErrors ();
	}

	[Fact]
	public void EscapeReturnsToTheMenuAndQuitsThere () {
		MainMenu m = open ();
		Play.Tap (m.play_bubble);
		at (m.cam_pos_map);
		// Away from the main menu, Escape blips and pans back with the fairy theme restored. Only
		// at the main menu does it set Engine.quit.
		Play.Escape ();
		Assert.True (blipped);
		at (m.cam_pos_main_menu);
		Assert.True (m.fairy_theme.volume > 0.9f && m.war_theme.volume < 0.1f);
		Assert.False (Engine.quit);
		Play.Escape ();
		Assert.True (Engine.quit);
		Play.NoErrors ();
	}

	[Fact]
	public void SettingsToggleSaveAndReadBack () {
		MainMenu m = open ();
		SettingsMenu s = m.settingsMenu;
		Play.Tap (m.settings_bubble);
		at (m.cam_pos_settings);
		// Turning music off mutes both themes rather than stopping them, swaps all three textures
		// to their off set and saves Music as 0. The default of 1 passed to GetInt makes the check
		// fail if nothing was written.
		Play.Tap (s.music_bubble);
		Assert.True (blipped);
		Assert.Equal (new Texture[] { s.bolla_off, s.sound_off, s.music_text_off }, looks (s.music_bubble, s.music_text_mat));
		Assert.True (m.fairy_theme.mute && m.war_theme.mute);
		Assert.Equal (0, PlayerPrefs.GetInt ("Music", 1));
		Play.Tap (s.music_bubble);
		Assert.Equal (new Texture[] { s.bolla_on, s.sound_on, s.music_text_on }, looks (s.music_bubble, s.music_text_mat));
		Assert.False (m.fairy_theme.mute || m.war_theme.mute);
		Assert.Equal (1, PlayerPrefs.GetInt ("Music", 0));
		// Waits out the blip so that the next isPlaying check reflects only the sound toggle's own
		// tap. Sound is saved as 0 at that tap, so it plays nothing.
		Play.Wait (1);
		Play.Tap (s.sounds_bubble);
		Assert.False (blipped);
		Assert.Equal (new Texture[] { s.bolla_off, s.sound_off, s.fx_text_off }, looks (s.sounds_bubble, s.fx_text_mat));
		Assert.Equal (0, PlayerPrefs.GetInt ("Sound", 1));
		// Music goes off again with sounds already off, so both settings are saved as 0 before the
		// restart.
		Play.Tap (s.music_bubble);
		Assert.False (blipped);

		// A restart: another path string to the same file makes PlayerPrefs read it again
		PlayerPrefs.path = Path.Combine (Path.GetDirectoryName (PlayerPrefs.path), ".", Path.GetFileName (PlayerPrefs.path));
		// Program.Start, unlike Play.Start, keeps the prefs file, so the new scene must rebuild
		// both toggles from the saved values.
		Program.Start ("MainMenu");
		Play.Wait (2);
		m = Play.Find<MainMenu> ();
		s = m.settingsMenu;
		Assert.False (s.sounds);
		Assert.True (m.fairy_theme.mute && m.war_theme.mute);
		Assert.Equal (new Texture[] { s.bolla_off, s.sound_off, s.music_text_off }, looks (s.music_bubble, s.music_text_mat));
		Assert.Equal (new Texture[] { s.bolla_off, s.sound_off, s.fx_text_off }, looks (s.sounds_bubble, s.fx_text_mat));
		// The saved settings carry into Level1: GameStatus reports music and sounds off, and the
		// level theme never starts.
		Play.Tap (m.play_bubble);
		Assert.False (blipped);
		Play.Wait (2);
		Play.Tap (Play.Find<LevelChoosingMenu> ().level_click_positions [0]);
		Play.Wait (1);
		Assert.Equal ("Level1", Application.loadedLevelName);
		Assert.False (Play.Find<GameStatus> ().Music || Play.Find<GameStatus> ().Sounds);
		Assert.False (Play.Find<MusicHandler> ().level_theme.isPlaying);
		Play.NoErrors ();
	}

	[Fact]
	public void CreditsShowAllThreeBeforeARepeatThenHide () {
		MainMenu m = open ();
		Credits c = Play.Find<Credits> ();
		Transform name = c.bubble_1.transform, job = c.bubble_2.transform;
		Play.Tap (m.credits_bubble);
		Play.Wait (1.5f);
		List<int> shown = new List<int> ();
		float last = float.MaxValue;
		// Samples 21 seconds at 0.1 second steps. An entry counts whenever the job bubble sits
		// lower than at the previous sample, and the first sample always counts because last
		// starts at float.MaxValue. Four counts means three distinct entries, then a repeat.
		for (int i = 0; i < 210; i++) {
			int k = Array.IndexOf (c.names, name.renderer.material.mainTexture);
			Assert.Equal (k, Array.IndexOf (c.jobs, job.renderer.material.mainTexture));
			// The name bubble must ride exactly 1.5 units above the job bubble, which stays at x
			// 40.
			Assert.Equal (1.5f, name.position.y - job.position.y, 3);
			Assert.Equal (40f, job.position.x, 3);
			if (job.position.y < last) {
				shown.Add (k);
			}
			last = job.position.y;
			Play.Wait (0.1f);
		}
		Assert.Equal (4, shown.Count);
		Assert.Equal (new int[] { 0, 1, 2 }, shown.Take (3).OrderBy (k => k));
		Assert.Equal (2f, name.localScale.x, 3);
		// Escape leaves the credits, and two seconds later both bubbles are parked at a height of
		// 50.
		Play.Escape ();
		Play.Wait (2);
		Assert.Equal (50f, name.position.y, 3);
		Assert.Equal (50f, job.position.y, 3);
		Play.NoErrors ();
	}

	[Fact]
	public void StageChoiceLoadsOnlyOpenStages () {
		// Level 1 Stage saved as 2 opens stages 0 to 2: their bubbles render, and stages 3 to 5
		// show their numeri_off digit textures.
		MainMenu m = open ("Level 1 Stage", "2");
		LevelChoosingMenu c = Play.Find<LevelChoosingMenu> ();
		Play.Tap (m.play_bubble);
		at (m.cam_pos_map);
		for (int i = 0; i < 6; i++) {
			MenuBubble stage = c.level_click_positions [i];
			Assert.Equal (i <= 2, stage.renderer.enabled);
			Assert.Equal (i > 2, stage.transform.GetChild (0).renderer.material.mainTexture == c.numeri_off [i]);
		}
		AudioSource blip = Camera.main.audio;
		// A locked stage plays no blip and keeps MainMenu loaded, but LoadStage still reads 0
		// rather than the default -1, so a 0 was written.
		Play.Tap (c.level_click_positions [3]);
		Assert.False (blip.isPlaying);
		Assert.Equal ("MainMenu", Application.loadedLevelName);
		Assert.Equal (0, PlayerPrefs.GetInt ("LoadStage", -1));
		// An open stage blips, shows the black screen, silences the war theme, saves its index in
		// LoadStage and loads Level1, all within the tap.
		Play.Tap (c.level_click_positions [2]);
		Assert.True (blip.isPlaying);
		Assert.True (m.black_screen.renderer.enabled);
		Assert.Equal (0f, m.war_theme.volume);
		Assert.Equal (2, PlayerPrefs.GetInt ("LoadStage"));
		Assert.Equal ("Level1", Application.loadedLevelName);
		Play.NoErrors ();
	}

	[Fact]
	public void ShareStatsOpensTheUrlWithScoreAndChecksum () {
		// ShareStats reports the URL it opens on standard output, so the console is captured and
		// then restored even if the call throws.
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter ();
		Console.SetOut (output);
		try {
			SharerTool.ShareStats (4321);
		} finally {
			Console.SetOut (console);
		}
		DateTime now = DateTime.UtcNow;
		// The signed text is the score followed by today's UTC year, month and day, each without
		// zero padding, and then a fixed suffix.
		string signed = "4321" + now.Year + now.Month + now.Day + "SHARE_SECRET_PLACEHOLDER";
		string sum = SharerTool.GetMd5Sum (signed);
		// GetMd5Sum must match lowercase hex of the MD5 of the text's UTF-8 bytes.
		Assert.Equal (Convert.ToHexStringLower (MD5.HashData (Encoding.UTF8.GetBytes (signed))), sum);
		// The Data parameter carries the score, a dash, and then the checksum.
		Assert.Equal ("OpenURL http://www.studio.example/adventrix/sharer.html?Data=4321-" + sum, output.ToString ().Trim ());
	}

	[Fact]
	public void MainMenuSceneryMoves () {
		Play.Start ("MainMenu");
		BigFrogEyes big = Play.Find<BigFrogEyes> ();
		LittleFrogEyes little = Play.Find<LittleFrogEyes> ();
		Transform frog = Play.Find<BounceMovement> ().transform;
		Material clouds = Play.Find<UVScrolling> ().renderer.material;
		HashSet<Texture> mouths = new HashSet<Texture> ();
		int big_blinks = 0, little_blinks = 0;
		float low = float.MaxValue, high = float.MinValue;
		// Samples 600 frames of Program.STEP each, counting blinks, collecting mouth textures and
		// tracking the bouncing frog's height.
		for (int i = 0; i < 600; i++) {
			bool big_open = big.little_frog_1_eye_left.enabled || big.little_frog_1_eye_right.enabled;
			bool little_open = little.little_frog_1_eye_left.enabled || little.little_frog_1_eye_right.enabled;
			Play.Wait (Program.STEP);
			// A blink counts when both of a frog's eyes were hidden before a step and at least one
			// shows after it.
			big_blinks += !big_open && (big.little_frog_1_eye_left.enabled || big.little_frog_1_eye_right.enabled) ? 1 : 0;
			little_blinks += !little_open && (little.little_frog_1_eye_left.enabled || little.little_frog_1_eye_right.enabled) ? 1 : 0;
			mouths.Add (little.little_frog_1_mouth.material.mainTexture);
			low = Math.Min (low, frog.position.y);
			high = Math.Max (high, frog.position.y);
			Assert.Equal (2.5f, frog.position.x);
		}
		Assert.InRange (big_blinks, 2, 10);
		Assert.InRange (little_blinks, 2, 10);
		Assert.True (mouths.IsSubsetOf (little.mouths));
		// The frog stays at x 2.5 while its height must reach below 5.01 and above 5.19.
		Assert.True (low < 5.01f && high > 5.19f);
		Vector2 offset = clouds.GetTextureOffset ("_MainTex");
		// Over the same frames the cloud texture must have scrolled to 0.2 along x, to two
		// decimals.
		Assert.Equal (0.2f, offset.x, 2);
		Play.NoErrors ();
	}
}
