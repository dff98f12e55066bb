/*
 * Stage-progress coin: entering its cell reports a checkpoint and advances the stage, while losing
 * it at the grid end reports that no coin is left.
 */
using UnityEngine;

public class coin : CellObject {

	
	public override void ObjectStart () {}
	
	public override void GridUpdate(float turnTime){}
	
	public override void GridNewTurn(){}
		
	public override void DestroyAtGridEnd(){
		references.Level_handler.NoMoreCoin();
		
		Destroy(this.gameObject);
	}
	
	public override int TryEnter (){
		return Cell.CHECKPOINT;
	}
	
	public override void Enter (){
		Vector3 pos = transform.position;
		pos.z = -6.5f;
		references.Level_handler.NextStage(pos);
		Destroy(this.gameObject);
	}
	
	public override void AddedToPath (){}
	
	
	public override void EnemyDeath (){}
	
	void Update () {
		// Floats one unit above the cell, bobbing by 0.15, and sits 1.2 along negative z.
		transform.position = transform.parent.position + Vector3.up + Vector3.up*0.15f*Mathf.Sin(4f*Time.time)-Vector3.forward*1.2f;
	}
}
