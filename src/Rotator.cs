/*
 * Spins the object about its local Z axis at speed full turns per second.
 */
using UnityEngine;

public class Rotator :MonoBehaviour
{
	public float speed = 1;

	void Update (){
		// The angle comes from absolute time and is not added up frame by frame. For example,
		// speed 0.5 at 3 s gives 540°, which points the same way as 180°.
		float val = Time.time * speed * 360;
		transform.localRotation = Quaternion.Euler(Vector3.forward * val);
	}
}
