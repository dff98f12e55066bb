/*
 * Controls the single falling block, made of two end cells and a middle cell. createBlock lays the
 * cells out from a shape table, and Update lowers the block each frame. While the mouse is held,
 * Update picks the closest open side of either end cell that faces an open side of the path end.
 * Grid_handler then previews that connection and, once the block is near enough, attaches it. When
 * the block locks or falls below the grid, PlayerInput's flags are cleared and the bubbles are
 * refilled. A successful lock also spawns detached copies of the three cells.
 */
using UnityEngine;
using System.Collections.Generic;

public class FallingBlocks : MonoBehaviour {
    public float fallblockScale;
    public AudioClip block_cration_sound;

    //BLOCK PROTEIN INDEXES
    public static int ADENINE_TOP = 0;
    public static int GUANINE_RIGHT = 1;
    public static int THYMINE_BOTTOM = 2;
    public static int CYTOSINE_LEFT = 3;

    //BLOCK SHAPES LIST
    List<int[,]> block_shapes = new List<int[,]>();
    List<byte> block_dockings = new List<byte>();
    int min_distance_index;

    //BLOCK DOCKINGS
    static byte ADENINE_1_MASK = 1;
    static byte GUANINE_1_MASK = 2;
    static byte THYMINE_1_MASK = 4;
    static byte CYTOSINE_1_MASK = 8;
    static byte ADENINE_2_MASK = 16;
    static byte GUANINE_2_MASK = 32;
    static byte THYMINE_2_MASK = 64;
    static byte CYTOSINE_2_MASK = 128;


    int[,] chosen_block_shape = new int[3, 2];


    public float falling_block_relative_speed;
    public float falling_block_jump_speed;
    private float current_falling_block_speed;

    public float block_prediction_distance;
    public float block_lock_distance;

    private int chosen_block_index;
    private References references;

    public Transform falling_block;
    
        private Transform end_block_1;
        private Transform middle_block;
        private Transform end_block_2;

    public Texture[] block_quad_textures;
    public Texture[] block_mid_textures;



    Transform[] path_end_check_positions = new Transform[4];
    Transform[] block_1_end_check_positions = new Transform[4];
    Transform[] block_2_end_check_positions = new Transform[4];
    /// <summary>
    /// All four sides of the path end start open until setEndDockings changes them.
    /// </summary>
    bool[] active_path_end_check_positions = new bool[4] { true, true, true, true };
    bool[] active_block_1_end_check_positions = new bool[4] { false, false, false, false };
    bool[] active_block_2_end_check_positions = new bool[4] { false, false, false, false };

    public Transform block_end_transform;
    public Transform path_end_transform;
    /// <summary>
    /// Stores which shape row connects, 0 for end cell 1 or 2 for end cell 2, and passes it to
    /// Grid_handler together with the path-end side.
    /// </summary>
    int path_connection_block;
    int path_end_connection_protein;
    /// <summary>
    /// 999 acts as the "no candidate yet" distance, and resetLockingAlgorithm restores it.
    /// </summary>
    bool connected; float min_distance = 999;

    public Bubble bubble1;
    public Bubble bubble2;
    Vector3 initial_bubble_1_positon = new Vector3(-2.3f, -5.2f, -6);
    Vector3 initial_bubble_2_positon = new Vector3(2.3f, -5.2f, -6);

    public bool blockExist;

    public Vector3 desired_falling_block_position;

    Vector3 topmost = new Vector3(0, GridDrawing.topmost, 0);
    Vector3 bottommost = new Vector3(0, GridDrawing.bottommost, 0);


    void Start() {
        references = GetComponent<References>();
        initializeReferences();
        createShapeList();
        bubble1.CreateBubble(initial_bubble_1_positon);
        bubble2.CreateBubble(initial_bubble_2_positon);
    }

