/*
 * Places every grid cell and special cell in world space each frame by mapping grid indices into
 * the rectangle set by leftmost, rightmost, bottommost and topmost. Rows are shifted down smoothly
 * by GridHandler's turn_timer. It also bobs the blocks and sweeps a wave up the grid after
 * Tsunami() is called. It owns three preview markers and three impossible markers; GridHandler
 * places them through DrawPotentialNewPath and DrawImpossibleNewPath, and each Update parks all
 * six at z = -10.
 */
using System;
using UnityEngine;

public class GridDrawing : MonoBehaviour
{

	// // Assignable references

	// External references
	GridHandler grid_handler;

	// Internal
	// Wave at the end of the grid to create a tsunami effect
	public Transform wave;
	public float current_wave_position;
	// Path preview blocks for when inserting 3 new blocks to the path
	public Transform future_path_block_prototype;
	Transform[] future_path_block;
	public Transform impossible_path_block_prototype;
	Transform[] impossible_path_block;

	// Grid world size
	public static float leftmost = -2.6f;
	public static float rightmost = 2.6f;
	public static float topmost = 9.5f;
	public static float bottommost = -3.0f;

	// Drawing values
	float vertical_block_distance;
	float horizontal_block_distance;

	// Floating movement
	public float floating_movement_magnitude;

	// Tsunami
	public bool tsunami;

	// Use this for initialization
	void Start () {
		grid_handler = GetComponent<GridHandler> ();

		// Spacing between rows: the 12.5-unit span is split into grid_height - 1 gaps, so 6 rows
		// give 2.5 units per row.
		vertical_block_distance = Mathf.Abs (topmost - bottommost) / (grid_handler.grid_height - 1);
		horizontal_block_distance = Mathf.Abs (leftmost - rightmost) / (grid_handler.grid_width - 1);

		// Preview blocks for when inserting 3 new blocks to the path
		createFuturePathBlocks ();
	}

	void createFuturePathBlocks() {
		future_path_block = new Transform[3];
		impossible_path_block = new Transform[3];
		for (int i = 0; i < 3; i++) {
			future_path_block[i] = Instantiate (future_path_block_prototype) as Transform;
		}
		for (int i = 0; i < 3; i++) {
			impossible_path_block[i] = Instantiate (impossible_path_block_prototype) as Transform;
		}
	}

	void Update () {
		// Update wave
		if (tsunami) {
			// The wave climbs 12 units per second from -10 and stops once past 10, which takes
			// about 1.7 seconds.
			current_wave_position += 12.0f * Time.deltaTime;

			// Stop wave
			if (current_wave_position > 10.0f) {
				tsunami = false;
			}
		} else {
			current_wave_position = -10.0f;
		}
		wave.position = new Vector3 (0.0f, current_wave_position + 1.0f, -0.75f);

		// Update all blocks
		for (int i = 0; i < grid_handler.grid_width; i++) {
			for (int j = 0; j < grid_handler.grid_height; j++) {

				// Subtracting turn_timer slides each row toward the row below during a turn; at
				// turn_timer 0.5, row j sits halfway to row j - 1.
				float block_y = bottommost + vertical_block_distance * j - vertical_block_distance * grid_handler.turn_timer;
				// Gives a bump centred on the wave: at distance 0 it is (0 + 20) / 1 * 0.05 = 1.0,
				// and at distance 4 it is (16 + 20) / (16 + 1) * 0.05 ≈ 0.11.
				float wave_height = (Mathf.Pow((block_y - current_wave_position), 2.0f) + 20.0f) / (Mathf.Pow(0.5f * (block_y - current_wave_position), 4.0f) + 1.0f) * 0.05f;

				if (grid_handler.game_grid [i, j] != null) {
					float block_x = leftmost + horizontal_block_distance * i;
					block_y += floating_movement_magnitude * 0.1f * Mathf.Cos (Time.time * 1.9f + i * block_y);
					// Depth comes from the height before the wave offset, so the wave lifts blocks
					// without changing their draw order.
					float block_z = block_y / topmost;
					block_y += 1.5f * wave_height; // Only matters for the wave
					grid_handler.game_grid [i, j].transform.position = new Vector3 (block_x, block_y, block_z);
				}

				if (grid_handler.special_cells [i, j] != null) {
					float block_x = leftmost + horizontal_block_distance * i;
					// This reuses block_y, so a special cell sharing a slot with a cell takes on
					// that cell's bob and wave offset.
					float block_z = block_y / topmost - 0.5f;
					grid_handler.special_cells [i, j].transform.position = new Vector3 (block_x, block_y, block_z);
				}

			}
		}

		// Potential future path drawing

		future_path_block [0].position = -10.0f * Vector3.forward;
		future_path_block [1].position = -10.0f * Vector3.forward;
		future_path_block [2].position = -10.0f * Vector3.forward;
		impossible_path_block [0].position = -10.0f * Vector3.forward;
		impossible_path_block [1].position = -10.0f * Vector3.forward;
		impossible_path_block [2].position = -10.0f * Vector3.forward;
	}





	// References

	// Convert a grid position Y grid unit to its Y coordinate
	public float gridYtoYCoord(int y) {
		// Gives the row's height at turn_timer 1, one spacing below its height at the start of a
		// turn.
		return bottommost + vertical_block_distance * y - vertical_block_distance;
	}

	public Vector3 getFallingBlockXFinalPosition() {
		return (impossible_path_block [0].position + impossible_path_block [1].position +impossible_path_block [2].position) / 3.0f;
	}
		
	public void DrawPotentialNewPath(int grid_x, int grid_y, int index) {
		float block_y = bottommost + vertical_block_distance * grid_y - vertical_block_distance * grid_handler.turn_timer;

		float block_z = block_y / topmost - 0.5f;
		// Pushes this index's impossible marker to z = 10 so only the preview marker is shown at
		// this slot.
		impossible_path_block[index].position = new Vector3(leftmost + horizontal_block_distance * grid_x, block_y, 10.0f);
		future_path_block[index].position = new Vector3(leftmost + horizontal_block_distance * grid_x, block_y, block_z);
	}

	public void DrawImpossibleNewPath(int grid_x, int grid_y, int index) {
		float block_x = leftmost + horizontal_block_distance * grid_x;
		float block_y = bottommost + vertical_block_distance * grid_y - vertical_block_distance * grid_handler.turn_timer;
		float block_z = -4.0f;

		impossible_path_block[index].position = new Vector3(block_x, block_y, block_z);
	}
		
	public void Tsunami() {
		// Update keeps the wave at -10 while the flag is false, so each tsunami starts from the
		// bottom.
		tsunami = true;
	}
}
