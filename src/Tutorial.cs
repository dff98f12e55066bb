/*
 * Pauses the game through GameStatus for each tutorial phase, grows the phase's panel with a
 * per-second progress value, and reports the finished phase back.
 */
using UnityEngine;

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
