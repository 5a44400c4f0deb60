/*
 * Moves a ground enemy left at a steady speed and handles its death: score popup, particles, a
 * sound, and the score, kill and mission counters on GameManager and MissionManager. StopEnemy and
 * GoEnemy halt and resume it, and Reset returns it to its start position with its original speed.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class EnemyControl : MonoBehaviour
{
	//public vars
	public float walkSpeed = 1f;
	public int value = 10;
	public GameObject deathParticles;
	public GameObject getPointPrefeb;
	public GameObject maskParticles;
	public AudioClip[] deathSounds;
	public bool maskOn;
	
	//private
	Vector3 startPosition;
	Rigidbody2D body;
	/// <summary>
	/// Copy of the inspector walkSpeed taken in Awake. GoEnemy and Reset restore it after StopEnemy
	/// has set walkSpeed to zero.
	/// </summary>
	float reserveSpeed;

	void Awake()
	{
		startPosition = transform.localPosition;
		body = GetComponent<Rigidbody2D>();
		// Requires a child named Mask. Its active state at Awake decides whether a kill also
		// spawns maskParticles.
		GameObject mask = transform.FindChild("Mask").gameObject;
		reserveSpeed = walkSpeed;
		if(mask.activeSelf) {
			maskOn = true;
		}
		else {
			maskOn = false;
		}
	}
	
	public void Reset()
	{
		transform.localPosition = startPosition;
		gameObject.SetActive(true);
		walkSpeed = reserveSpeed;
	}
	
	public void StopEnemy()
	{
		walkSpeed = 0;
	}

	public void GoEnemy()
	{
		walkSpeed = reserveSpeed;
	}

	
	public void GetPoint()
	{
		// Awards no score itself: it only shows the popup, offset up and right and tinted, then
		// destroys it after 1 s.
		Vector3 pointPos = new Vector3(0.3f, 0.4f, 0);
		GameObject tempPoint = Instantiate(getPointPrefeb, transform.position + pointPos, transform.rotation);
		tempPoint.transform.parent = transform.parent;
		tempPoint.GetComponent<PointGet>().value = value;
		tempPoint.GetComponent<SpriteRenderer>().color = new Color(255f/255f, 204f/255f, 44f/255f, 1.0f);
		Destroy(tempPoint, 1f);
	}
	
	public void OnKilled()
	{
		// The point popup and mask particles spawn only inside this check, so without
		// deathParticles a kill shows nothing but still plays its sound.
		if(deathParticles != null)
		{
			GameObject tempDeathParticles = Instantiate(deathParticles, transform.position, Quaternion.identity);
			tempDeathParticles.transform.parent = transform.parent;
			Destroy(tempDeathParticles, 2f);
			
			GameObject tempPoint = Instantiate(getPointPrefeb, transform.position, transform.rotation);
			tempPoint.transform.parent = transform.parent;
			tempPoint.GetComponent<PointGet>().value = value;
			Destroy(tempPoint, 1f);
			if(maskOn)
			{
				GameObject tempMaskParticles = Instantiate(maskParticles, transform.position, transform.rotation);
				tempMaskParticles.transform.parent = transform.parent;
				Destroy(tempMaskParticles, 1f);
			}
		}
		
		if(deathSounds != null && deathSounds.Length > 0)
		{
			SoundManager.PlaySfx(deathSounds[Random.Range(0, deathSounds.Length)]);
		}

		// The counters update after deactivation, because the method still runs to its end.
		gameObject.SetActive(false);
		GameManager.Game.GetScore += value;
		GameManager.Game.KillEnemy++;
		MissionManager.instance.MissionProgress();
	}
	
	void FixedUpdate()
	{
		Vector3 velocity = body.velocity;
		// Only x is overwritten, so gravity and other forces keep acting on y.
		velocity.x = -walkSpeed;
		body.velocity = velocity;
	}
}
