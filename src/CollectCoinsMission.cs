/*
 * A Mission that tracks GameManager.Game.CoinCollect against targetGoal. While onGoing,
 * MissionProgress writes the ratio to missionBar's Slider, and at 1 or above it calls
 * ShowCompleteEffect, which clears onGoing so the effect fires once.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectCoinsMission : Mission
{
	public override string MissionTitle
	{
		get { return string.Format("Collect {0} Coins", targetGoal); }
	}

	public override bool IsCompleted
	{
		get { return GameManager.Game.CoinCollect >= targetGoal; }
	}

	public override int CompleteScore
	{
		get { return completeScore; }
	}

	public override int FailScore
	{
		get { return failScore; }
	}

	public override void MissionProgress() {
		if (onGoing) {
			// For example, 15 coins of 20 gives 0.75.
			gotOn = (float)GameManager.Game.CoinCollect / (float)targetGoal;
			missionBar.GetComponent<Slider>().value = gotOn;
			if (gotOn >= 1) {
				ShowCompleteEffect ();
			}
		}
	}
	public override bool OnGoing
	{
		set { onGoing = value; } 
	}

}
