/*
 * A Mission measured by GameManager.Game.KillFeet over targetGoal. MissionProgress runs only while
 * onGoing: it mirrors the fraction on missionBar's Slider and calls ShowCompleteEffect at 1, which
 * clears onGoing.
 */
using UnityEngine;
using UnityEngine.UI;

public class KillWithFeetMission : Mission
{
	public override string MissionTitle
	{
		get { return string.Format("Kill {0} Enemies With Feet", targetGoal); }
	}

	public override bool IsCompleted
	{
		get { return GameManager.Game.KillFeet >= targetGoal; }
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
			// For example, 3 feet kills of 6 gives 0.5.
			gotOn = (float)GameManager.Game.KillFeet  / (float)targetGoal;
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
