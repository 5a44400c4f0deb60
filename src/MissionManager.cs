/*
 * Chooses and tracks the player's current mission among the child Mission components. missionMin,
 * stored in PlayerPrefs, walks through indices 0 to 4, one per completed run, and then missions
 * are picked randomly from 5 to 18, avoiding the last game's index. instance exposes the
 * last-awakened manager. The class also wraps PlayerPrefs keys for continues and best score.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

/// <summary>
/// Manages the missions.
/// </summary>
public class MissionManager : MonoBehaviour
{
	public static MissionManager instance;
	// All the possibile missions
	private Mission[] missions;
	// Current mission the player must complete
	public int currentMission;
	public GameObject checkComplete;
	public int exMission;
	public int missionMin;
	void Awake()
	{
		instance = this;
		GetMissionList ();
		// The ResetMissionData key marks the first launch; later launches reload missionMin.
		if (!PlayerPrefs.HasKey ("ResetMissionData")) {
			ResetMissionData ();
		} else {
			missionMin = PlayerPrefs.GetInt ("missionMin", 0);
		}
	}

	void GetMissionList ()
	{
		missions = GetComponentsInChildren<Mission> ();
	}

	public Mission CurrentMission
	{
		get { return missions[currentMission]; }
	}

	public void OnGameStart()
	{
		// Saved before SetMission so the random pick can differ from the previous game's mission.
		exMission = currentMission;
		SetMission();
		// Reset all missions
		for(int i = 0; i < missions.Length; i++)
		{
			missions [i].ResetMission ();
			missions [i].missionIcon.SetActive (false);
		}
		//New mission, should set to 0.0f
		CurrentMission.gotOn = 0.0f;
		// ResetMission has just cleared gotOn, so OnGoingOn turns the chosen mission on.
		CurrentMission.OnGoingOn ();
		checkComplete.SetActive(false);
		CurrentMission.missionIcon.SetActive (true);

	}
	private void SetMission()
	{
		if (missions == null) {
			GetMissionList ();
			SetMission ();
			return;
		}
		if (missionMin < 5) {
			currentMission = missionMin;
		} else {
			// Integer Random.Range excludes 19, so indices 5 to 18 need at least 19 child
			// missions. A repeat of exMission retries recursively.
			currentMission = Random.Range (5, 19);
			if (currentMission == exMission) {
				SetMission ();
			}
		}
	}

	/// <summary>
	/// percent : today, total
	/// get cnt 
	/// </summary>
	public void OnPlayerDeath()
	{
		if (CurrentMission.IsCompleted) 
		{
			GameManager.Game.MissionScore = CurrentMission.CompleteScore;
			// Capped at 5, so completing from 4 moves into random missions for good.
			missionMin = Mathf.Min(missionMin + 1, 5);
			PlayerPrefs.SetInt ("missionMin", missionMin);
		} 
		else 
		{
			GameManager.Game.MissionScore = CurrentMission.FailScore;
		}
		CurrentMission.OnGoing = false;
	}

	public void MissionProgress()
	{
		CurrentMission.MissionProgress ();
	}

	/// <summary>
	/// Continue 처리. 유저에게 유리하도록. 2015.10.16
	/// </summary>
	private string MissionKey()
	{
		return SceneManager.GetActiveScene().name + "CurrentMission";
	}

	public int FirstContinue () {
		return PlayerPrefs.GetInt ("firstContinue", 0);
	}
	public void ConsumeFirstContinue(int continued)
	{
		PlayerPrefs.SetInt ("firstContinue", continued);
	}

	public int GetBestScore() {
		return PlayerPrefs.GetInt ("BestScore", 0);
	}

	public void SetBestScore(int bestScore) {
		PlayerPrefs.SetInt("BestScore" , bestScore);
	}


	private void ResetMissionData () {
		// A missing MissionTraining key counts as 1, which starts from mission 0; a value of 0 or
		// less skips to 5.
		var MissionTraining = PlayerPrefs.GetInt ("MissionTraining", 1) > 0 ? true : false ;
		if (MissionTraining) {
			missionMin = 0;
		} else {
			missionMin = 5;
		}
		PlayerPrefs.SetInt ("ResetMissionData", 1);
		PlayerPrefs.DeleteKey ("MissionTraining");
		PlayerPrefs.SetInt ("missionMin", missionMin);
	}
}
