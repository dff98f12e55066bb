/*
 * Cycles credits on two bubbles while the camera sits at camera_pos. Each credit is a name texture
 * and a job texture at the same index. Credits are drawn at random without repeats until all three
 * indices are used. The bubbles float up with growing speed and respawn once the second bubble
 * passes height 5. Moving the camera more than 4 units away parks the bubbles and resets the
 * cycle.
 */
using UnityEngine;
using System.Collections.Generic;

public class Credits : MonoBehaviour {

	public Transform cam;
	public Transform camera_pos;

	public Transform bubble_1_pos;
	public Transform bubble_2_pos;

	 public CreditsBubble bubble_1;
	 public CreditsBubble bubble_2;

	public Texture[] names;
	public Texture[] jobs;
	
	float risingSpeed;
	void Start () {


		
	}

	private bool setUp=false;
	private List<int> order=new List<int>();

	// Update is called once per frame
	void Update () {
		// Between 0.1 and 4 units from camera_pos neither branch runs, so the bubbles keep their
		// current state.
		if(Vector3.Distance(cam.position,camera_pos.position)<0.1f){

			if(!setUp){
				bubble_1.transform.position=bubble_1_pos.position;
				bubble_2.transform.position=bubble_2_pos.position;
				order.Add(0);order.Add(1);order.Add(2);
				risingSpeed=0.0f;
				setUp=true;
				spawnBubbles();
			}

			risingSpeed+=0.4f*Time.deltaTime;
			bubble_1.transform.position+=Vector3.up*risingSpeed*Time.deltaTime;
			bubble_2.transform.position+=Vector3.up*risingSpeed*Time.deltaTime;

			if(bubble_2.transform.position.y>5.0f){
				bubble_1.transform.position=bubble_1_pos.position;
				bubble_2.transform.position=bubble_2_pos.position;
				risingSpeed=0.0f;
			
				spawnBubbles();
			}
		}else if(Vector3.Distance(cam.position,camera_pos.position)>4.0f){
			bubble_1.transform.position=Vector3.up*50;
			bubble_2.transform.position=Vector3.up*50;

			setUp=false;
			order=new List<int>();
		}


	
	}

	private void spawnBubbles(){
		Debug.Log(order.Count);
		if(order.Count==0){//no credits remaining ,back at the start
			order.Add(0);order.Add(1);order.Add(2);
		}

		// order holds the indices not yet shown, so names and jobs each need entries 0 to 2.
		// Removing the chosen index prevents a repeat until the list refills.
		int which=Random.Range(0,order.Count);
		bubble_1.renderer.material.mainTexture=names[order[which]];
		bubble_2.renderer.material.mainTexture=jobs[order[which]];
		order.Remove(order[which]);


		bubble_1.CreateBubble();
		bubble_2.CreateBubble();
	}
}
