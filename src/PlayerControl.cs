/*
 * Runs the player of an auto-runner. Update ramps the run speed, reads jump and shoot input,
 * blinks the sprite or cape during invincibility, kills the player when it leaves the bottom or
 * left of the view, and otherwise eases it back toward continuePos.x. FixedUpdate adds a custom
 * gravity force and samples ground contact. Contacts with the enemy layer decide between a stomp
 * kill and a lost life. Poison, cape, shield and alarm effects are timed with Invoke and
 * CancelInvoke by method name. Restart or StandByContinue followed by Continue go through
 * StartPlay, which resets the per-run state, and death hands off to the boss, mission and game
 * managers.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PlayerControl : MonoBehaviour
{
    public delegate void ClearPoo();
    /// <summary>
    /// Raised by CleanPoo, which checks for null first because the event has no subscribers until
    /// some are added.
    /// </summary>
    public static event ClearPoo clearPoo;

    public float runSpeed;
    public float runSpeedMax;

    public LayerMask groundMask;

    public GameObject deathParticles;
    public GameObject playerAlarm;
    public GameObject jumpParticles;
    public GameObject boss;
    public GameObject ending;
    public GameObject continueWingParticles;
    public GameObject continueWing;

    public AudioClip deathSfx;
    public AudioClip hurtSfx;
    public AudioClip jumpSfx;
    public AudioClip unpoisonSfx;
	public AudioClip shieldsSfx;
    public AudioClip alarmFinish;

    public HUDController hudController;
    public ShowTouch touchLeft;
    public ShowTouch touchRight;

    public bool invincibleType;
    public SpriteRenderer capeWear;
    public SpriteRenderer shield;

    public float runTime;

    float invincibilityTimer;
    /// <summary>
    /// Poison stage: 0 none, 1 first stage, 2 final stage before DetoxPlayer.
    /// </summary>
    int isPoisoned;
    public bool isGrounded;
    bool isDead;
    /// <summary>
    /// Extra hits the player can take: StartPlay sets it to startLives - 1 (2 by default), and
    /// going below zero in OnLifeLost means death.
    /// </summary>
    int lives;

    public Vector3 startPos;
    public Vector3 continuePos;
    public bool endingOn;

    Animator anim;

    public Rigidbody2D body;
    Collider2D collider2d;
    SpriteRenderer sprite;
	Weapon weapon;

	public float gravity = 50.0f;
	public float jumpForce = 600.0f;
    public int startLives = 3;
    public int maxLives = 5;
	public float currentSpeed;
    public float timeToReachMaxSpeed = 100.0f;
    public float delayBeforeSpeedIncreases = 20.0f;
    public float invincibleTimer = 12.0f;
    public float poisonTimer = 10.0f;
    public float returnSpeed = 0.02f;

    float playerSize = 0.5f;
    float pooHeight = 0.14f;
    public float modifyPooHeight = 0.25f;

    CameraShake cameraShake;
    bool showEnding = false;

    public float CurrentSpeed { get { return currentSpeed; } }
    public int LivesLeft { get { return lives; } set { lives = value; } }

    Vector3 floatPos;
    /// <summary>
    /// Multiplier for runTime, either 1 or 0; death sets it to 0 so the speed ramp stops advancing.
    /// </summary>
    int timeGoes;
    int enemyLayer;
    int groundLayer;

    public void AwardExtraLife()
    {
        // Capped at maxLives, and the heart shown is at index lives - 1; for example, lives 2
        // becomes 3 and heart 2 is added.
        lives = Mathf.Min(maxLives, lives + 1);
        hudController.AddHeart(lives - 1);
    }

    void Awake()
    {
        isGrounded = false;

        startPos = this.transform.position;
        // Update pulls the player's x toward this point, StandByContinue places the player here,
        // and the Finish trigger and StartEnding overwrite it.
        continuePos = new Vector3(-2.85f, 2.76f, 0f);
        anim = GetComponent<Animator>();
        body = GetComponent<Rigidbody2D>();
        collider2d = GetComponent<Collider2D>();
        sprite = GetComponent<SpriteRenderer>();
        weapon = GetComponentInChildren<Weapon>();
        cameraShake = GetComponent<CameraShake>();
        timeGoes = 1;

        currentSpeed = 0f;
        runSpeed = 6f;
        runSpeedMax = 12f;
    }

    /// <summary>
    /// Freezes every enemy, shows the continue wing and clears any invincibility. It also resets a
    /// pending Jump trigger so that a stale jump cannot fire into the Continue animation.
    /// </summary>
    public void StandByContinue()
    {
        this.transform.position = continuePos;
        body.velocity = Vector2.zero;

        SoundManager.UnpauseMusic();

        EnemyControl[] enemies = FindObjectsOfType(typeof(EnemyControl)) as EnemyControl[];
        for (var i = 0; i < enemies.Length; i++)
        {
            enemies[i].StopEnemy();
        }

        continueWing.SetActive(true);
        this.gameObject.SetActive(true);

        isGrounded = false;
        invincibilityTimer = 0f;
        capeWear.enabled = false;

        anim.ResetTrigger("Jump");
        anim.SetBool("Dead", false);
        anim.SetTrigger("Continue");
    }

    public void Continue()
    {
        // StartPlay(true) also resets lives to startLives - 1 and sets the Continue trigger before
        // the enemies stopped by StandByContinue are restarted.
        StartPlay(true);

        EnemyControl[] enemies = FindObjectsOfType(typeof(EnemyControl)) as EnemyControl[];
        for (var i = 0; i < enemies.Length; i++)
        {
            enemies[i].GoEnemy();
        }
    }

    public void Restart()
    {
        // Deactivated here and reactivated near the end of StartPlay.
        this.gameObject.SetActive(false);
        this.transform.position = startPos;
        body.velocity = Vector2.zero;

        continuePos = new Vector3(-2.85f, 2.76f, 0f);

        isGrounded = false;
        invincibilityTimer = 0f;
        capeWear.enabled = false;
        // Without this, a cape timer from the previous run could still fire UnwearCape after the
        // restart.
        CancelInvoke("UnwearCape");

        runSpeed = 6f;
        runSpeedMax = 12f;
        // Lower than the field's default of 50; WingParticles and FloatingPlayer also set it to
        // 15.
        gravity = 15f;

        StartPlay(false);
    }

    /// <summary>
    /// Undoes what Poisoned changed: jump force, the height passed to weapon.Fire, and the half
    /// scale.
    /// </summary>
    void DetoxPlayer()
    {
        isPoisoned = 0;
        jumpForce = 600f;
        pooHeight = 0.14f;
        this.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    public void StartPlay(bool conti)
    {
        GetComponent<Rigidbody2D>().isKinematic = false;
        GetComponent<Collider2D>().isTrigger = false;
        isDead = false;
        anim.SetBool("Dead", false);

        // For example, startLives 3 gives lives 2, so the player survives two hits and dies on the
        // third.
        lives = startLives - 1;
        showEnding = false;
        timeGoes = 1;
        returnSpeed = 0.02f;
        invincibleType = false;

        DetoxPlayer();

        // The layer ids are cached for the comparisons in OnCollisionEnter2D.
        enemyLayer = LayerMask.NameToLayer("Enemy");
        groundLayer = LayerMask.NameToLayer("Ground");

        boss.GetComponent<BossControl>().PlayerAlive();

        this.gameObject.SetActive(true);
        PlayerAlarmOff();

        sprite.enabled = true;

        if(conti == true)
        {
            anim.SetTrigger("Continue");
        }
        else
        {
            continueWing.SetActive(false);
        }
    }

    public void PlayerAlarmOn()
    {
        playerAlarm.SetActive(true);
        Invoke("PlayerAlarmOff", 0.5f);
    }

    void PlayerAlarmOff()
    {
        playerAlarm.SetActive(false);
    }

    public void CleanPoo()
    {
        if (clearPoo != null)
        {
            clearPoo();
        }
    }

    bool IsPlayerOffscreen()
    {
        // Viewport (0,0) at depth 1 gives the bottom-left world corner. The player counts as
        // offscreen once x + 0.5 is left of it or y + 0.5 is below it.
        Vector3 pos = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, 1));
        float screenBtm = pos.y;
        float screenLeft = pos.x;
        return ((this.transform.position.x + playerSize) < screenLeft) || ((this.transform.position.y + playerSize) < screenBtm);
    }

    bool IsInvincible
    {
        // The timer is set to 1 second after a hit and to invincibleTimer (12 by default) by the
        // cape; invincibleType tells these two cases apart.
        get { return invincibilityTimer > 0; }
    }

    public void Poisoned()
    {
        // Has no effect while invincible, except that with the cape active the shield flashes
        // instead.
        if (invincibilityTimer <= 0f)
        {
            this.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
            isPoisoned = 1;
            jumpForce = 520f;
            pooHeight = modifyPooHeight;

            // Poison runs in two stages: after poisonTimer - 1.5 s (8.5 s by default) the state
            // moves to 2, and 1.5 s later the player is detoxed, totalling poisonTimer. A pending
            // stage from an earlier poison is dropped, so the new one runs its full time.
            CancelInvoke("unPoison");
            Invoke("unPoison", poisonTimer - 1.5f);
            PlayerAlarmOn();
        }
        else if(IsInvincible && invincibleType)
        {
            ShieldOn();
        }
    }

    /// <summary>
    /// First call (stage 1) only advances to stage 2 and schedules itself again after 1.5 s; the
    /// second call alerts the player and detoxes.
    /// </summary>
    public void unPoison()
    {
        if (isPoisoned == 1)
        {
            isPoisoned = 2;

            Invoke("unPoison", 1.5f);
        }
        else if (isPoisoned == 2)
        {
            PlayerAlarmOn();
            SoundManager.PlaySfx(unpoisonSfx);

            DetoxPlayer();
        }
    }

    void ShieldOn()
    {
        // Cancelling first means repeated hits keep the shield up until 0.5 s after the last one.
        CancelInvoke("ShieldOff");

        shield.enabled = true;
		SoundManager.PlaySfx(shieldsSfx);

        shield.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);

        Invoke("ShieldOff", 0.5f);
    }

    void ShieldOff()
    {
        shield.enabled = false;
    }

    void HappyFloat()
    {
        // Bobs around y = -0.5 by ±0.2 (between -0.7 and -0.3) and reschedules itself every 0.01 s
        // while the HeroHappy state plays; once that state ends, gravity is set back to 15.
        floatPos = this.transform.position;
        floatPos.y = -0.5f;
        FloatingPlayer();
    }

    void FloatingPlayer()
    {
        Vector3 pos = floatPos;

        pos.y = floatPos.y + Mathf.Sin(Time.fixedTime * 5) * 0.2f;
        this.transform.position = pos;

        if(anim.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.HeroHappy"))
        {
            Invoke("FloatingPlayer", 0.01f);
        }
        else
        {
            gravity = 15f;
        }
    }

    public void WingParticles()
    {
        gravity = 15f;

        continueWing.SetActive(false);

        // The effect object is destroyed after 2 s.
        if (continueWingParticles != null)
        {
            GameObject effect = Instantiate(continueWingParticles, this.transform.position, Quaternion.identity);
            Destroy(effect, 2f);
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (isDead)
        {
            return;
        }

        if (other.CompareTag("Spikes"))
        {
            if (IsInvincible == false)
            {
                OnLifeLost();
            }
            else if(invincibleType == true)
            {
                ShieldOn();
            }
        }
        else if (other.CompareTag("Finish"))
        {
            // Runs at most once per play because showEnding is set here and only cleared by
            // StartPlay. Fixing continuePos.x holds the player in place while StartEnding fires at
            // 1.5 s and HappyFloat at 2.0 s.
            if (showEnding == false)
            {
                continuePos.x = this.transform.position.x;

                anim.SetTrigger("Happy");
                Invoke("StartEnding", 1.5f);
                Invoke("HappyFloat", 2.0f);

                showEnding = true;
            }
        }
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (isDead)
        {
            return;
        }

        if (coll.gameObject.layer == enemyLayer)
        {
            // From now on this enemy's collider and the player's ignore each other, so one enemy
            // registers only one contact.
            Physics2D.IgnoreCollision(coll.collider, collider2d, true);

            // A stomp means the player is airborne and falling at the moment of contact.
            bool attackOnHead = !isGrounded && body.velocity.y < 0;
            if (coll.gameObject.CompareTag("Tete"))
            {
                TeteControl teteCom = coll.gameObject.GetComponent<TeteControl>();
                // The enemy dies if the player is invincible or stomping; otherwise a life is lost
                // unless the player is invincible.
                if (teteCom != null && (IsInvincible || attackOnHead))
                {
                    teteCom.OnKilled();
                    GameManager.Game.KillFeet++;

                    if (IsInvincible == true && invincibleType == true)
                    {
                        ShieldOn();
                    }

                    if(attackOnHead == true)
                    {
                        cameraShake.shake = 0.1f;
                    }
                }
                else
                {
                    if (IsInvincible == false)
                    {
                        OnLifeLost();

                        Physics2D.IgnoreCollision(coll.collider, collider2d);
                        // This knockback adds to the 0.3-unit push already applied in OnLifeLost.
                        this.transform.position += new Vector3(-1.0f, 0f, 0f);
                    }
                }
            }
            else
            {
                EnemyControl enemyCom = coll.gameObject.GetComponent<EnemyControl>();
                if (enemyCom != null && (IsInvincible || attackOnHead))
                {
                    enemyCom.GetPoint();
                    enemyCom.OnKilled();
                    GameManager.Game.KillFeet++;

                    if (IsInvincible == true && invincibleType == true)
                    {
                        ShieldOn();
                    }

                    if (attackOnHead == true)
                    {
                        cameraShake.shake = 0.1f;
                    }
                }
                else
                {
                    if (IsInvincible == false)
                    {
                        OnLifeLost();
                    }
                }
            }

            // Reported for every enemy-layer contact, whatever its outcome.
            MissionManager.instance.MissionProgress();
        }
        else
        {
            // While the continue animation plays, touching ground fires the Jump trigger.
            if(anim.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.HeroContinue"))
            {
                if(coll.gameObject.layer == groundLayer)
                {
                    anim.SetTrigger("Jump");
                }
            }
        }
    }

    void StartEnding()
    {
        continuePos = this.transform.position;

        ending.SetActive(true);
    }

    /// <summary>
    /// For example, lives 0 becomes -1 and the player dies; lives 2 becomes 1, heart 1 is removed,
    /// the player is pushed back 0.3 units and blinks for 1 second.
    /// </summary>
    void OnLifeLost()
    {
        lives--;

        if (lives < 0)
        {
            OnPlayerDeath();
        }
        else
        {
            hudController.RemoveHeart(lives);

            this.transform.position += new Vector3(-0.3f, 0f, 0f);
            anim.SetTrigger("Damaged");
            SoundManager.PlaySfx(hurtSfx);

            invincibilityTimer = 1.0f;
        }
    }

    void OnPlayerDeath()
    {
        if (deathParticles != null)
        {
            GameObject effect = Instantiate(deathParticles, this.transform.position, this.transform.rotation);
            Destroy(effect, 1f);
        }

        if (isDead == false)
        {
			CleanPoo();
			DetoxPlayer();

			isDead = true;
            // Stops the runTime ramp; currentSpeed is zeroed just below.
            timeGoes = 0;
            anim.SetBool("Dead", isDead);

			isGrounded = false;
			currentSpeed = 0f;

			// Kinematic removes the body from physics, and the trigger collider means contacts now
			// reach OnTriggerEnter2D, which returns early because isDead is set.
			GetComponent<Rigidbody2D>().isKinematic = true;
            GetComponent<Collider2D>().isTrigger = true;

            weapon.OffPower();
            weapon.CancelInvoke();

            boss.GetComponent<BossControl>().PlayerDead();

            SoundManager.PlaySfx(deathSfx);

            // Mission
            MissionManager.instance.OnPlayerDeath();

            GameManager.Game.OnPlayerDeath();
        }
    }

    void Jump()
    {
        // The animation trigger fires even in mid-air, but force is only applied when grounded.
        anim.SetTrigger("Jump");

        if (isGrounded)
        {
            SoundManager.PlaySfx(jumpSfx);

            Vector2 velocity = body.velocity;
            // Zeroing the vertical velocity first makes the jump height independent of how fast
            // the player was falling.
            velocity.y = 0;
            body.velocity = velocity;
            body.AddForce(new Vector2(0, jumpForce));

            GameObject jumpEffect = Instantiate(jumpParticles, this.transform.position + new Vector3(0, -0.7f, 0), this.transform.rotation);
            Destroy(jumpEffect, 1f);
        }
    }

    /// <summary>
    /// Unlike Jump, this skips the ground check and uses a fixed 900 force, unaffected by poison.
    /// </summary>
    public void JumpOnTram()
    {
        anim.SetTrigger("Jump");
        
        SoundManager.PlaySfx(jumpSfx);

        Vector2 velocity = body.velocity;
        velocity.y = 0;
        body.velocity = velocity;
        body.AddForce(new Vector2(0, 900f));

        GameObject jumpEffect = Instantiate(jumpParticles, this.transform.position + new Vector3(0, -0.7f, 0), this.transform.rotation);
        Destroy(jumpEffect, 1f);
    }

    void Shoot()
    {
        if (weapon != null)
        {
            // pooHeight is 0.14 normally and modifyPooHeight while poisoned.
            weapon.Fire(pooHeight);

			// play an attack animation
			anim.SetTrigger("Attack");
        }
    }

    void HandleInput()
    {
        if (endingOn == true)
        {
            return;
        }

        GameObject selectedObject = EventSystem.current.currentSelectedGameObject;

        // While a UI element is selected, taps and key presses go to the UI instead of making the
        // player jump or shoot.
        if (selectedObject != null)
        {
            return;
        }

		if (Application.isMobilePlatform)
		{
			for (var i = 0; i < Input.touchCount; ++i)
			{
				Touch touch = Input.GetTouch(i);
				if (touch.phase == TouchPhase.Began)
				{
					// Each new touch is handled separately: the right half of the screen shoots
					// and the left half jumps, and without a weapon every tap jumps.
					bool isRight = touch.position.x > 0.5f * Screen.width;
                    if (isRight && weapon != null)
                    {
                        Shoot();
                        touchRight.ShowUp();
					} 
					else 
					{
						Jump();
                        touchLeft.ShowUp();
					}
				}
			}
		} 
		else 
		{
			if (Input.GetButtonDown("Jump"))
			{
				Jump();
                touchLeft.ShowUp();
            }
			
			if (Input.GetButtonDown("Fire1"))
			{
				Shoot();
                touchRight.ShowUp();
            }
		}
	}

    public void InvincibleByCape()
    {
        // Cancelling first lets a new cape restart the full duration rather than end with the old
        // timer.
        CancelInvoke("UnwearCape");

        invincibilityTimer = invincibleTimer;
        invincibleType = true;
        capeWear.enabled = true;
        sprite.enabled = true;
        Invoke("UnwearCape", invincibilityTimer);
        PlayerAlarmOn();
    }

    void UnwearCape()
    {
        PlayerAlarmOn();
        capeWear.enabled = false;
        sprite.enabled = true;
        invincibleType = false;
        SoundManager.PlaySfx(alarmFinish);
    }

    void Update()
    {
        runTime += (Time.deltaTime * timeGoes);
        // With the default values, x = clamp01((runTime - 20) / 100); at runTime 70, x is 0.5 and
        // speed is 9, halfway from 6 to 12. The Max guards against division by zero.
        float x = Mathf.Clamp01((runTime - delayBeforeSpeedIncreases) / Mathf.Max(0.01f, timeToReachMaxSpeed));
        currentSpeed = Mathf.Lerp(runSpeed, runSpeedMax, x);

        if (GameManager.Game.IsPaused || isDead)
        {
            currentSpeed = 0f;
            return;
        }

        if (invincibilityTimer > 0)
        {
            invincibilityTimer -= Time.deltaTime;
            if(invincibleType == false)
            {
                // After a hit, the sprite blinks with cos(timer * 30), a cycle of about 0.21 s.
                sprite.enabled = Mathf.Cos(invincibilityTimer * 30) > 0f;
            }
            else
            {
                // With the cape, only the last 1.5 s blink, and the cape is forced visible below
                // 0.05 s.
                if(invincibilityTimer < 1.5f)
                {
                    if (invincibilityTimer > 0.05f)
                    {
                        capeWear.enabled = Mathf.Cos(invincibilityTimer * 30) > 0f;
                    }
                    else
                    {
                        capeWear.enabled = true;
                    }
                }
            }
        }
        
        HandleInput();

        if (IsPlayerOffscreen())
        {
            this.transform.position += new Vector3(0f, -2f, 0f);
            OnPlayerDeath();
        }
        else
        {
            var targetPosition = new Vector3(continuePos.x, this.transform.position.y, this.transform.position.z);
            // Each frame closes 2% of the x gap with the default returnSpeed, so a gap of 1 unit
            // shrinks by 0.02 units that frame.
            this.transform.position = Vector3.Lerp(this.transform.position, targetPosition, returnSpeed);
        }
    }

    void FixedUpdate()
    {
        if (GameManager.Game.IsPaused || isDead)
        {
            return;
        }

        // Ground contact is sampled every physics step and passed to the animator; gravity is
        // applied as a constant downward force.
        isGrounded = collider2d.IsTouchingLayers(groundMask);

        Vector2 gravityVector = -gravity * Vector2.up;
        body.AddForce(gravityVector);

        anim.SetBool("IsGrounded", isGrounded);
    }
}
