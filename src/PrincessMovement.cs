/*
 * Moves the princess and draws her spell beams. She follows two units below the toad's cell,
 * drifting on a sine path; x is clamped to 3.5..10, z is fixed at -6.5, and she turns to face the
 * toad. While a falling block exists, a 20-point curved telekinesis line runs from her hand to the
 * block. A looping sound then rises in pitch as the block nears the path end. ActivateShield and
 * ActivateHealing each show a straight beam to the toad for 0.8 s, timed in Update. All game state
 * is reached through the References component on the main camera.
 */
using UnityEngine;

public class PrincessMovement : MonoBehaviour
{
    public References references;

    public LineRenderer telekinesis_line;
    public LineRenderer shield_line;
    public LineRenderer healing_line;
    public Transform hand_position;
    public Transform telekinesis_end_point;
    public float speed;

    private float desiredVolume;
    private float desiredPitch;

    private bool shield_beam = false;
    private float shield_beam_end;
    private bool healing_beam = false;
    private float healing_beam_end;

    private bool moving_block = true;

    void Start()
    {
        references = Camera.main.GetComponent<References>();
        // Twenty vertices match the loops in CreateTelekinesisLine and RetractMagicLine; only the
        // first 20 of the 30 line_positions slots are used.
        telekinesis_line.SetVertexCount(20);

        shield_line.SetVertexCount(2);
        shield_line.SetVertexCount(2);
        //Snippetozzo
        if (!references.Game_status.Sounds)
        {
            audio.volume = 0;
        }
    }

    Vector3[] line_positions = new Vector3[30];
    void Update()
    {
        Vector3 desired_position = Vector3.zero;

        if (moving_block)
        {
            // The target sways ±1 unit horizontally and ±0.4 vertically at different rates around
            // a point 2 units below the toad's cell.
            desired_position = references.Toad.GetCellPosition() - 2 * Vector3.up;
            
            desired_position.x += Mathf.Cos(Time.time);
            desired_position.y += 0.4f * Mathf.Sin(Time.time * 0.7f);
        }

        if (references.Falling_blocks.blockExist)
        {
            desiredVolume = 0.8f;
            telekinesis_line.renderer.enabled = true;
            CreateTelekinesisLine();

            // Pitch is inversely proportional to distance: a block 4 units from the path end gives
            // pitch 2, and 16 units gives 0.5.
            desiredPitch = 8 / Vector2.Distance(references.Falling_blocks.path_end_transform.position, references.Falling_blocks.MiddleBlockPosition());
        }
        else
        {
            desiredVolume = 0;
            desiredPitch = 0;
            telekinesis_line.renderer.enabled = false;
            RetractMagicLine();
        }

        // Pauses and the tsunami silence the hum, but the line is still drawn.
        if (references.Game_status.Check_point_pause || references.Grid_drawing.tsunami || references.Game_status.Tutorial_pause)
        {
            desiredVolume = 0;
        }

        // Each frame covers speed * deltaTime of the gap, and only then are z and x fixed, so the
        // clamp holds no matter where the toad is.
        desired_position = Vector3.Lerp(transform.position, desired_position, speed * Time.deltaTime);
        desired_position.z = -6.5f;
        desired_position.x = Mathf.Clamp(desired_position.x, 3.5f, 10);
        transform.position = desired_position;

        Vector3 target_pos = references.Toad.transform.position;
        target_pos.z = desired_position.z;
        // The toad's z is matched so the look direction stays in the XY plane; LookRotation then
        // turns the sprite's up axis toward the toad.
        transform.rotation = Quaternion.LookRotation(Vector3.forward, target_pos - desired_position);

        if (references.Game_status.Sounds)
        {
            if (Time.timeScale > 0)
            {
                // deltaTime is zero while time scale is zero, so a lerp would freeze the volume;
                // the paused case sets it to zero directly instead.
                audio.volume = Mathf.Lerp(audio.volume, desiredVolume, 10 * Time.deltaTime);
    }
            else
            {
                audio.volume = 0f;
            }
            // Pitch keeps following its target in both cases.
            audio.pitch = Mathf.Lerp(audio.pitch, desiredPitch, 10 * Time.deltaTime);
        }

        if (shield_beam)
        {
            ShieldMagic();
            // A beam stays visible for every frame until its end time; the frame after it expires,
            // the else branch hides its renderer.
            if(Time.time > shield_beam_end)
            {
                shield_beam = false;
            }
        }
        else
        {
            shield_line.renderer.enabled = false;
        }

        if (healing_beam)
        {
            HealingMagic();
            if (Time.time > healing_beam_end)
            {
                healing_beam = false;
            }
        }
        else
        {
            healing_line.renderer.enabled = false;
        }
    }

