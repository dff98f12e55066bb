/*
 * Runs a TNT mine that is launched like a bomb. It rises, teleports above grid_cell_reference,
 * drops onto it and parents itself to that cell. After landing, each grid turn counts timer down
 * while the cell is in row 6 or lower. At 1 the mine starts flashing and pulsing; at 0 it plays
 * five explosion sprites, calls TNTDamage and removes itself and its cell. If EnemyDeath comes
 * first, the mine instead rises toward the Boss and hits it on contact. The states are 0 rise, 1
 * fall, 2 landed, 3 exploding, 4 flying to the boss, 5 spent and 6 grid end.
 */
using UnityEngine;

public class TNT : CellObject {

    public SpecialCell grid_cell_reference;
    public AudioClip landing_snd;
    public AudioClip explosion_snd;
    public int timer;
    public float shot_speed;
    private Boss boss;
    public AnimateTiledTexture explosion;
    public AnimateTiledTexture explosion_column_1;
    public AnimateTiledTexture explosion_column_2;
    public AnimateTiledTexture explosion_column_3;
    public AnimateTiledTexture explosion_column_4;
    private ColorLerpSin color_lerp;
    private float random_float;
    private Vector3 base_scale;
    private int phase = 0;
    public float speed;
    private float currentSpeed;
    private bool landing_pos_reached = false;
    private bool pre_esplosion = false;

    public override void ObjectStart()
    {
    }

    public override void GridNewTurn() {
        if(phase < 3 && landing_pos_reached) {  // the mine can be triggered after it landed unless it is already destroyed or in animation phase  
            if(grid_cell_reference != null && grid_cell_reference.grid_y <= 6) {
                // Start sets timer to 2. The first turn that counts brings it to 1, which is the
                // warning; the second brings it to 0, which is the explosion. Turns spent in a row
                // above 6 do not count.
                --timer;    // timer initialized to 2
            }
            if( timer == 1 ) {
                color_lerp.enabled = true;
                pre_esplosion = true;
            }
            if( timer <= 0 ) {  // here the explosion animation and damage starts
                phase = 3;	// it is now in animation phase
                // Undoes the pre-explosion pulse so the mine explodes at its landed size.
                transform.localScale = base_scale;

                explosion.renderer.enabled = true;
                explosion_column_1.renderer.enabled = true;
                explosion_column_2.renderer.enabled = true;
                explosion_column_3.renderer.enabled = true;
                explosion_column_4.renderer.enabled = true;
                explosion.changeAnimation(1, 5, 8, false);
                explosion_column_1.changeAnimation(1, 5, 8, false);
                explosion_column_2.changeAnimation(1, 5, 8, false);
                explosion_column_3.changeAnimation(1, 5, 8, false);
                explosion_column_4.changeAnimation(1, 5, 8, false);
                if(references.Game_status.Sounds) audio.PlayOneShot(explosion_snd);
		renderer.enabled = false;
                Destroy( explosion.gameObject, 0.625f );	// explosion animation duration
                Destroy( explosion_column_1.gameObject, 0.625f );
                Destroy( explosion_column_2.gameObject, 0.625f );
                Destroy( explosion_column_3.gameObject, 0.625f );
                Destroy( explosion_column_4.gameObject, 0.625f );

                Destroy(gameObject, 1.5f); 
                // The parent is the target cell the mine attached to on landing.
                // landing_pos_reached guarantees that attachment has happened, so the red marker
                // cell is removed along with the mine.
                Destroy(transform.parent.gameObject, 1.5f);
		
		references.Grid_handler.TNTDamage(grid_cell_reference.grid_x, grid_cell_reference.grid_y);
            }
        }
    }

    public override void GridUpdate(float turnTime) {
    }

    public override void DestroyAtGridEnd() {
        // Phase 6 falls into the idle branch of Update, so the mine keeps wobbling. It also stops
        // counting down and reports its cell as clear.
        phase = 6;
    }

    public override int TryEnter()
    {
        // Phases 0 to 3 report combat. Once the mine is flying to the boss, spent or at grid end,
        // the cell is clear.
        return phase < 4 ? Cell.COMBAT : Cell.CLEAR;
    }

    public override void Enter()
    {
    }

