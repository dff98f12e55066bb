/*
 * Animates a menu bubble and keeps its on-screen hit rectangle current. Each bubble starts at zero
 * scale and waits a random 0.4 to 0.8 seconds. It then plays a spawn sound and grows back to its
 * editor scale through Mathfx.Berp. After that it bobs around its starting position and tilts, or
 * is parked off-screen when inactive. Every frame screen_position is rebuilt from the camera
 * projection, and the menus test clicks against it.
 */
using UnityEngine;

public class MenuBubble : MonoBehaviour
{
    private SettingsMenu settings;

    public float waveSpeed;
    public bool oscilla = true;
    public float waveMagnitude;
    private float finalScale;
    public AudioClip spawnSound;
    private float initialX;
    private float initialY;

    public Rect screen_position;

    private bool create;
    public bool activeBubble = false;

    private float initial_scale;
    private float target_scale;
    private float current_berp_scale;

    private float final_wave_mul;
    private float current_wave_mul;
    private float waveMod1;
    private float waveMod2;

    private bool wait_creation = false;
    public float wait_creation_end_time;

    void Awake()
    {
        screen_position = new Rect();
    }

	void Start ()
	{
        // Needs a SettingsMenu in the scene; with none, FindObjectOfType returns null and the
        // GetComponent call throws.
        settings = FindObjectOfType<SettingsMenu>().GetComponent<SettingsMenu>();

        // Only the x scale is remembered; the growth step writes the same value to x and y and
        // sets z to 1.
        finalScale = transform.localScale.x;

        wait_creation = true;
        wait_creation_end_time = Time.time + Random.Range(0.4f, 0.8f);

        target_scale = finalScale;
        initial_scale = 0;
        current_berp_scale = 0;
        // Multiplying by zero hides the bubble until its creation time.
        transform.localScale *= initial_scale;

        final_wave_mul = Random.Range(0.9f, 1.3f);
        current_wave_mul = 0;

        waveMod1 = Random.Range(0.85f, 1.15f);
	    waveMod2 = Random.Range(0.0f, Mathf.PI);
	    initialX = transform.position.x;
	    initialY = transform.position.y;
	}

    private void ActuallyCreateBubble()
    {
        wait_creation = false;

        if (audio != null)
        {
            // The pitch is randomised even when sounds are off, so that it is set before any play
            // call.
            audio.pitch = Random.Range(0.85f, 1.15f);
            if (settings.sounds)
            {
                audio.PlayOneShot(spawnSound);
            }
        }

        create = true;
        activeBubble = true;
    }

	void Update ()
	{
        if (wait_creation && Time.time > wait_creation_end_time)
        {
            ActuallyCreateBubble();
        }

        if (create)
        {
            if (current_berp_scale < 1)
            {
                // Progress rises by 1.5 per second, so growth takes about 0.67 s before the
                // oscillation branch takes over.
                current_berp_scale += 1.5f * Time.deltaTime;
                float newScale = Mathfx.Berp(initial_scale, target_scale, current_berp_scale);
                transform.localScale = new Vector3(newScale, newScale, 1);
            }
            else
            {
                create = false;
                // The wave amplitude restarts at zero and is lerped up below, so the bobbing eases
                // in instead of jumping.
                current_wave_mul = 0;
            }
        }
        else if (!wait_creation)
        {
            if (activeBubble)
            {
                if (oscilla)
                {
                    current_wave_mul = Mathf.Lerp(current_wave_mul, final_wave_mul, 5 * Time.deltaTime);
                    // The vertical swing has half the horizontal amplitude and 0.7 times its
                    // speed, which traces a looping path rather than a line. waveMod2 offsets the
                    // phase for each bubble.
                    float x = (initialX + current_wave_mul * waveMagnitude * Mathf.Cos(Time.time * waveSpeed + waveMod2));
                    float y = (initialY + current_wave_mul * waveMagnitude * 0.5f * Mathf.Sin(Time.time * 0.7f * waveSpeed + waveMod2 + 1));
                    transform.position = new Vector3(x, y, transform.position.z);
                    // Tilts up to 10 degrees around the x and y axes at a rate scaled by waveMod1.
                    transform.rotation = Quaternion.Euler(new Vector3(10 * Mathf.Cos(Time.time * 2.5f * waveMod1 + waveMod2), 10 * Mathf.Sin(Time.time * waveMod1 * 2.5f + waveMod2), 0));
                }
            }
            else
            {
                // An inactive bubble is moved far away, so its hit rectangle usually falls
                // off-screen.
                transform.position = new Vector3(100, 100, 0);
            }
        }

        screen_position.center = Camera.main.WorldToScreenPoint(transform.position); 
        // The hit width is 0.75 of the projected distance between the bubble's left and right
        // edges, for example a 200 px bubble gets a 150 px square.
        float width = 0.75f * Vector2.Distance(Camera.main.WorldToScreenPoint(transform.position - Vector3.right * transform.localScale.x * 0.5f), Camera.main.WorldToScreenPoint(transform.position + Vector3.right * transform.localScale.x * 0.5f));
        screen_position.width = width;
        screen_position.height = width;
    }
}
