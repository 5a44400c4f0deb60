/*
 * Spawns poo or superpoo below the weapon, at most one per repeatTime seconds, and runs a timed
 * super-poo power. OnPower restarts the timers and switches the shot sound and ability sign. After
 * superTimer, OffPower reverts them while FinishSound plays the alarm. The sign flickers from 1.5
 * seconds before the end.
 */
using UnityEngine;

public class Weapon : MonoBehaviour {

	public AudioClip fireSound;
	public AudioClip superpooSound;
	public AudioClip alarmFinish;
	public GameObject poo;
	public GameObject pooIOS;
	public GameObject superpoo;
	public GameObject superpooIOS;
	public GameObject abilitySign;
	public Sprite signIOS;
	public bool superpooOn = false;
	public float superTimer = 4.0f;
	float repeatTime;
	private bool blinkOn = false;
	private Animator muzzleAnim;
	private float lastShootTime;
	private SpriteRenderer signSpriteRenderer;
	private AudioClip shootSound;

	// Use this for initialization
	void Start () {
		Transform muzzle = transform.FindChild ("Muzzle");
		if (muzzle != null) {
			muzzleAnim = muzzle.GetComponent<Animator> ();
		}
		signSpriteRenderer = abilitySign.GetComponent<SpriteRenderer> ();
	}

	void OnEnable () {
		// CancelInvoke with no name stops every pending Blink, OffPower and FinishSound call, so
		// re-enabling starts unpowered.
		CancelInvoke ();
		OffPower ();
	}
	public void OnPower () {
		// Cancelling first makes a second pickup restart the countdown. With superTimer 4,
		// blinking begins 2.5 s and the power ends 4 s after the latest call.
		CancelInvoke ("Blink");
		CancelInvoke ("OffPower");
		CancelInvoke ("FinishSound");
		PlayerControl player = transform.parent.GetComponent<PlayerControl> ();
		player.CancelInvoke ("PlayerAlarmOn");
		blinkOn = false;
		superpooOn = true;
		shootSound = superpooSound;
		abilitySign.SetActive (true);
		signSpriteRenderer.enabled = true;
		Invoke ("Blink", superTimer - 1.5f);
		Invoke ("OffPower", superTimer);
		Invoke ("FinishSound", superTimer);
		player.PlayerAlarmOn ();
	}
	public void OffPower () {
		PlayerControl player = transform.parent.GetComponent<PlayerControl> ();
		player.PlayerAlarmOn ();
		superpooOn = false;
		shootSound = fireSound;
		abilitySign.SetActive (false);
		blinkOn = false;
	}

	void FinishSound () {		
		SoundManager.PlaySfx (alarmFinish);
	}

	void Blink () {
		blinkOn = true;
	}

	public void Fire (float pooHeight) {
		// Shutter time setting
		if (Time.time - lastShootTime > repeatTime) {
			lastShootTime = Time.time;

			if (muzzleAnim != null) {
				muzzleAnim.SetTrigger ("Fire");
			}

			if (superpooOn) {
				// 초강력 포
				Instantiate (superpoo, 
					transform.position + new Vector3(0, -pooHeight, 0f), 
					Quaternion.identity);
			} else {
				// 기본 포
				Instantiate (poo, 
					transform.position + new Vector3(0, -pooHeight, 0f), 
					Quaternion.identity);
			}

			// Sound
			if (fireSound != null) {
				// shootSound was set either by OffPower in OnEnable or by OnPower.
				SoundManager.PlaySfx (shootSound);	
			}
		}

	}

	// Update is called once per frame
	void Update () {
		if (blinkOn) {
			// The sign is visible while cos(12t) is positive, which gives a cycle of about 0.52 s,
			// on for half of it.
			signSpriteRenderer.enabled = ((Mathf.Cos(Time.time * 12f) > 0f));
		}
	}
}