    void initializeReferences() {
        // These lookups use child names, so the block and path-end objects must contain children
        // with exactly these names or later accesses will fail.
        end_block_1 = falling_block.FindChild("fall_block_end_1");
        middle_block = falling_block.FindChild("fall_block_mid");
        end_block_2 = falling_block.FindChild("fall_block_end_2");

        block_1_end_check_positions[ADENINE_TOP] = end_block_1.FindChild("Adenine");
        block_1_end_check_positions[GUANINE_RIGHT] = end_block_1.FindChild("Guanine");
        block_1_end_check_positions[THYMINE_BOTTOM] = end_block_1.FindChild("Thymine");
        block_1_end_check_positions[CYTOSINE_LEFT] = end_block_1.FindChild("Cytosine");

        block_2_end_check_positions[ADENINE_TOP] = end_block_2.FindChild("Adenine");
        block_2_end_check_positions[GUANINE_RIGHT] = end_block_2.FindChild("Guanine");
        block_2_end_check_positions[THYMINE_BOTTOM] = end_block_2.FindChild("Thymine");
        block_2_end_check_positions[CYTOSINE_LEFT] = end_block_2.FindChild("Cytosine");

        Transform end_init = references.Grid_handler.path_end.transform.FindChild("path_end_lock_positions");

        path_end_check_positions[ADENINE_TOP] = end_init.FindChild("Adenine");
        path_end_check_positions[GUANINE_RIGHT] = end_init.FindChild("Guanine");
        path_end_check_positions[THYMINE_BOTTOM] = end_init.FindChild("Thymine");
        path_end_check_positions[CYTOSINE_LEFT] = end_init.FindChild("Cytosine");
    }


    void createShapeList() {
        // For example, T_block puts its cells at (1,2), (1,1) and (1,0), a vertical column with
        // end cell 1 on top.
        int[,] L_block = new int[,] { { 0, 1 }, { 1, 1 }, { 2, 1 } };
        int[,] T_block = new int[,] { { 1, 2 }, { 1, 1 }, { 1, 0 } };
        int[,] R_m_block = new int[,] { { 1, 2 }, { 1, 1 }, { 2, 1 } };
        int[,] R_block = new int[,] { { 1, 0 }, { 1, 1 }, { 2, 1 } };
        int[,] R_m_2_block = new int[,] { { 0, 1 }, { 1, 1 }, { 1, 0 } };
        int[,] R_2_block = new int[,] { { 0, 1 }, { 1, 1 }, { 1, 2 } };

        block_shapes.Add(L_block);
        block_shapes.Add(T_block);
        block_shapes.Add(R_m_block);
        block_shapes.Add(R_block);
        block_shapes.Add(R_m_2_block);
        block_shapes.Add(R_2_block);

        block_dockings.Add(108);
        block_dockings.Add(224);
        block_dockings.Add(104);
        block_dockings.Add(110);
        block_dockings.Add(236);
        block_dockings.Add(44);
    }

    void Update() {
        if (blockExist) {
            // The nearest connection is recomputed only while the button is held. After release
            // the last chosen pair stays in use for previews and locking.
            if (Input.GetMouseButton(0)) {
                resetLockingAlgorithm();
                checkNearestLockPosition();
            }

            drawConnectionPrediction();

            if (block_end_transform != null) {
                //help text appear after block enters screen
                if (block_end_transform.position.y < 4 && references.Game_status.Tutorial_stage == 1 && !references.Game_status.Tutorial_pause) { references.Tut.ActivatePhase(2); }

                //lock
                if (block_end_transform.position.y - path_end_transform.position.y < block_lock_distance) {
                    // If Grid_handler refuses the shape, nothing is cleared and the block keeps
                    // falling, so it can still lock later or drop out below.
                    if (connectBlock()) {
                        references.Player_input.controllingBlock = false;
                        references.Player_input.block_exist = false;
                        SpawnBubbles();
                        connected = false;
                        blockExist = false;
                        references.Player_stats.AddPoints(10, references.Player_stats.points_10, middle_block.position);
                        audio.PlayOneShot(block_cration_sound, 0.4f);
                        // The three cells are copied and detached with FallingBlockAnchor enabled.
                        // The original block is parked off-screen next frame because blockExist is
                        // now false.
                        Transform falling_end_block_1 = (Transform)Instantiate(end_block_1, end_block_1.position, end_block_1.rotation);
                        Transform falling_middle_block = (Transform)Instantiate(middle_block, middle_block.position, middle_block.rotation);
                        Transform falling_end_block_2 = (Transform)Instantiate(end_block_2, end_block_2.position, end_block_2.rotation);
                        falling_end_block_1.parent = null;
                        falling_middle_block.parent = null;
                        falling_end_block_2.parent = null;
                        falling_end_block_1.GetComponent<FallingBlockAnchor>().enabled = true;
                        falling_middle_block.GetComponent<FallingBlockAnchor>().enabled = true;
                        falling_end_block_2.GetComponent<FallingBlockAnchor>().enabled = true;
                        
                        
                    }
                }

                // PlayerInput.moveFallingBlock eases the block's x toward this value.
                desired_falling_block_position = references.Grid_drawing.getFallingBlockXFinalPosition();
            }

            //falling block speed
            current_falling_block_speed = Mathf.Lerp(current_falling_block_speed, falling_block_relative_speed, 2f * Time.deltaTime);
            current_falling_block_speed = falling_block_relative_speed;

            //falling block movement
            if (!references.Game_status.Check_point_pause && !references.Grid_drawing.tsunami && !references.Game_status.Tutorial_pause) {
                // The block drops falling_block_relative_speed units per turn. For example, a turn
                // duration of 0.5 and a speed of 1 give 2 units per second.
                falling_block.position -= Vector3.up * (1f / references.Grid_handler.turnDuration()) * falling_block_relative_speed * Time.deltaTime;
            }
        }
        else {
            falling_block.position = 100*Vector3.one;
        }

        if (blockExist) {
            // A block that falls 2 units below the grid is discarded without points, and the
            // bubbles are refilled.
            if (falling_block.position.y < GridDrawing.bottommost - 2) {
                blockExist = false;

                references.Player_input.controllingBlock = false;
                references.Player_input.block_exist = false;
                SpawnBubbles();
            }
        }
    }

