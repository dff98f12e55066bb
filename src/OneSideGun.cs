/*
 * A gun enemy that fires one Projectile horizontally along its own grid row. Which way it faces
 * depends on the column it stands in. EnemyAction schedules the shot for 0.2 s later, and
 * EnemyUpdate fires it once that time has passed. EnemyUpdate also advances the tutorial when the
 * gun comes within reach during tutorial stage 3.
 */
using UnityEngine;

public class OneSideGun : Enemy {

    public Projectile bullet;
    private bool facing_direction;
    private Transform shotpos;
    public ParticleSystem shot_smoke;
    private bool shot;
    private float shot_time;
    private bool shot_animation;
    private float shot_animation_end;

    protected override void EnemyStart()
    {
        setCooldownCounter();
        setFacingDirection();
        setPosition();
        shotpos = transform.GetChild(0);

        // The spawn point's z is set 0.2 less than the gun's own z, so bullets start slightly off
        // the gun's depth.
        Vector3 temp = shotpos.position;
        temp.z = transform.position.z - 0.2f;
        shotpos.position = temp;

        animation_columns = 10;
        animation_rows = 10;
        idle_animation_row = 4;

        attack_animation_row = 4;
        attack_animation_length = 3;

        charge_animation_row = 5;
        charge_animation_length = 3;

        death_animation_row = 6;
        death_animation_length = 3;

        animation_handler.columns = animation_columns;
        animation_handler.rows = animation_rows;
        animation_handler.changeAnimation(idle_animation_row, 1, 10, false);
    }

    private void setFacingDirection() {

        // Requires the parent to carry a Cell. A gun in column 0 always faces positive x and one
        // in column 4 always faces negative x, so at those edges it points into the grid. Guns in
        // any other column choose at random.
        int parentGridX = transform.parent.GetComponent<Cell>().grid_x;
        if(parentGridX == 0) {
            facing_direction = true;
            transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
            attack_indicator.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
        } else if(parentGridX == 4) {
            facing_direction = false;
        } else if(Random.value < 0.5f) {
            facing_direction = true;
            transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
            attack_indicator.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
        }
    }

    private void setPosition() {
        // A mirrored gun is shifted to x 0.1 and an unmirrored one to -0.04, so both line up on
        // the cell.
        transform.localPosition = new Vector3(facing_direction ? 0.1f : -0.04f, 0.4f, 0);
    }

    protected override void EnemyUpdate()
    {
        // Checked every frame. During tutorial stage 3, once the gun is in row 4 or lower and the
        // tutorial is not paused, tutorial phase 4 is activated.
        if(references.Game_status.Tutorial_stage == 3 && cell.grid_y <= 4 && !references.Game_status.Tutorial_pause) {
            references.Tut.ActivatePhase(4);
        }

        if(shot && Time.time > shot_time) {
            Projectile bullet_clone = Instantiate( bullet, shotpos.position, Quaternion.identity) as Projectile;
            // A mirrored gun (facing_direction true) shoots toward positive x.
            bullet_clone.direction = facing_direction ? Vector3.right : -Vector3.right;
            // The projectile only damages the toad while the toad is on this same row.
            bullet_clone.grid_y = cell.grid_y;
            audio.PlayOneShot(attack_sound);
            shot_smoke.Emit(3);
            shot = false;
        }
        if(shot_animation && Time.time > shot_animation_end) {
            shot_animation = false;
        }
    }

    public override void EnemyAction()
    {
        // The bullet leaves 0.2 s after the action and the animation flag clears at 0.4 s.
        shot_time = Time.time + 0.2f;
        shot_animation_end = Time.time + 0.4f;
        shot = true;
        shot_animation = true;
        animation_handler.changeAnimation(attack_animation_row, attack_animation_length, 5, false);
    }

    public override void EnemyWait()
    {
        animation_handler.changeAnimation(charge_animation_row, charge_animation_length, 5, true);
    }
}
