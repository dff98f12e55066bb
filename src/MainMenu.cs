/*
 * Drives the main menu. A click that lands inside a bubble's screen rectangle picks where the
 * camera should go and which of two music tracks should be heard, and Escape returns to the main
 * view or quits when already there. Every frame the camera and both track volumes ease toward
 * those targets, so each choice only moves the targets. Loading silences both tracks at once and
 * shows a black screen, and Blip plays the click sound when the SettingsMenu sound flag is on.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour
{
    public SettingsMenu settingsMenu;
    public AudioClip select_things_bip;
    public MenuBubble play_bubble;
    public MenuBubble settings_bubble;
    public MenuBubble credits_bubble;
    
    public AudioSource fairy_theme;
    public AudioSource war_theme;
    private float fairy_volume = 1.0f;
    private float war_volume;
    
    public MenuBubble[] main_menu_button;

    public Transform cam_pos_main_menu;
    public Transform cam_pos_map;
    public Transform cam_pos_settings;
    public Transform cam_pos_credits;
    public Transform cam;
    private Vector3 cam_desired_pos;

    public Material little_frog_1_mouths;

    private bool wp8 = false;

    public Texture2D mano;
    public Texture2D mano_click;

    public Transform black_screen;

	void Start ()
    {
        // Time scale is reset to 1 in case an earlier scene paused time; the eased camera and
        // volumes depend on deltaTime.
        Time.timeScale = 1;
        cam_desired_pos = cam_pos_main_menu.position;
    }
	
	void Update ()
    {
	    //Controllo se il tocco è avvenuto sui menu bubbles per cambiare il desired pos della camera.
        if(Input.GetMouseButtonDown(0))
        {
            // The checks run in order and only the first match counts, so the play bubble wins
            // where rectangles overlap. Play also crossfades from the fairy theme to the war
            // theme.
            if (play_bubble.screen_position.Contains(Input.mousePosition))
            {
                cam_desired_pos = cam_pos_map.position;
                fairy_volume = 0;
                war_volume = 1;
                Blip();
            }
            else if (settings_bubble.screen_position.Contains(Input.mousePosition))
            {
                cam_desired_pos = cam_pos_settings.position;
                Blip();
            }
            else if (credits_bubble.screen_position.Contains(Input.mousePosition))
            {
                cam_desired_pos = cam_pos_credits.position;
                Blip();
            }
            else if (!wp8)
            {
                // Clicks outside the three bubbles are tested against each main_menu_button. A hit
                // returns the camera to the main view and brings back the fairy theme, without a
                // click sound.
                for (int i = 0; i < main_menu_button.Length; i++)
                { 
                    if (main_menu_button[i].screen_position.Contains(Input.mousePosition))
                    {
                        cam_desired_pos = cam_pos_main_menu.position;
                        fairy_volume = 1;
                        war_volume = 0;
                    }
                }
            }
        }

        //Androidoide
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // If the camera is already headed for the main view (within 0.1 units), Escape quits;
            // otherwise it sends the camera back and restores the fairy theme.
            if (Vector3.Distance(cam_desired_pos, cam_pos_main_menu.position) < 0.1f)
            {
                Application.Quit();
            }
            cam_desired_pos = cam_pos_main_menu.position;
            fairy_volume = 1;
            war_volume = 0;
            Blip();
        }
        
        //SOUNDS
        cam.position = Vector3.Lerp(cam.position, cam_desired_pos, 6 * Time.deltaTime);
        
        // Lerp by 2 * deltaTime closes a fixed share of the remaining gap each frame. At 60 fps a
        // fade from 1 to 0 is near 0.13 after one second, about (1 - 1/30)^60.
        fairy_theme.volume = Mathf.Lerp(fairy_theme.volume, fairy_volume, 2 * Time.deltaTime);
        war_theme.volume = Mathf.Lerp(war_theme.volume, war_volume, 2 * Time.deltaTime);
    }

    void OnGUI()
    {
    }

    private void drawMousePointer()
    {
        // Input.mousePosition counts y from the bottom, while GUI counts from the top, so y is
        // flipped. The cursor square is 15% of the screen width on each side.
        Vector2 drawTexturePos = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
        Rect drawTextureRect = new Rect(drawTexturePos.x, drawTexturePos.y, Screen.width * 0.15f, Screen.width * 0.15f);
        GUI.DrawTexture(drawTextureRect, Input.GetMouseButton(0) ? mano_click : mano);
    }

    /// <summary>
    /// Sets only the camera target and leaves the music volumes unchanged.
    /// </summary>
    public void ChangeDesiredCameraPos(Vector3 desired_pos)
    {
        cam_desired_pos = desired_pos;
    }

    /// <summary>
    /// Both the targets and the live volumes are zeroed, so the music cuts at once instead of
    /// fading out.
    /// </summary>
    public void Loading()
    {
        fairy_volume = 0;
        war_volume = 0;
        fairy_theme.volume = 0;
        war_theme.volume = 0;
        black_screen.renderer.enabled = true;
    }

    public void Blip()
    {
        // The sound setting is read at call time. The click plays as a one-shot on the main
        // camera's audio source.
        if (settingsMenu.sounds)
        {
            
            Camera.main.audio.PlayOneShot(select_things_bip);

        }
    }
}
