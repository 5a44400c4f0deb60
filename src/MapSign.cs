using UnityEngine;
using UnityEngine.UI;														// Allows us to use UI.

public class MapSign : MenuScreen
{
	public Text missionText;
	protected override void ShowMenu(SimpleTween.Callback callback)
	{
		// Adds nothing beyond the base show.
		base.ShowMenu(callback);

	}
}
