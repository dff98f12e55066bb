/*
 * Enemy content that makes its cell a combat cell while alive and runs a turn cooldown: it shows
 * an attack indicator one turn before attacking and calls EnemyAction or EnemyWait for subclasses.
 * On death it plays a sound and animation before removing itself, and it also dies when the
 * tsunami wave passes above it outside the path.
 */
using UnityEngine;

public class Enemy : CellObject {

	
	public AudioClip attack_sound;
	public AudioClip death_sound;
	
	public GameObject death_effect;
	
	
	public int cooldown_in_turns;
	/// <summary>
	/// Turns counted in the cooldown; 0 means attack this turn.
	/// </summary>
	private int cooldown_counter = 1;
	
	protected int animation_columns;
	protected int animation_rows;
	protected int idle_animation_row;
	protected int attack_animation_row;
	protected int attack_animation_length;
	protected int charge_animation_row;
	protected int charge_animation_length;
	protected int death_animation_row;
	protected int death_animation_length;
	
	protected AnimateTiledTexture animation_handler;
	
	protected Transform attack_indicator;
	
	protected bool alive = true;
	
	private bool gridEndDeath;
	
	public override void ObjectStart(){
		
		animation_handler = GetComponent<AnimateTiledTexture>();
		attack_indicator = transform.FindChild("AttackIndicator");
		attack_indicator.renderer.enabled=false;
		
		if(!references.Game_status.Sounds){
			audio.volume = 0;
		}
		
		EnemyStart();
	}
	
	protected virtual void EnemyStart(){}
	
	public override void GridUpdate (float turnTime)
	{
		
	}
	
	public override void GridNewTurn(){
		if(alive){
			checkForEnemyAction();
		}
	}
	public override void DestroyAtGridEnd(){
		alive=false;
		gridEndDeath=true;
	}
	
	public override int TryEnter(){
		if(alive){
			return Cell.COMBAT;
		}else{
			return Cell.CLEAR;
		}
	}
	
	public override void Enter(){}
	
	public override void AddedToPath(){}
	
	void Update(){
		if(!alive){
			
			// Waits for the audio to stop before removing the enemy; a grid-end death spawns no
			// death_effect.
			if(!audio.isPlaying){
				if(!gridEndDeath){
					Instantiate(death_effect, transform.position, Quaternion.identity);
				}
			Destroy(gameObject);
			}
			
			transform.position+=Vector3.up*Time.deltaTime;
			
			}else if(references.Grid_drawing.tsunami){
					if(references.Grid_drawing.wave.position.y>transform.position.y && !cell.is_in_path){
						EnemyDeath();
					}
			}
		
		// Keeps z at -1 while parented; EnemyDeath unparents and moves it to -9.
		if(transform.parent!=null){
			Vector3 pos = transform.position;
			pos.z = -1f;
			transform.position = pos;
		}
		
		EnemyUpdate();
	}
	
	protected void setCooldownCounter(){	
		// Random.Range with ints excludes the maximum, so this gives 1 or 2.
		cooldown_counter = Random.Range(1,3);
	}
	
	
	/// <summary>
	/// With cooldown_in_turns 3 and the counter at 1: the next turns give 2, then 3 with the
	/// indicator shown, then a reset to 0, and the turn after attacks and sets 1, so it attacks
	/// every fourth turn. The counter only advances once grid_y is below grid_height-3.
	/// </summary>
	private void checkForEnemyAction(){
		if(cooldown_counter==cooldown_in_turns){
			attack_indicator.renderer.enabled = true;
		}						
		if(cooldown_counter==0){
			takeTurn();
		}else{
			if(cell.grid_y < references.Grid_handler.grid_height-3){
				waitTurn();
			}
		}	
	}
	
	private void takeTurn(){
		attack_indicator.renderer.enabled = false;
		cooldown_counter++;
		EnemyAction();
	}
	
	private void waitTurn(){
		cooldown_counter++;
		
		if(cooldown_counter>cooldown_in_turns){
			cooldown_counter=0;
		}
		
		EnemyWait();
	}
	
	protected virtual void EnemyUpdate(){}
	
	public virtual void EnemyAction(){}
	
	public virtual void EnemyWait(){}
	
	public override void EnemyDeath (){
		
		alive=false;
		if(death_sound!=null){
			audio.clip = death_sound;
			audio.Play();
		}
		animation_handler.changeAnimation(death_animation_row, death_animation_length, 7, false, false);
		transform.parent=null;
		transform.position = new Vector3(transform.position.x, transform.position.y, -9f);
	}
}
