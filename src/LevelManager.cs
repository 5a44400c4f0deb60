/*
 * Accumulates the run distance from the player's speed and drives a background sequence from it.
 * bgStep advances through 7 stages, and at 800 and at 1800 the BG_Wall is swapped for a fading-in
 * copy and the map sign is shown. Meanwhile every ParallaxLayer scrolls by each frame's distance.
 * Restart rewinds the distance, stages, sprites and layers for a new run.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// parallax layer 가지고 배경 관한 거 여기서 다 하고 있다. BG1이 핵 중요함. 화면 넘어가면 체크해서 만들어준다. onRun 은 달리기 여부 체크이고 bgStep은 다음 배경 조각 체킹용. 
/// </summary>

public class LevelManager : MonoBehaviour {
	private float totalDistance;

	// Different bg setting
	public Sprite backgroundNight;
	// Control changing bg
	public GameObject BG_WallPrefeb;

	// bg setting
	private float BgPoint1 = 800f;
	private float BgPoint2 = 1800f;
	/// <summary>
	/// SetBG reads this when its objects are enabled. Steps 2 and 5 start 150 units before each
	/// wall change, so those objects pick up the next sprite early.
	/// </summary>
	public int bgStep = 1;
	public int onRun = 1;

	private ParallaxLayer[] scenery;

	public float TotalDistance {
		get { return totalDistance; }
	}

	void Awake ()
	{
		// Find the layers
		scenery = GetComponentsInChildren<ParallaxLayer>();
	}

	public MenuScreen mapSign;
	public Text mapText;
	
	public void Restart () {
		totalDistance = 0.0f;
		bgStep = 1;

		// BG Setting
		// For background wall sprite setting
		GameObject bgWall = GameObject.FindGameObjectWithTag ("BG_Wall");
		SpriteRenderer newBg = bgWall.GetComponent<SpriteRenderer>();
		SetBGWall bgSetting = bgWall.GetComponent<SetBGWall>();
		newBg.sprite = bgSetting.BGBlue;

		// For happening background
		GameObject[] bgObjects = GameObject.FindGameObjectsWithTag ("BG1");
		foreach (GameObject bg in bgObjects) 
		{
			SpriteRenderer bgReset = bg.GetComponent<SpriteRenderer>();
			bgReset.sprite = backgroundNight;
		}

		// Reset parallax layers
		for (int i = 0; i < scenery.Length; i++)
		{
			scenery[i].Restart();
		}

		// Destroy any remaining poo shots
		Poo[] poos = FindObjectsOfType<Poo> ();
		for (int i = 0; i < poos.Length; i++) {
			Destroy (poos[i].gameObject);
		}
	}
	void Update ()
	{
		float distance = GameManager.Game.Player.CurrentSpeed * Time.deltaTime;
		// onRun scales only the total, and the layers below still scroll by the unscaled distance.
		// So onRun 0 freezes the background stages but not the scenery.
		totalDistance += distance * onRun;
			// BG Fade Effect
			if (bgStep == 1 && totalDistance > BgPoint1 - 150f) {
				bgStep = 2;
			}
			// Because these are sequential ifs, one frame can pass from step 2 through 3 to 4, so
			// the sign appears in the same frame the wall starts to change.
			if (bgStep == 2 && totalDistance > BgPoint1) {
				bgStep = 3;
				GameObject bgWall = GameObject.FindGameObjectWithTag ("BG_Wall");
				SetBGWall bgSetting = bgWall.GetComponent<SetBGWall>();
				bgSetting.FadeOut ();
				// The new wall is parented here and fades in while SetBGWall fades out the old one
				// and destroys it.
				GameObject newBgWall = Instantiate (BG_WallPrefeb, transform.position, transform.rotation); 
				newBgWall.transform.parent = gameObject.transform;
				SpriteRenderer newBg = newBgWall.GetComponent<SpriteRenderer>();
				SetBGWall newBgSetting = newBgWall.GetComponent<SetBGWall>();
				newBg.sprite = newBgSetting.BGPuple;
				newBgSetting.FadeIn ();
			}
			if (bgStep == 3 && totalDistance > BgPoint1) {

				MenuScreen.ShowScreen (mapSign, () => MenuScreen.ShowScreen(null, null));
				mapText.text = "City";
				bgStep = 4;
			}
			if (bgStep == 4 && totalDistance > BgPoint2 - 150f) {
				bgStep = 5;
			}
			if (bgStep == 5 && totalDistance > BgPoint2) {
				bgStep = 6;
				GameObject bgWall = GameObject.FindGameObjectWithTag ("BG_Wall");
				SetBGWall bgSetting = bgWall.GetComponent<SetBGWall>();
				bgSetting.FadeOut ();
				GameObject newBgWall = Instantiate (BG_WallPrefeb, transform.position, transform.rotation); 
				newBgWall.transform.parent = gameObject.transform;
				SpriteRenderer newBg = newBgWall.GetComponent<SpriteRenderer>();
				SetBGWall newBgSetting = newBgWall.GetComponent<SetBGWall>();
				newBg.sprite = newBgSetting.BGGreen;
				newBgSetting.FadeIn ();
			}
			if (bgStep == 6 && totalDistance > BgPoint2) {
				MenuScreen.ShowScreen (mapSign, () => MenuScreen.ShowScreen(null, null));
				mapText.text = "Home";
				bgStep = 7;
			}
		for (int i = 0; i < scenery.Length; i++)
		{
			scenery[i].ScrollLayer(distance);
		}
	}
}
