/*
 * A Mission that compares GameManager.Game.CurrentDistance with targetGoal and runs
 * MissionProgress from its own Update each frame. While onGoing it updates missionBar's Slider,
 * and at 1 it calls ShowCompleteEffect, which clears onGoing.
 */
using UnityEngine;
using UnityEngine.UI;

public class RunDistanceMission : Mission
{
	
	public override string MissionTitle
	{
		get { return string.Format("Run {0} Meters", targetGoal); }
	}

	public override bool IsCompleted
	{
		get { return GameManager.Game.CurrentDistance >= targetGoal; }
	}

	public override int CompleteScore
	{
		get { return completeScore; }
	}

	public override int FailScore
	{
		get { return failScore; }
	}

	public override void MissionProgress()
	{
		
		if (onGoing) {
			// For example, 250 of 1000 meters gives 0.25.
			gotOn = (float)GameManager.Game.CurrentDistance / (float)targetGoal;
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

	void Update()
	{
		MissionProgress ();
	}
}
