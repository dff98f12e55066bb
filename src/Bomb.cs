/*
 * Drives a bomb through a fixed sequence of states held in phase. First it rises, then teleports
 * above landing_target and falls onto it. Once landed it registers itself as that cell's content
 * and pulses until the next grid turn, when it explodes and reports damage to the grid handler.
 * Phase 4 is an escape path that EnemyDeath triggers instead of the explosion. The spawner must
 * set landing_target before ObjectStart runs, because Update reads it from the first frame.
 */
using UnityEngine;

public class Bomb : CellObject {

    public SpecialCell landing_target;
    public Transform explosion;
    public AudioClip landing_snd;
    public AudioClip explosion_snd;
    public float timer;
    public float speed;
    private float currentSpeed;
    private float initial_scale;
    private AnimateTiledTexture animation_handler;
    private bool landing_pos_reached = false;
    private int phase = 0;
    private float invis_time;

    public override void ObjectStart()
    {
        currentSpeed = speed;
        // Only the x scale is kept; every later scale reset and pulse treats the bomb as uniformly
        // scaled from this value.
        initial_scale = transform.localScale.x;
        animation_handler = GetComponent<AnimateTiledTexture>();

        animation_handler.changeAnimation(1, 1, 20, false); 

        // The explosion sound at GridNewTurn is played without checking Sounds, so it stays silent
        // only because of this zero volume.
        if(!references.Game_status.Sounds) audio.volume = 0;
    }

    public override void GridUpdate(float turnTime) {
    }

    public override void GridNewTurn() {
        // Explodes on the first new turn after landing, and only once: phase 3 blocks a repeat,
        // and phases 4 and 6 skip it entirely.
        if(landing_pos_reached && phase == 2) {
            phase = 3;
            animation_handler.changeAnimation(2, 4, 10, true); 
            // Clears the squash-and-stretch left by the phase 2 pulse; z is 1 because the pulse
            // also keeps z at 1.
            transform.localScale = new Vector3( initial_scale, initial_scale, 1 ); 
            audio.PlayOneShot( explosion_snd );

            // Four explosion effects are placed 1.5 units up, down, left and right of the bomb,
            // each shifted 2 units along negative z.
            Instantiate( explosion, transform.position + 1.5f * Vector3.up - 2.0f * Vector3.forward, Quaternion.identity);
            Instantiate( explosion, transform.position - 1.5f * Vector3.up - 2.0f * Vector3.forward, Quaternion.identity);
            Instantiate( explosion, transform.position + 1.5f * Vector3.left - 2.0f * Vector3.forward, Quaternion.identity);
            Instantiate( explosion, transform.position - 1.5f * Vector3.left - 2.0f * Vector3.forward, Quaternion.identity);

            references.Grid_handler.BombDamage(landing_target.grid_x, landing_target.grid_y);            

            // Phase 3 in Update hides the sprite 0.4 s from now, well before the object is
            // destroyed 2 s from now.
            invis_time = Time.time + 0.4f;
            Destroy(gameObject, 2f);
        }
    }

    public override void DestroyAtGridEnd() {
        // Update has no branch for phase 6 and GridNewTurn needs phase 2, so the bomb freezes in
        // place and never explodes.
        phase = 6;
    }

    public override int TryEnter()
    {
        // Only a landed, unexploded bomb makes its cell a combat cell; a bomb that is rising,
        // falling, exploded or escaping leaves the cell clear.
        return phase == 2 ? Cell.COMBAT : Cell.CLEAR;
    }

    public override void Enter()
    {

    }

    public override void AddedToPath()
    {
    }

    public override void EnemyDeath()
    {
        phase = 4;
        Destroy(gameObject, 3f);
        // This is set while the bomb is still parented, using initial_scale already divided by the
        // parent's scale. Once detached, Unity keeps the world scale, so the bomb returns to its
        // pre-landing size.
        transform.localScale = new Vector3( initial_scale, initial_scale, initial_scale );
        transform.parent = null;    
    }

    void Update() 
    {
        if( phase == 0 ) {						// rising phase
	    // Eases toward half speed while climbing. Crossing y = 10 teleports it to the target's x
	    // at y 8, z -4, ready to fall.
	    currentSpeed = Mathf.Lerp( currentSpeed, speed*0.5f, Time.deltaTime );
            transform.position += Vector3.up * currentSpeed * Time.deltaTime;

            if( transform.position.y > 10f ) 
            {
                transform.position = new Vector3( landing_target.transform.position.x, 8f, -4f ); 
                phase = 1;
            }

        } else if( phase == 1 ) {					// landing phase
	    // Accelerates toward 1.5 times speed on the way down. It lands on the first frame it drops
	    // below the target's y, and is then snapped exactly onto the target.
	    currentSpeed = Mathf.Lerp( currentSpeed, speed*1.5f, Time.deltaTime );
   	    transform.position -= Vector3.up * currentSpeed * Time.deltaTime;
            if( transform.position.y - landing_target.transform.position.y < 0f ) 
            {
                transform.position = landing_target.transform.position;
                phase = 2;
                animation_handler.changeAnimation( 1, 2, 10, true );	// start blink animation
                landing_pos_reached = true;
                landing_target.SetCellContent( this );
		if(references.Game_status.Sounds) audio.PlayOneShot( landing_snd );

                transform.parent = landing_target.transform;
                // Parenting would multiply the size by the cell's scale, so both the current scale
                // and initial_scale are divided by it. For example, a parent scale of 0.5 doubles
                // the local scale and leaves the on-screen size unchanged.
                transform.localScale *= 1f/transform.parent.localScale.x;
                initial_scale = initial_scale * 1f/transform.parent.localScale.x;
                transform.parent.renderer.enabled = false;	// hide the red square that marks the target position
            }
        } else if( phase == 2 ) {
            float frequency = 14f;
            // At 14 rad/s, x oscillates between 0.8 and 1.2 times initial_scale and y between 0.85
            // and 1.15 times, out of step with each other.
            transform.localScale = new Vector3( initial_scale*(0.8f + 0.2f*(1f+Mathf.Cos(frequency*Time.time))), initial_scale*(0.85f + 0.15f*(1f+Mathf.Sin(frequency*Time.time))), 1f );

	} else if( phase == 4 ) {					// flying away after kill
            transform.position += Vector3.up * 7f * Time.deltaTime;

	} else if( phase == 3 ) {					// post explosion
	    if(Time.time >= invis_time) renderer.enabled = false;
	}
    }
}