    public Transform createBlock(int blockIndex, Vector3 position) {
        references.Game_status.LevelStarted();
        blockExist = true;
        chosen_block_index = blockIndex;

        setBlockType();

        // Only the x of the given position is kept, because every block starts at the top of the
        // grid.
        position.y = GridDrawing.topmost;

        falling_block.position = position;
        current_falling_block_speed = falling_block_jump_speed;

        end_block_1.renderer.material.mainTexture = block_quad_textures[blockIndex];
        middle_block.renderer.material.mainTexture = block_mid_textures[blockIndex];
        end_block_2.renderer.material.mainTexture = block_quad_textures[blockIndex];

        return falling_block;
    }

    void setBlockType() {
        chosen_block_shape = block_shapes[chosen_block_index];
        int block_docking = block_dockings[chosen_block_index];

        // The parent is zeroed first, so the world positions set below equal offsets from the
        // parent and follow it when it is moved.
        falling_block.position = Vector3.zero;
        end_block_1.position = new Vector3(chosen_block_shape[0, 0] * fallblockScale, chosen_block_shape[0, 1] * fallblockScale, -2);
        middle_block.position = new Vector3(chosen_block_shape[1, 0] * fallblockScale, chosen_block_shape[1, 1] * fallblockScale, -2);
        end_block_2.position = new Vector3(chosen_block_shape[2, 0] * fallblockScale, chosen_block_shape[2, 1] * fallblockScale, -2);

        // Subtracting the mean of the three cells centres the shape on the parent. For R_m_block
        // with scale s the cells (1,2), (1,1) and (2,1) have a mean of (4/3, 4/3)s, so end cell 1
        // ends up at (-1/3, 2/3)s.
        Vector3 middle = (end_block_1.position + middle_block.position + end_block_2.position) / 3;

        end_block_1.position -= middle;
        middle_block.position -= middle;
        end_block_2.position -= middle;

        if (chosen_block_index == 2) { middle_block.position += new Vector3(0.25f, 0.25f, 0f); }
        if (chosen_block_index == 3) { middle_block.position += new Vector3(0.25f, -0.25f, 0f); }
        if (chosen_block_index == 4) { middle_block.position += new Vector3(-0.25f, -0.25f, 0f); }
        if (chosen_block_index == 5) { middle_block.position += new Vector3(-0.25f, 0.25f, 0f); }

        // A side counts as dockable when its bit is set in the shape's docking byte.
        active_block_1_end_check_positions[ADENINE_TOP] = ((block_docking & ADENINE_1_MASK) == ADENINE_1_MASK);
        active_block_1_end_check_positions[GUANINE_RIGHT] = ((block_docking & GUANINE_1_MASK) == GUANINE_1_MASK);
        active_block_1_end_check_positions[THYMINE_BOTTOM] = ((block_docking & THYMINE_1_MASK) == THYMINE_1_MASK);
        active_block_1_end_check_positions[CYTOSINE_LEFT] = ((block_docking & CYTOSINE_1_MASK) == CYTOSINE_1_MASK);

        active_block_2_end_check_positions[ADENINE_TOP] = ((block_docking & ADENINE_2_MASK) == ADENINE_2_MASK);
        active_block_2_end_check_positions[GUANINE_RIGHT] = ((block_docking & GUANINE_2_MASK) == GUANINE_2_MASK);
        active_block_2_end_check_positions[THYMINE_BOTTOM] = ((block_docking & THYMINE_2_MASK) == THYMINE_2_MASK);
        active_block_2_end_check_positions[CYTOSINE_LEFT] = ((block_docking & CYTOSINE_2_MASK) == CYTOSINE_2_MASK);

    }

