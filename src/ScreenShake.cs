using UnityEngine;

public class ScreenShake : MonoBehaviour {
	
	/// <summary>
	/// Up to four shakes can overlap; new ones overwrite slots in a ring.
	/// </summary>
	static int SHAKES_NUMBER = 4;
	static float SMOOTH_MOVEMENT_SPEED = 4.0f;
	
	Vector3 cameraTarget;
	
	int currentShakeIndex;
	Vector2[] shakeAmounts;
	float[] shakeTimers;
	
	Vector3 displacement;
	float displacementTimer;
	
	// Use this for initialization
	void Start () {
		// Every offset is applied around this starting position, so the camera always drifts back
		// to it.
		cameraTarget = transform.position;
		shakeAmounts = new Vector2[SHAKES_NUMBER];
		shakeTimers = new float[SHAKES_NUMBER];
	}
	
	void LateUpdate () {
		computeCameraPosition();
	}
	
	public void computeCameraPosition () {
		Vector3 desiredCameraPosition = cameraTarget;
		desiredCameraPosition += shakeCameraPosition();
		desiredCameraPosition += displaceCameraPosition();
		moveCameraSmoothly(desiredCameraPosition);
	}
	
	Vector3 displaceCameraPosition () {
		if (Time.time < displacementTimer) {
			return displacement;
		}
		return Vector3.zero;
	}
	
	Vector3 shakeCameraPosition () {
		Vector3 translation = Vector3.zero;
		
		for (int i = 0; i < SHAKES_NUMBER; i++) { 
			if (Time.time < shakeTimers[i]) {
				translation +=  computeShakeAmountX(i) + computeShakeAmountY(i);
			}
		}
		
		return translation;
	}
	
	public Vector3 computeShakeAmountX (int i)
	{
		return UnityEngine.Random.Range(-shakeAmounts[i].x, shakeAmounts[i].x) * Vector3.right;
	}
	
	public Vector3 computeShakeAmountY (int i)
	{
		return UnityEngine.Random.Range(-shakeAmounts[i].y, shakeAmounts[i].y) * Vector3.up;
	}
	
	public void moveCameraSmoothly (Vector3 desiredCameraPosition) {
		// Lerp factor 4·deltaTime covers about 6.7% of the remaining gap per frame at 60 fps;
		// above 0.25 s per frame, Lerp clamps and the camera snaps.
		Vector3 smoothedTarget = Vector3.Lerp(transform.position, desiredCameraPosition, SMOOTH_MOVEMENT_SPEED * Time.deltaTime);
		// Depth stays pinned to the starting z.
		smoothedTarget.z = cameraTarget.z;
		transform.position = smoothedTarget;
	}
	
	/// <summary>
	/// Once four shakes are active, the next call replaces the one in the current slot, possibly
	/// still running.
	/// </summary>
	public void cameraShake (float shakeAmount, float shakeDuration)
	{
		shakeAmounts[currentShakeIndex].x = shakeAmount;
		shakeAmounts[currentShakeIndex].y = shakeAmount;
		shakeTimers[currentShakeIndex] = Time.time + shakeDuration;
		currentShakeIndex += 1;
		if (currentShakeIndex >= SHAKES_NUMBER) { currentShakeIndex = 0; }
	}
	
	/// <summary>
	/// Only one displacement exists, and a new call replaces it and its end time.
	/// </summary>
	public void cameraDisplacement (Vector3 displacement, float displacementDuration)
	{
		this.displacement = displacement;
		displacementTimer = Time.time + displacementDuration;
	}
}
