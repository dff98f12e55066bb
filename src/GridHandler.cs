// Manager class for the Grid. It coordinates what is done each new turn, calls for the
// destruction and creation of new cells, etc, as well as manages the path cells.

using System;
using System.Collections.Generic;
using UnityEngine;

public class GridHandler : MonoBehaviour 
{	
	// // Assignable references

	// The game grid
	// When game objects are created, they are added to this array
	public Cell[,] game_grid;
	public SpecialCell[,] special_cells;
	public int grid_width;
	public int grid_height;

	// Turn
	public float easy_turn_duration;
	float turn_duration;
	public float turn_end_time;
	public float turn_timer;

	// Enter block (cell) and path end
	public Cell path_end;
	Transform path_end_lock_positions; 

	// All other game scripts
	References references;

	// The coordinates of the the cells to be created for the new path
	int newPath_block_1_x;
	int newPath_block_1_y;
	int newPath_block_2_x;
	int newPath_block_2_y;
	int newPath_block_3_x;
	int newPath_block_3_y;

	// The player is stationary in grid's beginning until it makes an intial choice
	// (It is like a game menu)
	public bool waiting_for_initial_input = true;

	// Sound
	public AudioClip turbine_snd;

	// Turns to be done
	public int turn_to_be_done;

	// Preview path blocks for future falling block insertion
	public bool create_block_1;
	public bool create_block_2;
	public bool create_block_3;


	// Code begins

	// Define game grid full of empty arrays and run all first update frames
	void Start () {
		// Create empty cell lists for all array positions
		game_grid = new Cell[grid_width, grid_height];
		special_cells = new SpecialCell[grid_width, grid_height];

		// Assign turn duration
		turn_duration = easy_turn_duration;

		assignReferences ();
		references.Level_handler.InitLevel ();
	}

	void assignReferences() {
		references = GetComponent<References> ();
        path_end_lock_positions = GameObject.Find ("path_end_lock_positions").transform;
	}

	void Update () {
		// If there is no turn to be done, refresh end time
		if (turn_to_be_done > 0) {
			checkTurnEnd ();
			updateTurnTimer ();
			cellsUpdate ();
		} else {
			turn_end_time = Time.time + turn_duration;
		}
	}


	// Calculate how many turns must be done when player moves

	public void calculateTurnsToBeDone(int currentToadY) {
		if (currentToadY > 0) {
			turn_to_be_done = currentToadY;
		} else {
			broadcastTurnActionToCells ();
		}
	}



	// Update turn

	// Check if turn time has passed and trigger turn end, if yes
	void checkTurnEnd() {
		if (Time.time >= turn_end_time) {
			turn_end_time = Time.time + turn_duration;
			turnEnd ();
		}
	}

	// Update turn progress timer - for visuals purposes
	void updateTurnTimer() {
		turn_timer = 1 - (turn_end_time - Time.time) / turn_duration;
	}

	// Call updates on all cells
	void cellsUpdate() {
		for (int i = 0; i < grid_width; i++) {
			for (int j = 0; j < grid_height; j++) {
				if (game_grid [i, j] != null) {
					game_grid [i, j].GridUpdate (turn_timer);
				}
			}
		}
	}
	
	// Turn End (besides the visuals)
	void turnEnd() {
		destroyLastRow ();
		gameGridSlideDown ();
		broadcastTurnEndToCells ();
		references.Level_handler.NextTurn ();
		turn_to_be_done--;
		if (turn_to_be_done == 0 && !references.Grid_drawing.tsunami) {
			broadcastTurnActionToCells ();
		}
	}

	// Destroy last row cells and remove them from game grid cell-list
	void destroyLastRow() {
		for (int i = 0; i < grid_width; i++) {
			if (game_grid [i, 0] != null) {
				game_grid [i, 0].DestroyAtGridEnd ();
				game_grid [i, 0] = null;
			}
			if (special_cells [i, 0] != null) {
				special_cells [i, 0].DestroyAtGridEnd ();
				special_cells [i, 0] = null;
			}
		}
	}

	// Slide all cells down
	void gameGridSlideDown() {
		for (int i = 0; i < grid_width; i++) {
			for (int j = 0; j < grid_height - 1; j++) {
				if (game_grid [i, j + 1] != null) {
					game_grid [i, j] = game_grid [i, j + 1]; 		// This also passes the cells's grid position values, which requires an update in turnEndMove
					game_grid [i, j + 1] = null;
				}
				if (special_cells [i, j + 1] != null) {
					special_cells [i, j] = special_cells [i, j + 1]; 		// This also passes the cells's grid position values, which requires an update in turnEndMove
					special_cells[i, j + 1] = null;
				}
			}
		}
	}

