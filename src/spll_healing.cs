/*
 * Healing pickup that leaves its cell CLEAR and, when entered, adds a life through PlayerStats and
 * removes itself; until then it bobs one unit above its cell.
 */
using UnityEngine;

public class spll_healing : CellObject {

	public override void ObjectStart () {}
	
	public override void GridUpdate(float turnTime){}
	
	public override void GridNewTurn(){}
		
	public override void DestroyAtGridEnd(){
		Destroy(this.gameObject);
	}
	
	public override int TryEnter (){
		return Cell.CLEAR;
	}
	
	public override void Enter (){
		references.Player_stats.PickUpLife();
		Destroy(this.gameObject);
	}
	
	public override void AddedToPath (){}
	
	
	public override void EnemyDeath (){}
	
	
	void Update () {
		transform.position = transform.parent.position + Vector3.up + Vector3.up*0.15f*Mathf.Sin(4f*Time.time)-Vector3.forward*1.2f;
	}
}
