/*
 * Tracks score, hearts, the shield, timed immortality and a stock of up to three refresh bubbles.
 * Each frame Update makes three indicator bubbles match that stock, ends immortality when its
 * timer passes, copies the shield flag onto the toad's first child renderer, and reloads Level1
 * five seconds after game over. Damage is absorbed first by immortality, then by the shield, and
 * only then removes a heart. Each pickup method applies its effect and awards 20 points.
 */
using UnityEngine;


  public class PlayerStats : MonoBehaviour {

    private float reload_level_time;

    public Transform display_points;
    public ParticleSystem healing_effect;

    public bool immortal;

    public Transform draw_current_line;
    Vector3 current_line_wanted_pos;

    //player stats
    public int points;
    public int current_hearts;
    public int max_hearts;
    public bool shield;
    public int refresh_bubbles;

    public Bubble bubble_refresh_1;
    public Bubble bubble_refresh_2;
    public Bubble bubble_refresh_3;
    Vector3 bubble1_position = new Vector3(0, -5.5f, -5);
    Vector3 bubble2_position = new Vector3(-0.6f, -6.4f, -5);
    Vector3 bubble3_position = new Vector3(0.6f, -6.4f, -5);

    public float invulnerability_duration;
    float invulnerability_timer;

    References references;

    public AudioClip healing_snd;
    public AudioClip shield_pickup_snd;
    public AudioClip refresh_bubble_snd;
    public AudioClip shield_use_snd;
    public AudioClip take_dmg_snd;
    public AudioClip tsunami_snd;


    private Transform toadPos;
    private Transform toadShield;

    public Texture2D points_10;
    public Texture2D points_20;
    public Texture2D points_50;
    public Texture2D points_100;
    public Texture2D points_150;

    void Start(){
        references = GetComponent<References>();
        toadPos = references.Toad.transform;
        toadShield = toadPos.GetChild(0);
        if ( !references.Game_status.Sounds){
            audio.volume = 0;
        }
    }
    void Update() {
        // Indicator n exists exactly when the stock exceeds n - 1. For example, dropping from 2 to
        // 1 bursts bubble_refresh_2 on the next frame and leaves bubble 1 alone.
        if (refresh_bubbles > 0) { if (!bubble_refresh_1.exhist) { bubble_refresh_1.CreateBubble(bubble1_position); } }
        else { if (bubble_refresh_1.exhist == true) { bubble_refresh_1.BurstBubble(); } }

        if (refresh_bubbles > 1) { if (!bubble_refresh_2.exhist) { bubble_refresh_2.CreateBubble(bubble2_position); } }
        else { if (bubble_refresh_2.exhist == true) { bubble_refresh_2.BurstBubble(); } }

        if (refresh_bubbles > 2) { if (!bubble_refresh_3.exhist) { bubble_refresh_3.CreateBubble(bubble3_position); } }
        else { if (bubble_refresh_3.exhist == true) { bubble_refresh_3.BurstBubble(); } }

        if (immortal && Time.time > invulnerability_timer) {
            immortal = false;
        }

        // The renderer is written only when it differs from shield.
        if (toadShield.renderer.enabled != shield) { toadShield.renderer.enabled = shield; }

        if (references.Game_status.Game_over && Time.time >= reload_level_time) {
            Application.LoadLevel("Level1");
        }
    }

    public void ReceiveDamage() {
        if (!immortal) {
            if (shield) { shield = false; audio.PlayOneShot(shield_use_snd); }
            else {
                // The hurt sound plays only if a heart remains. At 0 hearts the count falls to -1,
                // and since it is no longer 0, GameOver is not raised again.
                if (current_hearts > 0) { audio.PlayOneShot(take_dmg_snd); }
                current_hearts--;
                references.Screen_shake.cameraShake(5f, 0.25f);
                if (current_hearts == 0) {
                    references.Game_status.GameOver();
                    // Update reloads the level once this time passes, so the player sees the
                    // game-over state for five seconds.
                    reload_level_time = Time.time + 5f;
                    toadPos.renderer.enabled = false;
                }
            }
        }
        else {
            audio.PlayOneShot(shield_use_snd);
        }
    }

    public void PickUpShield() {
        audio.PlayOneShot(shield_pickup_snd);
        references.Princess.ActivateShield();
        shield = true;
        AddPoints(20, points_20);
    }

    public void PickUpLife() {
        if (current_hearts < max_hearts) {
            audio.PlayOneShot(healing_snd);
            current_hearts++;
            healing_effect.Emit(5);
            references.Princess.ActivateHealing();
        }
        // Points are awarded even at full health, when no heart is added.
        AddPoints(20, points_20);
    }

    public void AddPoints(int points, Texture2D point_tex, Vector3 position) {
        this.points += points;
        // A score popup is spawned 1.5 units above the given position at z -9.5 and shown with the
        // texture the caller passes. The amount only sets the size, 1.5x for 100 and 2x for 150.
        Transform new_point = (Transform)Instantiate(display_points);
        new_point.renderer.material.mainTexture = point_tex;
        Vector3 end_point_position = position;
        end_point_position.z = -9.5f;
        end_point_position.y += 1.5f;
        if (points == 100) { new_point.localScale *= 1.5f; }
        else if (points == 150) { new_point.localScale *= 2f; }
        new_point.position = end_point_position;
    }

    public void AddPoints(int points, Texture2D point_tex) {
        AddPoints(points, point_tex, toadPos.position);
    }

    public void PickUpImmortality() {
        invulnerability_timer = Time.time + invulnerability_duration;
        immortal = true;
        AddPoints(20, points_20);
    }

    public void PickUpRefreshBubble() {
        audio.PlayOneShot(refresh_bubble_snd);
        // The stock is capped at 3, matching the three indicator bubbles, but points are still
        // awarded at the cap.
        if (refresh_bubbles < 3) { refresh_bubbles++; }
        AddPoints(20, points_20);
    }

    public void RefreshBubbles() {
        // With no stock the call does nothing. Otherwise both falling-block bubbles are recreated
        // and one charge is used up.
        if (refresh_bubbles > 0) {
            references.Falling_blocks.RefreshBubbles();
            refresh_bubbles--;
        }
    }

    public void PickUpTsunami() {
        audio.PlayOneShot(tsunami_snd);
        references.Grid_drawing.Tsunami();
        AddPoints(20, points_20);
    }

}
