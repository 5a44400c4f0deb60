/*
 * Each frame advances this object's Slider by fillSpeed. Past 0.5 it fades image and, once,
 * activates completeCheck and animates the menu in. At 1 it rewinds to 0.3, restores the alpha and
 * deactivates itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class CompleteMission: MonoBehaviour
{
	private Slider slider;
	public Image image;
	public GameObject completeCheck;

	public MenuFactor menuFactor;

	public float fillSpeed = 0.02f;

	void ShowMenu(SimpleTween.Callback callback = null)
	{
		menuFactor.AnimateIn(callback);
	}

	void OnEnable()
	{
		this.slider = GetComponent<Slider>();
	}

	void Update () 
	{
		slider.value += fillSpeed;

		if(slider.value >= 0.5) {
			var tempColor = image.color;
			tempColor.a -= fillSpeed * 1.9f;
			image.color = tempColor;
			if(!completeCheck.activeSelf) {
				completeCheck.SetActive(true);
				ShowMenu ();
			}
		}

		// With fillSpeed 0.02, going from 0.3 to 1 takes 35 frames.
		if (slider.value >= 1) {
			// Initialize value for next missioni
			slider.value = 0.3f;
			var tempColor = image.color;
			tempColor.a = 1f;
			image.color = tempColor;
			gameObject.SetActive(false);
		}
	}
}