	// Broadcast turn end to all cells
	void broadcastTurnEndToCells() {
		for (int i = 0; i < grid_width; i++) {
			for (int j = 0; j < grid_height; j++) {
				if (game_grid [i, j] != null) {
					game_grid [i, j].GridNewTurn ();
				}
				if (special_cells [i, j] != null) {
					special_cells [i, j].GridNewTurn ();
				}
			}
		}
	}

	// Broadcast extra end-turn actions to all cells
	void broadcastTurnActionToCells() {
		for (int i = 0; i < grid_width; i++) {
			for (int j = 0; j < grid_height; j++) {
				if (game_grid [i, j] != null) {
					game_grid [i, j].TurnAction ();
				}
				if (special_cells [i, j] != null) {
					special_cells [i, j].TurnAction ();
				}
			}
		}
		if (references.Level_handler.level_stage > -1) {
			references.boss.BossTurn ();
		}
	}



	// Create toad
	public void CreateInitialToadPosition(Cell cell) {
		// Position cell
		game_grid[grid_width / 2, 0] = cell;
		cell.grid_x = grid_width / 2;
		cell.grid_y = 0;

		references.Toad.SetupInitialCell(cell);
        path_end_lock_positions.position = cell.transform.position;
        path_end_lock_positions.parent = cell.transform;

        path_end = cell;
	}



	// Create cell

	// Create cell at random coordinates
	public void AddCell(Cell cell) {
		// Random x coordinated in the grid
		int x = UnityEngine.Random.Range (0, grid_width);

		// Y coordinate is the last line of the grid to create more variability
		int y = grid_height -1;

		AddCell (cell, x, y);
	}

	// Create cells at given coordinates
	public void AddCell(Cell cell, int x, int y) {
		if (game_grid [x, y] == null) {
			game_grid [x, y] = cell;
			cell.grid_x = x;
			cell.grid_y = y;
		} else {
			Destroy (cell.gameObject);
		}
	}



	// This method is similar to the AddPathCells. It is called when the player gets to the level 2 and can try adding new path blocks
	// Check where the new path blocks would lie. They are not created yet.
	public void CheckFuturePath(int[,] new_path_cells, int enter_block_index, int path_end_base) {
		if (findNewPath (new_path_cells, enter_block_index, path_end_base)) {
			drawPotentialNewPath ();
		}
	}

	// Similar code and steps as adding a cell method, but not so many prints for debugging and with bugfixes
	bool findNewPath(int[,] new_path_cells, int enter_block_index, int path_end_base) {
		// Path offset based on where the path end is
		int offset_x = 0;
		int offset_y = 0;
		findNewPathOffset(path_end_base, out offset_x, out offset_y);

		// Get the path cells coordinates
		return getNewCellsCoordinates (new_path_cells, enter_block_index, offset_x, offset_y);
	}

	// Similar code and steps as adding a cell method, but not so many prints for debugging and with bugfixes
	void findNewPathOffset(int path_end_base, out int offset_x, out int offset_y) {
		offset_x = 0;
		offset_y = 0;

		if (path_end_base == FallingBlocks.ADENINE_TOP) {
			offset_y = 1;
		}
		if (path_end_base == FallingBlocks.THYMINE_BOTTOM) {
			offset_y = -1;
		}
		if (path_end_base == FallingBlocks.GUANINE_RIGHT) {
			offset_x = +1;
		}
		if (path_end_base == FallingBlocks.CYTOSINE_LEFT) {
			offset_x = -1;
		}
	}

