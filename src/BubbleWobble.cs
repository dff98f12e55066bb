using UnityEngine;

public class BubbleWobble : MonoBehaviour {
	
	public float speed;
	
	bool create;
	float initial_scale;
	float target_scale;
	float current_berp_scale;

	// Use this for initialization
	void Start () {
		// The target comes from x alone; the grown scale is uniform in x and y, with z fixed at 1.
		target_scale = transform.localScale.x;
		initial_scale = 0;
		current_berp_scale = 0;
		transform.localScale *= initial_scale;
		
		create = true;
	}
	
	// Update is called once per frame
	void Update () {
		if (create) {
			if(current_berp_scale < 1){
				// speed is progress per second, e.g. 2 finishes in 0.5 s; at 0 the growth never
				// completes.
				current_berp_scale += speed * Time.deltaTime;
				float scale = Mathfx.Berp(initial_scale, target_scale, current_berp_scale);
				transform.localScale = new Vector3(scale, scale, 1);
			}
			else{
				create = false;
			}
		}
	}
}
