/*
 * Bobs the object up and down on a sine wave around the height it had when enabled.
 */
using UnityEngine;

public class FlyingControl : MonoBehaviour {
	public float waveSpeed = 1.0f;
	public float waveHeight = 0.5f;
	float startY;
	float tempY;
	float elapsedTime;
	
	void OnEnable()
	{
		startY = transform.position.y;
	}
	
	void FixedUpdate()
	{
		// e.g. a waveHeight of 0.5 swings y between startY−0.5 and startY+0.5. elapsedTime is not
		// reset on enable, so the phase carries over.
		tempY = startY + (Mathf.Sin(elapsedTime) * waveHeight);
		elapsedTime += (Time.deltaTime * waveSpeed);
		Vector3 pos = transform.position;
		pos.y = tempY;
		transform.position = pos;
	}
}
