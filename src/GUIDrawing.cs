/*
 * Draws the immediate-mode HUD and overlays from shared game state in References. Each OnGUI first
 * rebuilds the screen rectangles when the width changes, then draws hearts on the left, the score
 * or boss lives on the right and stage coins outside boss fights. Tutorial and checkpoint prompts
 * follow, with the pause and game-over menus last, on top. Update eases the displayed score toward
 * the real one, and the Get methods return the button rectangles.
 */
using UnityEngine;

public class GUIDrawing : MonoBehaviour {
	
	#region Textures
	public Texture2D hud_base_sx;
	public Texture2D hud_base_dx;
	
	public Texture2D hud_cornice_dx;
	
	public Texture2D hud_heart;
	
	public Texture2D hud_coin;
	public Texture2D hud_coin_empty;
	public Material mulCoinMaterial;
	
	public Texture2D hud_boss_hp;
	
	public Texture2D[] numbers;
	
	public Texture2D game_over_texture;
	
	public Texture2D tap_a_bubble_texture;
	
	public Texture2D checkpoint_texture;
	
	public Texture2D pause_bg;
	public Texture2D pause_resume;
	public Texture2D pause_main_menu;
	
	public Texture2D restart_game_over;
	
	
	public Texture2D mano;
	public Texture2D mano_click;	
	#endregion
	
	
	#region Rects
	private Rect hud_base_sx_rect;
	private Rect hud_base_dx_rect;
	
	private Rect[] hearts_rect = new Rect[3];
	
	private Rect[] boss_hp_rect = new Rect[3];
	
	private Rect[] coins_rect = new Rect[5];
	
	private Rect[] points_rect = new Rect[5];
	
	private Rect pause_resume_button_rect;
	private Rect pause_main_menu_rect;
	
	private Rect game_over_text_rect;
	private Rect game_over_restart_rect;
	#endregion
	
	private References references;
	
	private float sizeMul = 1.75f;
	
	private float initialY;
	
	private float points_lerp_HUD;
	
	private float old_width;
	
	void Start () {
		references = GetComponent<References>();
		
		// With sizeMul 1.75 this is 0.175W minus 0.175W, so 0 and the HUD starts at the top edge;
		// another sizeMul shifts every row.
		initialY = sizeMul*Screen.width*0.1f - Screen.width*0.175f;
	}
	
	void Update () {
		pointsLerp();
	}
	
	
	#region Points Lerp
	private void pointsLerp(){
		// Closes 3·deltaTime of the gap each frame; within 0.6 it snaps, since the lerp only
		// approaches the target and truncating 99.7 would show 99.
		points_lerp_HUD = Mathf.Lerp(points_lerp_HUD, references.Player_stats.points
			, 3f*Time.deltaTime);
		
		if(Mathf.Abs(points_lerp_HUD-references.Player_stats.points) < 0.6f ){
			points_lerp_HUD = references.Player_stats.points;
		}
	}
	#endregion
	
	
	private void OnGUI(){
		
		// Rects come first because every draw below reads them; later draws cover earlier ones.
		setGUIRectangles();
		
		drawSxHUD();
		drawDxHUD();
		if(!references.Level_handler.boss_fight){
			drawCoins();
		}
		
		drawTexts();
		
		drawPauseMenu();
		drawGameOverMenu();
		
		drawMousePointer();
	}
	
	#region HUD
	
	private void drawSxHUD(){
		
		GUI.DrawTexture(hud_base_sx_rect, hud_base_sx);
		
		// One heart per current heart, left to right; hearts_rect holds positions for three.
		for(int i=0; i<references.Player_stats.current_hearts; i++){
			GUI.DrawTexture(hearts_rect[i], hud_heart);
		}
		
	}
	
	
	private void drawCoins(){
		
		if(!references.Game_status.BossFight){
			for(int i=0; i<5; i++){
				// Slots below level_stage are full; e.g. stage 2 fills slots 0 and 1 and draws 2
				// to 4 empty through mulCoinMaterial.
				if(i>=references.Level_handler.level_stage){
					Graphics.DrawTexture(coins_rect[i], hud_coin_empty, mulCoinMaterial);	
				}else{
					GUI.DrawTexture(coins_rect[i], hud_coin);
				}
			}
		}
	}
	
