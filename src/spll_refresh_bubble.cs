/*
 * Refresh-bubble pickup that keeps its cell CLEAR and, on entry, calls PickUpRefreshBubble and
 * removes itself; it bobs above the cell.
 */
using UnityEngine;

public class spll_refresh_bubble : CellObject {

	public override void ObjectStart () {}
	
	public override void GridUpdate(float turnTime){}

	public override void GridNewTurn(){
		
		if(references.Game_status.Tutorial_stage == 2){
			// In tutorial stage 2, phase 3 starts once the carrying cell reaches row 4 or lower.
			if(cell.grid_y<=4){
				references.Tut.ActivatePhase(3);
			}
		}
		
	}
	
	public override void DestroyAtGridEnd(){
		Destroy(this.gameObject);
	}
	
	public override int TryEnter (){
		return Cell.CLEAR;
	}
	
	public override void Enter (){
		references.Player_stats.PickUpRefreshBubble();
		Destroy(this.gameObject);
	}
	
	public override void AddedToPath (){}
	
	
	public override void EnemyDeath (){}
	
	
	void Update () {
		transform.position = transform.parent.position + Vector3.up + Vector3.up*0.15f*Mathf.Sin(4f*Time.time)-Vector3.forward*1.2f;
	}
}
