/*
 * Runs a boss fight in a side-scrolling level. FixedUpdate waits for the boss to pass the screen's
 * right side while the level is scrolling. It then saves the three layer speeds, stops the scroll
 * and the player, shows the HP bar and starts an attack chain that spawns tetePrefeb instances and
 * reschedules itself. Attacked lowers HP until OnKilled awards the boss value and deactivates the
 * object, and OnDisable then restores the saved scroll speeds and resets HP. PlayerDead and
 * PlayerAlive pause and resume the chain around a player death, and the static clearTete event
 * tells listeners to clear spawned tetePrefeb instances.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossControl : MonoBehaviour
{
	public int value = 300;
	public float HP = 100f;
	public float walkSpeed = 1f;
	public GameObject deathParticles;
	public GameObject getPointPrefeb;
	public GameObject hpBar;
	public GameObject tetePrefeb;
	public AudioClip[] birthSounds;
	public AudioClip[] deathSounds;
	public AudioClip horrorMusic;
	public AudioClip impactSound;
	
	Vector3 startPosition;
	Animator anim;
	Slider bossHP;
	AudioSource audioSource;
	GameObject wind;
	/// <summary>
	/// Scroll speeds captured when the fight starts and handed back to SetScroll in OnDisable. The
	/// initial values match the defaults that ResetGameStatus passes to SetScroll.
	/// </summary>
	float mainSpeed = 1f, bgSpeed = 0.1f, foreSpeed = 2f;
	float attackTimer;
	Transform wing;
	Vector3 screenEdges;
	float screenRightEdge;

	public delegate void ClearTete();
	/// <summary>
	/// Static, so its subscribers are shared by every BossControl instance; CleanTete raises it.
	/// </summary>
	public static event ClearTete clearTete;
	
	void Awake()
	{
		startPosition = transform.localPosition;
		anim = GetComponent<Animator>();
		audioSource = GetComponent<AudioSource>();
		bossHP = hpBar.GetComponent<Slider>();
		audioSource.mute = true;
		wind = transform.FindChild("Wind").gameObject;
		wing = transform.FindChild("BossWing");
		// Viewport point (1,1) is the top-right corner, so x is the world-space right edge used by
		// the trigger in FixedUpdate.
		screenEdges = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, 1));
		screenRightEdge = screenEdges.x; 
	}

	public void CleanTete()
	{
		if(clearTete != null) clearTete();
	}
	
	public void PlayerDead()
	{
		CancelInvoke();
		attackTimer = 0;
		GetComponent<AudioSource>().volume = 0f;
		hpBar.GetComponent<MenuFactor>().AnimateOut(new SimpleTween.Callback(ReceiveCallback));
		CleanTete();
	}
	
	public void PlayerAlive()
	{
		// A stopped main layer means the fight is still on, so the attack chain, sound and HP bar
		// come back. Otherwise the boss is set back to full stats for its next appearance.
		if(GameManager.Game.mainLayer.parallaxSpeed <= 0)
		{
			AttackTimer();
			GetComponent<AudioSource>().volume = 1f;
			hpBar.GetComponent<MenuFactor>().AnimateIn(new SimpleTween.Callback(ReceiveCallback));
		}
		else
		{
			gameObject.SetActive(true);
			value = 300;
			HP = 100f;
			mainSpeed = 1f;
			bgSpeed = 0.1f;
			foreSpeed = 2f;
		}
	}

	public void Reset()
	{
		CancelInvoke();
		attackTimer = 0;
		transform.localPosition = startPosition;
		gameObject.SetActive(true);
	}

	public void Attacked()
	{
		// HP is checked before it is decremented, so from 100 it takes 100 hits to reach 0 and the
		// 101st hit kills.
		if(HP <= 0)
		{
			OnKilled();
		}
		else
		{
			HP--;
			// Maps HP 0–100 to a fraction, e.g. HP 73 gives 0.73.
			bossHP.value = HP / 100;
			anim.SetTrigger("Damaged");
			SoundManager.PlaySfx(impactSound);
		}
	}
	
	public void AttackTimer()
	{
		// Attack calls this again at its end, so the chain keeps firing every 0.5–1.5 s until a
		// CancelInvoke stops it.
		attackTimer = Random.Range(0.5f, 1.5f);
		Invoke("Attack", attackTimer);
	}

	void Attack()
	{
		// Turning these children off and back on within the same call reruns their disable and
		// enable handlers.
		if(wing != null) wing.gameObject.SetActive(false);
		if(wind != null) wind.SetActive(false);

		// The integer overload excludes the upper bound, so the result is 1 to 4, and each value
		// picks a spawn height below the boss.
		int random = Random.Range(1, 5);
		Vector3 attackPostion = transform.position;
		switch(random)
		{
			case 1:
				attackPostion.y -= 2.1f;
				break;
			case 2:
				attackPostion.y -= 1.4f;
				break;
			case 3:
				attackPostion.y -= 0.7f;
				break;
			case 4:
				attackPostion.y -= 0.03f;
				break;
			
		}
		if(wing != null) wing.gameObject.SetActive(true);
		if(wind != null) wind.SetActive(true);

		GameObject tempTete = Instantiate(tetePrefeb, attackPostion, transform.rotation);
		tempTete.GetComponent<TeteControl>().moveSpeed = 1f;
		AttackTimer();
	}

	void OnKilled()
	{
		// Drops the pending Attack so no spawn follows the kill.
		CancelInvoke();
		attackTimer = 0;
		GameManager.Game.Player.CleanPoo();
		GameManager.Game.OnBossKill(value);
		MissionManager.instance.MissionProgress();
		// The point popup is spawned only when deathParticles is set.
		if(deathParticles != null)
		{
			GameObject tempDeathParticles = Instantiate(deathParticles, transform.position, Quaternion.identity);
			tempDeathParticles.transform.parent = transform.parent;
			Destroy(tempDeathParticles, 2f);

			GameObject tempPoint = Instantiate(getPointPrefeb, transform.position, transform.rotation);
			tempPoint.transform.parent = transform.parent;
			tempPoint.GetComponent<PointGet>().value = value;
			Destroy(tempPoint, 1f);
		}

		if(deathSounds != null && deathSounds.Length > 0)
		{
			SoundManager.PlaySfx(deathSounds[Random.Range(0, deathSounds.Length)]);
		}
		SoundManager.PauseMusic(3f);
		CleanTete();
		hpBar.GetComponent<MenuFactor>().AnimateOut(new SimpleTween.Callback(ReceiveCallback));
		// Deactivating runs OnDisable, which restores scrolling and resets HP.
		gameObject.SetActive(false);
	}

	void OnDisable()
	{
		CleanTete();
		// Restores the speeds saved in FixedUpdate, or the defaults if the fight never started.
		GameManager.Game.SetScroll(mainSpeed, bgSpeed, foreSpeed);
		mainSpeed = 1f;
		bgSpeed = 0.1f;
		foreSpeed = 2f;
		HP = 100f;
		bossHP.value = HP / 100;
		hpBar.GetComponent<MenuFactor>().AnimateOut(new SimpleTween.Callback(ReceiveCallback));
		attackTimer = 0;
		CancelInvoke();
		audioSource.mute = true;
	}

	private void ReceiveCallback()
	{
	}
	
	void FixedUpdate()
	{
		// The SetScroll(0, 0, 0) call below makes the speed check fail from then on, so this block
		// runs once per fight.
		if(transform.position.x < screenRightEdge - 1.5f && GameManager.Game.mainLayer.parallaxSpeed > 0)
		{
			mainSpeed = GameManager.Game.mainLayer.parallaxSpeed;
			bgSpeed = GameManager.Game.bGLayer.parallaxSpeed;
			foreSpeed = GameManager.Game.foreLayer.parallaxSpeed;
			GameManager.Game.SetScroll(0, 0, 0);
			SoundManager.PlayMusic(horrorMusic);
			GameManager.Game.Player.currentSpeed = 0f;
			GameManager.Game.Player.runSpeed = 0f;
			GameManager.Game.Player.runSpeedMax = 0f;
			GameManager.Game.SwitchOnRun(0);
			hpBar.SetActive(true);
			hpBar.GetComponent<MenuFactor>().AnimateIn(new SimpleTween.Callback(ReceiveCallback));
			if(birthSounds != null && birthSounds.Length > 0)
			{
				SoundManager.PlaySfx(birthSounds[Random.Range(0, birthSounds.Length)]);
			}
			audioSource.mute = false;
			GetComponent<AudioSource>().volume = 1f;
			AttackTimer();
		}
	}
}
