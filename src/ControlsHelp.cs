/*
 * Wraps MenuScreen's show and hide; a hide with no callback gets an empty one.
 */
using UnityEngine;

public class ControlsHelp : MenuScreen
{
	public void ShowHelp(SimpleTween.Callback callback = null)
	{
		ShowMenu(callback);
	}
	
	public void HideHelp(SimpleTween.Callback callback = null)
	{
		HideMenu(callback ?? Hidden);
	}
	
	void Hidden()
	{
	}

}
