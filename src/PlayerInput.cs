/*
 * Routes each frame's mouse and key input according to the game state. Nothing is handled during a
 * checkpoint pause, a tsunami, a tutorial pause or after victory. During play, Escape toggles
 * pause, a tap on a bubble bursts it and takes control of the new block, and the block's x eases
 * toward the target from FallingBlocks. During pause or game over, taps are matched against menu
 * rectangles from GUI_drawing. A tutorial pause ends on any click, whatever the state.
 */
using System;
using UnityEngine;


 public class PlayerInput : MonoBehaviour {
    public float slow_motion_magnitude;
    public float block_rotation_tick;

    public QuadToScreenPos bubble_f5;

    public bool controllingBlock;
    public bool block_exist;

    Vector3 initial_touch;
    Vector3 initial_falling_block_position;

    bool button_pressed;

    References references;

    Vector2 swappedYMouse;

    void Start() {
        references = GetComponent<References>();
     
    }

    public bool prova;
    void Update() {
        //swapping y for screen gui
        swappedYMouse = new Vector2(Input.mousePosition.x, (Screen.height - Input.mousePosition.y));

        //if is not paused or tsunaming
        if (!references.Game_status.Check_point_pause && !references.Grid_drawing.tsunami && !references.Game_status.Tutorial_pause && !references.Game_status.victory) {
            if (!references.Game_status.Game_over) {

                //pause button
                checkPauseButton();

                if (!references.Game_status.Pause) {
                    //block control
                    if (controllingBlock) {
                        // A block in play either uses block control or blocks bubble taps
                        // entirely. Bubbles can be tapped only after FallingBlocks clears
                        // block_exist.
                        blockControl();
                    }
                    else if (!block_exist) {
                        checkBubblePressed();
                    }
                    //falling block movement
                    moveFallingBlock();
                }
                else {
                    pauseMenuInput();
                }

            }
            else {
                gameOverMenuInput();
            }
        }

        if (references.Game_status.Tutorial_pause) {
            if (Input.GetMouseButtonDown(0)) {
                references.Game_status.TutorialEnd();
            }
        }
    }

    void checkPauseButton() {
        if (Input.GetKeyDown(KeyCode.Escape))
            references.Game_status.PausePressed();
    }

    void blockControl() {
        // button_pressed keeps the touch origin from being recorded again until the button is
        // released.
        if (Input.GetMouseButtonDown(0) && !button_pressed) {
            initial_touch = camera.ScreenToWorldPoint(Input.mousePosition);
            initial_falling_block_position = references.Falling_blocks.falling_block.position;
            button_pressed = true;
        }


        if (Input.GetMouseButtonUp(0)) {
            button_pressed = false;
        }
    }

    void checkBubblePressed() {
        if (Input.GetMouseButtonDown(0)) {
            // The bubble rectangles come from WorldToScreenPoint, which shares the mouse's
            // bottom-left origin, so the unflipped position is used. Only the first match is acted
            // on, checking the refresh bubble, then bubble 1, then bubble 2.
            if (bubble_f5.screen_position.Contains(Input.mousePosition)) { references.Player_stats.RefreshBubbles(); }
            else if (references.Falling_blocks.bubble1.screen_position.Contains(Input.mousePosition)) {
                references.Falling_blocks.BurstBubble(1);
                // Setting these flags sends the next frames into blockControl. Marking the button
                // as pressed stops blockControl from recording this same press again.
                controllingBlock = true;
                block_exist = true;
                initial_touch = camera.ScreenToWorldPoint(Input.mousePosition);
                initial_falling_block_position = references.Falling_blocks.falling_block.position;
                button_pressed = true;
            }
            else if (references.Falling_blocks.bubble2.screen_position.Contains(Input.mousePosition)) {
                references.Falling_blocks.BurstBubble(2);
                controllingBlock = true;
                block_exist = true;
                initial_touch = camera.ScreenToWorldPoint(Input.mousePosition);
                initial_falling_block_position = references.Falling_blocks.falling_block.position;
                button_pressed = true;
            }
        }
    }

    void moveFallingBlock() {
        Vector3 old_falling_block_position = references.Falling_blocks.falling_block.position;
        // Each frame closes 5 × deltaTime of the gap. At 50 frames per second that is 10%, so the
        // block slides toward the target instead of snapping.
        float delta_x = Mathf.Lerp(old_falling_block_position.x, references.Falling_blocks.desired_falling_block_position.x, Time.deltaTime * 5f);
        Vector3 new_falling_block_position = new Vector3(delta_x, old_falling_block_position.y, -5);
        references.Falling_blocks.falling_block.position = new_falling_block_position;
    }

    void pauseMenuInput() {
        if (Input.GetMouseButtonDown(0)) {
            // Main menu is checked before resume, so if the two rectangles overlap, a tap there
            // leaves the level.
            if (references.GUI_drawing.GetMainMenuRect().Contains(swappedYMouse)) {
                Application.LoadLevel("MainMenu");
                
            }
            else if (references.GUI_drawing.GetResumeRect().Contains(swappedYMouse)) {
                references.Game_status.PausePressed();
            }
        }
    }

    void gameOverMenuInput() {
        if (Input.GetMouseButtonDown(0)) {
            if (references.GUI_drawing.GetMainMenuRect().Contains(swappedYMouse)) {
                Application.LoadLevel("MainMenu");
            }
            else if (references.GUI_drawing.GetRestartRect().Contains(swappedYMouse)) {
                // Restart reloads the scene that is currently loaded.
                Application.LoadLevel(Application.loadedLevelName);
            }
        }
    }

    public bool getButtonPressed() { return button_pressed; }

}
