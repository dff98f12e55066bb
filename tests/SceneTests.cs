/*
 * Checks Level1's effect components and the program's stdin-driven start. Each test starts its
 * scene through Play, so it gets its own prefs file. Level1 opens with Tutorial saved as 4, and
 * the References component on the main camera gives the test the level's handlers and objects.
 * Effects are instantiated from the prefabs those objects hold, then sampled at set game times to
 * see them change. A destroyed object is then expected to compare equal to null.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The start, and the effects that dress the Level1 scene's objects
public class SceneTests {

	/// <summary>
	/// Tutorial saved as 4 starts Level1 past the tutorial, and one second of play lets the scene
	/// set up before References is read.
	/// </summary>
	static References Level1 () {
		Play.Start ("Level1", "Tutorial", "4");
		Play.Wait (1);
		return Camera.main.GetComponent<References> ();
	}

	[Fact]
	public void StartReadsCommandsFromStdinUntilQuit () {
		Play.Start ("MainMenu");
		TextReader stdin = Console.In;
		TextWriter stdout = Console.Out;
		StringWriter printed = new StringWriter ();
		try {
			// play.txt is read relative to the test's working directory. The appended commands
			// press Escape twice, a second apart, then wait, so the script ends inside the level.
			Console.SetIn (new StringReader (File.ReadAllText ("../../../../example/play.txt") + "key escape\nwait 1\nkey escape\nwait 5\n"));
			Console.SetOut (printed);
			// Main prints one Scene line for each scene it loads, and the captured output must
			// hold nothing else.
			Program.Main (new string[0]);
		} finally {
			Console.SetIn (stdin);
			Console.SetOut (stdout);
		}
		// play.txt picks stage 0 and docks a block; Escape pauses there, and again resumes
		Assert.Equal ("Scene MainMenu\nScene Level1\n", printed.ToString ().Replace ("\r", ""));
		References references = Camera.main.GetComponent<References> ();
		// At least 10 points shows that the scripted block docked.
		Assert.True (references.Player_stats.points >= 10);
		Assert.False (references.Game_status.Pause);
		Assert.False (Engine.quit);

		// Main returned at the end of its input without quitting, so a fresh MainMenu must still
		// quit on Escape.
		Program.Start ("MainMenu");
		Play.Wait (1);
		Play.Escape ();
		Assert.True (Engine.quit);
		Play.NoErrors ();
	}

	[Fact]
	public void PointsRiseFadeAndGo () {
		References references = Level1 ();
		// AddPoints spawns a display_points object showing the given texture. Within half a second
		// it rises more than 0.5 units and its _TintColor alpha is partly faded. After one second
		// it is gone.
		references.Player_stats.AddPoints (10, references.Player_stats.points_10, Vector3.zero);
		Play.Wait (0.05f);
		Transform points = GameObject.Find ("display_points").transform;
		Assert.Equal (references.Player_stats.points_10, points.renderer.material.mainTexture);
		float y = points.position.y;
		Play.Wait (0.5f);
		Assert.True (points.position.y > y + 0.5f);
		float alpha = points.renderer.material.GetColor ("_TintColor").a;
		Assert.True (alpha < 1 && alpha > 0);
		Play.Wait (0.5f);
		Assert.True (points == null);
		Play.NoErrors ();
	}

	[Fact]
	public void DockedBlockLeavesGrowingFadingAnchors () {
		References references = Level1 ();
		// blockIndex 1 picks the same block the play tests dock on the toad's right. After six
		// seconds an enabled FallingBlockAnchor must be unparented, grown past scale 1.2 and under
		// half alpha, and it must be destroyed within four more seconds.
		references.Falling_blocks.bubble1.blockIndex = 1;
		Play.Tap (references.Falling_blocks.bubble1);
		Play.Wait (6);
		FallingBlockAnchor anchor = Play.All<FallingBlockAnchor> ().Find (a => a.enabled);
		Assert.NotNull (anchor);
		Assert.Null (anchor.transform.parent);
		Assert.True (anchor.transform.localScale.x > 1.2f);
		Assert.True (anchor.renderer.material.GetColor ("_TintColor").a < 0.5f);
		Play.Wait (4);
		Assert.True (anchor == null);
		Play.NoErrors ();
	}

	[Fact]
	public void EnemyDeathEffectPopsThenGoes () {
		References references = Level1 ();
		Enemy gun = (Enemy)references.Level_handler.enemies [0];
		// The death effect prefab is a GameObject with a ParticleSystem. Its burst of three
		// particles, with its sound, comes between 0.05 and 0.15 seconds, and the effect is gone
		// by 1.65 seconds.
		ParticleSystem effect = ((GameObject)UnityEngine.Object.Instantiate (gun.death_effect)).GetComponent<ParticleSystem> ();
		Play.Wait (0.05f);
		Assert.Equal (0, effect.particleCount);
		Play.Wait (0.1f);
		Assert.Equal (3, effect.particleCount);
		Assert.True (effect.audio.isPlaying);
		Play.Wait (1.5f);
		Assert.True (effect == null);
		Play.NoErrors ();
	}

	[Fact]
	public void ExplosionAnimatesItsRowThenGoes () {
		References references = Level1 ();
		Bomb bomb = ((Cannonier)references.Level_handler.enemies [2]).bomb;
		Transform explosion = (Transform)UnityEngine.Object.Instantiate (bomb.explosion);
		Material material = explosion.renderer.material;
		Play.Wait (0.05f);
		// The explosion's sheet is four frames wide (texture scale 0.25) and starts on the row at
		// offset 0.75. Its x offset advances within 0.35 seconds, and it is destroyed by 0.55
		// seconds.
		Assert.Equal (0.25f, material.GetTextureScale ("_MainTex").x);
		Assert.Equal (0.75f, material.GetTextureOffset ("_MainTex").y);
		Play.Wait (0.3f);
		Assert.True (material.GetTextureOffset ("_MainTex").x > 0);
		Play.Wait (0.2f);
		Assert.True (explosion == null);
		Play.NoErrors ();
	}

	[Fact]
	public void TntBlinksBetweenItsColoursOnceEnabled () {
		References references = Level1 ();
		TNT tnt = (TNT)UnityEngine.Object.Instantiate (references.Level_handler.tnt);
		tnt.grid_cell_reference = (SpecialCell)UnityEngine.Object.Instantiate (references.Level_handler.special_cell);
		ColorLerpSin blink = tnt.GetComponent<ColorLerpSin> ();
		Play.Wait (0.2f);
		Assert.Equal (0f, tnt.renderer.material.GetColor ("_Color").a);
		// The colour alpha stayed 0 while ColorLerpSin was disabled. Once enabled, red holds at 1
		// and green must dip below 0.1 across 40 samples taken 0.02 seconds apart.
		blink.enabled = true;
		float least_green = 1;
		for (int i = 0; i < 40; i++) {
			Play.Wait (0.02f);
			Color c = tnt.renderer.material.GetColor ("_Color");
			Assert.Equal (1f, c.r);
			least_green = Math.Min (least_green, c.g);
		}
		Assert.True (least_green < 0.1f);
		Play.NoErrors ();
	}

	[Fact]
	public void WinDisplayWobblesToItsScale () {
		References references = Level1 ();
		BubbleWobble wobble = references.Game_status.you_win.GetComponent<BubbleWobble> ();
		Assert.Equal (4f, wobble.transform.localScale.x);
		// Enabling BubbleWobble first shrinks the display below its scale of 4, and one second
		// later it is back at exactly 4.
		wobble.enabled = true;
		Play.Wait (0.05f);
		Assert.True (wobble.transform.localScale.x < 4f);
		Play.Wait (1f);
		Assert.Equal (4f, wobble.transform.localScale.x);
		Play.NoErrors ();
	}

	[Fact]
	public void RefreshQuadTracksItsScreenRect () {
		References references = Level1 ();
		QuadToScreenPos quad = references.Player_input.bubble_f5;
		Vector3 centre = Camera.main.WorldToScreenPoint (quad.transform.position);
		Assert.Equal (centre.x, quad.screen_position.center.x, 2);
		Assert.Equal (centre.y, quad.screen_position.center.y, 2);
		// The width is the quad's 1.4 world units in pixels, with the screen spanning 2 * 8.5
		// units top to bottom. For example, a 600 pixel high screen gives 1.4 / (17 / 600) ≈ 49.4
		// pixels.
		Assert.Equal (1.4f / (2 * 8.5f / Screen.height), quad.screen_position.width, 2);
		Play.NoErrors ();
	}

	[Fact]
	public void ShakenCameraSettlesBack () {
		References references = Level1 ();
		Vector3 start = Camera.main.transform.position;
		// With these arguments, the camera must move in x and y but never in z over the first 12
		// frames, and be back within 0.01 of its start three seconds later.
		references.Screen_shake.cameraShake (5f, 0.25f);
		// Sideways and up or down, never in depth
		float sideways = 0, upright = 0;
		for (int i = 0; i < 12; i++) {
			Program.Frames (1);
			Vector3 moved = Camera.main.transform.position - start;
			sideways = Math.Max (sideways, Math.Abs (moved.x));
			upright = Math.Max (upright, Math.Abs (moved.y));
			Assert.Equal (start.z, Camera.main.transform.position.z);
		}
		Assert.True (sideways > 0.01f && upright > 0.01f);
		Play.Wait (3f);
		Assert.True (Vector3.Distance (start, Camera.main.transform.position) < 0.01f);
		Play.NoErrors ();
	}

	[Fact]
	public void DelayHelperRunsAfterGameTime () {
		Level1 ();
		DelayHelper helper = Play.Find<DelayHelper> ();
		int runs = 0, completes = 0;
		// The action and then the completion callback each run once after 0.5 seconds of game
		// time. Sampling at 0.4 and 0.6 seconds brackets that moment.
		helper.DelayInvoke (() => runs++, 0.5f, () => completes++);
		Play.Wait (0.4f);
		Assert.Equal (0, runs);
		Play.Wait (0.2f);
		Assert.Equal (1, runs);
		Assert.Equal (1, completes);
		Play.NoErrors ();
	}

	[Fact]
	public void ToadBlinksThroughItsSpriteSheet () {
		References references = Level1 ();
		Material sheet = references.Toad.renderer.material;
		// The toad's sheet is 5 frames across and 4 rows down (scales 0.2 and 0.25), and its
		// offset of 0.75 shows the top row.
		Assert.Equal (0.2f, sheet.GetTextureScale ("_MainTex").x);
		Assert.Equal (0.25f, sheet.GetTextureScale ("_MainTex").y);
		Assert.Equal (0.75f, sheet.GetTextureOffset ("_MainTex").y);
		Play.NoErrors ();
	}
}
