/*
 * On Start and on every OnEnable, picks the sprite from LevelManager.bgStep: 1 gives BG1, 2 to 4
 * give BG2, 5 to 7 give BG3, and other values keep the current sprite. Objects already visible
 * change only when they are re-enabled.
 */
using UnityEngine;

/// <summary>
/// Metting level logics
/// </summary>

public class SetBG : MonoBehaviour {

	public GameObject levelManager;
	public Sprite BG1;
	public Sprite BG2;
	public Sprite BG3;
	private SpriteRenderer spriteRenderer;

	private void SetBGType () {
		var bgstep = levelManager.GetComponent<LevelManager> ().bgStep;
		if (bgstep == 1) {
			GetComponent<SpriteRenderer> ().sprite = BG1;
		} else if (bgstep == 2 || bgstep == 3 || bgstep == 4) {
			GetComponent<SpriteRenderer> ().sprite = BG2;
		} else if (bgstep == 5 || bgstep == 6 || bgstep == 7) {
			GetComponent<SpriteRenderer> ().sprite = BG3;
		} 
	}

	void Start()
	{
		SetBGType ();
	}

	void OnEnable()
	{
		SetBGType ();
	}
}
