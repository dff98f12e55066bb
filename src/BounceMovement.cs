using UnityEngine;

public class BounceMovement : MonoBehaviour {
	
	public float bounce_speed;
	public float bounce_height;
	
	Vector3 initial_local_pos;
	
	Vector3 initial_scale;

	// Use this for initialization
	void Start () {
		initial_local_pos = transform.localPosition;
		initial_scale = transform.localScale;
	}
	
	// Update is called once per frame
	void Update () {
		// sin² lies in [0,1], so cos(π − sin²) lies in about [−1, −0.54]; fs therefore ranges from
		// 0 to about 1, repeating every π / bounce_speed seconds.
		float fs = 2.17f * (1.0f + Mathf.Cos(Mathf.PI -  Mathf.Pow(Mathf.Sin(bounce_speed * Time.time), 2)));
		// World position is rebuilt from the parent each frame, so a parent is required. X follows
		// the parent, and bounce_height scales both the starting local y and fs.
		transform.position = transform.parent.position + new Vector3(0, bounce_height * (initial_local_pos.y + fs ), initial_local_pos.z);
		// X scale is 1 − fs and y scale is fs, each clamped to 66–100% of the starting scale,
		// giving squash and stretch. The two-argument Vector3 sets z scale to 0.
		transform.localScale = new Vector3(Mathf.Clamp(1.0f-fs, initial_scale.x*0.66f, initial_scale.x), Mathf.Clamp(fs, initial_scale.y*0.66f, initial_scale.y));
	}
}
