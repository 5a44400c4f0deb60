/*
 * Central game controller, reached through the static Game field. It moves the game between title,
 * play, pause and finish: StartGame resets the counters and the level, StartPlay fades in and
 * unpauses, OnPlayerDeath or OnBossKill end the run, and the finish screen moves the collected
 * coins into the wallet in steps. Menus change through MenuScreen with callbacks, so many state
 * changes happen only after a screen transition ends. The Escape key is routed by the current
 * screen's sceneID, and IsPaused also drives Time.timeScale.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
	#region singleton
	/// <summary>
	/// Set by the first GameManager to run Awake; other scripts reach the game through it.
	/// </summary>
	public static GameManager Game;
	private PlayerControl player;
	private LevelManager levelManager;
	#endregion
	
	//public var
	public MenuScreen startMenu;
	public MenuScreen menuButtons;
	public MenuScreen introScreen;
	public MenuScreen pauseMenu;
	public MenuScreen finishMenu;
	public MenuScreen infoScreen;
	public MenuScreen itemShop;
	public MenuScreen Welcome;
	public MenuScreen fader;
	public MenuFactor hudCoin;
	public MenuFactor plusCoin;
	public HUDController HUD;
	public ControlsHelp controlsHelp;
	public CameraShake cameraShake;
	public GameObject endingScene;
	public GameObject continueButton;
	public GameObject hallOfFameButton;
	public GameObject gameOver;
	public GameObject gameClear;
	public GameObject getCoinAni;
	public GameObject coinTransferCompleted;
	public ShopArrange shopArrange;
	public Ranking ranking;
	public Text coinsText;
	public Text coinsFinal;
	public AudioClip introMusic;
	public AudioClip gameMusic;
	public AudioClip buttonPress;
	public AudioClip fillSfx;
	public AudioClip scream;
	public AudioClip collect;
	public ParallaxLayer mainLayer, bGLayer, foreLayer;
	
	//private var
	int bestScore;
	int getScore;
	int totalScore;
	int totalDistance;
	int killEnemy;
	int killFeet;
	int foodCollect;
	int coinCollect;
	int coinForWallet;
	int missionScore;
	/// <summary>
	/// Distance at the last continue. OnPlayerDeath subtracts it so that a continued run does not
	/// count the distance covered before it.
	/// </summary>
	int startingPoint;
	/// <summary>
	/// Both start true, so pause and app-suspend handling do nothing until the fade callback in
	/// StartPlay clears them.
	/// </summary>
	bool isPaused = true;
	bool isGameOver = true;
	/// <summary>
	/// Set to 1 when a pause came from Escape. ByESC reads it to decide whether the next Escape
	/// leaves for the title screen.
	/// </summary>
	int pauseByESC;
	static SimpleTween.Callback kp;
	
	//properties
	public int BestScore
	{
		get{return bestScore;}
		set{bestScore = value;}
	}
	
	public int CurrentDistance
	{
		get{return (int)levelManager.TotalDistance;}
	}
	
	public int GetScore
	{
		get{return getScore;}
		set{getScore = value;
		}
	}
	
	public int TotalScore
	{
		get{return totalScore;}
	}
	
	public int MissionScore
	{
		get{return missionScore;}
		set{missionScore = value;
		}
	}
	
	public int KillEnemy
	{
		get{return killEnemy;}
		set{killEnemy = value;
		}
	}
	
	public int KillFeet
	{
		get{return killFeet;}
		set{killFeet = value;
		}
	}
	
	public int CoinCollect
	{
		get{return coinCollect;}
		set{coinCollect = value;
			coinsText.text = coinCollect.ToString();
		}
	}

	public int CoinForWallet
	{
		get{return coinForWallet;}
		set{coinForWallet = value;
		}
	}

	public void CoinCollectAnim()
	{
		hudCoin.AnimateIn(null);
	}
	
	public int FoodCollect
	{
		get{return foodCollect;}
		set{foodCollect = value;}
	}
	
	public PlayerControl Player
	{
		get{return player;}
	}
	
	void Awake()
	{
		Application.targetFrameRate = 60;
		// A second instance logs the error and returns without taking over Game, but it stays in
		// the scene.
		if (Game != null)
		{
			Debug.LogError("More than one GameManager found in the scene");
			return;
		}
		Game = this;
		ranking = GetComponent<Ranking>();
	}

	void Start()
	{
		player = FindObjectOfType<PlayerControl>();
		levelManager = FindObjectOfType<LevelManager>();
		bestScore = MissionManager.instance.GetBestScore();
		if(startMenu != null) startMenu.gameObject.SetActive(false);
		if(introScreen != null) introScreen.gameObject.SetActive(false);
		if(pauseMenu != null) pauseMenu.gameObject.SetActive(false);
		if(finishMenu != null) finishMenu.gameObject.SetActive(false);
		if(HUD != null) HUD.gameObject.SetActive(false);
		if(controlsHelp != null) controlsHelp.gameObject.SetActive(false);
		if(fader != null) fader.gameObject.SetActive(true);
		player.gameObject.SetActive(false);
	}
	
	public void RemoveMenu()
	{
		if(menuButtons.enabled) MenuScreen.RemoveScreen(menuButtons, null);
	}

	public void CallMenu()
	{
		SoundManager.PlaySfx(buttonPress);
		MenuScreen.AddScreen(menuButtons, null);
	}
	
	public void ShowWelcome()
	{
		if(Welcome != null)
			MenuScreen.AddScreen(Welcome, null);
	}
	
	public void HideWelcome()
	{
		if(Welcome != null)
		{
			MenuScreen.AddScreen(Welcome, null);
			Destroy(Welcome.gameObject, 1.5f);
		}
	}
	
	public void GoInfo()
	{
		MenuScreen.AddScreen(menuButtons, null);
		SoundManager.PlaySfx(buttonPress);
		MenuScreen.QuickScreen(infoScreen, null);
		PointManager.Point.HideMyBag();
	}
	
	public void HomeFromInfo()
	{
		SoundManager.PlaySfx(buttonPress);
		MenuScreen.ShowScreen(startMenu, null);
		PointManager.Point.CallMyBag();
	}

	public void GoShop()
	{
		MenuScreen.AddScreen(itemShop, null);
		SoundManager.PlaySfx(buttonPress);
	}
	
	public void GoShopPinkoPage()
	{
		MenuScreen.AddScreen(itemShop, null);
		SoundManager.PlaySfx(buttonPress);
		shopArrange.ToPinkoPage();
	}

	public void ExitShop()
	{
		MenuScreen.RemoveScreen(itemShop, new SimpleTween.Callback(KillShop));
		SoundManager.PlaySfx(buttonPress);
	}

	public void KillShop()
	{
		itemShop.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Opens the platform's store page; on other platforms it only plays the sound.
	/// </summary>
	public void MoreApps()
	{
		SoundManager.PlaySfx(buttonPress);
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			Application.OpenURL("itms-apps://itunes.com/apps/lorvotec/");
		}
		else if(Application.platform == RuntimePlatform.Android)
		{
			Application.OpenURL("market://search?q=pub:brinemex Inc.");
		}
	}
	
	public void QuitApp()
	{
		Application.Quit();
	}
	
	public bool IsPaused
	{
		get
		{
			return isPaused;
		}
		set
		{
			isPaused = value;
			// A time scale of 0 also stalls time-scaled Invoke calls, such as the boss attack
			// chain.
			Time.timeScale = (isPaused) ? 0 : 1;
		}
	}

	public void PauseUnpauseGame()
	{
		// Ignored once a run has ended, including after a boss kill sets isGameOver.
		if(!isGameOver)
		{
			SoundManager.PlaySfx(buttonPress);
			if(!IsPaused)
			{
				IsPaused = true;
				cameraShake.StopShake();
				if(pauseMenu != null)
				{
					MenuScreen.ShowScreen(pauseMenu, null);
				}
				SoundManager.PauseMusic(0.5f);
			}
			else
			{
				pauseByESC = 0;
				// Time stays frozen until the screen transition finishes and its callback clears
				// IsPaused.
				MenuScreen.ShowScreen(null, new SimpleTween.Callback(
					() => {
						IsPaused = false;
					}
				));
				SoundManager.UnpauseMusic();
			}
		}
	}
	
	public bool IsGameOver
	{
		get
		{
			return isGameOver;
		}
	}
	
	public void OnPlayerDeath()
	{
		totalDistance = (int)levelManager.TotalDistance;
		// e.g. score 50, distance 1200, mission 100 and no continue give 1350. After a continue at
		// 1200, a death at 1500 with score 20 gives 320 plus missionScore.
		totalScore = getScore + totalDistance + missionScore - startingPoint;
		if(totalScore > bestScore)
		{
			bestScore = totalScore;
			MissionManager.instance.SetBestScore(bestScore);
			ranking.UpdateScore(bestScore);
		}
		
		SoundManager.PauseMusic(0.5f);
		isGameOver = true;
		HUD.DisableHUD();
		ShowFinishScreen();
		gameClear.SetActive(false);
		gameOver.SetActive(true);
		hallOfFameButton.SetActive(false);
		continueButton.SetActive(true);
		// Passes the run's coins to PointManager; the finish screen's PutCoinToWallet callback
		// moves the same amount into MyCoins.
		PointManager.Point.SaveAtFinish(coinForWallet);
	}
	
	public void ShowFinishScreen()
	{
		MenuScreen.ShowScreen(finishMenu, new SimpleTween.Callback(PutCoinToWallet));
		PointManager.Point.CallMyBag();
	}
	
	public void OnBossKill(int bossValue)
	{
		KillEnemy++;
		SoundManager.PlaySfx(scream);
		GetScore += bossValue;
		// Restores the run speeds the boss set to zero and the default scroll. Setting isGameOver
		// below blocks pausing from here on.
		player.runSpeed = 6f;
		player.runSpeedMax = 12f;
		HUD.DisableHUD();
		isGameOver = true;
		SetScroll(1, 0.1f, 2f);
	}
	
	void PutCoinToWallet()
	{
		// When no coins were collected, nothing is transferred or animated.
		if(coinForWallet > 0)
		{
			coinsFinal.text = coinForWallet.ToString();
			InsertCoinToWallet();
			getCoinAni.SetActive(true);
		}
	}
	
	void InsertCoinToWallet()
	{
		SoundManager.PlaySfx(collect);
		// Transfers in steps of 100 above 199, 10 above 19, then 1, 0.05 s apart; 235 goes as 100,
		// then 10 ×12, then 1 ×15.
		if(coinForWallet > 199)
		{
			coinForWallet -= 100;
			PointManager.Point.MyCoins += 100;
			Invoke("InsertCoinToWallet", 0.05f);
		}
		else if(coinForWallet > 19)
		{
			coinForWallet -= 10;
			PointManager.Point.MyCoins += 10;
			Invoke("InsertCoinToWallet", 0.05f);
		}
		else if(coinForWallet > 0)
		{
			coinForWallet -= 1;
			PointManager.Point.MyCoins += 1;
			Invoke("InsertCoinToWallet", 0.05f);
		}
		else
		{
			// The count has reached 0: this hides the counting animation, shows the completion
			// marker for 2 s and plays plusCoin in and then out.
			getCoinAni.SetActive(false);
			coinTransferCompleted.SetActive(true);
			coinForWallet = 0;
			Invoke("InactivateCoinTransferCompleted", 2f);
			PointManager.Point.SetExchangeBtn();
			plusCoin.gameObject.SetActive(true);
			plusCoin.AnimateIn(
				new SimpleTween.Callback(
					() => {
						plusCoin.AnimateOut(
							new SimpleTween.Callback(
								() => {
									plusCoin.gameObject.SetActive(false);
								}
							)
						);
					}
				)
			);
							
		}
	}
	
	void InactivateCoinTransferCompleted()
	{
		coinTransferCompleted.SetActive(false);
	}

	public void ShowTitleScreen()
	{
		SoundManager.PlaySfx(buttonPress);
		ShowHomeScreen();
		if(!PointManager.Point.DataLoaded)
		{
			PointManager.Point.LoadPlayerInfo();
		}
		PointManager.Point.CallMyBag();
	}
	
	public void ShowHomeScreen()
	{
		if(HUD.isActiveAndEnabled)
		{
			HUD.DisableHUD();
		}
		// The level reset, hiding and music all wait for the fader's callback.
		MenuScreen.ShowScreen(fader, new SimpleTween.Callback(
			() => {
				levelManager.Restart();
				levelManager.gameObject.SetActive(false);
				player.gameObject.SetActive(false);
				Destroy(GameObject.FindWithTag("DestroyAtHome"));
				// isPaused stays true on the title screen, and the inner callback sets the time
				// scale back to 1 without clearing it.
				IsPaused = true;
				SoundManager.PlayMusic(introMusic);
				MenuScreen.ShowScreen(startMenu, new SimpleTween.Callback(
					()		=> {
						Time.timeScale = 1;
					}
				));
			}
		));
		
	}
	
	public void ResetGameStatus()
	{
		levelManager.gameObject.SetActive(true);
		levelManager.Restart();
		SetScroll(1f, 0.1f, 2f);
		SwitchOnRun(1);
		player.runTime = 0;
		player.Restart();
		getScore = 0;
		totalScore = 0;
		startingPoint = 0;
		// Goes through the property so the coin text is reset as well.
		CoinCollect = 0;
		CoinForWallet = 0;
		KillEnemy = 0;
		KillFeet = 0;
		FoodCollect = 0;
		PointManager.Point.ContinueCounter = 0;
		MissionManager.instance.OnGameStart();
		SoundManager.PlayMusic(gameMusic);
	}

	public void StartGame()
	{
		RemoveMenu();
		ResetGameStatus();
		StartPlay(false);
	}

	public void ContinueGame()
	{
		levelManager.gameObject.SetActive(true);
		// Captures the distance reached so far, which OnPlayerDeath subtracts.
		startingPoint = (int)levelManager.TotalDistance;
		getScore = 0;
		player.Continue();
		StartPlay(true);
		MissionManager.instance.CurrentMission.OnGoingOn();
	}
	
	public void StartPlay(bool continued)
	{
		SoundManager.PlaySfx(buttonPress);
		endingScene.SetActive(false);
		MenuScreen.ShowScreen(fader, new SimpleTween.Callback(
			() => {
					IsPaused = false;
					isGameOver = false;
					SoundManager.UnpauseMusic();
					// The intro screen appears only for a new game, not after a continue.
					if(introScreen != null && continued == false)
					{
						MenuScreen.ShowScreen(introScreen, new SimpleTween.Callback(
							() => {
								MenuScreen.ShowScreen();
							}
						));
					}
					else
					{
						MenuScreen.ShowScreen();
					}
					if(controlsHelp != null)
					{
						controlsHelp.ShowHelp(new SimpleTween.Callback(
							() => {
								controlsHelp.HideHelp();
							}
						));
					}
					HUD.EnableHUD();
			}
		));
		
		// These run at once, before the fader callback above.
		PointManager.Point.HideMyBag();
		menuButtons.gameObject.SetActive(false);
		PointManager.Point.StartGame();
	}
	
	/// <summary>
	/// Arguments go to the main, background and foreground layers, in that order.
	/// </summary>
	public void SetScroll(float s1, float s2, float s3)
	{
		mainLayer.parallaxSpeed = s1;
		bGLayer.parallaxSpeed = s2;
		foreLayer.parallaxSpeed = s3;
	}
	
	public void SwitchOnRun(int val)
	{
		// Set to 1 after a reset and to 0 while a boss holds the player.
		levelManager.onRun = val;
	}
	
	void Update()
	{
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			ShiftScreen();
		}
	}
	
	void ShiftScreen()
	{
		int scene;
		// No current screen counts as 0 and falls to the default branch, which toggles pause.
		if(MenuScreen.currentScreen == null)
		{
			scene = 0;
		}
		else
		{
			scene = MenuScreen.currentScreen.sceneID;
		}
		
		switch(scene)
		{
			case 1:
				Application.Quit();
				break;
			case 2:
				CallMenu();
				break;
			case 3:
				HomeFromInfo();
				break;
			case 4:
				pauseByESC = 1;
				PauseUnpauseGame();
				break;
			case 5:
				ByESC();
				break;
			case 6:
				FinishByESC();
				break;
			case 7:
				ExitShop();
				break;
			case 8:
				ShowHomeScreen();
				break;
			default:
				pauseByESC = 1;
				PauseUnpauseGame();
				break;
		}
	}
	
	void ByESC()
	{
		if(isPaused)
		{
			// If the pause came from Escape, a second Escape leaves for the title; if it came from
			// the button, the flag is 0 and Escape just resumes. The flag is cleared in both
			// cases.
			if(pauseByESC > 0)
			{
				ShowTitleScreen();
			}
			else
			{
				PauseUnpauseGame();
			}
			pauseByESC = 0;
		}
		else
		{
			pauseByESC = 1;
			PauseUnpauseGame();
		}
	}
	
	void FinishByESC()
	{
		// After a run ends, Escape goes to the title; during play it behaves like ByESC.
		if(isGameOver)
		{
			ShowTitleScreen();
		}
		else
		{
			ByESC();
		}
	}
	
	void OnApplicationPause(bool hardPause)
	{
		// Mirrors the pause branch of PauseUnpauseGame, without the button sound, and only when a
		// run is active and not already paused.
		if(hardPause && !isGameOver && !IsPaused)
		{
			IsPaused = true;
			cameraShake.StopShake();
			if(pauseMenu != null)
			{
				MenuScreen.ShowScreen(pauseMenu, null);
			}
			SoundManager.PauseMusic(0.5f);
		}
	}
}
