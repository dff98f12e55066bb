/*
 * Runs the level's flow: it makes the toad's first cell, fills the top row with new cells each
 * turn (plain or spiked, some carrying an enemy, a pickup or the stage's coin), counts the stages
 * won through coins and, from stage 5, runs the boss fight, in which the boss throws TNT.
 */
using UnityEngine;

public class LevelHandler : MonoBehaviour {
	
	public int level_stage;
	public bool boss_fight;
	
	// Prefabs
	public Cell path_cell;
	public Cell plain_cell;
	public Cell spiked_platform;
	public CellObject[] enemies;
	public CellObject[] pickups;
	public CellObject stage_coin;
	public SpecialCell special_cell;
	public TNT tnt;
	
	// Chances for each new cell
	public int new_cells_per_turn;
	public float spiked_chance;
	public float enemy_chance;
	public float pickup_chance;
	public float coin_chance;
	
	References references;
	
	// The boss throws its TNT on row 3: a block takes the toad at most three rows up from row 0,
	// where each walk's turns bring it back, so the toad can reach the TNT before it explodes
	const int TNT_ROW = 3;
	
	// Only one coin at a time, and one TNT at a time
	bool coin_in_grid;
	TNT current_tnt;
	
	public void InitLevel () {
		references = GetComponent<References> ();
		level_stage = PlayerPrefs.GetInt ("LoadStage");
		references.Grid_handler.CreateInitialToadPosition (CreatePathCell ());
	}
	
	public Cell CreatePathCell () {
		return Instantiate (path_cell) as Cell;
	}
	
	// Called once a turn, after the grid slid down
	public void NextTurn () {
		if (level_stage >= 5 && !boss_fight) {
			startBossFight ();
		}
		if (boss_fight && current_tnt == null) {
			throwTNT ();
		}
		for (int i = 0; i < new_cells_per_turn; i++) {
			addNewCell ();
		}
	}
	
	void addNewCell () {
		bool spiked = Random.value < spiked_chance;
		Cell cell = Instantiate (spiked ? spiked_platform : plain_cell) as Cell;
		references.Grid_handler.AddCell (cell);
		// AddCell destroys the cell when its place on the top row is taken
		if (spiked || references.Grid_handler.game_grid [cell.grid_x, cell.grid_y] != cell) {
			return;
		}
		
		CellObject content = null;
		if (!coin_in_grid && !boss_fight && Random.value < coin_chance) {
			content = stage_coin;
			coin_in_grid = true;
		} else if (Random.value < enemy_chance) {
			content = enemies [Random.Range (0, enemies.Length)];
		} else if (Random.value < pickup_chance) {
			content = pickups [Random.Range (0, pickups.Length)];
		}
		
		if (content != null) {
			cell.cell_content = Instantiate (content) as CellObject;
			cell.cell_content.transform.parent = cell.transform;
			cell.cell_content.transform.localPosition = Vector3.zero;
			cell.cell_content.ObjectStart ();
		}
	}
	
	void startBossFight () {
		boss_fight = true;
		references.boss.active = true;
		references.Game_status.StartBossFight ();
	}
	
	// The boss throws a TNT on TNT_ROW of its own column, on a turn when that cell carries nothing, so
	// that the toad fights the TNT
	void throwTNT () {
		GridHandler grid = references.Grid_handler;
		Cell under = grid.game_grid [grid.grid_width / 2, TNT_ROW];
		if (grid.special_cells [grid.grid_width / 2, TNT_ROW] != null || (under != null && under.cell_content != null)) {
			return;
		}
		SpecialCell target = Instantiate (special_cell) as SpecialCell;
		grid.CreateSpecialCellTNT (target, TNT_ROW, grid.grid_width / 2, false);
		current_tnt = Instantiate (tnt, references.boss.transform.position, Quaternion.identity) as TNT;
		current_tnt.grid_cell_reference = target;
	}
	
	public void NextStage (Vector3 coin_position) {
		level_stage++;
		coin_in_grid = false;
		if (level_stage > PlayerPrefs.GetInt ("Level 1 Stage")) {
			PlayerPrefs.SetInt ("Level 1 Stage", level_stage);
			PlayerPrefs.Save ();
		}
		references.Game_status.CheckPointReached (coin_position);
	}
	
	public void NoMoreCoin () {
		coin_in_grid = false;
	}
}
