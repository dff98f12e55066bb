/*
 * Plays jobs 7 to 10 of jobs.md through the Level1 scene: building the path, the walk and the
 * turns, the pickups, and the enemies and damage. Situations on the toad's way are built as
 * LevelHandler and GridHandler build them: a cell from the level's prefabs placed with AddCell,
 * its content parented and started, and, for cells on the way, AddedToPath and ExtendPath.
 */
using System;
using UnityEngine;
using Xunit;

public class PlayTests {
	References r;

	// Level1 past the tutorial, with new cells left empty, and the block bubbles up
	void begin () {
		Play.Start ("Level1", "Tutorial", "4");
		r = Camera.main.GetComponent<References> ();
		LevelHandler level = r.Level_handler;
		level.spiked_chance = level.enemy_chance = level.pickup_chance = level.coin_chance = 0;
		Play.Wait (2);
	}

	Cell put (Cell prefab, CellObject content, int x, int y, bool on_path) {
		Cell cell = (Cell)UnityEngine.Object.Instantiate (prefab);
		r.Grid_handler.AddCell (cell, x, y);
		if (content != null) {
			cell.cell_content = (CellObject)UnityEngine.Object.Instantiate (content);
			cell.cell_content.transform.parent = cell.transform;
			cell.cell_content.transform.localPosition = Vector3.zero;
			cell.cell_content.ObjectStart ();
		}
		if (on_path) {
			cell.AddedToPath ();
			r.Toad.ExtendPath (cell);
		}
		return cell;
	}

	// Plays frame by frame until done, for at most the given seconds
	static void until (Func<bool> done, float seconds) {
		for (int i = 0; i < seconds * 60 && !done (); i++) {
			Program.Frames (1);
		}
		Assert.True (done ());
	}

	void walked () {
		until (() => r.Grid_handler.turn_to_be_done > 0, 10);
		until (() => r.Grid_handler.turn_to_be_done == 0, 10);
	}

	bool at (int x, int y) {
		Cell cell = r.Toad.GetCurrentCell ();
		return cell.grid_x == x && cell.grid_y == y && r.Grid_handler.game_grid [x, y] == cell;
	}

	[Fact]
	public void BlockBubbleDocksABlockWhereTheTouchIsHeld () {
		begin ();
		FallingBlocks blocks = r.Falling_blocks;
		blocks.bubble1.blockIndex = 1;
		Play.Tap (blocks.bubble1);
		Assert.True (blocks.blockExist);
		Assert.False (blocks.bubble1.activeBubble);
		Assert.True (blocks.bubble2.activeBubble);

		// Held right of the toad's cell (2, 0), the straight block docks on its right side
		Vector3 hold = Camera.main.WorldToScreenPoint (new Vector3 (4, -3, 0));
		Program.Run (string.Format ("down {0} {1}", hold.x, hold.y));
		Play.Wait (1);
		Vector3 preview = GameObject.Find ("future_path_block").transform.position;
		Assert.Equal (1.3f, preview.x, 2);
		Assert.Equal (-0.5f, preview.y, 2);
		Program.Run ("up");
		Assert.Equal (1.3f, blocks.falling_block.position.x, 1);
		Assert.Equal (0, r.Player_stats.points);

		until (() => !blocks.blockExist, 10);
		Assert.Equal (10, r.Player_stats.points);
		Cell[,] grid = r.Grid_handler.game_grid;
		Assert.Equal (new Cell[] { grid [3, 0], grid [3, 1], grid [3, 2] }, r.Toad.GetPath ());
		Assert.Same (grid [3, 2], r.Grid_handler.path_end);
		Assert.True (grid [3, 1].is_in_path);
		Play.Wait (1.5f);
		Assert.True (blocks.bubble1.activeBubble);
		Assert.True (blocks.bubble2.activeBubble);
		Play.NoErrors ();
	}

	[Fact]
	public void LostBlockAndRefreshBubble () {
		begin ();
		FallingBlocks blocks = r.Falling_blocks;
		PlayerInput input = r.Player_input;

		// With nothing stored, the refresh bubble does nothing
		float made = blocks.bubble1.wait_creation_end_time;
		Play.Tap (input.bubble_f5);
		Assert.Equal (made, blocks.bubble1.wait_creation_end_time);

		// One stored refresh is spent on two new block bubbles
		r.Player_stats.PickUpRefreshBubble ();
		Play.Wait (0.5f);
		Play.Tap (input.bubble_f5);
		Assert.Equal (0, r.Player_stats.refresh_bubbles);
		Assert.True (blocks.bubble1.wait_creation_end_time > Time.time);
		Assert.True (blocks.bubble2.wait_creation_end_time > Time.time);
		Play.Wait (2);

		// A block with no docking in reach falls past the bottom, and the bubble comes back (the
		// princess throws each frame of that fall, as path_end_transform stays null: no NoErrors)
		blocks.block_prediction_distance = 0;
		Play.Tap (blocks.bubble2);
		Assert.True (blocks.blockExist);
		Play.Wait (8);
		Assert.True (blocks.blockExist);
		until (() => !blocks.blockExist, 2);
		Assert.Equal (20, r.Player_stats.points);
		Assert.Single (r.Toad.GetPath ());
		Play.Wait (1.5f);
		Assert.True (blocks.bubble2.activeBubble);
	}

