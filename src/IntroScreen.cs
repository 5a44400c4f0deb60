/*
 * Puts the current mission's title into missionText before the base class shows the menu.
 */
using UnityEngine;
using UnityEngine.UI;														// Allows us to use UI.

public class IntroScreen : MenuScreen
{
	public Text missionText;
	protected override void ShowMenu(SimpleTween.Callback callback)
	{
		missionText.text = MissionManager.instance.CurrentMission.MissionTitle;

		base.ShowMenu(callback);
	}
}
