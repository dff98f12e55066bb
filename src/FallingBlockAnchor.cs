/*
 * Grows toward twice its starting x scale and fades its _TintColor, then destroys itself after
 * four seconds.
 */
using UnityEngine;

public class FallingBlockAnchor : MonoBehaviour {
	
	
	private float finalScale = 2f;
	private Color finalColor = Color.white;
	
	
	// Use this for initialization
	void Start () {
		
		finalScale= finalScale * transform.localScale.x;
		// A target below zero lets the alpha pass zero rather than only approach it.
		finalColor.a =-0.1f;
		
		Destroy(this.gameObject, 4f);
	}
	
	void Update () {
		transform.localScale = Vector3.one * Mathf.Lerp(transform.localScale.x, finalScale, 2f*Time.deltaTime);
		renderer.material.SetColor("_TintColor", Color.Lerp(renderer.material.GetColor("_TintColor"), finalColor, 4f*Time.deltaTime));
	}
}
