/*
 * Base boss with three lives and hooks for subclasses: BossTakeHit removes a life and calls YouWin
 * when the count reaches exactly 0, and BossHurt still runs on that final hit.
 */
using UnityEngine;

public class Boss : MonoBehaviour {
	
	public bool active;
	public bool spawning;
	
	protected References references;
	private int lives = 3;
	
	public int current_lives;
	
	// Use this for initialization
	void Start () {
		
		current_lives = lives;
		
		references = Camera.main.GetComponent<References>();
		BossStart();
		
	}
	
	protected virtual void BossStart(){}
		
	public void BossTakeHit(){
		current_lives--;
		
		if(current_lives==0){
			bossDefeated();
		}
		
		BossHurt();
	}
	
	protected virtual void BossHurt(){}
	
	public void SpawnBoss(){
		spawnAnimation();
	}
	
	protected virtual void spawnAnimation(){}
	
	private void bossDefeated(){
		references.Game_status.YouWin();
	}
	
	/// <summary>
	/// Spawn and turn calls pass straight to the virtual hooks.
	/// </summary>
	public void BossTurn(){
		TakeTurn();
	}
	
	protected virtual void TakeTurn(){}
}