    private void CreateTelekinesisLine()
    {
        for (int index = 0; index < 20; index++)
        {
            // The curve's bend point lies 3 units below the path end transform, shifted by four
            // times that transform's local position. It and the block position are pushed 2 units
            // past the princess in z.
            Vector3 path_end = (references.Falling_blocks.path_end_transform.position - 3 * Vector3.up) + 4 * references.Falling_blocks.path_end_transform.localPosition;
            path_end.z = transform.position.z + 2;

            Vector3 falling_block_position = references.Falling_blocks.falling_block.position;
            falling_block_position.z = transform.position.z + 2;
            
            
            // For index 5, t is 5/19 ≈ 0.263 and the coefficient is 0.263^0.35 ≈ 0.63. The point
            // blends 26% of the way from the hand-to-bend line toward a spot 63% along
            // bend-to-block. Index 0 lands on the hand and index 19 on the block.
            float lerpCoefficent = Mathf.Pow(index / 19.0f, 0.35f);

            Vector3 initial_lerp = Vector3.Lerp(hand_position.position, path_end, index / 19.0f);
            Vector3 lerp = Vector3.Lerp(path_end, falling_block_position, lerpCoefficent);
            Vector3 final_lerp = Vector3.Lerp(initial_lerp, lerp, index / 19.0f);
            line_positions[index] = final_lerp;

            telekinesis_line.SetPosition(index, line_positions[index]);
        }

        // The end marker sits on the block, offset 0.01 along +z.
        telekinesis_end_point.position = references.Falling_blocks.falling_block.position + Vector3.forward * 0.01f;
        hand_position.renderer.enabled = true;

    }

    private void RetractMagicLine()
    {
        for(int index = 0; index < 20; index++)
        {
            // Every point collapses onto the princess, so the line has zero length even while its
            // renderer is on. The end marker is sent to (100, 100, 100).
            telekinesis_line.SetPosition(index, transform.position);
            line_positions[index] = transform.position;
        }
        hand_position.renderer.enabled = false;

        telekinesis_end_point.position = 100 * Vector3.one;
    }

    public void ActivateShield()
    {
        shield_beam = true;
        // A repeated call pushes the end back to 0.8 s after the latest call.
        shield_beam_end = Time.time + 0.8f;
    }

    public void ActivateHealing()
    {
        healing_beam = true;
        healing_beam_end = Time.time + 0.8f;
    }

    private void ShieldMagic()
    {
        shield_line.renderer.enabled = true;
        Vector3 toad_position = references.Toad.transform.position;
        toad_position.z = hand_position.position.z;
        shield_line.SetPosition(0, hand_position.position);
        shield_line.SetPosition(1, toad_position);
    }

    private void HealingMagic()
    {
        healing_line.renderer.enabled = true;
        Vector3 toad_position = references.Toad.transform.position;
        toad_position.z = hand_position.position.z;
        // Unlike the shield beam, this beam's vertex order runs from toad (index 0) to hand (index
        // 1).
        healing_line.SetPosition(1, hand_position.position);
        healing_line.SetPosition(0, toad_position);
    }
}