	private void drawDxHUD(){
		if(!references.boss.active){
			drawPoints();
		}else{
			drawBossHP();
		}
	}
	
	private void drawPoints(){
		
		GUI.DrawTexture(hud_base_dx_rect, hud_base_dx);
		
		int vPoints = (int)	points_lerp_HUD;
		
		int[] vPointsArray = new int[6];
		
		for(int i=0; i<5; i++){
			// Digits come from the least significant end: 1234 puts 4 in points_rect[0], the
			// rightmost, then 3, 2, 1, 0; only the last five digits appear, and the clamp keeps
			// the texture index within 0 to 9.
			vPointsArray[i]=Mathf.Clamp(vPoints%10, 0, 9);
			vPoints/=10;
			
			GUI.DrawTexture(points_rect[i], numbers[vPointsArray[i]]);
		}
		
		GUI.DrawTexture(hud_base_dx_rect, hud_cornice_dx);
	}
	
	private void drawBossHP(){
		for(int i=0; i<references.boss.current_lives; i++){
			GUI.DrawTexture(boss_hp_rect[i], hud_boss_hp);
			
		}
	}
		
	#endregion
	
	
	
	private void drawTexts(){
		if(!references.Game_status.Game_over && !references.Game_status.Pause){
			if(references.Game_status.Level_start){
				// Nonzero tutorial stages show the prompt; in stage 0, phase 1 is requested on
				// every GUI call while Level_start holds and Tutorial_pause is off.
				if(references.Game_status.Tutorial_stage!=0){
					float h = Screen.width*0.8f;
					GUI.DrawTexture(new Rect(Screen.width*0.5f-h*0.5f, Screen.height*0.5f-h*0.5f, h, h*0.5f), tap_a_bubble_texture);
				}else if(!references.Game_status.Tutorial_pause){
					references.Tut.ActivatePhase(1);
				}
				
			}
			
			if(references.Game_status.Check_point_text){
				GUI.DrawTexture(new Rect(0,0, Screen.width, Screen.height), pause_bg);
				float h = Screen.width*0.9f;
				Rect pos = new Rect(Screen.width*0.5f-h*0.5f, Screen.height*0.45f-checkpoint_texture.height*0.5f, h,h);
				GUI.DrawTexture(pos, checkpoint_texture);
			}
		}
	}
	
	#region Pause Menu And GameOver
	
	private void drawPauseMenu(){
		
		if(references.Game_status.Pause){
			
			GUI.DrawTexture(new Rect(0,0, Screen.width, Screen.height), pause_bg);
			
			GUI.DrawTexture(pause_resume_button_rect, pause_resume);
			GUI.DrawTexture(pause_main_menu_rect, pause_main_menu);
		}
	}
	
	private void drawGameOverMenu(){
		
		if(references.Game_status.Game_over){
			
			GUI.DrawTexture(new Rect(0,0, Screen.width, Screen.height), pause_bg);
			
			GUI.DrawTexture(game_over_text_rect, game_over_texture);
			
			GUI.DrawTexture(pause_main_menu_rect, pause_main_menu);
			GUI.DrawTexture(game_over_restart_rect, restart_game_over);
		}
		
		
	}
	#endregion
	
	private void drawMousePointer(){
		
		// GUI space has y=0 at the top and Input.mousePosition at the bottom, hence the flip.
		Vector2 m = new Vector2(Input.mousePosition.x, Screen.height-Input.mousePosition.y);
		
		Rect r = new Rect(m.x, m.y, Screen.width*0.15f, Screen.width*0.15f);
	}
	
