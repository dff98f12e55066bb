/*
 * Easing helpers for the grow-in of cells and bubbles.
 */
using UnityEngine;

public class Mathfx {
	
	/// <summary>
	/// Bouncy grow-in: value is clamped to 0..1; it gives start at 0 and exactly end at 1, and on
	/// the way it overshoots end and settles back (a cosine wave damped by (1-value)²).
	/// </summary>
	public static float Berp(float start, float end, float value){
		value = Mathf.Clamp01(value);
		float wave = 1f - Mathf.Cos(2.5f*Mathf.PI*value)*Mathf.Pow(1f-value, 2f);
		return start + (end-start)*wave;
	}
}
