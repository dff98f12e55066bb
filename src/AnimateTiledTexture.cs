using UnityEngine;

/// <summary>
/// Plays one row of a columns x rows sprite sheet by scaling the texture to one cell and stepping
/// its offset.
/// </summary>
public class AnimateTiledTexture : MonoBehaviour {
	public bool animate_on_start;
	
	public int columns;
	public int rows;
	public int fps;
	public int start_row;
	
	int row_index = 0;
	int length;
	int _fps;
	bool loop;
	/// <summary>
	/// Starts at -1 so that the first Update after a change always draws a frame.
	/// </summary>
	int last_column_index = -1;
	
	int current_column_index = 0;
	
	Vector2 _size;
	Renderer _myRenderer;
	
	bool animate;
	float animation_start_time;
	
	bool last_frame;
 	bool finish_at_first_frame;

	void Start (){			
		_size = new Vector2 (1.0f / columns, 1.0f / rows);
		// Without a renderer the component disables itself, so Update never runs.
		_myRenderer = renderer;
		if(_myRenderer == null) {
			enabled = false;
			return;
		}
		_myRenderer.material.SetTextureScale ("_MainTex",  _size);
		if (animate_on_start) {
			changeAnimation (start_row, columns, fps, true);
		}
	}
	
	public void changeAnimation (int row_index, int length, int fps, bool loop){
		changeAnimation (row_index, length, fps, loop, true);
	}
	
	/// <summary>
	/// Restarts timing and the drawn column at 0; last_column_index is kept.
	/// </summary>
	public void changeAnimation (int row_index, int length, int fps, bool loop, bool finish_at_first_frame){
		this.row_index = row_index;
		this.length = length;
		this._fps = fps;
		this.loop = loop;
		animate = true;
		
		animation_start_time = Time.time;
		
		this.finish_at_first_frame = finish_at_first_frame;
		
		last_frame = false;
		
		current_column_index = 0;
	}
	
	void Update (){
		if(animate){
			// Elapsed frames modulo length, used only to detect that a new frame is due; the cell
			// drawn comes from current_column_index, which advances by one on each change.
			// Example: fps 10, length 4, 0.35 s elapsed gives 3. A length of 0 makes the integer
			// modulo throw.
			int index = (int)((Time.time - animation_start_time) * _fps) % length;
			if(index != last_column_index){
				// Offset is taken before the increment, so the first frame drawn is column 0.
				// Vertical offset is 1 minus one cell height per row_index, e.g. rows 4, row_index
				// 1 gives 0.75.
				Vector2 offset = new Vector2 (current_column_index * _size.x , 1.0f - _size.y * row_index);
				
				current_column_index = current_column_index + 1;
				
				// A flag set on an earlier change stops the animation after one more frame is
				// drawn.
				if(last_frame) {
					animate = false;
				}
				
				// Non-looping, length 4, finish false: columns 0, 1 and 2 are drawn, the flag is
				// set, column 3 is drawn, and playback stops on column 3. With finish true, the
				// wrap below sets the flag instead, and playback stops after drawing column 0.
				if(!loop && !finish_at_first_frame && current_column_index >= (length -1)){
					last_frame = true;
				}
				
				if(current_column_index >= length){
					current_column_index = 0;
					if(!loop && finish_at_first_frame){
						last_frame = true;
					}
				}
				
				_myRenderer.material.SetTextureOffset ("_MainTex", offset);
				last_column_index = index;
			}
		}
	}
}
