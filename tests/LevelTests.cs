/*
 * Level1 jobs 11 to 16 (coins, boss, pause, game over, tutorial, HUD) and the new LevelHandler,
 * MusicHandler and Mathfx, played through the example's Level1.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests {
	/// <summary>
	/// Each use looks up Camera.main again, so after a level reload it gives the new scene's
	/// References; tests that stored it in r keep the old one, which is why the restart test
	/// asserts NotSame (r, R).
	/// </summary>
	static References R { get { return Camera.main.GetComponent<References> (); } }

	// Level1 after its first frame, when every Start has run
	static void start (params string[] prefs) {
		// The strings go in as name and value pairs, such as "Tutorial", "4" and "LoadStage", "5";
		// the tutorial tests show that "Tutorial" counts finished phases up to 4, so "4" skips the
		// tutorial.
		Play.Start ("Level1", prefs);
		Program.Frames (1);
	}

	// The player taps a straight vertical block, which docks above the toad's cell
	static void drop () {
		Play.Wait (2);
		// blockIndex is set before the tap so the tap makes the straight vertical block, and every
		// test that calls drop docks the same shape.
		R.Falling_blocks.bubble1.blockIndex = 1;
		Play.Tap (R.Falling_blocks.bubble1);
	}

	// New cells stay plain
	static void calm () {
		LevelHandler level = R.Level_handler;
		// With all four chances at zero, new cells get no spikes, enemies, pickups or coins, so a
		// test holds only what it places itself with put.
		level.spiked_chance = level.enemy_chance = level.pickup_chance = level.coin_chance = 0;
	}

	static void until (Func<bool> done, float seconds = 30) {
		// The loop steps one 60 Hz frame at a time, so seconds limits frames rather than game
		// time: 30 gives at most 1800 frames. Frames still run while Time.timeScale is 0, so the
		// wait also ends during a pause. If done is still false when the limit is reached, the
		// assert fails the test.
		for (float t = 0; t < seconds && !done (); t += 1 / 60f) {
			Program.Frames (1);
		}
		Assert.True (done ());
	}

	// A cell as LevelHandler makes one, with started content
	static Cell put (Cell prefab, int x, int y, CellObject content = null) {
		// The content is copied on its own, placed at the cell's centre as a child and stored as
		// cell_content. ObjectStart is then called directly, so it runs before the test goes on.
		Cell cell = UnityEngine.Object.Instantiate (prefab) as Cell;
		R.Grid_handler.AddCell (cell, x, y);
		if (content != null) {
			CellObject c = UnityEngine.Object.Instantiate (content) as CellObject;
			c.transform.parent = cell.transform;
			c.transform.localPosition = Vector3.zero;
			cell.cell_content = c;
			c.ObjectStart ();
		}
		return cell;
	}

	// Extends the toad's path through these cells (x, y pairs), reusing cells already there
	static void walk (params int[] xy) {
		// The numbers are read in pairs, so xy must have an even length: walk (3, 0, 3, 1) adds
		// (3,0) and then (3,1) to the toad's path.
		for (int i = 0; i < xy.Length; i += 2) {
			// ?? puts a plain cell only where the grid is empty, so a path through an occupied
			// square keeps that cell and its content.
			Cell cell = R.Grid_handler.game_grid [xy [i], xy [i + 1]] ?? put (R.Level_handler.plain_cell, xy [i], xy [i + 1]);
			R.Toad.ExtendPath (cell);
		}
	}

	static void climb (int rows) {
		// The climb is always in column 2: from row 0, climb (3) walks (2,1), (2,2) and (2,3).
		int y = R.Toad.GetCurrentCell ().grid_y;
		for (int i = 1; i <= rows; i++) {
			walk (2, y + i);
		}
	}

	// After a drop: the toad walks and the grid takes its turns
	static void played () {
		// It waits for a turn to start first, because idle is already true before the toad begins
		// to move.
		until (() => R.Grid_handler.turn_to_be_done > 0);
		until (idle);
	}

	// The toad waits for a path and the grid has no turn to take
	static bool idle () {
		ToadMovement toad = R.Toad;
		// A path holding only the current cell means the toad has no steps left. Check_point_pause
		// is included because the game holds during a checkpoint even when no turn is due.
		return R.Grid_handler.turn_to_be_done == 0 && toad.GetPath ().Count == 1 && toad.GetPath () [0] == toad.GetCurrentCell () && !R.Game_status.Check_point_pause;
	}

	/// <summary>
	/// GUI.draws keeps only the current frame's draws, so counts are read just after a frame: three
	/// heart draws mean three hearts.
	/// </summary>
	static int drawn (Texture texture) { return GUI.draws.Count (d => d.Value == texture); }

	static string score () {
		GUIDrawing gui = R.GUI_drawing;
		// Only draws of digit textures are kept. Each one becomes its index in gui.numbers, and
		// the order is reversed, so draws of 0, 1, 0, 0, 0 in that order read "00010".
		return string.Concat (GUI.draws.Where (d => gui.numbers.Contains (d.Value)).Select (d => Array.IndexOf (gui.numbers, d.Value)).Reverse ());
	}

	// A TNT that has landed on its target, if any
	static TNT landedTNT () {
		foreach (SpecialCell sc in R.Grid_handler.special_cells) {
			// A TNT counts only once its parent is the special cell itself, which tells one that
			// has reached its cell from one that has not. Null entries are skipped.
			if (sc != null && sc.cell_content is TNT && sc.cell_content.transform.parent == sc.transform) {
				return (TNT)sc.cell_content;
			}
		}
		return null;
	}

	[Fact]
	public void CoinRunsTheCheckpoint () {
		start ("Tutorial", "4");
		References r = R;
		calm ();
		// The coin at (2,2) is placed on the column where the block docks, so the toad reaches it
		// on its walk.
		Cell coin_cell = put (r.Level_handler.plain_cell, 2, 2, r.Level_handler.stage_coin);
		drop ();
		until (() => r.Game_status.Check_point_pause);
		// The coin moves the level to stage 1, stores that under "Level 1 Stage" and emits 20
		// particles about one unit above the coin's cell.
		Assert.Equal (1, r.Level_handler.level_stage);
		Assert.Equal (1, PlayerPrefs.GetInt ("Level 1 Stage"));
		Assert.Equal (20, r.Game_status.check_point_effect.particleCount);
		Vector3 effect = r.Game_status.check_point_effect.transform.position;
		Assert.Equal (coin_cell.transform.position.x, effect.x, 2);
		Assert.Equal (coin_cell.transform.position.y + 1, effect.y, 0.2f);
		// During the checkpoint the level theme stops, and the AudioSource on the References
		// object plays instead.
		Assert.False (r.GetComponentInChildren<MusicHandler> ().level_theme.isPlaying);
		Assert.True (r.GetComponent<AudioSource> ().isPlaying);
		// After 3 s the checkpoint text is shown and time is frozen, below a timeScale of 0.01.
		// The toad has stopped on row 2, the coin's row.
		Play.Wait (3);
		Assert.True (r.Game_status.Check_point_text);
		Assert.True (Play.Drawn (r.GUI_drawing.checkpoint_texture));
		Assert.True (Time.timeScale < 0.01f);
		Assert.Equal (2, r.Toad.GetCurrentCell ().grid_y);
		// Escape during a checkpoint opens no pause menu. The checkpoint then ends by itself
		// within 2 s, and the level theme plays again.
		Play.Escape ();
		Assert.False (r.Game_status.Pause);
		until (() => !r.Game_status.Check_point_pause, 2);
		Assert.True (r.GetComponentInChildren<MusicHandler> ().level_theme.isPlaying);
		until (() => r.Grid_handler.turn_to_be_done == 3);
		Play.Wait (3);
		Assert.True (idle ());
		// The HUD has five coin slots, and stage 1 fills one: one full coin and four empty ones.
		Assert.Equal (1, drawn (r.GUI_drawing.hud_coin));
		Assert.Equal (4, drawn (r.GUI_drawing.hud_coin_empty));
		Play.NoErrors ();
	}

	// The player taps a block bubble made a straight vertical block, and holds the touch above the
	// path end until the block docks there
	static void dockAbove () {
		FallingBlocks blocks = R.Falling_blocks;
		until (() => idle () && blocks.bubble1.activeBubble);
		Play.Wait (0.5f);
		blocks.bubble1.blockIndex = 1;
		Play.Tap (blocks.bubble1);
		// The hold point is two units above path_end, turned into screen coordinates by
		// Camera.main for the "down" command. The touch is released only once the block no longer
		// exists.
		Vector3 hold = Camera.main.WorldToScreenPoint (R.Grid_handler.path_end.transform.position + Vector3.up * 2);
		Program.Run (string.Format ("down {0} {1}", hold.x, hold.y));
		until (() => !blocks.blockExist, 10);
		Program.Run ("up");
	}

	// Blocks docked above the toad take it to the landed TNT, which flies up into the boss
	static void hitBoss () {
		int lives = R.boss.current_lives;
		// Up to three docks are tried, and the loop stops as soon as the boss loses a life. Each
		// try waits for a hit or for idle. The assert needs exactly one life lost, so three misses
		// fail the test.
		for (int walks = 0; walks < 3 && R.boss.current_lives == lives; walks++) {
			dockAbove ();
			until (() => R.boss.current_lives < lives || idle ());
		}
		Assert.Equal (lives - 1, R.boss.current_lives);
	}

	[Fact]
	public void BossFightAndWin () {
		// "LoadStage" "5" starts the level at the boss stage, the stage that the checkpoint test
		// reaches from stage 4.
		start ("Tutorial", "4", "LoadStage", "5");
		References r = R;
		MusicHandler music = r.GetComponentInChildren<MusicHandler> ();
		calm ();
		drop ();
		until (() => r.Grid_handler.turn_to_be_done > 0);
		// When the first turn starts the boss is still inactive. By the second turn the boss fight
		// is on, the boss theme has replaced the level theme, and a TNT is at (2,3).
		Assert.False (r.boss.active);
		until (() => r.Grid_handler.turn_to_be_done == 2);
		Assert.True (r.Level_handler.boss_fight && r.boss.active && r.Game_status.BossFight);
		Assert.True (music.boss_theme.isPlaying);
		Assert.False (music.level_theme.isPlaying);
		Assert.Equal (2, Play.Find<TNT> ().grid_cell_reference.grid_x);
		Assert.Equal (3, Play.Find<TNT> ().grid_cell_reference.grid_y);
		// One more frame fills GUI.draws: three boss HP marks and no coin slots during the fight.
		Program.Frames (1);
		Assert.Equal (3, drawn (r.GUI_drawing.hud_boss_hp));
		Assert.Equal (0, drawn (r.GUI_drawing.hud_coin) + drawn (r.GUI_drawing.hud_coin_empty));
		// Each hit removes one boss HP draw, leaving 2, 1 and then 0 after hits 1 to 3. Victory
		// must still be false before each hit.
		for (int hits = 1; hits <= 3; hits++) {
			Assert.False (r.Game_status.victory);
			hitBoss ();
			Program.Frames (1);
			Assert.Equal (3 - hits, drawn (r.GUI_drawing.hud_boss_hp));
		}
		Assert.Equal (3, r.Player_stats.current_hearts);
		Assert.True (r.Game_status.victory);
		// won is the game time at victory. The win banner is checked at (0, 1.5, -8) after 4 s,
		// and MainMenu must load 10 s of game time after the win, within 0.1 s.
		float won = Time.time;
		Play.Wait (4);
		Assert.Equal (new Vector3 (0, 1.5f, -8), r.Game_status.you_win.position);
		Assert.True (r.Game_status.you_win.GetComponent<BubbleWobble> ().enabled);
		Assert.False (music.boss_theme.isPlaying);
		until (() => Application.loadedLevelName == "MainMenu", 7);
		Assert.Equal (10, Time.time - won, 0.1f);
		Play.NoErrors ();
	}

	static System.Collections.Generic.List<CellObject> coins () {
		// Cast flattens the two-dimensional game_grid so every square is scanned. Empty squares
		// and cells without a coin are skipped.
		return R.Grid_handler.game_grid.Cast<Cell> ().Where (c => c != null && c.cell_content != null && c.cell_content is coin).Select (c => c.cell_content).ToList ();
	}

	[Fact]
	public void LostCoinLetsANewOneCome () {
		start ("Tutorial", "4");
		calm ();
		// Every new cell may carry a coin, yet after a ten-row climb there must be exactly one
		// coin, on row 1.
		R.Level_handler.coin_chance = 1;
		climb (10);
		until (idle);
		Assert.Single (coins ());
		CellObject first = coins () [0];
		Assert.Equal (1, first.transform.parent.GetComponent<Cell> ().grid_y);
		// The toad goes up the other column (3 if the coin is in column 2, otherwise 2) and passes
		// the coin by. After one turn the coin is still there. Once the turns end it has been
		// destroyed, and the single new coin is on row 10.
		int x = first.transform.parent.GetComponent<Cell> ().grid_x == 2 ? 3 : 2;
		walk (x, 0, x, 1, x, 2);
		until (() => R.Grid_handler.turn_to_be_done == 1);
		Assert.Single (coins ());
		until (idle);
		Assert.True (first == null);
		Assert.Single (coins ());
		Assert.Equal (10, coins () [0].transform.parent.GetComponent<Cell> ().grid_y);
		Play.NoErrors ();
	}

	[Fact]
	public void CheckpointToStage5LeavesMusicForTheBoss () {
		// From stage 4 the coin's checkpoint moves the level to stage 5. Neither theme plays in
		// the turns that follow until the boss fight starts, and then only the boss theme plays.
		start ("Tutorial", "4", "LoadStage", "4");
		MusicHandler music = R.GetComponentInChildren<MusicHandler> ();
		calm ();
		put (R.Level_handler.plain_cell, 2, 2, R.Level_handler.stage_coin);
		drop ();
		until (() => R.Game_status.Check_point_pause);
		until (() => !R.Game_status.Check_point_pause);
		Assert.Equal (5, R.Level_handler.level_stage);
		until (() => R.Grid_handler.turn_to_be_done > 0);
		Assert.False (music.level_theme.isPlaying || music.boss_theme.isPlaying);
		until (() => R.Game_status.BossFight);
		Assert.True (music.boss_theme.isPlaying);
		Assert.False (music.level_theme.isPlaying);
		Play.NoErrors ();
	}

	[Fact]
	public void MusicOffPlaysNothing () {
		// With "Music" set to "0", no theme plays before the drop or after the boss fight starts.
		start ("Tutorial", "4", "Music", "0", "LoadStage", "5");
		MusicHandler music = R.GetComponentInChildren<MusicHandler> ();
		calm ();
		Assert.False (music.level_theme.isPlaying);
		drop ();
		until (() => R.Game_status.BossFight);
		Assert.False (music.level_theme.isPlaying || music.boss_theme.isPlaying);
	}

	// New top-row cells carry started content, and every grow-in ends exactly at its scale
	[Fact]
	public void TurnsBringStartedCellsThatGrowIn () {
		start ("Tutorial", "4");
		calm ();
		// Every new cell now carries an enemy. After two turns, the row 10 cells of columns 0 to 4
		// are checked.
		R.Level_handler.enemy_chance = 1;
		drop ();
		until (() => R.Grid_handler.turn_to_be_done == 2);
		Cell[] top = Enumerable.Range (0, 5).Select (x => R.Grid_handler.game_grid [x, 10]).Where (c => c != null).ToArray ();
		Assert.NotEmpty (top);
		foreach (Cell cell in top) {
			Assert.True (cell.cell_content is Enemy);
			Assert.Equal (cell.transform, cell.cell_content.transform.parent);
			Assert.False (cell.cell_content.transform.FindChild ("AttackIndicator").renderer.enabled);
		}
		until (idle);
		Play.Wait (1);
		// Assert.Equal takes no tolerance here, so a grow-in that overshoots or stops short fails:
		// each cell must be at exactly 1.2 and each bubble at 1.6.
		foreach (Cell cell in R.Grid_handler.game_grid) {
			if (cell != null) {
				Assert.Equal (new Vector3 (1.2f, 1.2f, 1), cell.transform.localScale);
			}
		}
		Assert.Equal (new Vector3 (1.6f, 1.6f, 1), R.Falling_blocks.bubble1.transform.localScale);
		Assert.Equal (new Vector3 (1.6f, 1.6f, 1), R.Falling_blocks.bubble2.transform.localScale);
	}

	// The boss throws no TNT onto a cell that carries a pickup, which the toad would fight forever
	[Fact]
	public void TNTWaitsForACellThatCarriesNothing () {
		start ("Tutorial", "4", "LoadStage", "5");
		calm ();
		// The pickup starts at (2,4). After two turns the boss fight is on but no TNT exists yet.
		// By idle the pickup has moved down to row 1, and the TNT lies on row 2.
		Cell pickup = put (R.Level_handler.plain_cell, 2, 4, R.Level_handler.pickups [0]);
		drop ();
		until (() => R.Grid_handler.turn_to_be_done == 2);
		Assert.True (R.Game_status.BossFight);
		Assert.Null (Play.Find<TNT> ());
		until (idle);
		Assert.Equal (1, pickup.grid_y);
		Assert.Equal (2, Play.Find<TNT> ().grid_cell_reference.grid_y);
		dockAbove ();
		// A single dock takes the boss from 3 to 2 lives, and the player ends up with a shield.
		until (() => R.boss.current_lives == 2, 5);
		Assert.True (R.Player_stats.shield);
		Play.NoErrors ();
	}

	[Fact]
	public void TNTLeftAloneHurtsUpToThreeCellsAway () {
		start ("Tutorial", "4", "LoadStage", "5");
		calm ();
		// A one-turn walk: the TNT lands after the turn's end, on row 3, and counts from the next
		climb (1);
		until (idle);
		until (() => landedTNT () != null, 2);
		TNT tnt = landedTNT ();
		Assert.Equal (3, tnt.grid_cell_reference.grid_y);
		// Each single-step walk ends a turn: after the first the TNT is still shown, and after the
		// second it has exploded, costing one heart (3 to 2).
		walk (3, 0);
		until (idle);
		Assert.True (tnt.renderer.enabled);
		walk (2, 0);
		until (idle);
		// The second turn end: it explodes three rows above the toad
		Assert.False (tnt.renderer.enabled);
		Assert.Equal (2, R.Player_stats.current_hearts);
		until (() => Play.Find<TNT> () == null, 3);
		// The test waits until the first TNT is gone and 3 s more, then lays a second TNT the same
		// way. This time the two walks end in column 4.
		Play.Wait (3);
		climb (1);
		until (idle);
		until (() => landedTNT () != null, 2);
		tnt = landedTNT ();
		walk (3, 0);
		until (idle);
		walk (4, 0);
		until (idle);
		// Outside its row and column, the toad is out of reach
		Assert.False (tnt.renderer.enabled);
		Assert.Equal (2, R.Player_stats.current_hearts);
	}

	[Fact]
	public void PauseStopsTimeAndResumes () {
		start ("Tutorial", "4");
		References r = R;
		drop ();
		Play.Wait (1);
		Play.Escape ();
		Assert.True (r.Game_status.Pause);
		Play.Wait (1);
		Assert.True (Play.Drawn (r.GUI_drawing.pause_resume) && Play.Drawn (r.GUI_drawing.pause_main_menu));
		// While the pause menu is shown, the block's y and Time.time are read. A 2 s wait must
		// change neither by more than 0.01, and after Resume one second must drop the block by
		// more than 0.5.
		float y = r.Falling_blocks.falling_block.position.y, t = Time.time;
		Play.Wait (2);
		Assert.Equal (y, r.Falling_blocks.falling_block.position.y, 0.01f);
		Assert.True (Time.time - t < 0.01f);
		Play.Tap (r.GUI_drawing.GetResumeRect ());
		Assert.False (r.Game_status.Pause);
		Play.Wait (1);
		Assert.True (Time.timeScale > 0.9f);
		Assert.True (r.Falling_blocks.falling_block.position.y < y - 0.5f);
		Play.Escape ();
		// Main Menu loads the MainMenu level straight away, with no frame between the tap and the
		// check.
		Play.Tap (r.GUI_drawing.GetMainMenuRect ());
		Assert.Equal ("MainMenu", Application.loadedLevelName);
		Play.NoErrors ();
	}

	// Escape pressed as the toad hops onto the coin: the checkpoint runs, then the pause holds
	[Fact]
	public void PauseJustBeforeTheCoinHoldsAfterTheCheckpoint () {
		start ("Tutorial", "4");
		References r = R;
		calm ();
		Cell coin_cell = put (r.Level_handler.plain_cell, 2, 2, r.Level_handler.stage_coin);
		// offset is how far the toad stands from its cell's position. Subtracting it compares the
		// toad's cell position with the coin cell, and Escape is pressed once they are within 0.2
		// units.
		Vector3 offset = r.Toad.transform.position - r.Toad.GetCurrentCell ().transform.position;
		drop ();
		until (() => Vector2.Distance (r.Toad.transform.position - offset, coin_cell.transform.position) < 0.2f, 10);
		Play.Escape ();
		// Both flags hold at once. After the checkpoint ends, the pause is still on with time
		// frozen until Resume is tapped.
		Assert.True (r.Game_status.Pause && r.Game_status.Check_point_pause);
		until (() => !r.Game_status.Check_point_pause, 5);
		Play.Wait (1);
		Assert.True (r.Game_status.Pause);
		Assert.True (Time.timeScale < 0.01f);
		Assert.True (Play.Drawn (r.GUI_drawing.pause_resume));
		Play.Tap (r.GUI_drawing.GetResumeRect ());
		Play.Wait (1);
		Assert.True (Time.timeScale > 0.9f);
		Play.NoErrors ();
	}

	// The player's block docks onto three spikes
	static void loseAllHearts () {
		calm ();
		for (int y = 1; y <= 3; y++) {
			// Spikes at (2,1), (2,2) and (2,3) lie in the docked block's column. In the HUD test
			// one spike costs one heart, so three spikes take all three.
			put (R.Level_handler.spiked_platform, 2, y);
		}
		drop ();
		until (() => R.Game_status.Game_over);
	}

	[Fact]
	public void GameOverOffersRestartAndMainMenu () {
		start ("Tutorial", "4");
		References r = R;
		loseAllHearts ();
		Assert.Equal (0, r.Player_stats.current_hearts);
		Play.Wait (1);
		Assert.True (Time.timeScale < 0.01f);
		Assert.True (Play.Drawn (r.GUI_drawing.game_over_texture) && Play.Drawn (r.GUI_drawing.restart_game_over));
		Assert.False (r.GetComponentInChildren<MusicHandler> ().level_theme.isPlaying);
		// Escape during game over opens no pause menu. Restart reloads Level1 with new References,
		// so the later checks go through R rather than the stored r.
		Play.Escape ();
		Assert.False (r.Game_status.Pause);
		Assert.False (Play.Drawn (r.GUI_drawing.pause_resume));
		Play.Tap (r.GUI_drawing.GetRestartRect ());
		Assert.Equal ("Level1", Application.loadedLevelName);
		Assert.NotSame (r, R);
		Assert.False (R.Game_status.Game_over);
		Assert.Equal (3, R.Player_stats.current_hearts);
		loseAllHearts ();
		Play.Tap (R.GUI_drawing.GetMainMenuRect ());
		Assert.Equal ("MainMenu", Application.loadedLevelName);
		Play.NoErrors ();
	}

	[Fact]
	public void TutorialPhasesPauseUntilATap () {
		start ("Tutorial", "0");
		References r = R;
		Tutorial tut = r.Tut;
		calm ();
		// A pickup at (0,4), and later an enemy at (4,3), put the bonuses and the enemies in view
		// for their tutorial phases.
		put (r.Level_handler.plain_cell, 0, 4, r.Level_handler.pickups [2]);
		Program.Frames (1);
		Assert.True (tut.display_tap_a_bubble && Play.Drawn (tut.tap_a_bubble) && r.Game_status.Tutorial_pause);
		Play.Wait (1);
		// Tapping the bubble while the tutorial pause holds ends the phase without making a block,
		// so drop is called afterwards.
		Play.Tap (r.Falling_blocks.bubble1);
		Assert.False (r.Falling_blocks.blockExist);
		Assert.False (r.Game_status.Tutorial_pause);
		// The "Tutorial" pref counts finished phases: 1 after the bubble, 2 after sliding a
		// finger, 3 after the bonuses and 4 after the enemies.
		Assert.Equal (1, PlayerPrefs.GetInt ("Tutorial"));
		drop ();
		until (() => tut.display_slide_finger);
		float y = r.Falling_blocks.falling_block.position.y;
		Play.Wait (1);
		Assert.True (Play.Drawn (tut.slide_finger));
		// Exact equality holds because the tutorial pause keeps the falling block still for the
		// whole second.
		Assert.Equal (y, r.Falling_blocks.falling_block.position.y);
		Play.Tap (r.Toad);
		Assert.Equal (2, PlayerPrefs.GetInt ("Tutorial"));
		until (() => tut.display_collect_bonuses);
		Play.Wait (1);
		Assert.True (Play.Drawn (tut.collect_bonuses));
		Play.Tap (r.Toad);
		Assert.Equal (3, PlayerPrefs.GetInt ("Tutorial"));
		put (r.Level_handler.plain_cell, 4, 3, r.Level_handler.enemies [0]);
		until (() => tut.display_defeat_enemies);
		Play.Wait (1);
		Assert.True (Play.Drawn (tut.defeat_enemies));
		Play.Tap (r.Toad);
		Assert.Equal (4, PlayerPrefs.GetInt ("Tutorial"));
		Play.Wait (1);
		Assert.False (r.Game_status.Tutorial_pause || tut.display_defeat_enemies);
		Play.NoErrors ();
	}

	// Each phase also ends after 5 s without a tap
	[Fact]
	public void TutorialPhasesEndAfter5sWithoutATap () {
		start ("Tutorial", "0");
		References r = R;
		Tutorial tut = r.Tut;
		calm ();
		put (r.Level_handler.plain_cell, 0, 4, r.Level_handler.pickups [2]);
		// At 4.8 s the first phase is still shown, and by 5.2 s it has ended by itself. Each later
		// phase is checked 5.2 s after it appears, and the pref still reaches 4 without a single
		// tap.
		Play.Wait (4.8f);
		Assert.True (tut.display_tap_a_bubble);
		Play.Wait (0.4f);
		Assert.False (tut.display_tap_a_bubble || r.Game_status.Tutorial_pause);
		drop ();
		until (() => tut.display_slide_finger);
		Play.Wait (5.2f);
		Assert.False (tut.display_slide_finger || r.Game_status.Tutorial_pause);
		until (() => tut.display_collect_bonuses);
		Play.Wait (5.2f);
		Assert.False (tut.display_collect_bonuses || r.Game_status.Tutorial_pause);
		put (r.Level_handler.plain_cell, 4, 3, r.Level_handler.enemies [0]);
		until (() => tut.display_defeat_enemies);
		Play.Wait (5.2f);
		Assert.False (tut.display_defeat_enemies || r.Game_status.Tutorial_pause);
		Assert.Equal (4, PlayerPrefs.GetInt ("Tutorial"));
	}

	[Fact]
	public void HUDShowsHeartsScoreAndCoins () {
		// Stage 2 gives two full coins and three empty ones. The one spike at (2,1) later costs
		// one heart, so the heart draws go from 3 to 2.
		start ("Tutorial", "4", "LoadStage", "2");
		References r = R;
		GUIDrawing gui = r.GUI_drawing;
		calm ();
		put (r.Level_handler.spiked_platform, 2, 1);
		Program.Frames (1);
		Assert.Equal (3, drawn (gui.hud_heart));
		Assert.Equal (2, drawn (gui.hud_coin));
		Assert.Equal (3, drawn (gui.hud_coin_empty));
		Assert.Equal ("00000", score ());
		drop ();
		until (() => r.Player_stats.points == 10);
		System.Collections.Generic.HashSet<string> shown = new System.Collections.Generic.HashSet<string> ();
		// The points reach 10 before the shown score does. Every score shown on the way is
		// collected, and "00005" must be among them, so the shown score counts up rather than
		// jumping straight to 10.
		until (() => { shown.Add (score ()); return score () == "00010"; }, 3);
		Assert.Contains ("00005", shown);
		until (() => r.Player_stats.current_hearts == 2);
		Program.Frames (1);
		Assert.Equal (2, drawn (gui.hud_heart));
		Play.NoErrors ();
	}
}