    void checkNearestLockPosition() {
        // Only connected is cleared here, so resetLockingAlgorithm must run first or an older,
        // closer candidate would block new ones.
        connected = false;

        for (int i = 0; i < 4; i++) {
            if (active_block_1_end_check_positions[i]) {
                // Each open side of the end cell is paired only with the opposite side of the path
                // end, because that is the side it would touch.
                if (active_path_end_check_positions[(i + 2) % 4]) {
                    float distance = weightedDistance(block_1_end_check_positions[i], path_end_check_positions[(i + 2) % 4].position);
                    if (distance < min_distance) {
                        if (distance < block_prediction_distance) {
                            min_distance = distance;
                            min_distance_index = i;
                            block_end_transform = block_1_end_check_positions[i];
                            path_end_transform = path_end_check_positions[(i + 2) % 4];
                            path_connection_block = 0;
                            path_end_connection_protein = (i + 2) % 4;

                            connected = true;
                        }
                    }
                 }
            }
        }
        // The second loop reuses the running minimum, so end cell 2 replaces end cell 1 only when
        // it is strictly closer. Its index is offset by 4 in min_distance_index.
        for (int i = 0; i < 4; i++) {
            if (active_block_2_end_check_positions[i]) {
                if (active_path_end_check_positions[(i + 2) % 4]) {
                    float distance = weightedDistance(block_2_end_check_positions[i], path_end_check_positions[(i + 2) % 4].position);
                    if (distance < min_distance) {
                        if (distance < block_prediction_distance) {
                            min_distance = distance;
                            min_distance_index = i + 4;
                            block_end_transform = block_2_end_check_positions[i];
                            path_end_transform = path_end_check_positions[(i + 2) % 4];
                            path_connection_block = 2;
                            path_end_connection_protein = (i + 2) % 4;
                            connected = true;
                        }
                    }
                }
            }
        }
    }

    float weightedDistance(Transform pos1, Vector3 pos2) {
        Vector3 mousePosition = camera.ScreenToWorldPoint(Input.mousePosition);
        // Adding the check point's offset from the block root estimates where that point would be
        // if the block were centred under the cursor.
        mousePosition += pos1.position - pos1.parent.parent.position;
        // The height is pinned to 1 instead of following the cursor, so the vertical part of the
        // distance is fixed by the path end's height.
        mousePosition.y = 1;

        return Vector3.Distance(mousePosition, pos2);
    }

    void drawConnectionPrediction() {
        if (block_end_transform != null) {
            references.Grid_handler.CheckFuturePath(chosen_block_shape, path_connection_block, path_end_connection_protein);
        }
    }

    bool connectBlock() {
        return references.Grid_handler.AddPathCells(chosen_block_shape, path_connection_block, path_end_connection_protein);
    }

    void resetLockingAlgorithm() {
        // Clearing the minimum and both transforms lets each new press choose a pair from scratch,
        // including one farther away than the old choice.
        min_distance = 999;
        min_distance_index = 0;
        block_end_transform = null;
        path_end_transform = null;
    }

    public void setEndDockings(bool adenine, bool guanine, bool thymine, bool cytosine) {
        active_path_end_check_positions[ADENINE_TOP] = adenine;
        active_path_end_check_positions[GUANINE_RIGHT] = guanine;
        active_path_end_check_positions[THYMINE_BOTTOM] = thymine;
        active_path_end_check_positions[CYTOSINE_LEFT] = cytosine;
    }

    public void BurstBubble(int bubble) {
        if (bubble == 1) {
            // The burst bubble's block index and x position seed the new block before the bubble
            // itself is deactivated.
            createBlock(bubble1.blockIndex, bubble1.transform.position);
            bubble1.BurstBubble();
        }
        else if (bubble == 2) {
            createBlock(bubble2.blockIndex, bubble2.transform.position);
            bubble2.BurstBubble();
        }
    }

    void SpawnBubbles() {
        // Refilling is skipped while the player controls a block. Only bubbles that are not active
        // are recreated, so an untouched bubble keeps its block.
        if ( !references.Player_input.controllingBlock)
        {
            if (!bubble1.activeBubble)
            {
                bubble1.CreateBubble(initial_bubble_1_positon);
            }
            if (!bubble2.activeBubble)
            {
                bubble2.CreateBubble(initial_bubble_2_positon);
            }
        }
    }

    public void RefreshBubbles() {
        // Both bubbles are recreated, even active ones, which rolls new block indices for each.
        bubble1.CreateBubble(initial_bubble_1_positon);
        bubble2.CreateBubble(initial_bubble_2_positon);
    }

    public Vector3 MiddleBlockPosition() { return middle_block.position; }
}
