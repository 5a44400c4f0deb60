/*
 * Shows the in-game HUD and refreshes its distance and score labels every frame. It also shows or
 * hides heart icons by index: hearts 0 up to the given index stay active, and the heart at that
 * index then animates in or out.
 */
using UnityEngine;
using UnityEngine.UI;														// Allows us to use UI.

public class HUDController : MenuScreen
{
	public GameObject[] hearts;
    public Text distance;
    public Text getScore;

	public void EnableHUD()
	{
        ShowMenu(null);
        // After 0.3 s the third heart animates out, leaving two. After 1 s the HUD is shown again
        // if its show has not finished.
        Invoke("RemoveHeartAtStart", 0.3f);
        Invoke("CheckHUD",1.0f);
    }

    public void DisableHUD()
    {
        // Cancelling stops a pending heart removal or HUD check from running after the HUD is
        // hidden.
        CancelInvoke();
        HideMenu(null);
    }

    void CheckHUD()
    {
        if (activeAnimCount != 0)
        {
            // Each re-run schedules another check, so this repeats every second until no animation
            // is running.
            EnableHUD();
        }
    }

    

    public void AddHeart(int addIndex)
	{
		// The loop expects at least five hearts. AddHeart(3) leaves hearts 0 to 3 on and heart 4
		// off, then animates heart 3 in.
		for(int i = 0; i < 5; i++)
		{
			hearts[i].SetActive(i <= addIndex);
		}

		hearts[addIndex].GetComponent<MenuFactor>().AnimateIn(GetCallback);
	}

	public void RemoveHeart(int removeIndex)
	{
		for(int i = 0; i < 5; i++)
		{
			hearts[i].SetActive(i <= removeIndex);
		}
		
		hearts[removeIndex].GetComponent<MenuFactor>().AnimateOut(GetCallback);
	}
	
    public void RemoveHeartAtStart()
    {
        for(int i = 0; i < 5; i++)
        {
            hearts[i].SetActive(i <= 2);
        }
        
        hearts[2].GetComponent<MenuFactor>().AnimateOut(GetCallback);
    }


	void GetCallback()
	{

	}

 

    void Update()
    {
        if(distance!=null) {
			distance.text = GameManager.Game.CurrentDistance.ToString() + " m";
		}

		if(getScore!=null) {
			getScore.text = GameManager.Game.GetScore.ToString();
		}
    }

}