	// Similar code and steps as adding a cell method, but not so many prints for debugging and with bugfixes
	bool getNewCellsCoordinates(int[,]new_path_cells, int enter_block_index, int offset_x, int offset_y) {
		// Copy and paste the shape of the falling block so the adenine fits to the path end
		newPath_block_1_x = path_end.grid_x + offset_x + new_path_cells[0, 0] - new_path_cells[enter_block_index, 0];
		newPath_block_1_y = path_end.grid_y + offset_y + new_path_cells[0, 1] - new_path_cells[enter_block_index, 1];
		newPath_block_2_x = path_end.grid_x + offset_x + new_path_cells[1, 0] - new_path_cells[enter_block_index, 0];
		newPath_block_2_y = path_end.grid_y + offset_y + new_path_cells[1, 1] - new_path_cells[enter_block_index, 1];
		newPath_block_3_x = path_end.grid_x + offset_x + new_path_cells[2, 0] - new_path_cells[enter_block_index, 0];
		newPath_block_3_y = path_end.grid_y + offset_y + new_path_cells[2, 1] - new_path_cells[enter_block_index, 1];


		// Check if cells are off-grid; off-grid blocks are handled individually when drawing
		if (newPath_block_1_x < 0 || newPath_block_1_x >= grid_width || newPath_block_1_y < 0 || newPath_block_1_y >= grid_height ||
		    newPath_block_2_x < 0 || newPath_block_2_x >= grid_width || newPath_block_2_y < 0 || newPath_block_2_y >= grid_height ||
		    newPath_block_3_x < 0 || newPath_block_3_x >= grid_width || newPath_block_3_y < 0 || newPath_block_3_y >= grid_height) {
			return true;
		}
		return true;
	}

	void drawPotentialNewPath() {
		if (newPath_block_1_x < 0 || newPath_block_1_x >= grid_width || newPath_block_1_y < 0 || newPath_block_1_y >= grid_height) {
			references.Grid_drawing.DrawImpossibleNewPath (newPath_block_1_x, newPath_block_1_y, 0);
			create_block_1 = false;
		} else {
			references.Grid_drawing.DrawPotentialNewPath (newPath_block_1_x, newPath_block_1_y, 0);
			create_block_1 = true;
		}

		if (newPath_block_2_x < 0 || newPath_block_2_x >= grid_width || newPath_block_2_y < 0 || newPath_block_2_y >= grid_height) {
			references.Grid_drawing.DrawImpossibleNewPath(newPath_block_2_x, newPath_block_2_y, 1);
			create_block_2 = false;
		} else {
			references.Grid_drawing.DrawPotentialNewPath(newPath_block_2_x, newPath_block_2_y, 1);
			create_block_2 = true;
		}

		if (newPath_block_3_x < 0 || newPath_block_3_x >= grid_width || newPath_block_3_y < 0 || newPath_block_3_y >= grid_height) {
			references.Grid_drawing.DrawImpossibleNewPath (newPath_block_3_x, newPath_block_3_y, 2);
			create_block_3 = false;
		} else {
			references.Grid_drawing.DrawPotentialNewPath (newPath_block_3_x, newPath_block_3_y, 2);
			create_block_3 = true;
		}
	}
		
