/*
 * An enemy that lobs a Bomb at a cell chosen near the toad. EnemyAction only schedules the shot
 * and starts the attack animation. EnemyUpdate spawns the bomb 0.2 s later, and the attack flag is
 * cleared at 0.4 s. The bomb and its target cell are both instantiated from prefabs, and the
 * target is placed by the grid handler before being handed to the bomb.
 */
using UnityEngine;

public class Cannonier : Enemy {

    public Bomb bomb;
    public SpecialCell bomb_target;
    private bool facing_direction;
    private Transform shotpos;
    public ParticleSystem shot_smoke;
    private bool shot;
    private float shot_time;
    private bool shot_animation;
    private float shot_animation_end;
    private Transform toad;

    protected override void EnemyStart()
    {
        setCooldownCounter();
        setFacingDirection();
        setPosition();
        // The first child marks the point where bombs are spawned.
        shotpos = transform.GetChild(0);

        animation_columns = 10;
        animation_rows = 10;
        idle_animation_row = 7;

        attack_animation_row = 7;
        attack_animation_length = 4;

        charge_animation_row = 8;
        charge_animation_length = 3;

        death_animation_row = 9;
        death_animation_length = 3;

        animation_handler = GetComponent<AnimateTiledTexture>();
        animation_handler.columns = animation_columns;
        animation_handler.rows = animation_rows;
        animation_handler.changeAnimation(idle_animation_row, 1, 10, false);
        
        toad = FindObjectOfType<ToadMovement>().transform;

        if(!references.Game_status.Sounds) audio.volume = 0;
    }

    private void setFacingDirection() {
        // On average half of the cannoniers are mirrored. The attack indicator gets the same 180
        // degree turn so it matches the body.
        if(Random.value < 0.5f) {
            facing_direction = true;
            transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
            attack_indicator.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
        }
    }

    private void setPosition() {
        // The local offset differs with facing, so a mirrored sprite still sits on the cell.
        transform.localPosition = new Vector3(facing_direction ? 0.1f : -0.04f, 0.4f, 0);
    }

    protected override void EnemyUpdate()
    {
        if(shot && Time.time > shot_time) {
            Bomb bomb_clone = Instantiate( bomb, shotpos.position, Quaternion.identity) as Bomb;
            SpecialCell bomb_target_clone = Instantiate( bomb_target ) as SpecialCell;

            // The target has to exist and be placed before the bomb's Update reads its position.
            references.Grid_handler.CreateSpecialCellNearToad(bomb_target_clone);

            bomb_clone.landing_target = bomb_target_clone;
            shot_smoke.Emit(1);
            audio.PlayOneShot(attack_sound);
            // Clearing the flag makes each EnemyAction produce exactly one bomb.
            shot = false;
            // Called only after landing_target is assigned, so the bomb's setup runs with its
            // target already wired.
            bomb_clone.ObjectStart();
        }
        if(shot_animation && Time.time > shot_animation_end) {
            shot_animation = false;
        }
    }

    public override void EnemyAction()
    {
        // Both deadlines are measured from the moment of the action: the bomb leaves after 0.2 s
        // and the attack flag ends at 0.4 s.
        shot_time = Time.time + 0.2f;
        shot_animation_end = Time.time + 0.4f;
        shot = true;
        shot_animation = true;
        animation_handler.changeAnimation(attack_animation_row, attack_animation_length, 8, false);
    }

    public override void EnemyWait()
    {
        animation_handler.changeAnimation(charge_animation_row, charge_animation_length, 5, true);
    }
}
