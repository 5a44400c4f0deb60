/*
 * Plays the ending sequence when enabled: the sprite and the thank-you sprite fade in together,
 * then the ending movie starts. 4.5 s later, the finish menu shows the cleared state with music
 * while both sprites fade out and the object disables itself. Each fade steps alpha by 0.05 per
 * frame, so its length depends on frame rate.
 */
using UnityEngine;

public class Ending : MonoBehaviour 
{
	private GameObject endingMovie;
	private SpriteRenderer sprite;
	private Color c;
	private Color c1;
	public MenuScreen finishMenu;
	public GameObject continueButton;
    public GameObject hallOfFameButton;
	public GameObject gameOver;
	public GameObject gameClear;
	public SpriteRenderer thankSprite;
	public bool fadeOut;
	public bool fadeAway;
	public AudioClip introMusic;
	private string achieveID = bralelix.SocialFeature.achievement_take_poopoo_home;

	void Start () 
	{
		endingMovie = transform.FindChild("EndingMovie").gameObject;
		sprite = GetComponent<SpriteRenderer>();
	}

	void OnEnable()
	{	
		fadeOut = true;
		fadeAway = false;

        GameManager.Game.ranking.UpdateAchievement(achieveID);
	}

	void ShowGameOver()
	{
		MenuScreen.ShowScreen(finishMenu, null);
		gameClear.SetActive(true);
		gameOver.SetActive(false);
        hallOfFameButton.SetActive(true);
		continueButton.SetActive(false);


		SoundManager.PlayMusic(introMusic);
		fadeAway = true;

		GameManager.Game.Player.endingOn = false;
	}

	void Update ()
	{
		if(fadeOut == true)	//FadeOut시작, Ending이 밝아짐
		{
			c = sprite.color;
			c.a += 0.05f;
			sprite.color = c;

			c1 = thankSprite.color;
			// The thank-you sprite copies the main sprite's alpha, which keeps both fades in step.
			c1.a =  c.a;
			thankSprite.color = c1;

			if(c.a >= 1.0f)	//밝아진 다음 영화 재생
			{
				fadeOut = false;
				endingMovie.SetActive(true);
				Invoke("ShowGameOver", 4.5f);
			}
		}
		
		if(fadeAway == true) //어두워짐
		{
			c = sprite.color;
			c.a -= 0.05f;
			sprite.color = c;

			c1 = thankSprite.color;
			c1.a =  c.a;
			thankSprite.color = c1;

			// Starting from alpha 1, about 18 steps of 0.05 bring it down to 0.1, and then the
			// object is disabled.
			if(c.a <= 0.1f) //endingSprite 끝남
			{
				fadeAway = false;
				gameObject.SetActive(false);
			}
		}
    }
}