	// Add the cells to form the new path
	public bool AddPathCells(int[,] new_path_cells, int enter_block_index, int path_end_base) {
		// Real check each one of the easy checks
		if(findNewPath(new_path_cells, enter_block_index, path_end_base)) {
			// Create new blocks
			Cell new_path_block_1 = null;
			Cell new_path_block_2 = null;
			Cell new_path_block_3 = null;

			if (create_block_1) {
				if (game_grid [newPath_block_1_x, newPath_block_1_y] == null) {
					new_path_block_1 = references.Level_handler.CreatePathCell ();
					AddCell (new_path_block_1, newPath_block_1_x, newPath_block_1_y);
				} else {
					new_path_block_1 = game_grid [newPath_block_1_x, newPath_block_1_y];
				}
			}
			if (create_block_2) {
				if (game_grid [newPath_block_2_x, newPath_block_2_y] == null) {
					new_path_block_2 = references.Level_handler.CreatePathCell ();
					AddCell (new_path_block_2, newPath_block_2_x, newPath_block_2_y);
				} else {
					new_path_block_2 = game_grid [newPath_block_2_x, newPath_block_2_y];
				}
			}
			if (create_block_3) {
				if (game_grid [newPath_block_3_x, newPath_block_3_y] == null) {
					new_path_block_3 = references.Level_handler.CreatePathCell ();
					AddCell (new_path_block_3, newPath_block_3_x, newPath_block_3_y);
				} else {
					new_path_block_3 = game_grid [newPath_block_3_x, newPath_block_3_y];
				}
			}

			// Path cells to be added to the toad's path
			List<Cell> path_cells_created = new List<Cell>();

			// The path direction is going up or down based on that
			if (enter_block_index == 0) {
                if (new_path_block_1 != null) {
                    path_cells_created.Add(new_path_block_1);
                    new_path_block_1.init(0.0f);
                }

                if (new_path_block_2 != null) {
                    path_cells_created.Add(new_path_block_2);
                    new_path_block_2.init(-0.25f);
                }

                if (new_path_block_3 != null) {
                    path_cells_created.Add(new_path_block_3);
                    new_path_block_3.init(-0.5f);
                }

                path_end = new_path_block_3;
                if (path_end == null) {
                    path_end = new_path_block_2;
                }
                if (path_end == null) {
                    path_end = new_path_block_1;
                }
            }
            // we're coming from the bottom, hence we use the new cells in reverse order order
            else if (enter_block_index == 2) {
                if (new_path_block_3 != null) {
                    path_cells_created.Add(new_path_block_3);
                    new_path_block_3.init(0.0f);
                }

                if (new_path_block_2 != null) {
                    path_cells_created.Add(new_path_block_2);
                    new_path_block_2.init(-0.25f);
                }

                if (new_path_block_1 != null) {
                    path_cells_created.Add(new_path_block_1);
                    new_path_block_1.init(-0.5f);
                }

                path_end = new_path_block_1;
                if (path_end == null) {
                    path_end = new_path_block_2;
                }
                if (path_end == null) {
                    path_end = new_path_block_3;
                }
            }

			path_end_lock_positions.position = path_end.transform.position;
			path_end_lock_positions.parent = path_end.transform;

			
			// Extend path
			references.Toad.ExtendPath(path_cells_created);

			// Falling blocks
			bool can_extend_up = false;
			bool can_extend_right = false;
			bool can_extend_down = false;
			bool can_extend_left = false;

			// Check available docking
			if (path_end.grid_y + 1 < grid_height) {
				can_extend_up = true;
			}
			if (path_end.grid_x + 1 < grid_width) {
				can_extend_right = true;
			}
			if (path_end.grid_y - 1 >= 0) {
				can_extend_down = true;
			}
			if (path_end.grid_x - 1 >= 0) {
				can_extend_left = true;
			}

			// Set docking
			references.Falling_blocks.setEndDockings(can_extend_up, can_extend_right, can_extend_down, can_extend_left);

			if (new_path_block_1 != null) {
				new_path_block_1.AddedToPath ();
			}
			if (new_path_block_2 != null) {
				new_path_block_2.AddedToPath ();
			}
			if (new_path_block_3 != null) {
				new_path_block_3.AddedToPath ();
			}

			return true;
		}
		return false;
	}
		

	// Create special cell
	// A special cell can only be created in a empty cell, not a path cell
	public bool CreateSpecialCellNearToad(SpecialCell sc) {
		List<Vector2> freeCells = new List<Vector2> ();

		// Gather possible cells, those less than 3 rows away from the toad
		for (int x = 0; x < grid_width; x++) {
			for (int y = 0; y < grid_height; y++) {
				if (game_grid [x, y] == null && special_cells [x, y] == null) {
					if (Mathf.Abs (y - references.Toad.GetCurrentCell().grid_y) < 3) {
						if (y > 1) { // If a special cell is created in y == 1, the toad dies the next turn, not enough reaction time
							freeCells.Add (new Vector2 (x, y));
						}
					}
				}
			}
		}

		// Didn't find any empty cell nearby
		if (freeCells.Count == 0) {
			return false;
		}

		// Pick random cell and create a special cell in that place
		Vector2 randomCell = freeCells [UnityEngine.Random.Range (0, freeCells.Count)];
		sc.grid_x = (int)randomCell.x;
		sc.grid_y = (int)randomCell.y;
		special_cells [sc.grid_x, sc.grid_y] = sc;
		return true;
	}

