/*
 * Animates a frog's face on two independent timers. The mouth texture swaps to a random entry of
 * mouths at random intervals. The eyes blink: after a random pause, both or one eye renderer is
 * shown for battito_duration with a randomly chosen first or second texture pair, then hidden
 * again.
 */
using UnityEngine;

public class LittleFrogEyes : MonoBehaviour {
	
	//little frog 1
	public Renderer little_frog_1_eye_left;
	public Renderer little_frog_1_eye_right;
	public Renderer little_frog_1_mouth;

	public Texture[] left_eyes;
	public Texture[] right_eyes;

	public Texture[] mouths;

	//eyes blinking
	public float battito_duration;
	public float min_battito_pause;
	public float max_battito_pause;
	public float battito_combinato_chance;//chance of both move together

	public float min_cambio_bocca;
	public float max_cambio_bocca;
	private float cambio_bocca_time;
	

	private float nextBattito;
	private float battitoEndTime;
	private bool battito=false;
	void Start () {
		nextBattito=Time.time+Random.Range(min_battito_pause,max_battito_pause);
		little_frog_1_eye_left.enabled=false;
		little_frog_1_eye_right.enabled=false;
	}
	
	// Update is called once per frame
	void Update () {

		// cambio_bocca_time starts at 0, so the first frame already picks a mouth.
		if(Time.time>cambio_bocca_time){
			little_frog_1_mouth.material.mainTexture=mouths[Random.Range(0,mouths.Length)];
			cambio_bocca_time=Time.time+Random.Range(min_cambio_bocca,max_cambio_bocca);
			
		}

		//blinking
		if(!battito&Time.time>nextBattito){
			battito=true;
			battitoEndTime=Time.time+battito_duration;
			// Both eyes show with probability battito_combinato_chance. Otherwise a second
			// Random.value splits the rest evenly between left and right.
			if(Random.value<battito_combinato_chance){
				little_frog_1_eye_left.enabled=true;
				little_frog_1_eye_right.enabled=true;
			}else if(Random.value<0.5f){
				little_frog_1_eye_left.enabled=true;
			}else{
				little_frog_1_eye_right.enabled=true;
			}

			// Both eyes take the same index of left_eyes and right_eyes, so each array needs at
			// least two textures.
			if(Random.value<0.5f){
				little_frog_1_eye_left.material.mainTexture=left_eyes[0];
				little_frog_1_eye_right.material.mainTexture=right_eyes[0];
			}else{
				little_frog_1_eye_left.material.mainTexture=left_eyes[1];
				little_frog_1_eye_right.material.mainTexture=right_eyes[1];
			}




		}
		if(battito&Time.time>battitoEndTime){
			battito=false;
			// The next pause counts only from the end of the blink.
			nextBattito=Time.time+Random.Range(min_battito_pause,max_battito_pause);
			little_frog_1_eye_left.enabled=false;
			little_frog_1_eye_right.enabled=false;
		}

		
	}
}