	#region GUIRectangles
	private void setGUIRectangles(){
		// old_width starts at 0, so the first OnGUI builds everything; after that only a width
		// change rebuilds.
		if(Screen.width!=old_width){
			setHUDRects();
			
			setHeartsRect();
			
			setBossHPRect();
			
			setCoinsRect();
			
			setPointsRect();
			
			old_width = Screen.width;
			
			setMenuRectangles();
		}
	}
	
	private void setHUDRects(){
		// The left base starts a quarter screen off the left edge; both are 0.6W wide, so the
		// right one runs past the right edge.
		hud_base_sx_rect = new Rect(Screen.width*-0.25f, initialY, Screen.width*0.6f,Screen.width*0.2f);
		hud_base_dx_rect = new Rect(Screen.width*0.65f, initialY, Screen.width*0.6f,Screen.width*0.2f);
		
	}
	
	private void setHeartsRect(){
		for(int i=0;i<3;i++){
			// x is 0.105W·(i−0.25), about -0.026W, 0.079W and 0.184W, each 0.175W square, so
			// neighbours overlap.
			hearts_rect[i] = 
				new Rect(sizeMul*Screen.width*0.06f*(i-0.25f), 
					initialY+sizeMul*Screen.width*0.0025f, 
					sizeMul*Screen.width*0.1f, 
					sizeMul*Screen.width*0.1f);
		}
	}
	
	private void setBossHPRect(){
		for(int i=0;i<3;i++){
			boss_hp_rect[i] = new Rect(Screen.width*0.84f, initialY+sizeMul*Screen.width*0.01f+sizeMul*Screen.width*0.06f*(i), sizeMul*Screen.width*0.1f,sizeMul*Screen.width*0.067f);
		}
	}
	
	private void setCoinsRect(){
		float w = Screen.width*0.09f;
		
		for(int i=0;i<5;i++){
			// With w = 0.09W the first three form a centred top row at 0.365W, 0.455W and 0.545W,
			// and the last two sit below at 0.41W and 0.5W; each is drawn 1.2w.
			float x = Screen.width*0.5f-(i<3?1.5f:1f)*w+w*(i<3?i:i-3);
			float y = i<3?initialY:w+initialY;
			coins_rect[i] = new Rect(x,y,w*1.2f,w*1.2f);
		}
	}
	
	private void setPointsRect(){
		float unit = 0.07f;
		
		for(int i=0;i<5;i++){
			// Digit i steps left from 0.99W by 0.0609W, so slot 0 starts at 0.929W; each is 0.07W
			// wide.
			points_rect[i]=new Rect(Screen.width*0.99f-Screen.width*unit*(i+1)*0.87f, initialY+sizeMul*Screen.width*0.018f, Screen.width*unit,Screen.width*unit*1.2f);
		}
	}
	
	private void setMenuRectangles(){
		float w = Screen.width*0.9f;
		// Buttons are 0.9W wide with height from the texture's aspect ratio; restart takes the
		// same 0.3H slot as resume.
		pause_resume_button_rect = new Rect(Screen.width*0.5f-w*0.5f, Screen.height*0.3f, w, w*pause_resume.height/pause_resume.width);
		pause_main_menu_rect = new Rect(Screen.width*0.5f-w*0.5f, Screen.height*0.5f, w, w*pause_main_menu.height/pause_main_menu.width);
		
		float w2 = Screen.width*1.2f;
		// The game-over title is 1.2W wide, overhanging both sides, and starts 0.05H above the
		// top.
		game_over_text_rect = new Rect(Screen.width*0.5f-w2*0.5f, Screen.height*-0.05f, w2, w2*0.5f);
		game_over_restart_rect = new Rect(Screen.width*0.5f-w*0.5f, Screen.height*0.3f, w, w*restart_game_over.height/restart_game_over.width);
	}
	
	public Rect GetResumeRect(){
		return pause_resume_button_rect;
	}
	
	public Rect GetMainMenuRect(){
		return pause_main_menu_rect;
	}
	
	public Rect GetRestartRect(){
		return game_over_restart_rect;
	}
	#endregion
}
