/*
 * Shrinks a cloud once it drops below a height and then hides it, resetting its placement each
 * time it is re-enabled.
 */
using UnityEngine;

public class CloudControl : MonoBehaviour
{
	public float shrinkStart = 3.14f;
	public float shrinkSpeed = 0.005f;

	GameObject boss;

	void Start()
	{
		boss = GameObject.FindGameObjectWithTag("Boss");
	}

	/// <summary>
	/// Start runs after the first OnEnable, so boss is still null then, and the x check applies
	/// only from the second enable on.
	/// </summary>
	void OnEnable()
	{
		transform.localPosition = new Vector3(-0.1f, -0.8f, 0);
		transform.localScale = new Vector3(1f, 1f, 0);
		if(boss != null)
		{
			if(boss.transform.position.x < 4.5f) gameObject.SetActive(false);
		}
	}

	void Update()
	{
		if(transform.position.y < shrinkStart)
		{
			transform.localScale -= new Vector3(shrinkSpeed, shrinkSpeed, 0);
			// At 0.005 per frame, starting from 1, about 199 frames pass before this check trips.
			if(transform.localScale.x < 0.01f) {
				transform.localScale = new Vector3(1f, 1f, 1f);
				gameObject.SetActive(false);
			}
		}
	}
}
