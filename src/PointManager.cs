using System;
using UnityEngine;
using UnityEngine.UI;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;

/// <summary>
/// Scene singleton holding the wallet (coins, pinko, trampolines) and the bag that shows it, and
/// keeping this player's PlayerInfoEntity in DynamoDB.
/// </summary>
public class PointManager : MonoBehaviour
{
	#region singleton
	public static PointManager Point;
	#endregion

	//public var
	public MenuFactor bag;
	public Text coinsText;
	public Text pinkoText;
	public Text trampolineText;
	public GameObject exchangeBtn;
	public GameObject itemSlot;
	public GameObject pinkoParticle;
	public GameObject trampolinePurchaseParticle;
	// The welcome gift a player gets once, on the first load that finds no gift given yet.
	public int giftPinko = 1000;
	public int giftTrampoline = 1;
	// Address of the DynamoDB service; the scene fills it from the DYNAMODB_URL environment
	// variable. Credentials and region come from the AWS_* environment variables.
	public string serviceURL;
	// The continue button on the finish screen, whose count ContinueCounter is.
	public ContinueByAds continueByAds;
	// The finish screen shows the cost.
	public int ContinueCost;

	//private var
	int myCoins;
	int myPinko;
	int myTrampoline;
	bool dataLoaded;
	bool getWelcomeGift;

	//properties
	public int MyCoins
	{
		get{return myCoins;}
		set{myCoins = value;
			if(coinsText != null) coinsText.text = myCoins.ToString();
		}
	}

	public int MyPinko
	{
		get{return myPinko;}
		set{myPinko = value;
			if(pinkoText != null) pinkoText.text = myPinko.ToString();
		}
	}

	public int MyTrampoline
	{
		get{return myTrampoline;}
		set{myTrampoline = value;
			if(trampolineText != null) trampolineText.text = myTrampoline.ToString();
		}
	}

	/// <summary>
	/// The continues used in this run: ResetGameStatus zeroes it each run, which brings the
	/// continue button back.
	/// </summary>
	public int ContinueCounter
	{
		get{return continueByAds.continueCount;}
		set{continueByAds.continueCount = value;
			continueByAds.ActivateButton();
		}
	}

	/// <summary>
	/// True once a load has succeeded; until then ShowTitleScreen tries again and saves are
	/// skipped, so an unknown wallet never overwrites the stored one.
	/// </summary>
	public bool DataLoaded
	{
		get{return dataLoaded;}
	}

	void Awake()
	{
		Point = this;
	}

	/// <summary>
	/// Loads this device's record and fills the wallet. A player with no record, or whose gift is
	/// not given yet, gets the welcome gift, which is saved at once. The call blocks until the
	/// service answers; a failure is logged and leaves DataLoaded false.
	/// </summary>
	public void LoadPlayerInfo()
	{
		string userID = SystemInfo.deviceUniqueIdentifier;
		PlayerInfoEntity info;
		try
		{
			using(AmazonDynamoDBClient client = CreateClient())
			using(IDynamoDBContext context = CreateContext(client))
			{
				info = context.LoadAsync<PlayerInfoEntity>(userID).GetAwaiter().GetResult();
			}
		}
		catch(Exception e)
		{
			Debug.LogError("Could not load the player info: " + e.Message);
			return;
		}

		// LoadAsync returns null when the table has no record for this user.
		if(info == null)
		{
			info = new PlayerInfoEntity();
		}
		MyCoins = info.Coins;
		MyPinko = info.Pinko;
		MyTrampoline = info.Trampoline;
		getWelcomeGift = info.GetWelcomeGift;
		dataLoaded = true;
		// The best score and tutorial level are the higher of the record's and this device's.
		if(info.BestScore > GameManager.Game.BestScore)
		{
			GameManager.Game.BestScore = info.BestScore;
			MissionManager.instance.SetBestScore(info.BestScore);
		}
		if(info.OnTutorialMission > MissionManager.instance.missionMin)
		{
			MissionManager.instance.missionMin = info.OnTutorialMission;
			PlayerPrefs.SetInt("missionMin", info.OnTutorialMission);
		}

		if(!getWelcomeGift)
		{
			MyPinko += giftPinko;
			MyTrampoline += giftTrampoline;
			getWelcomeGift = true;
			SavePlayerInfo();
			// Shown over the title screen, once the fade into it has finished.
			Invoke("ShowWelcome", 1f);
		}
	}

