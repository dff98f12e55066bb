/*
 * Grid cell like Cell but without the grow-in, variant texture or splash; it forwards turn, entry
 * and path events to content set through SetCellContent. Exit does nothing, so it never
 * unregisters from the GridHandler; it leaves only through DestroyAtGridEnd, shrinking and sliding
 * down.
 */
using UnityEngine;

public class SpecialCell : MonoBehaviour {

	public CellObject cell_content;
	
	public int grid_x;
	public int grid_y;
	
	
	protected PlayerStats playerStats;
	protected GridHandler gridHandler;
	
	public bool is_in_path;
	
	
	
	private bool destroy;
	private bool grid_end_destroy;
	

	
	
	private float destruction_timer;
	
	
		
	void Start () {}
	
	void Update () {
		if(destroy){
			
			if(Time.time >= destruction_timer){
				Destroy(this.gameObject);
			}
			
			transform.localScale *= Mathf.Lerp(0,1,2f*((destruction_timer - Time.time)));
			
			transform.Rotate(Vector3.forward*1200f*Time.deltaTime);
				
			
		if(grid_end_destroy){	
			transform.position -= (13f*Vector3.up*Time.deltaTime);
		}
			
		}
	}
	
	#region Grid Top Level Calls
	
	public virtual void CellStart(){}
	
	/// <summary>
	/// Only shifts the row index; the content acts on TurnAction.
	/// </summary>
	public void GridNewTurn(){
		grid_y--;
	}
	
	public void TurnAction(){
		if(cell_content != null){
			cell_content.GridNewTurn();
		}
	}
	
	public virtual void DestroyAtGridEnd(){
		
		destroy=true;
		grid_end_destroy = true;
		destruction_timer = Time.time + 0.5f;
		
		if(cell_content != null){
			cell_content.DestroyAtGridEnd();
		}
		
	}
	
	public virtual int TryEnter(){
		if(cell_content!=null){
			return cell_content.TryEnter();
		}
		// Without content it behaves like an empty Cell.
		return Cell.CLEAR;
	}
	
	public virtual void Enter(){
		if(cell_content != null){
			cell_content.Enter();
		}
	}
	
	public virtual void Exit(){}
	
	public void AddedToPath(){
		is_in_path = true;
		if(cell_content != null){
			cell_content.AddedToPath();
		}
	}
		
	public void SetCellContent(CellObject content){
		cell_content = content;
	}
	#endregion
}