    public override void AddedToPath()
    {
    }

    public override void EnemyDeath()
    {
        // The boss is looked up here so that phase 4 has a position to home toward.
        boss = FindObjectOfType<Boss>().GetComponent<Boss>();
        Destroy(transform.parent.gameObject, 1.5f);
        phase = 4;
        // Destroy on the cell takes effect only after this frame, so detaching now keeps the mine
        // alive when its cell is removed.
        transform.parent = null;
    }

    public void Start() 
    {
        phase = 0;
        currentSpeed = speed;
        explosion.renderer.enabled = false;
        explosion_column_1.renderer.enabled = false;
        explosion_column_2.renderer.enabled = false;
        explosion_column_3.renderer.enabled = false;
        explosion_column_4.renderer.enabled = false;

        // Any timer value set in the inspector is overwritten; the countdown always starts at 2.
        timer = 2;
        if(!references.Game_status.Sounds) audio.volume = 0;

        color_lerp = GetComponent<ColorLerpSin>();
        // A random offset between 0 and pi keeps several mines from wobbling and pulsing in sync.
        random_float = Random.Range(0, Mathf.PI);
        base_scale = transform.localScale;
    }

    void Update() 
    {
        if( phase == 0 ) {			// rising phase
	    currentSpeed = Mathf.Lerp( currentSpeed, speed*0.5f, Time.deltaTime );
            transform.position += Vector3.up * currentSpeed * Time.deltaTime;

            if( transform.position.y > 10f ) 
            {
                // Crossing y = 10 teleports the mine to the target's x at y 8, z -4, the same drop
                // point the Bomb uses.
                transform.position = new Vector3( grid_cell_reference.transform.position.x, 8f, -4f ); 
                phase = 1;
            }

        } else if( phase == 1 ) {	// landing phase
	    currentSpeed = Mathf.Lerp( currentSpeed, speed*1.5f, Time.deltaTime );
   	    transform.position -= Vector3.up * currentSpeed * Time.deltaTime;
            if( transform.position.y - grid_cell_reference.transform.position.y < 0f ) 
            {
                transform.position = grid_cell_reference.transform.position;
                phase = 2;
                landing_pos_reached = true;
                grid_cell_reference.SetCellContent( this );
		if(references.Game_status.Sounds) audio.PlayOneShot( landing_snd );

                transform.parent = grid_cell_reference.transform;
                // Dividing by the cell's scale keeps the on-screen size after parenting.
                // base_scale is then rewritten in local units, so the later pulse and reset use
                // the parented size.
                transform.localScale = base_scale / transform.parent.localScale.x;
                base_scale = transform.localScale;
                transform.parent.renderer.enabled = false;	// hide the red square that marks the target position
            }

	} else if( phase == 4 ) {							// flying towards the boss after kill
            // The mine only climbs straight up at 0.75 times speed. It hits the boss only if it
            // passes within 1 unit of it in x and y.
            transform.position += Vector3.up * speed * 0.75f * Time.deltaTime;

            if( Vector2.Distance( transform.position, boss.transform.position ) < 1.0f ) 	// explode when it is in touch with the boss
            {
                if(references.Game_status.Sounds) audio.PlayOneShot( explosion_snd );
                explosion.renderer.enabled = true;
                explosion.changeAnimation(1, 5, 8, false);
		renderer.enabled = false;
                Destroy( explosion.gameObject, 0.625f );
                boss.BossTakeHit();
                Destroy( gameObject, 1.5f );
		// Phase 5 falls into the idle branch, so the hidden mine wobbles until it is destroyed 1.5
		// s later.
		phase = 5;
            }
	} else {
            // The idle wobble tilts the mine about z by up to 2 degrees either way.
            Vector3 r = new Vector3( 0.0f, 0.0f, 2f*Mathf.Cos( Time.time + random_float ) );
            transform.rotation = Quaternion.Euler( r );

            if( pre_esplosion ) {
                // Once warned, the scale pulses by plus or minus 0.04 on every axis at 8 rad/s
                // around base_scale.
                transform.localScale = base_scale + 0.04f*Vector3.one*Mathf.Sin( Time.time*8 + random_float );
            }
	}
    }
}
