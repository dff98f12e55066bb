/*
 * Shield pickup: its cell stays CLEAR so the path continues, entering it grants a shield through
 * PlayerStats and removes the pickup, and it bobs half a unit above the cell.
 */
using UnityEngine;

public class shield : CellObject {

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
		references.Player_stats.PickUpShield();
		Destroy(this.gameObject);
	}
	
	public override void AddedToPath (){}
	
	
	public override void EnemyDeath (){}
	
	
	void Update () {
		transform.position = transform.parent.position + Vector3.up*0.5f + Vector3.up*0.15f*Mathf.Sin(4f*Time.time)-Vector3.forward*1.2f;
	}
}
