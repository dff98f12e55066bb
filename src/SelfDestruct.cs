using UnityEngine;

public class SelfDestruct : MonoBehaviour {
	
	public float timer;

	// Use this for initialization
	void Start () {
		// Unity destroys the object timer seconds after Start.
		Destroy(this.gameObject, timer);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
