using UnityEngine;

public class FadeOut : MonoBehaviour {
	
	public float fade_out_start_time;
	public float fade_out_end_time;	
	
	float fade_out_start_time_mark;
	float fade_out_end_time_mark;
	float fade_out_duration;
	
	Material mat;
	Color initial_color;
	Color final_color;

	// Use this for initialization
	void Start () {
		// Both times are offsets from Start. Example: start 1, end 3, two seconds after Start
		// gives t 0.5 and half alpha.
		fade_out_start_time_mark = Time.time + fade_out_start_time;
		fade_out_end_time_mark = Time.time + fade_out_end_time;
		
		fade_out_duration = fade_out_end_time - fade_out_start_time;
		
		mat = this.gameObject.renderer.material;
		// Needs a material with _TintColor; only alpha fades, and colour is kept.
		initial_color = mat.GetColor("_TintColor");
		final_color = initial_color;
		final_color.a = 0;
	}
	
	// Update is called once per frame
	void Update () {
		if(Time.time > fade_out_start_time_mark){
			// Color.Lerp clamps t, so after the end time the object stays fully transparent, and
			// equal start and end times jump straight to transparent.
			mat.SetColor("_TintColor", Color.Lerp(initial_color, final_color, (Time.time - fade_out_start_time_mark)/fade_out_duration));
		}
	}
}