	[Fact]
	public void ToadWalksThePathAndTheGridTakesOneTurnPerRow () {
		begin ();
		LevelHandler level = r.Level_handler;
		GridHandler grid = r.Grid_handler;
		Cell leaving = put (level.plain_cell, null, 0, 1, false);
		r.Falling_blocks.bubble1.blockIndex = 1;
		Play.Tap (r.Falling_blocks.bubble1);
		until (() => r.Player_stats.points == 10, 8);
		level.coin_chance = 1;
		level.enemy_chance = 1;

		// The straight block makes the way up to (2, 3): three rows above the bottom, three turns
		until (() => grid.turn_to_be_done > 0, 3);
		Assert.True (at (2, 3));
		Assert.Equal (3, grid.turn_to_be_done);
		Play.Wait (0.7f);
		Assert.Equal (2, grid.turn_to_be_done);
		Assert.True (at (2, 2));
		until (() => grid.turn_to_be_done == 0, 2);
		Assert.True (at (2, 0));
		Play.Wait (0.5f);
		Assert.Equal (0, grid.turn_to_be_done);
		Vector3 toad = r.Toad.transform.position - r.Toad.GetCurrentCell ().transform.position;
		Assert.Equal (0, toad.x, 3);
		Assert.Equal (0, toad.y, 3);

		// The bottom row left; each turn brought new cells to the top row, the first with the coin
		Assert.True (leaving == null);
		int coins = 0, enemies = 0;
		for (int y = 1; y < grid.grid_height; y++) {
			int cells = 0;
			for (int x = 0; x < grid.grid_width; x++) {
				Cell cell = grid.game_grid [x, y];
				if (cell != null) {
					cells++;
					coins += cell.cell_content is coin ? 1 : 0;
					enemies += cell.cell_content is Enemy ? 1 : 0;
				}
			}
			Assert.True (y < 8 ? cells == 0 : cells > 0, "row " + y);
		}
		Assert.Equal (1, coins);
		Assert.True (enemies > 1);
		Play.NoErrors ();
	}

	[Fact]
	public void PickupsOnTheWayGrantTheWaveShieldHeartAndRefresh () {
		begin ();
		PlayerStats stats = r.Player_stats;
		LevelHandler level = r.Level_handler;
		stats.current_hearts = 2;
		// The whirlpool, shield, heart and refresh on the way, then an enemy on the path, which
		// the wave passes before the toad gets there, and one off the path
		for (int i = 0; i < 4; i++) {
			put (level.plain_cell, level.pickups [(i + 3) % 4], 2, i + 1, true);
		}
		put (level.plain_cell, null, 2, 5, true);
		put (level.plain_cell, null, 2, 6, true);
		Cell ahead = put (level.plain_cell, level.enemies [0], 2, 7, true);
		CellObject aside = put (level.plain_cell, level.enemies [0], 0, 3, false).cell_content;

		until (() => r.Grid_drawing.tsunami, 1);
		Assert.Equal (20, stats.points);
		until (() => stats.shield, 1);
		Assert.True (r.Princess.shield_line.enabled);
		until (() => stats.current_hearts == 3, 1);
		Assert.True (r.Princess.healing_line.enabled);
		Assert.Equal (5, stats.healing_effect.particleCount);
		until (() => stats.refresh_bubbles == 1, 1);
		Assert.Equal (80, stats.points);

		// The wave killed the enemy off the path, for no points, and spared the one on it
		until (() => !r.Grid_drawing.tsunami, 1);
		Assert.True (aside == null);
		Assert.Equal (Cell.COMBAT, ahead.TryEnter ());
		Assert.Equal (80, stats.points);
		until (() => stats.points == 130, 2);
		Play.Wait (1);
		Assert.True (stats.bubble_refresh_1.exhist);
		Assert.True (GameObject.Find ("toad_shield").renderer.enabled);
		Play.NoErrors ();
	}

	[Fact]
	public void HeartAndRefreshPickupsStopAtTheirMaximum () {
		begin ();
		PlayerStats stats = r.Player_stats;
		stats.refresh_bubbles = 3;
		put (r.Level_handler.plain_cell, r.Level_handler.pickups [1], 2, 1, true);
		put (r.Level_handler.plain_cell, r.Level_handler.pickups [2], 2, 2, true);
		until (() => stats.points == 40, 2);
		Assert.Equal (3, stats.current_hearts);
		Assert.Equal (0, stats.healing_effect.particleCount);
		Assert.False (r.Princess.healing_line.enabled);
		Assert.Equal (3, stats.refresh_bubbles);
	}

