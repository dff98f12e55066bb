using UnityEngine;

public class QuadToScreenPos : MonoBehaviour {
	
	public Rect screen_position;

	// Use this for initialization
	void Start () {
		screen_position = new Rect();
	}
	
	// Update is called once per frame
	void Update () {
		// Screen coordinates from WorldToScreenPoint start at the bottom left, and z is dropped
		// when assigned to the centre.
		screen_position.center = Camera.main.WorldToScreenPoint(transform.position);
		// Width measures the projected world-right span of localScale.x, ignoring rotation and
		// parent scale; height copies it.
		float diameter = Vector2.Distance(Camera.main.WorldToScreenPoint(transform.position - (Vector3.right * transform.localScale.x * 0.5f)), Camera.main.WorldToScreenPoint(transform.position + (Vector3.right * transform.localScale.x * 0.5f)));
		screen_position.width = diameter;
		screen_position.height = diameter;
	}
}
