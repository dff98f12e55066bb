/*
 * Animates one bubble's appearance. CreateBubble shrinks it to zero and arms a random 0.1 to 0.2 s
 * delay. After the delay the bubble plays the spawn sound if sounds are on, then grows to its
 * starting width with Mathfx.Berp. After that it wobbles by tilting around X and Y. A bubble that
 * was never activated is parked at (100,100,0).
 */
using UnityEngine;

public class CreditsBubble : MonoBehaviour {

	private SettingsMenu settings;

	public float waveSpeed;
	public float waveMagnitude;
	private float finalScale;
	
	public AudioClip spawnSound;
	
	private float initialX;
	private float initialY;
	
	private bool create=false;
	public bool activeBubble=false;
	
	//berp
	private float initial_scale=0.0f;
	private float target_scale=1.0f;
	private float current_berp_scale=0;

	//wave

	private float final_wave_mul;
	private float current_wave_mul;

	private float waveMod1;
	private float waveMod2;

	private bool wait_creation=false;
	public float wait_creation_end_time;

	public void CreateBubble(){
		wait_creation=true;
		wait_creation_end_time=Time.time+Random.Range(0.1f,0.2f);
		target_scale=finalScale;
		initial_scale=0.0f;
		current_berp_scale=0;
		// initial_scale is 0 here, so the scale collapses and the bubble stays invisible until the
		// delayed growth starts.
		transform.localScale*=initial_scale;
		initialX=transform.position.x;
		initialY=transform.position.y;
	}

	private void ActuallyCreateBubble(){
		wait_creation=false;
		if(audio!=null){
			audio.pitch=Random.Range(0.85f,1.15f);
			if(settings.sounds){
				audio.PlayOneShot(spawnSound);
			}
		}

		create=true;
		activeBubble=true;
	}

	// Use this for initialization
	void Start () {
		settings=((SettingsMenu)FindObjectOfType(typeof(SettingsMenu))).GetComponent<SettingsMenu>();
		// finalScale is the scene's X scale. Growth applies it to X and Y but keeps Z at 1.
		finalScale=transform.localScale.x;

		final_wave_mul=Random.Range(0.9f,1.3f);
		current_wave_mul=0.0f;

		waveMod1=Random.Range(0.85f,1.15f);
		waveMod2=Random.Range(0.0f,Mathf.PI);
	}




	// Update is called once per frame
	void Update () {

		if(wait_creation&&Time.time>wait_creation_end_time){
			ActuallyCreateBubble();
		}

		if(create){
			if(current_berp_scale<1.0f){
				// At 1.5 per second the Berp parameter passes 1 after about 0.67 s, which ends the
				// growth.
				current_berp_scale+=1.5f*Time.deltaTime;
				float current_scale=Mathfx.Berp(initial_scale,target_scale,current_berp_scale);
				transform.localScale=new Vector3(current_scale,current_scale,1);


			}else{
				create=false;
				current_wave_mul=0.0f;
			}
		}else if(!wait_creation){
			


			if(activeBubble){
				current_wave_mul=Mathf.Lerp(current_wave_mul,final_wave_mul,5.0f*Time.deltaTime);
				// Cos and Sin of the same phase trace a circular tilt of up to 10 degrees.
				// waveMod1 varies the speed for each bubble and waveMod2 offsets its phase.
				transform.rotation=Quaternion.Euler(new Vector3(10.0f*Mathf.Cos(Time.time*2.5f*waveMod1+waveMod2),10.0f*Mathf.Sin(Time.time*(waveMod1)*2.5f+waveMod2),0));
			}else{
				transform.position=new Vector3(100.0f,100.0f,0);
			}
		}

		
	}
}
