/*
 * A platform that stays kinematic until the Player-tagged collider leaves its trigger, then drops
 * under physics and plays fallSfx. OnEnable restores the kinematic state and start position so it
 * can be reused.
 */
using UnityEngine;

public class FallingGround : MonoBehaviour {

	Rigidbody2D body;

	private Vector3 startPos;
	public AudioClip fallSfx;

	// Use this for initialization
	void Awake () {
		body = GetComponent<Rigidbody2D>();
		startPos = transform.localPosition;
	}

	void OnEnable () {
		body.isKinematic = true;
		transform.localPosition = startPos;
	}

	void OnTriggerExit2D (Collider2D other) {
		if (other.CompareTag ("Player")) {
			body.isKinematic = false;
			SoundManager.PlaySfx (fallSfx);
		}
	}
}
