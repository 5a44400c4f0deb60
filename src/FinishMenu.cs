/*
 * Fills the finish screen after the base class starts showing it. It sets the mission title with a
 * tick or cross for completion, run figures from GameManager and the continue cost from
 * PointManager. Each text field is optional and is skipped when unassigned.
 */
using UnityEngine;
using UnityEngine.UI;														// Allows us to use UI.

public class FinishMenu : MenuScreen
{
	public Text missionText;
    public GameObject missionTick;
    public GameObject missionCross;
    public GameObject iconNew;

    public Text missionScore;
	public Text distance;
	public Text getScore;
	public Text totalScore;
	public Text bestScore;
	public Text getCoins;
    public Text continueCost;



	protected override void ShowMenu(SimpleTween.Callback callback)
	{
		base.ShowMenu(callback);

        // Read once, so the tick and the cross always show opposite states.
        bool TickCheck = MissionManager.instance.CurrentMission.IsCompleted;

		if(missionText!=null) 
        {
			missionText.text = MissionManager.instance.CurrentMission.MissionTitle;
		}

        if(missionTick!=null) 
        {
            missionTick.SetActive(
                TickCheck);
        }

        if(missionCross!=null) 
        {
            missionCross.SetActive(
                !TickCheck);
        }

        // Both scores are read before the labels are updated, so the same values feed the labels
        // and the record check.
        int TotalScore = GameManager.Game.TotalScore;       // Gets the current players Total from the GameManager class
        int BestScore = GameManager.Game.BestScore;         // Gets the current players Best from the GameManager class

        if(missionScore!=null) {
            missionScore.text = GameManager.Game.MissionScore.ToString();
        }

		if(distance!=null) {
			distance.text = GameManager.Game.CurrentDistance.ToString() + "m";
		}

		if(getScore!=null) {
			getScore.text = GameManager.Game.GetScore.ToString();
		}

		if(totalScore!=null) {
            totalScore.text = TotalScore.ToString();
		}

		if(bestScore!=null) {
            bestScore.text = BestScore.ToString();
		}

		if(getCoins!=null) {
			getCoins.text = GameManager.Game.CoinCollect.ToString();
		}

		if(continueCost!=null) {
			continueCost.text = PointManager.Point.ContinueCost.ToString();
		}

        // The new-record icon shows when the total reaches or passes the best: total 500 with best
        // 500 shows it, and total 400 with best 500 hides it.
        if (TotalScore < BestScore)
        {
            iconNew.SetActive(false);
        }
        else
            iconNew.SetActive(true);
	}
}
