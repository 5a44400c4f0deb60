/*
 * A Mission measured by GameManager.Game.KillEnemy over targetGoal. While onGoing, MissionProgress
 * puts that fraction on missionBar's Slider and, on reaching 1, calls ShowCompleteEffect, which
 * turns onGoing off.
 */
using UnityEngine;
using UnityEngine.UI;

public class KillEnemiesMission : Mission
{
	public override string MissionTitle
	{
		get { return string.Format("Kill {0} Enemies", targetGoal); }
	}

	public override bool IsCompleted
	{
		get { return GameManager.Game.KillEnemy >= targetGoal; }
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
			// For example, 2 kills of 5 shows 0.4.
			gotOn = (float)GameManager.Game.KillEnemy  / (float)targetGoal;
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
