/*
 * Runs one bubble through three phases. CreateBubble places it, shrinks its scale to zero and sets
 * a random delay. Once the delay passes, Update plays the spawn sound and grows the bubble. After
 * that it wobbles around its start point until BurstBubble makes it inactive, and it is then
 * parked off-screen. Every frame Update also refreshes screen_position, a pixel Rect with a
 * bottom-left origin that callers test against Input.mousePosition.
 */
using UnityEngine;

public class Bubble : MonoBehaviour {
    public float waveSpeed;
    public float waveMagnitude;
    public float finalScale;

    public AudioClip spawnSound;

    private float initialX;
    private float initialY;

    private Material blockMat;

    public Texture[] blocks;
    public Rect screen_position;

    private bool create;
    public bool activeBubble;

    private float initial_scale;
    private float target_scale;
    private float current_berp_scale;

    private References references;
    public int blockIndex;
    private float final_wave_mul;
    private float current_wave_mul;

    private float waveMod2;

    private bool wait_creation;
    public float wait_creation_end_time;

    public bool exhist;

    void Start() {
        references = Camera.main.GetComponent<References>();
        screen_position = new Rect();
        if (!references.Game_status.Sounds) {
            audio.volume = 0f;
        }
    }
    public void CreateBubble (Vector3 position) {
        exhist = true;
        // The bubble stays hidden for a random 0.4 to 0.8 seconds, so two bubbles created together
        // appear at different moments.
        wait_creation = true; wait_creation_end_time = Time.time + Random.Range(0.4f, 0.8f);
        transform.position = position;
        target_scale = finalScale;
        initial_scale = 0f;
        current_berp_scale = 0f;
        // Multiplying by zero shrinks the scale to nothing, which keeps the bubble invisible until
        // creationPhase grows it.
        transform.localScale *= initial_scale;
		final_wave_mul = Random.Range(0.9f, 1.3f);
        current_wave_mul = 0f;
        waveMod2 = Random.Range(0f, 2f);

        //random colors
        if (transform.childCount > 0) {
            blockMat = transform.GetChild(0).renderer.material;
            // FallingBlocks later reads blockIndex to pick the block shape, so blocks should not
            // hold more entries than there are shapes. Without a child, blockIndex keeps its
            // previous value.
            blockIndex = Random.Range(0, blocks.Length);
            blockMat.mainTexture = blocks[blockIndex];
        }

        initialX = transform.position.x;
        initialY = transform.position.y;
    }

    void ActuallyCreateBubble() {
        wait_creation = false;
        audio.pitch = Random.Range(0.85f, 1.15f);
        audio.PlayOneShot(spawnSound);
        create = true;
        activeBubble = true;
    }

    void Update() {
        handleBubblePhases();
        setScreenPosition();
    }

    void handleBubblePhases() {
        if (wait_creation && Time.time > wait_creation_end_time) {
            ActuallyCreateBubble();
        }

        if (create) {
            creationPhase();
        }
        else if (!wait_creation) {
            createdPhase();
        }
    }

    void creationPhase() {
        if (current_berp_scale < 1f) {
            // Growth progress rises by 1.5 per second, so the grow phase lasts about 0.67 seconds
            // before create is cleared.
            current_berp_scale += 1.5f * Time.deltaTime;
            float current_scale = Mathfx.Berp(initial_scale, target_scale, current_berp_scale);
            transform.localScale = new Vector3(current_scale, current_scale, 1f);
        }
        else { create = false; current_wave_mul = 0f; }
    }

    void createdPhase() {
        if (activeBubble) {
            floatingBubble();
        }
        else { transform.position = new Vector3(100f, 100f, 0f); }
    }

    void floatingBubble() {
         // The wobble multiplier was reset to 0 when growth ended, so the swing eases in from the
         // start point instead of jumping.
         current_wave_mul = Mathf.Lerp(current_wave_mul, final_wave_mul, 5 * Time.deltaTime);
        // X swings by waveMagnitude and Y by half of that, at 0.7 times the speed and with a
        // random phase. For example, waveMagnitude 1 with a final multiplier of 1.2 keeps x within
        // 1.2 of initialX.
        float currentX = initialX + current_wave_mul * waveMagnitude * Mathf.Cos(Time.time * waveSpeed + waveMod2);
        float currentY = initialY + current_wave_mul * (waveMagnitude * 0.5f) * Mathf.Sin(Time.time * 0.7f * waveSpeed + waveMod2 + 1f);
        transform.position = new Vector3(currentX, currentY, transform.position.z);
        transform.rotation = Quaternion.Euler(new Vector3(10f * Mathf.Cos(Time.time * 3f + waveMod2),10f * Mathf.Sin(Time.time * 3f + waveMod2), 0f));
    }

    void setScreenPosition() {
        screen_position.center = Camera.main.WorldToScreenPoint(transform.position);
        // Width and height both take the pixel distance between the bubble's left and right edges
        // at its current x scale.
        float radius = Vector2.Distance(Camera.main.WorldToScreenPoint(transform.position - Vector3.right * transform.localScale.x * 0.5f), Camera.main.WorldToScreenPoint(transform.position + Vector3.right * transform.localScale.x * 0.5f));
        screen_position.width = radius; screen_position.height = radius;
    }

    public void BurstBubble() {
        audio.Play();
        create = false; activeBubble = false; exhist = false;
    }
}