	// Create a special cell TNT
	public bool CreateSpecialCellTNT(SpecialCell sc, int row, int special_column, bool avoid_or_target) {
		List<Vector2> freeCells = new List<Vector2> ();

		if (avoid_or_target) { // Avoid - create the TNT in a free spot of the row, outside the special cell's column
			for (int x = 0; x < grid_width; x++) {
				if (game_grid [x, row] == null && special_cells[x, row] == null) {
					if (x != special_column) {
						freeCells.Add (new Vector2 (x, row));
					}
				}
			}
		} else { // Target - create the TNT on top of the special cell
			freeCells.Add (new Vector2 (special_column, row));
		}
			
		// Did not find a free spot in that row
		if (freeCells.Count == 0) {
			if (avoid_or_target) { // Avoid
				return false;
			} else { // Target
				return CreateSpecialCellTNT(sc, row, special_column, true);
			}
		}

		// Pick random cell and create a special cell in that place
		Vector2 randomCell = freeCells [UnityEngine.Random.Range (0, freeCells.Count)];
		sc.grid_x = (int)randomCell.x;
		sc.grid_y = (int)randomCell.y;
		special_cells [sc.grid_x, sc.grid_y] = sc;
		return true;
	}

    public void CreateSpecialCell(SpecialCell sc, int x, int y) {
        sc.grid_x = x;
        sc.grid_y = y;
        special_cells[x, y] = sc;
    }


	// Sneak Peaks references

	// Turn duration
	public float turnDuration() {
		return turn_duration;
	}

	// Remove cell

	public void RemoveCell(int x, int y) {
		game_grid[x, y] = null;
	}

	public void FreeCell(int x, int y) {
		game_grid [x, y] = null;
	}


	// Handle damages

	public void BombDamage(int x, int y) {
		bool is_damaged = false;

		if (references.Toad.GetCurrentCell().grid_x == x + 1 && references.Toad.GetCurrentCell().grid_y == y) {
			is_damaged = true;
		}
		if (references.Toad.GetCurrentCell().grid_x == x - 1 && references.Toad.GetCurrentCell().grid_y == y) {
			is_damaged = true;
		}
		if (references.Toad.GetCurrentCell().grid_x == x && references.Toad.GetCurrentCell().grid_y == y - 1) {
			is_damaged = true;
		}
		if (references.Toad.GetCurrentCell().grid_x == x && references.Toad.GetCurrentCell().grid_y == y + 1) {
			is_damaged = true;
		}

		if (is_damaged) {
			references.Player_stats.ReceiveDamage ();
		}
	}

	public void TNTDamage(int x, int y) {
		bool is_damaged = false;

		// Above (up to 3 cells)
		if (references.Toad.GetCurrentCell().grid_x == x && references.Toad.GetCurrentCell().grid_y == y + 1) {
			is_damaged = true;
		}
		if (references.Toad.GetCurrentCell().grid_x == x && references.Toad.GetCurrentCell().grid_y == y + 2) {
			is_damaged = true;
		}
		if (references.Toad.GetCurrentCell().grid_x == x && references.Toad.GetCurrentCell().grid_y == y + 3) {
			is_damaged = true;
		}

		// Below (up to 3 cells)
		if (references.Toad.GetCurrentCell().grid_x == x && references.Toad.GetCurrentCell().grid_y == y - 1) {
			is_damaged = true;
		}
		if (references.Toad.GetCurrentCell().grid_x == x && references.Toad.GetCurrentCell().grid_y == y - 2) {
			is_damaged = true;
		}
		if (references.Toad.GetCurrentCell().grid_x == x && references.Toad.GetCurrentCell().grid_y == y - 3) {
			is_damaged = true;
		}

		// Right (up to 3 cells)
		if (references.Toad.GetCurrentCell().grid_x == x + 1 && references.Toad.GetCurrentCell().grid_y == y) {
			is_damaged = true;
		}
		if (references.Toad.GetCurrentCell().grid_x == x + 2 && references.Toad.GetCurrentCell().grid_y == y) {
			is_damaged = true;
		}
		if (references.Toad.GetCurrentCell().grid_x == x + 3 && references.Toad.GetCurrentCell().grid_y == y) {
			is_damaged = true;
		}

		// Left (up to 3 cells)
		if (references.Toad.GetCurrentCell().grid_x == x - 1 && references.Toad.GetCurrentCell().grid_y == y) {
			is_damaged = true;
		}
		if (references.Toad.GetCurrentCell().grid_x == x - 2 && references.Toad.GetCurrentCell().grid_y == y) {
			is_damaged = true;
		}
		if (references.Toad.GetCurrentCell().grid_x == x - 3 && references.Toad.GetCurrentCell().grid_y == y) {
			is_damaged = true;
		}

		if (is_damaged) {
			references.Player_stats.ReceiveDamage ();
		}
	}


	// Miscellaneous

	public string CurrentGridToString() {
		return String.Empty;
	}

}
