/*
 * Makes the body hop on repeat: each Jump clears vertical velocity, pushes up with force 120 and
 * schedules the next hop in 0.5–1 s.
 */
using UnityEngine;

public class JamesJump : MonoBehaviour
{
	Rigidbody2D body;
	public LayerMask groundMask;
	
	void Start()
	{
		body = GetComponent<Rigidbody2D>();
		Jump();
	}
	
	void Jump()
	{
		Vector2 velocity = body.velocity;
		// Clearing y first gives each hop the same start no matter how fast the body was falling.
		velocity.y = 0f;
		body.velocity = velocity;
		body.AddForce(new Vector2(0, 120));
		Invoke("Jump", Random.Range(0.5f, 1f));
	}
}
