using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base for a mission that shows a progress bar and reports an achievement on completion.
/// </summary>
public abstract class Mission : MonoBehaviour
{
	public int targetGoal;
	public int completeScore;
	public int failScore;
	public abstract string MissionTitle { get; }
	public abstract bool IsCompleted { get; }
	public abstract int CompleteScore { get; }
	public abstract int FailScore { get; }
	public string achieveID;

	public bool onGoing = false;

	public GameObject missionBar;

	public abstract bool OnGoing{ set; }

	public float gotOn = 0.0f;

	public GameObject completeEffect;
	public GameObject missionIcon;

	public abstract void MissionProgress ();

	private AudioClip fillSfx;

	void Start () {
		fillSfx = GameManager.Game.fillSfx;
	}
	public void ShowCompleteEffect () {
		completeEffect.SetActive(true);
		onGoing = false;
		SoundManager.PlaySfx(fillSfx);
		UpdateAchievement ();
	}
	public void UpdateAchievement () {
		// An empty but non-null achieveID is still passed on.
		if (achieveID != null) {
			GameManager.Game.ranking.UpdateAchievement (achieveID);
		}
	}
	public void ResetMission () {
		OnGoing = false; // First set to false : In manager, game's start set to set first mission -> also check onGoing setting
		gotOn = 0.0f;
		missionBar.GetComponent<Slider>().value = 0.0f;
	}

	public void OnGoingOn () {
		// Set onGoing for fill slider. Before completed, just increase
		if (gotOn < 1.0f) {
			OnGoing = true;
		} else {
			OnGoing = false;
		}
	}
}
