/*
 * A Mission that counts GameManager.Game.FoodCollect toward targetGoal. Only while onGoing,
 * MissionProgress sets missionBar's Slider to the collected fraction, and at 1 it triggers
 * ShowCompleteEffect, which ends onGoing.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectFoodMission : Mission
{
	public override string MissionTitle
	{
		get { return string.Format("Get {0} Foods", targetGoal); }
	}

	public override bool IsCompleted
	{
		get { return GameManager.Game.FoodCollect >= targetGoal; }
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
			// For example, 3 foods of 4 gives 0.75.
			gotOn = (float)GameManager.Game.FoodCollect / (float)targetGoal;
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
