/*
 * Plays one row of its AnimateTiledTexture and destroys the object after length/fps seconds, e.g.
 * 8 frames at 16 fps gives 0.5 s.
 */
using UnityEngine;

public class AnimateAndDestroy : MonoBehaviour {

	public int row;
	public int length;
	public int fps;
	
	
	private AnimateTiledTexture animation;
	
	// Use this for initialization
	void Start () {
		animation = GetComponent<AnimateTiledTexture>();
		animation.changeAnimation(row, length, fps, false);
		Destroy(this.gameObject, (float)length/fps);
	}
		
	// Update is called once per frame
	void Update () {
		
	}
}
