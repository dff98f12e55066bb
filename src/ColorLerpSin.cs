/*
 * Pulses a renderer's material colour smoothly between two colours, with a random phase for each
 * object.
 */
using UnityEngine;

public class ColorLerpSin : MonoBehaviour
{
    public Color color_1;
    public Color color_2;
    public bool tint_color;
    public float change_speed;
    private float variation;
	
    void Start()
    {	
        variation = Random.Range(0, 3.14f);
    }
	void Update ()
    {
        if (tint_color)
        {
            // (1 + cos) * 0.5 maps the cosine's -1..1 range onto 0..1. At phase 0 the blend is 1,
            // which gives pure color_2.
            renderer.material.SetColor("_TintColor", Color.Lerp(color_1, color_2, (1f + Mathf.Cos(variation + Time.time * change_speed)) * 0.5f));
        }
        else
        {
            renderer.material.SetColor("_Color", Color.Lerp(color_1, color_2, (1f + Mathf.Cos(variation + Time.time * change_speed)) * 0.5f));
        }
	}
}
