using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class TeteControl : MonoBehaviour
{
	public float moveSpeed;
	public GameObject deathParticles;

	Rigidbody2D body;

	void Awake()
	{
		body = GetComponent<Rigidbody2D>();
	}

	void Start()
	{
		// Static event; the removal in OnDestroy stops it holding on to destroyed projectiles.
		BossControl.clearTete += CleanThisObject;
	}

	void OnDestroy()
	{
		BossControl.clearTete -= CleanThisObject;
	}

	void CleanThisObject()
	{
		Destroy(gameObject);
	}

	public void OnKilled()
	{
		if(deathParticles != null)
		{
			GameObject tempDeathParticles = Instantiate(deathParticles, transform.position, Quaternion.identity);
			Destroy(tempDeathParticles, 2f);
		}

		Destroy(gameObject);
	}

	void FixedUpdate()
	{
		Vector3 velocity = body.velocity;
		// Moves left at moveSpeed while keeping vertical velocity from physics.
		velocity.x = -moveSpeed;
		body.velocity = velocity;
	}

	void OnBecameInvisible()
	{
		Destroy(gameObject);
	}
}
