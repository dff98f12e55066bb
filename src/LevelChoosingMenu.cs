/*
 * Runs a stage-select screen. On start it clears the saved stage to load and greys out every stage
 * past the unlocked count stored in PlayerPrefs. On each click it tests the stage bubbles and two
 * optional arrows against the mouse. An arrow hit moves the menu camera. A stage hit saves the
 * chosen stage and loads the Level1 scene.
 */
using UnityEngine;

public class LevelChoosingMenu : MonoBehaviour {

	public MenuBubble next_level_arrow;
	public Transform next_level_cam_position;
	
	public MenuBubble prev_level_arrow;
	public Transform prev_level_cam_position;
	
	public int level;
	public Transform[] level_stages;
	public MenuBubble[] level_click_positions;
	
	public Texture bolla_off;
	public Texture[] numeri_off;
	
	private MainMenu main_menu;

	// Use this for initialization
	void Start () {
		PlayerPrefs.SetInt("LoadStage",0);
		PlayerPrefs.Save();

		main_menu=(MainMenu)FindObjectOfType(typeof(MainMenu));
		int unlocked_stages=PlayerPrefs.GetInt("Level 1 Stage");
		
		// Stages 0 through the stored value stay unlocked. With a stored 2, indices 3 and up have
		// their stage renderer hidden, stop oscillating and get the matching numeri_off texture.
		for(int i=unlocked_stages+1;i<level_stages.Length;i++){
			level_stages[i].renderer.enabled=false;
			
			level_click_positions[i].oscilla=false;

			level_click_positions[i].transform.GetChild(0).renderer.material.mainTexture=numeri_off[i];

		}
	}

	// Update is called once per frame
	void Update () {
	
		if(Input.GetMouseButtonDown(0)){
			
			int Stage_selected=-1;
			
			for(int i=0;i<level_stages.Length;i++){
				
				// The first bubble that has an enabled renderer and contains the mouse wins.
				if(level_click_positions[i].renderer.enabled){
					
					if(level_click_positions[i].screen_position.Contains(new Vector3(Input.mousePosition.x,Input.mousePosition.y))){
						
						Stage_selected=i;
						break;
					}
				}
				
			}

			if(next_level_arrow!=null&&next_level_arrow.screen_position.Contains(Input.mousePosition)){
				main_menu.ChangeDesiredCameraPos(next_level_cam_position.position);
			}
			
			if(prev_level_arrow!=null&&prev_level_arrow.screen_position.Contains(Input.mousePosition)){
				main_menu.ChangeDesiredCameraPos(prev_level_cam_position.position);
			}
			
			// A stage hit and an arrow hit in the same click both act.
			if(Stage_selected!=-1){
				
				main_menu.Blip();
				main_menu.Loading();
				
				PlayerPrefs.SetInt("LoadStage",Stage_selected);
				PlayerPrefs.Save();
				
				Application.LoadLevel("Level1");
				
			}
			
			
		}
		
	}
}
