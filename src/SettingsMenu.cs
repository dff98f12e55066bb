/*
 * Runs the music and sound toggles in the settings menu. At start it reads both flags from
 * PlayerPrefs, which default to on. It sets the bubble, icon and label textures to match, mutes
 * both music sources if music is off, and starts both tracks. A click on either bubble flips its
 * flag, updates the textures, saves the preference and plays the menu click. The public sounds
 * flag is read by MainMenu and MenuBubble before they play effects.
 */
using UnityEngine;

public class SettingsMenu : MonoBehaviour
{
    public MenuBubble music_bubble;
    public MenuBubble sounds_bubble;

    public Texture bolla_on;
    public Texture bolla_off;
    public Texture sound_on;
    public Texture sound_off;
    public Texture music_text_on;
    public Texture music_text_off;
    public Texture fx_text_on;
    public Texture fx_text_off;

    private Material music_bubble_mat;
    private Material sounds_bubble_mat;
    private Material music_sound_mat;
    private Material fx_sound_mat;

    public Renderer music_text_mat;
    public Renderer fx_text_mat;

    private bool music;
    public bool sounds;

    public AudioSource music_fairy;
    public AudioSource music_war;
    void Start()
    {
        // Renderer.material gives each renderer its own material instance, so swapping textures on
        // it doesn't touch other objects sharing the asset.
        music_bubble_mat = music_bubble.renderer.material;
        sounds_bubble_mat = sounds_bubble.renderer.material;

        // Each bubble needs at least one child; its first child's material holds the speaker icon.
        music_sound_mat = music_bubble.transform.GetChild(0).renderer.material;
        fx_sound_mat = sounds_bubble.transform.GetChild(0).renderer.material;

        // Any stored value other than 1 counts as off.
        int music_stored_int = PlayerPrefs.GetInt("Music", 1);
        int sound_stored_int = PlayerPrefs.GetInt("Sound", 1);

        if (music_stored_int == 1)
        {
            music = true;
            musicOn();
        }
        else
        {
            music_fairy.mute = true;
            music_war.mute = true;
            musicOff();
        }

        if (sound_stored_int == 1)
        {
            sounds = true;
            fxOn();
        }
        else
        {
            fxOff();
        }
        // Both tracks always play; mute decides whether music is heard at all, and MainMenu's
        // volume crossfade picks which one.
        music_fairy.Play();
        music_war.Play();
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // The music bubble is tested first, so one click toggles at most one setting.
            if (music_bubble.screen_position.Contains(Input.mousePosition))
            {
                music = !music;
                if (music)
                {
                    musicOn();
                    PlayerPrefs.SetInt("Music", 1);
                    music_fairy.mute = false;
                    music_war.mute = false;
                }
                else
                {
                    musicOff();
                    PlayerPrefs.SetInt("Music", 0);
                    music_fairy.mute = true;
                    music_war.mute = true;
                }
                // Save writes the preference to storage right away rather than waiting for a
                // normal exit.
                PlayerPrefs.Save();

                FindObjectOfType<MainMenu>().Blip();
                
            }

            else if (sounds_bubble.screen_position.Contains(Input.mousePosition))
            {
                sounds = !sounds;
                if (sounds)
                {
                    fxOn();
                    PlayerPrefs.SetInt("Sound", 1);
                }
                else
                {
                    fxOff();
                    PlayerPrefs.SetInt("Sound", 0);
                }
                PlayerPrefs.Save();
                // Blip reads the sounds flag after the toggle, so turning effects on plays the
                // click and turning them off stays silent.
                FindObjectOfType<MainMenu>().Blip();
            }
        }
    }

    private void fxOn()
    {
        sounds_bubble_mat.mainTexture = bolla_on;
        fx_sound_mat.mainTexture = sound_on;
        fx_text_mat.material.mainTexture = fx_text_on;
    }

    private void fxOff()
    {
        sounds_bubble_mat.mainTexture = bolla_off;
        fx_sound_mat.mainTexture = sound_off;
        fx_text_mat.material.mainTexture = fx_text_off;
    }

    private void musicOn()
    {
        music_bubble_mat.mainTexture = bolla_on;
        music_sound_mat.mainTexture = sound_on;
        music_text_mat.material.mainTexture = music_text_on;
    }

    private void musicOff()
    {
        music_bubble_mat.mainTexture = bolla_off;
        music_sound_mat.mainTexture = sound_off;
        music_text_mat.material.mainTexture = music_text_off;
    }
}
