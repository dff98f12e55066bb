/*
 * Holds one grid bubble: it grows in with Mathfx.Berp, forwards turn, entry and path events to its
 * optional cell_content, and ends with a shrink-and-spin removal. It leaves either through Exit,
 * which also unregisters it from the GridHandler, or through DestroyAtGridEnd, which also slides
 * it down and tells its content.
 */
using UnityEngine;

public class Cell : MonoBehaviour {
	/// <summary>
	/// Result codes of TryEnter; an empty cell is CLEAR, otherwise the content picks one.
	/// </summary>
	public static int CLEAR = 0;
	public static int COMBAT = 1;
	public static int CHECKPOINT = 2;
		
	public CellObject cell_content;
	public ParticleSystem schizzi;
	
	public int grid_x;
	public int grid_y;
	
	public int variants_number;
	
	protected PlayerStats playerStats;
	protected GridHandler gridHandler;
	
	public bool is_in_path;
	public bool destroy_at_current_line;
	
	
	private float self_destruct_timer;
	
	private bool destroy;
	private bool create = true;
	private bool grid_end_destroy;
	
	
	private float initial_scale;
	private float target_scale;
	private float current_berp_scale;
	
	
	private float destruction_timer;
	
	
	#region Basic Functions

	/// <summary>
	/// Sets the starting progress of the grow-in; a value of 1 or more skips it.
	/// </summary>
	public void init(float initialScale){
		current_berp_scale=initialScale;	
	}
	
	void Start () {
		
		target_scale = transform.localScale.x;
		initial_scale = 0f;
		
		// The texture is a strip of variants_number frames; e.g. 4 gives a scale of 0.25 and an
		// offset of 0, 0.25, 0.5 or 0.75, since Random.Range excludes its int maximum.
		renderer.material.mainTextureScale = new Vector2(1/(float)variants_number, 1 );
		renderer.material.mainTextureOffset = new Vector2(Random.Range(0,variants_number)*renderer.material.mainTextureScale.x, 1);
		
		playerStats = Camera.main.GetComponent<PlayerStats>();
		gridHandler = playerStats.GetComponent<GridHandler>();
		
		schizzi.Emit(2);
	}
	
	void Update () {
		
		
		if(create){
			if(current_berp_scale<1f){
		
				// Progress rises 3 per second, so from 0 the grow to the Start-time x scale takes
				// about a third of a second.
				current_berp_scale +=3f*Time.deltaTime;
				
				float val = Mathfx.Berp(initial_scale,target_scale,current_berp_scale);
				
				transform.localScale = new Vector3(val,val,1);
			}else{
				create=false;
			}
			
			
		}
		
		
		if(destroy){
			
			if(Time.time >= destruction_timer){
				Destroy(this.gameObject);
			}
			
			// The factor is twice the seconds left, 1 at the start and 0 at the end, applied every
			// frame, so the shrink compounds.
			transform.localScale *= Mathf.Lerp(0,1,2f*((destruction_timer - Time.time)));
			
			transform.Rotate(Vector3.forward*1200f*Time.deltaTime);
				
			
		if(grid_end_destroy){	
			transform.position -= (13f*Vector3.up*Time.deltaTime);
		}
			
		}
	}
	
	#endregion
	
	#region Grid Top Level Calls
	
	public virtual void CellStart(){}
	
	public virtual void GridUpdate(float turnTime){
		if(cell_content != null){
			cell_content.GridUpdate(turnTime);
		}
	}
	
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
		
		// Unparenting lets the splash outlive the cell until its own 1.2 second destroy.
		schizzi.transform.parent = null;
		schizzi.Emit(2);
		Destroy(schizzi.gameObject, 1.2f);
		
	}
	
	public virtual int TryEnter(){
		if(cell_content!=null){
			return cell_content.TryEnter();
		}
		return CLEAR;
	}
	
	public virtual void Enter(){
		if(cell_content != null){
			cell_content.Enter();
		}
	}
	
	public virtual void Exit(){
		destroy=true;
		
		schizzi.transform.parent = null;
		schizzi.Emit(2);
		Destroy(schizzi.gameObject, 1.2f);
		
		destruction_timer = Time.time + 0.5f;
		gridHandler.RemoveCell(grid_x, grid_y);
		
	}
	
	public void AddedToPath(){
		is_in_path = true;
		if(cell_content != null){
			cell_content.AddedToPath();
		}
	}
	#endregion
}
