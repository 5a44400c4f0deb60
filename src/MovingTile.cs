/*
 * Remembers its local position, rotation and parent at Awake so Reset can restore them and
 * reactivate the tile after it has been moved, reparented or knocked out. HitBySuperPoo spawns a
 * two-second particle effect under the same parent, plays destroySFX and deactivates the tile.
 */
using UnityEngine;

public class MovingTile : MonoBehaviour {

	private Vector3 startPosition;
	private Quaternion startRotation;
	private Transform startParent;

	public GameObject tileParticle;
	public AudioClip destroySFX;

	/// <summary>
	/// Awakes this instance. 초기화 정보 유지한다
	/// </summary>
	void Awake () {
		startPosition = transform.localPosition;
		startRotation = transform.localRotation;
		startParent = transform.parent;
	}

	/// <summary>
	/// Reset
	/// </summary>
	public void Reset ()
	{
		transform.parent = startParent;
		transform.localPosition = startPosition;
		transform.localRotation = startRotation;
		gameObject.SetActive (true);
	}


	public void HitBySuperPoo ()
	{
		// Destroy object if super poo hits
		if (tileParticle != null) {
			GameObject fx = Instantiate (tileParticle, transform.position, Quaternion.identity);
			fx.transform.parent = transform.parent;
			Destroy (fx, 2.0f);
		}
		SoundManager.PlaySfx (destroySFX);
		gameObject.SetActive (false);
	}

}
