/*
 * A gun enemy that fires two Projectiles in opposite directions along its own grid row.
 * EnemyAction arms both shots at once with staggered deadlines, the first at 0.2 s and the second
 * at 0.4 s. EnemyUpdate fires each one independently as its deadline passes, and clears the attack
 * flag at 0.5 s. Facing is chosen at random, and it only decides which spawn point shoots which
 * way.
 */
using UnityEngine;

public class TwoSidesGun : Enemy {

    public Projectile bullet;
    private bool facing_direction;
    private Transform shotpos_1;
    private Transform shotpos_2;
    public ParticleSystem shot_smoke_1;
    public ParticleSystem shot_smoke_2;
    private bool shot_1;
    private bool shot_2;
    private float shot_time_1;
    private float shot_time_2;
    private bool shot_animation;
    private float shot_animation_end;

    protected override void EnemyStart()
    {
        setCooldownCounter();
        setFacingDirection();
        setPosition();
        // The first two children are the spawn points for the two shots.
        shotpos_1 = transform.GetChild(0);
        shotpos_2 = transform.GetChild(1);

        // Both spawn points are moved to 0.2 less than the gun's z.
        Vector3 temp = shotpos_1.position;
        temp.z = transform.position.z - 0.2f;
        shotpos_1.position = temp;
        
        temp = shotpos_2.position;
        temp.z = transform.position.z - 0.2f;
        shotpos_2.position = temp;

        animation_columns = 10;
        animation_rows = 10;
        idle_animation_row = 1;

        attack_animation_row = 1;
        attack_animation_length = 3;

        charge_animation_row = 2;
        charge_animation_length = 3;

        death_animation_row = 3;
        death_animation_length = 3;

        animation_handler = GetComponent<AnimateTiledTexture>();
        animation_handler.columns = animation_columns;
        animation_handler.rows = animation_rows;
        animation_handler.changeAnimation(idle_animation_row, 1, 10, false);
    }

    private void setFacingDirection() {
        if(Random.value < 0.5f) {
            facing_direction = true;
            transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
            attack_indicator.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
        }
    }

    private void setPosition() {
        // Both branches give x = 0, so only the rotation from setFacingDirection differs between a
        // mirrored and an unmirrored gun.
        transform.localPosition = new Vector3(facing_direction ? 0.0f : -0.0f, 0.4f, 0);
    }

    protected override void EnemyUpdate()
    {
        if(shot_1 && Time.time > shot_time_1) {
            Projectile bullet_clone = Instantiate( bullet, shotpos_1.position, Quaternion.identity) as Projectile;
            // When facing_direction is true, the first shot goes toward positive x and the second
            // toward negative x; otherwise the two are swapped.
            bullet_clone.direction = facing_direction ? Vector3.right : -Vector3.right;
            // Each bullet is tied to this gun's row, so it only damages the toad on that row.
            bullet_clone.grid_y = cell.grid_y;
            audio.PlayOneShot(attack_sound);
            shot_smoke_1.Emit(2);
            shot_1 = false;
        }

        if(shot_2 && Time.time > shot_time_2) {
            Projectile bullet_clone = Instantiate( bullet, shotpos_2.position, Quaternion.identity) as Projectile;
            bullet_clone.direction = facing_direction ? -Vector3.right : Vector3.right;
            bullet_clone.grid_y = cell.grid_y;
            audio.PlayOneShot(attack_sound);
            shot_smoke_2.Emit(2);
            shot_2 = false;
        }

        if(shot_animation && Time.time > shot_animation_end) {
            shot_animation = false;
        }
    }

    public override void EnemyAction()
    {
        shot_1 = true;
        shot_2 = true;
        // The two shots are spaced 0.2 s apart, and the attack flag outlasts the second shot by
        // 0.1 s.
        shot_time_1 = Time.time + 0.2f;
        shot_time_2 = Time.time + 0.4f;
        shot_animation_end = Time.time + 0.5f;
        shot_animation = true;
        animation_handler.changeAnimation(attack_animation_row, attack_animation_length, 5, false);
    }

    public override void EnemyWait()
    {
        animation_handler.changeAnimation(charge_animation_row, charge_animation_length, 5, true);
    }
}
