using UnityEngine;

public class SimpleMovement : MonoBehaviour {
	
	public Vector3 speed;
	
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// speed is in world units per second, frame-rate independent.
		transform.position += Time.deltaTime * speed;
	}
}
