/*
 * Blinks a frog's two eye renderers at random. Both start hidden. Update waits a random pause,
 * then shows both or one of them for battito_duration seconds. It then hides them and schedules
 * the next pause.
 */
using UnityEngine;

public class BigFrogEyes : MonoBehaviour {
	
	//little frog 1
	public Renderer little_frog_1_eye_left;
	public Renderer little_frog_1_eye_right;
	
	//eyes blinking
	public float battito_duration;
	public float min_battito_pause;
	public float max_battito_pause;
	public float battito_combinato_chance;//chance of both move together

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


		//blinking
		if(!battito&Time.time>nextBattito){
			battito=true;
			battitoEndTime=Time.time+battito_duration;
			// Both eyes show with probability battito_combinato_chance. Otherwise a fresh
			// Random.value picks one side, so with a chance of 0.3 each single side gets 35%.
			if(Random.value<battito_combinato_chance){
				little_frog_1_eye_left.enabled=true;
				little_frog_1_eye_right.enabled=true;
			}else if(Random.value<0.5f){
				little_frog_1_eye_left.enabled=true;
			}else{
				little_frog_1_eye_right.enabled=true;
			}
		}
		if(battito&Time.time>battitoEndTime){
			battito=false;
			// The next pause counts from the end of the blink, not from its start.
			nextBattito=Time.time+Random.Range(min_battito_pause,max_battito_pause);
			little_frog_1_eye_left.enabled=false;
			little_frog_1_eye_right.enabled=false;
		}

		
	}
}