	// Plays on, and gives how far the camera moved from where it stood
	static float shaken (Vector3 still, float seconds) {
		float most = 0;
		for (int i = 0; i < seconds * 60; i++) {
			Program.Frames (1);
			most = Math.Max (most, Vector3.Distance (Camera.main.transform.position, still));
		}
		return most;
	}

	[Fact]
	public void ToadFightsGunsAndCannonierShootAndHitsTakeTheShieldFirst () {
		begin ();
		PlayerStats stats = r.Player_stats;
		LevelHandler level = r.Level_handler;
		stats.shield = true;
		CellObject foe = put (level.plain_cell, level.enemies [1], 2, 1, true).cell_content;
		put (level.spiked_platform, null, 2, 2, true);
		put (level.plain_cell, level.enemies [0], 0, 2, false);
		put (level.plain_cell, level.enemies [2], 4, 2, false);
		Vector3 still = Camera.main.transform.position;

		// The toad beats the enemy on its way; the spikes take the shield, not a heart
		walked ();
		Assert.True (at (2, 0));
		Assert.Equal (50, stats.points);
		Assert.True (foe == null);
		Assert.False (stats.shield);
		Assert.Equal (3, stats.current_hearts);
		Assert.Equal (still, Camera.main.transform.position);

		// Now on the toad's row, the gun fires along it within three turns, which takes a heart and
		// shakes the camera; the cannonier lobs a bomb on a marked cell near the toad
		float shake = 0;
		for (int i = 0; i < 2; i++) {
			r.Grid_handler.calculateTurnsToBeDone (0);
			shake = Math.Max (shake, shaken (still, 1.5f));
		}
		Assert.Equal (2, stats.current_hearts);
		Assert.True (shake > 0.05f);
		SpecialCell marked = null;
		foreach (SpecialCell cell in r.Grid_handler.special_cells) {
			if (cell != null) {
				marked = cell;
			}
		}
		Assert.Equal (2, marked.grid_y);
		until (() => marked.cell_content is Bomb, 4);
		CellObject bomb = marked.cell_content;

		// It explodes on the next turn, two rows above the toad: no harm
		r.Grid_handler.calculateTurnsToBeDone (0);
		Assert.NotNull (GameObject.Find ("explosion"));
		Play.Wait (2.5f);
		Assert.True (bomb == null);
		Assert.Equal (2, stats.current_hearts);
		Play.NoErrors ();
	}

	[Fact]
	public void FightsInOneWalkScore50Then100Then150 () {
		begin ();
		LevelHandler level = r.Level_handler;
		for (int i = 0; i < 3; i++) {
			put (level.plain_cell, level.enemies [i], 2, i + 1, true);
		}
		walked ();
		Assert.Equal (300, r.Player_stats.points);
		put (level.plain_cell, level.enemies [0], 2, 1, true);
		walked ();
		Assert.Equal (350, r.Player_stats.points);
	}

	// Lobs bombs on marked cells as the cannonier does, and plays the turn on which they explode
	void explode (int[,] spots) {
		Cannonier gunner = (Cannonier)r.Level_handler.enemies [2];
		Bomb[] bombs = new Bomb[spots.GetLength (0)];
		for (int i = 0; i < bombs.Length; i++) {
			SpecialCell target = (SpecialCell)UnityEngine.Object.Instantiate (gunner.bomb_target);
			r.Grid_handler.CreateSpecialCell (target, spots [i, 0], spots [i, 1]);
			bombs [i] = (Bomb)UnityEngine.Object.Instantiate (gunner.bomb, new Vector3 (0, 9, -4), Quaternion.identity);
			bombs [i].landing_target = target;
			bombs [i].ObjectStart ();
		}
		until (() => Array.TrueForAll (bombs, b => b.TryEnter () == Cell.COMBAT), 3);
		r.Grid_handler.calculateTurnsToBeDone (0);
	}

	[Fact]
	public void BombsHurtOnlyNextToTheirCell () {
		begin ();
		PlayerStats stats = r.Player_stats;
		stats.shield = true;
		// Diagonal to the toad's cell (2, 0), two above, two left and two right: no harm
		explode (new int[,] { { 3, 1 }, { 2, 2 }, { 0, 0 }, { 4, 0 } });
		Assert.True (stats.shield);
		Assert.Equal (3, stats.current_hearts);
		Play.Wait (2.5f);
		// Above, left and right: the shield, then two hearts
		explode (new int[,] { { 2, 1 }, { 1, 0 }, { 3, 0 } });
		Assert.False (stats.shield);
		Assert.Equal (1, stats.current_hearts);
	}
}