	/// <summary>
	/// The welcome toggles over the title screen, so it waits for a player still there.
	/// </summary>
	void ShowWelcome()
	{
		if(MenuScreen.currentScreen == GameManager.Game.startMenu)
			GameManager.Game.ShowWelcome();
	}

	public void SavePlayerInfo()
	{
		SaveRecord(MyCoins);
	}

	/// <summary>
	/// Saves with the run's coins already counted in, since the finish screen moves them into the
	/// wallet only after this call.
	/// </summary>
	public void SaveAtFinish(int coins)
	{
		SaveRecord(MyCoins + coins);
	}

	void SaveRecord(int coins)
	{
		if(!dataLoaded)
		{
			Debug.Log("Player info not loaded yet; not saved");
			return;
		}
		PlayerInfoEntity info = new PlayerInfoEntity();
		info.UserID = SystemInfo.deviceUniqueIdentifier;
		info.Coins = coins;
		info.Pinko = MyPinko;
		info.Trampoline = MyTrampoline;
		info.BestScore = GameManager.Game.BestScore;
		info.OnTutorialMission = MissionManager.instance.missionMin;
		info.GetWelcomeGift = getWelcomeGift;
		try
		{
			using(AmazonDynamoDBClient client = CreateClient())
			using(IDynamoDBContext context = CreateContext(client))
			{
				context.SaveAsync(info).GetAwaiter().GetResult();
			}
		}
		catch(Exception e)
		{
			Debug.LogError("Could not save the player info: " + e.Message);
		}
	}

	/// <summary>
	/// No retries and a short timeout, so a stopped service fails within a few seconds instead of
	/// stalling the frame.
	/// </summary>
	AmazonDynamoDBClient CreateClient()
	{
		AmazonDynamoDBConfig config = new AmazonDynamoDBConfig();
		config.ServiceURL = serviceURL;
		config.MaxErrorRetry = 0;
		config.Timeout = TimeSpan.FromSeconds(3);
		return new AmazonDynamoDBClient(config);
	}

	/// <summary>
	/// PlayerInfoEntity's attributes give the table name and key, so the context skips the
	/// DescribeTable call.
	/// </summary>
	IDynamoDBContext CreateContext(IAmazonDynamoDB client)
	{
		return new DynamoDBContextBuilder()
			.WithDynamoDBClient(() => client)
			.ConfigureContext(c => c.DisableFetchingTableMetadata = true)
			.Build();
	}

	public void CallMyBag()
	{
		if(bag == null) return;
		bag.gameObject.SetActive(true);
		bag.AnimateIn(null);
	}

	public void HideMyBag()
	{
		if(bag == null) return;
		bag.AnimateOut(() => bag.gameObject.SetActive(false));
	}

	/// <summary>
	/// The exchange button shows only while there are coins to exchange.
	/// </summary>
	public void SetExchangeBtn()
	{
		if(exchangeBtn != null) exchangeBtn.SetActive(MyCoins > 0);
	}

	/// <summary>
	/// At a run's start the item slot shows only while the player has a trampoline to use.
	/// </summary>
	public void StartGame()
	{
		if(itemSlot != null) itemSlot.SetActive(MyTrampoline > 0);
	}

	public void ActivatePinkoParticle()
	{
		if(pinkoParticle != null) pinkoParticle.SetActive(true);
	}

	public void ActivateTrampolinePurchaseParticle()
	{
		if(trampolinePurchaseParticle != null) trampolinePurchaseParticle.SetActive(true);
	}
}
