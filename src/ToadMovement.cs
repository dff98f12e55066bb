/*
 * Moves the toad one grid cell at a time along a path list whose first entry is always the cell it
 * stands on. When it is ready, it turns toward the next cell and asks that cell, and then any
 * special cell at the same grid spot, whether it may enter. A clear cell starts a timed hop, and a
 * checkpoint hops too but holds further moves until CheckPointJingleEnd. A combat result plays an
 * attack, kills the enemy shortly before the fight ends and awards points, then retries the same
 * cell. When the path runs out, the grid handler is told to work out the next turns. A shield
 * object is detached and made to follow the toad every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class ToadMovement : MonoBehaviour
{
    public AudioClip toad_attack;

    public float jump_cooldown;
    public float jump_speed;

    private bool jump_to_next_cell;
    private float next_jump_time;
    private float jump_position;

    private Cell current_cell;
    private Cell destination_cell;

    private List<Cell> path = new List<Cell>();

    private bool waiting_for_path = true;
    private bool fighting = false;
    private bool fight_started = false;
    private float fight_end_time;
    /// <summary>
    /// The enemy is killed 0.25 s before this 0.7 s fight ends, which is 0.45 s after it starts.
    /// </summary>
    private float fight_duration = 0.7f;
    private bool enemy_killed;

    private float wait_for_blink;
    /// <summary>
    /// The toad is drawn one unit toward -z from each cell's position.
    /// </summary>
    private Vector3 offset = new Vector3(0, 0, -1);

    private References references;

    private int enemyCounter;

    private Transform toadShield;

    private AnimateTiledTexture anime;

    private SpecialCell destination_special_cell;

    private float desiredAngle;

    private bool wait_for_checkpoint_jingle;

    void Start()
    {
        references = Camera.main.GetComponent<References>();
        anime = gameObject.GetComponent<AnimateTiledTexture>();

        toadShield = transform.GetChild(0);
        // Once detached, the shield no longer rotates with the toad; Update copies only its x and
        // y each frame, keeping its own z.
        toadShield.parent = null;
    }

    void Update()
    {
        // The body eases toward desiredAngle at a rate of 8 per second instead of snapping.
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0, 0, desiredAngle), 8 * Time.deltaTime);

        if (fighting)
        {
            if (!fight_started)
            {
                toadFighting();
            }
            else
            {
                // The enemy_killed flag keeps the death and the score to one time per fight.
                if (!enemy_killed && (Time.time > (fight_end_time - 1f / 4f)))
                {
                    // An occupant of the regular cell is killed first; the special cell's occupant
                    // is used only when the regular cell is empty.
                    if (destination_cell.cell_content != null)
                    {
                        destination_cell.cell_content.EnemyDeath();
                    }
                    else if(destination_special_cell.cell_content != null)
                    {
                        destination_special_cell.cell_content.EnemyDeath();
                    }

                    // enemyCounter counts fights since the current path began, so the second enemy
                    // gives 100 points and the third 150.
                    Texture2D pointText = references.Player_stats.points_50;
                    if (enemyCounter == 2)
                    { 
                        pointText = references.Player_stats.points_100;
                    }
                    else if (enemyCounter == 3)
                    {
                        pointText = references.Player_stats.points_150;
                    }

                    references.Player_stats.AddPoints(enemyCounter * 50, pointText, destination_cell.transform.position);
                    enemy_killed = true;
                }
                if (Time.time > fight_end_time)
                {
                    // With fighting off, movement resumes and the same destination is tried again
                    // on the next check.
                    fighting = false;
                    fight_started = false;
                }
            }

        }
        else
        {
            toadMovement();
        }

        toadShield.position = new Vector3(transform.position.x, transform.position.y - 0.07f, toadShield.position.z);
    }

    /// <summary>
    /// Inizializza la prima cella, mettendo Toad nella scena
    /// </summary>
    public void SetupInitialCell(Cell cell)
    {
        // The first cell becomes path[0], so later ExtendPath calls supply the cells to walk to.
        path.Add(cell);
        transform.position = cell.transform.position + offset;
        current_cell = cell;
    }

    private void toadMovement()
    {
        // The order matters: pick a destination, decide whether to hop, advance any hop, and only
        // then pin the toad to its cell when not hopping.
        checkForNewPath();
        checkForJumpInNextCell();
        jumpInNextCell();
        stayOnCell();

        if(waiting_for_path)
        {
            if(Time.time > wait_for_blink)
            {
                // While idle, a blink animation plays every 1.6 to 5 s at a random rate of 6 to 9.
                anime.changeAnimation(1, 2, Random.Range(6, 10), false);
                wait_for_blink = Time.time + Random.Range(1.6f, 5f);
            }
        }
    }

    private void checkForNewPath()
    {
        // At least two entries are needed, because path[0] is the cell the toad stands on.
        if(waiting_for_path && path.Count > 1)
        {
            enemyCounter = 0;
            destination_cell = path[1];
            waiting_for_path = false;
        }
    }

    private void checkForJumpInNextCell()
    {
        if (!waiting_for_path && !jump_to_next_cell && destination_cell != null && !wait_for_checkpoint_jingle && Time.time > next_jump_time)
        {
            //Cambio direzione
            if (destination_cell.grid_x > current_cell.grid_x)
            {
                desiredAngle = -90;
            }
            else if (destination_cell.grid_x < current_cell.grid_x)
            {
                desiredAngle = 90;
            }
            else if (destination_cell.grid_y > current_cell.grid_y)
            {
                desiredAngle = 0;
            }
            else
            {
                desiredAngle = 180;
            }

            //Acquisisco tipo di cella
            int try_enter_result = destination_cell.TryEnter();
            if(try_enter_result == Cell.CLEAR)
            {
                destination_special_cell = references.Grid_handler.special_cells[destination_cell.grid_x, destination_cell.grid_y];
                
                if (destination_special_cell != null)
                    try_enter_result = destination_special_cell.TryEnter();
            }
            
            // Any other result leaves all state as it is, so the same attempt repeats on a later
            // frame.
            checkForEnterRequirements(try_enter_result);
        }
    }

    private void checkForEnterRequirements(int try_enter_result)
    {
        if (try_enter_result == Cell.CLEAR)
        {
            jump_to_next_cell = true;
            anime.changeAnimation(3, 4, 14, false);
            // Dropping the departed cell makes the destination path[0], so path[1] is the next
            // target once the hop lands.
            path.Remove(current_cell);
        }
        else if (try_enter_result == Cell.COMBAT)
        {
            enemyCounter++;
            fighting = true;
        }
        else if (try_enter_result == Cell.CHECKPOINT)
        {
            jump_to_next_cell = true;
            // This flag blocks further hops and holds back the turn calculation until
            // CheckPointJingleEnd clears it.
            wait_for_checkpoint_jingle = true;

            anime.changeAnimation(3, 4, 14, false);
            path.Remove(current_cell);
        }

    }

    private void jumpInNextCell()
    {
        if (jump_to_next_cell)
        {
            // Progress goes from 0 to 1 at jump_speed per second, so a speed of 4 hops in 0.25 s.
            // Each frame uses the value from before its increment.
            transform.position = Vector3.Lerp(current_cell.transform.position, destination_cell.transform.position, jump_position) + offset;
            jump_position += Time.deltaTime * jump_speed;

            checkDestinationReached();
        }
    }

    private void checkDestinationReached()
    {
        if (jump_position >= 1)
        {
            // The old cell is exited before the new one is entered.
            current_cell.Exit();

            current_cell = destination_cell;
            current_cell.Enter();

            resetJumpVariables();
            setupNewDestinationCell();
        }
    }

    private void resetJumpVariables()
    {
        jump_position = 0;
        jump_to_next_cell = false;
        // The next hop can start only after the cooldown.
        next_jump_time = Time.time + jump_cooldown;
    }

    private void setupNewDestinationCell()
    {
        // With cells left, path[1] is the next destination; otherwise the toad faces 0 and waits
        // for a new path.
        if (path.Count > 1)
        {
            destination_cell = path[1];
        }
        else
        {
            desiredAngle = 0;
            waiting_for_path = true;

            // During a checkpoint jingle the turn calculation is put off until
            // CheckPointJingleEnd.
            if (!wait_for_checkpoint_jingle)
            {
                references.Grid_handler.calculateTurnsToBeDone(destination_cell.grid_y);
            }
        }
    }

    private void stayOnCell()
    {
        if (!jump_to_next_cell)
        {
            // The toad is pinned to its cell every frame it isn't hopping, which also snaps it
            // into place after a hop.
            transform.position = current_cell.transform.position + offset;
        }
    }

    private void toadFighting()
    {
        anime.changeAnimation(2, 5, 10, false);

        if (references.Game_status.Sounds)
        {
            audio.PlayOneShot(toad_attack);
        }
        // Starting a fight sets the end time once; Update then checks the kill time and end time
        // against it.
        fight_end_time = Time.time + fight_duration;
        fight_started = true;
        enemy_killed = false;
    }

    //PUBLIC FUNCTION
    
    public void ExtendPath(List<Cell> cells)
    {
        // Cells are added in list order after any already queued.
        for (int index = 0; index < cells.Count; index++)
        {
            ExtendPath(cells[index]);
        }
    }

    public void ExtendPath(Cell cell)
    {
        path.Add(cell);
    }

    public List<Cell> GetPath()
    {
        // Returns the live list, so changes made by the caller change the toad's route.
        return path;
    }

    public Vector3 GetCellPosition()
    {
        // Needs SetupInitialCell to have run first; until then current_cell is null and this call
        // throws.
        return current_cell.transform.position;
    }

    public Cell GetCurrentCell()
    {
        return current_cell;
    }

    public void CheckPointJingleEnd()
    {
        wait_for_checkpoint_jingle = false;
        // If the path ran out during the jingle, the postponed turn calculation is done now.
        if (waiting_for_path)
        {
            references.Grid_handler.calculateTurnsToBeDone(destination_cell.grid_y);
        }
    }
}
