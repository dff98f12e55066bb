/*
 * Scene components for one game, each driven by Unity's own Awake, Start, Update, LateUpdate and
 * OnGUI calls. References caches the scene's main systems in Awake, and Tutorial reads them
 * through it from Start onward; this works because Unity runs every Awake before any Start.
 * Tutorial pauses the game through GameStatus, grows a panel with a per-second progress value, and
 * reports the finished phase back. The remaining components each act on their own object from time
 * values: sprite-sheet frames, bounce, grow-in, fade, screen-size tracking, smoothed camera shake,
 * delayed callbacks, movement and timed destruction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// One handle per game system, filled in Awake so that any component's Start can use it.
/// </summary>
public class References : MonoBehaviour {
	GameStatus game_status;
	GridHandler grid_handler;
	ToadMovement toad;
	PrincessMovement princess;
	LevelHandler level_handler;
	PlayerInput player_input;
	PlayerStats player_stats;
	FallingBlocks falling_blocks;
	GridDrawing grid_drawing;
	MusicHandler music_handler;
	ScreenShake screen_shake;
	GUIDrawing gui_drawing;
	Tutorial tutorial;
	Boss boss_p;
	
	
	public GameStatus Game_status{
		get{ return game_status; }
	}
	
	public GridHandler Grid_handler{
		get{ return grid_handler; }
	}
	
	public ToadMovement Toad{
		get{ return toad; }
	}
	
	public PrincessMovement Princess{
		get{ return princess; }
	}
	
	public LevelHandler Level_handler{
		get{ return level_handler; }
	}
	
	public PlayerInput Player_input{
		get{ return player_input; }
	}
	
	public PlayerStats Player_stats{
		get{ return player_stats; }
	}
	
	public FallingBlocks Falling_blocks{
		get{ return falling_blocks; }
	}
	
	public GridDrawing Grid_drawing{
		get{ return grid_drawing; }
	}
	
	public MusicHandler Music_handler{
		get{ return music_handler; }
	}
	
	public ScreenShake Screen_shake{
		get{ return screen_shake; }
	}
	
	public GUIDrawing GUI_drawing{
		get{ return gui_drawing; }
	}
	
	public Tutorial Tut{
		get{ return tutorial; }
	}
	
	public Boss boss{
		get{ return boss_p; }
	}
	
	void Awake () {
		this.game_status = GetComponent<GameStatus>();
		this.grid_handler = GetComponent<GridHandler>();
		// Toad, princess and boss are searched for across the whole scene, not on this object; if
		// none exists, the find returns null and the chained call throws.
		this.toad = UnityEngine.Object.FindObjectOfType<ToadMovement>().GetComponent<ToadMovement>();
		this.princess = UnityEngine.Object.FindObjectOfType<PrincessMovement>().GetComponent<PrincessMovement>();
		this.level_handler = GetComponent<LevelHandler>();
		this.player_input = GetComponent<PlayerInput>();
		this.player_stats = GetComponent<PlayerStats>();
		this.falling_blocks = GetComponent<FallingBlocks>();
		this.grid_drawing = GetComponent<GridDrawing>();
		// The music handler may sit on this object or on one of its children.
		this.music_handler = GetComponentInChildren<MusicHandler>();
		this.screen_shake = GetComponent<ScreenShake>();
		this.gui_drawing = GetComponent<GUIDrawing>();
		this.tutorial = GetComponent<Tutorial>();
		this.boss_p = UnityEngine.Object.FindObjectOfType<Boss>().GetComponent<Boss>();
	}
}
public class Tutorial : MonoBehaviour {
	
	References references;
	public Texture2D tap_a_bubble;
	public Texture2D slide_finger;
	public Texture2D collect_bonuses;
	public Texture2D defeat_enemies;
	
	public bool display_tap_a_bubble;
	public bool display_slide_finger;
	public bool display_collect_bonuses;
	public bool display_defeat_enemies;
	
	Rect rect_tutorial_position;
	public float rect_scale;
	
	/// <summary>
	/// Zoom progress fed to Mathfx.Berp; Update resets it to 0 whenever no panel is shown, so each
	/// new phase zooms in from nothing.
	/// </summary>
	public float current_berp_scale;
	
	/// <summary>
	/// Remembered so that TutorialPhaseEnd can report which phase finished.
	/// </summary>
	int phase;
	
	// Use this for initialization
	void Start () {
		references = GetComponent<References>();
	}
	
	/// <summary>
	/// Phases 1 to 4 turn on exactly one panel; any other value leaves the flags unchanged, but the
	/// phase is still stored and the game still paused.
	/// </summary>
	public void ActivatePhase (int phase) {
		this.phase = phase;
		if(phase == 1){
			display_tap_a_bubble = true;
			display_slide_finger = false;
			display_collect_bonuses = false;
			display_defeat_enemies = false;
		} else if(phase == 2){
			display_tap_a_bubble = false;
			display_slide_finger = true;
			display_collect_bonuses = false;
			display_defeat_enemies = false;
		} else if(phase == 3){
			display_tap_a_bubble = false;
			display_slide_finger = false;
			display_collect_bonuses = true;
			display_defeat_enemies = false;
		} else if(phase == 4){
			display_tap_a_bubble = false;
			display_slide_finger = false;
			display_collect_bonuses = false;
			display_defeat_enemies = true;
		}
		references.Game_status.TutorialPause();
	}
	
	public void TutorialPhaseEnd(){
		display_tap_a_bubble = false;
		display_slide_finger = false;
		display_collect_bonuses = false;
		display_defeat_enemies = false;
		references.Game_status.TutorialPhaseDone(phase);
	}
	
	// Update is called once per frame
	void Update () {
		if (display_tap_a_bubble || display_slide_finger || display_collect_bonuses || display_defeat_enemies ) {
			// Progress rises 1.5 per second, so the zoom lasts about 0.67 s; at 60 fps each frame
			// adds about 0.025.
			if (current_berp_scale < 1) {
				current_berp_scale += 1.5f * Time.deltaTime;
				rect_scale = Mathfx.Berp (0f, 1f, current_berp_scale);
			}
			
			// Width is 0.9 of screen width, centred horizontally; height is also taken from screen
			// width (0.4). The top edge rises by 0.1 of screen height as the panel grows. Example
			// on 1000x1500 at scale 1: x 50, y 450, w 900, h 400.
			rect_tutorial_position = new Rect (Screen.width * 0.5f - rect_scale*Screen.width * 0.45f, Screen.height * 0.40f - rect_scale*Screen.height * 0.1f, rect_scale*Screen.width * 0.9f, rect_scale*Screen.width * 0.4f); 
		} else {
			rect_scale = 0;
			current_berp_scale = 0;
		}
	}
	
	/// <summary>
	/// Draws with the rect from the last Update; ActivatePhase keeps the flags exclusive, so
	/// normally only one texture is drawn.
	/// </summary>
	void OnGUI () {
		if (display_tap_a_bubble) {
			GUI.DrawTexture (rect_tutorial_position, tap_a_bubble);
		}
		
		if (display_slide_finger) {
			GUI.DrawTexture (rect_tutorial_position, slide_finger);
		}
		
		if (display_collect_bonuses) {
			GUI.DrawTexture (rect_tutorial_position, collect_bonuses);
		}
		
		if (display_defeat_enemies) {
			GUI.DrawTexture (rect_tutorial_position, defeat_enemies);
		}
	}
}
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
public class BounceMovement : MonoBehaviour {
	
	public float bounce_speed;
	public float bounce_height;
	
	Vector3 initial_local_pos;
	
	Vector3 initial_scale;

	// Use this for initialization
	void Start () {
		initial_local_pos = transform.localPosition;
		initial_scale = transform.localScale;
	}
	
	// Update is called once per frame
	void Update () {
		// sin² lies in [0,1], so cos(π − sin²) lies in about [−1, −0.54]; fs therefore ranges from
		// 0 to about 1, repeating every π / bounce_speed seconds.
		float fs = 2.17f * (1.0f + Mathf.Cos(Mathf.PI -  Mathf.Pow(Mathf.Sin(bounce_speed * Time.time), 2)));
		// World position is rebuilt from the parent each frame, so a parent is required. X follows
		// the parent, and bounce_height scales both the starting local y and fs.
		transform.position = transform.parent.position + new Vector3(0, bounce_height * (initial_local_pos.y + fs ), initial_local_pos.z);
		// X scale is 1 − fs and y scale is fs, each clamped to 66–100% of the starting scale,
		// giving squash and stretch. The two-argument Vector3 sets z scale to 0.
		transform.localScale = new Vector3(Mathf.Clamp(1.0f-fs, initial_scale.x*0.66f, initial_scale.x), Mathf.Clamp(fs, initial_scale.y*0.66f, initial_scale.y));
	}
}
public class BubbleWobble : MonoBehaviour {
	
	public float speed;
	
	bool create;
	float initial_scale;
	float target_scale;
	float current_berp_scale;

	// Use this for initialization
	void Start () {
		// The target comes from x alone; the grown scale is uniform in x and y, with z fixed at 1.
		target_scale = transform.localScale.x;
		initial_scale = 0;
		current_berp_scale = 0;
		transform.localScale *= initial_scale;
		
		create = true;
	}
	
	// Update is called once per frame
	void Update () {
		if (create) {
			if(current_berp_scale < 1){
				// speed is progress per second, e.g. 2 finishes in 0.5 s; at 0 the growth never
				// completes.
				current_berp_scale += speed * Time.deltaTime;
				float scale = Mathfx.Berp(initial_scale, target_scale, current_berp_scale);
				transform.localScale = new Vector3(scale, scale, 1);
			}
			else{
				create = false;
			}
		}
	}
}
/// <summary>
/// Runs callbacks after a delay as coroutines owned by this component, so they stop if its object
/// is disabled or destroyed.
/// </summary>
public class DelayHelper : MonoBehaviour {
	
	public void DelayInvoke(Action a, float seconds){
		DelayInvoke(a, seconds, null);
	}
	
	public void DelayInvoke(Action a, float seconds, Action onComplete){
		StartCoroutine( ActionInvoke(a, seconds, onComplete) );
	}
	
	System.Collections.IEnumerator ActionInvoke(Action a, float seconds, Action onComplete) {
        // WaitForSeconds counts scaled time.
        yield return new WaitForSeconds(seconds);
        // onComplete runs only if a returns without throwing.
        a();
		if(onComplete != null){
			onComplete();
		}
	}
}
public class FadeOut : MonoBehaviour {
	
	public float fade_out_start_time;
	public float fade_out_end_time;	
	
	float fade_out_start_time_mark;
	float fade_out_end_time_mark;
	float fade_out_duration;
	
	Material mat;
	Color initial_color;
	Color final_color;

	// Use this for initialization
	void Start () {
		// Both times are offsets from Start. Example: start 1, end 3, two seconds after Start
		// gives t 0.5 and half alpha.
		fade_out_start_time_mark = Time.time + fade_out_start_time;
		fade_out_end_time_mark = Time.time + fade_out_end_time;
		
		fade_out_duration = fade_out_end_time - fade_out_start_time;
		
		mat = this.gameObject.renderer.material;
		// Needs a material with _TintColor; only alpha fades, and colour is kept.
		initial_color = mat.GetColor("_TintColor");
		final_color = initial_color;
		final_color.a = 0;
	}
	
	// Update is called once per frame
	void Update () {
		if(Time.time > fade_out_start_time_mark){
			// Color.Lerp clamps t, so after the end time the object stays fully transparent, and
			// equal start and end times jump straight to transparent.
			mat.SetColor("_TintColor", Color.Lerp(initial_color, final_color, (Time.time - fade_out_start_time_mark)/fade_out_duration));
		}
	}
}
public class QuadToScreenPos : MonoBehaviour {
	
	public Rect screen_position;

	// Use this for initialization
	void Start () {
		screen_position = new Rect();
	}
	
	// Update is called once per frame
	void Update () {
		// Screen coordinates from WorldToScreenPoint start at the bottom left, and z is dropped
		// when assigned to the centre.
		screen_position.center = Camera.main.WorldToScreenPoint(transform.position);
		// Width measures the projected world-right span of localScale.x, ignoring rotation and
		// parent scale; height copies it.
		float diameter = Vector2.Distance(Camera.main.WorldToScreenPoint(transform.position - (Vector3.right * transform.localScale.x * 0.5f)), Camera.main.WorldToScreenPoint(transform.position + (Vector3.right * transform.localScale.x * 0.5f)));
		screen_position.width = diameter;
		screen_position.height = diameter;
	}
}
public class ScreenShake : MonoBehaviour {
	
	/// <summary>
	/// Up to four shakes can overlap; new ones overwrite slots in a ring.
	/// </summary>
	static int SHAKES_NUMBER = 4;
	static float SMOOTH_MOVEMENT_SPEED = 4.0f;
	
	Vector3 cameraTarget;
	
	int currentShakeIndex;
	Vector2[] shakeAmounts;
	float[] shakeTimers;
	
	Vector3 displacement;
	float displacementTimer;
	
	// Use this for initialization
	void Start () {
		// Every offset is applied around this starting position, so the camera always drifts back
		// to it.
		cameraTarget = transform.position;
		shakeAmounts = new Vector2[SHAKES_NUMBER];
		shakeTimers = new float[SHAKES_NUMBER];
	}
	
	void LateUpdate () {
		computeCameraPosition();
	}
	
	public void computeCameraPosition () {
		Vector3 desiredCameraPosition = cameraTarget;
		desiredCameraPosition += shakeCameraPosition();
		desiredCameraPosition += displaceCameraPosition();
		moveCameraSmoothly(desiredCameraPosition);
	}
	
	Vector3 displaceCameraPosition () {
		if (Time.time < displacementTimer) {
			return displacement;
		}
		return Vector3.zero;
	}
	
	Vector3 shakeCameraPosition () {
		Vector3 translation = Vector3.zero;
		
		for (int i = 0; i < SHAKES_NUMBER; i++) { 
			if (Time.time < shakeTimers[i]) {
				translation +=  computeShakeAmountX(i) + computeShakeAmountY(i);
			}
		}
		
		return translation;
	}
	
	public Vector3 computeShakeAmountX (int i)
	{
		return UnityEngine.Random.Range(-shakeAmounts[i].x, shakeAmounts[i].x) * Vector3.right;
	}
	
	public Vector3 computeShakeAmountY (int i)
	{
		return UnityEngine.Random.Range(-shakeAmounts[i].y, shakeAmounts[i].y) * Vector3.up;
	}
	
	public void moveCameraSmoothly (Vector3 desiredCameraPosition) {
		// Lerp factor 4·deltaTime covers about 6.7% of the remaining gap per frame at 60 fps;
		// above 0.25 s per frame, Lerp clamps and the camera snaps.
		Vector3 smoothedTarget = Vector3.Lerp(transform.position, desiredCameraPosition, SMOOTH_MOVEMENT_SPEED * Time.deltaTime);
		// Depth stays pinned to the starting z.
		smoothedTarget.z = cameraTarget.z;
		transform.position = smoothedTarget;
	}
	
	/// <summary>
	/// Once four shakes are active, the next call replaces the one in the current slot, possibly
	/// still running.
	/// </summary>
	public void cameraShake (float shakeAmount, float shakeDuration)
	{
		shakeAmounts[currentShakeIndex].x = shakeAmount;
		shakeAmounts[currentShakeIndex].y = shakeAmount;
		shakeTimers[currentShakeIndex] = Time.time + shakeDuration;
		currentShakeIndex += 1;
		if (currentShakeIndex >= SHAKES_NUMBER) { currentShakeIndex = 0; }
	}
	
	/// <summary>
	/// Only one displacement exists, and a new call replaces it and its end time.
	/// </summary>
	public void cameraDisplacement (Vector3 displacement, float displacementDuration)
	{
		this.displacement = displacement;
		displacementTimer = Time.time + displacementDuration;
	}
}
public class SelfDestruct : MonoBehaviour {
	
	public float timer;

	// Use this for initialization
	void Start () {
		// Unity destroys the object timer seconds after Start.
		Destroy(this.gameObject, timer);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
public class SimpleMovement : MonoBehaviour {
	
	public Vector3 speed;
	
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// speed is in world units per second, frame-rate independent.
		transform.position += Time.deltaTime * speed;
	}
}
