/*
 * Switches between menu screens through static state: currentScreen, plus reservedScreen as the
 * screen to return to. ShowScreen hides the current screen and shows the next only once every exit
 * has finished, while QuickScreen and AddScreen show a screen over the current one at once.
 * ShowMenu and HideMenu count completion callbacks from the child MenuFactors and run the caller's
 * callback when the count reaches zero.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using SimpleTween;
using DarkTonic.MasterAudio;

public class MenuScreen : MonoBehaviour
{
    [Tooltip("this item (if not null) will be set as the focused ui item when this menu screen opens")]
    public GameObject defaultUIItem;
    
    MenuFactor[] menuFactors;
    public int activeAnimCount;
    Callback animCompletedCallback;

    public static MenuScreen currentScreen = null;
    static MenuScreen reservedScreen;

    public int sceneID;
    /// <summary>
    /// Backed by static lastSceneID, which every screen's Awake overwrites, so it holds the sceneID
    /// of the last screen to wake unless set later.
    /// </summary>
    public static int SceneID{get{return lastSceneID;}set{lastSceneID = value;}}
    static int lastSceneID;

    protected virtual void Awake()
    {
        menuFactors = GetComponentsInChildren<MenuFactor>();
        lastSceneID = sceneID;
    }

    public static void ShowScreen(MenuScreen screen = null, Callback callback = null)
    {
        if (currentScreen == screen)
	    {
		    if (callback != null)
			    callback();
	    }
	    else
	    {
		    // currentScreen changes only inside the hide callback, after the old screen's exit
		    // ends; a null screen just hides the current one.
		    if (currentScreen != null)
			    currentScreen.HideMenu( () => { currentScreen = screen; if (screen != null) screen.ShowMenu(callback); else if (callback != null) callback(); } );
		    else
		    {
			    currentScreen = screen;
			    if (screen != null)
				    screen.ShowMenu(callback);
			    else if (callback != null)
				    callback();
		    }
	    }
    }
    protected virtual void ShowMenu(Callback callback = null)
    {
        gameObject.SetActive(true);
        EventSystem.current.SetSelectedGameObject(defaultUIItem);
        
        // Each MenuFactor calls back once, so the count hits zero when the last entrance ends;
        // with no factors ShowCompleted runs directly and the count drops to -1, still passing the
        // <= 0 test.
        activeAnimCount = menuFactors.Length;
        animCompletedCallback = callback;
        if (menuFactors.Length > 0)
        {
            for (int i = 0; i < menuFactors.Length; i++)
                menuFactors[i].AnimateIn(new Callback(ShowCompleted));
        }
        else
            ShowCompleted();
    }
	
    protected virtual void HideMenu(Callback callback = null)
    {
        EventSystem.current.SetSelectedGameObject(null);

        activeAnimCount = menuFactors.Length;
        animCompletedCallback = callback;
        if (menuFactors.Length > 0)
        {
            for (int i = 0; i < menuFactors.Length; i++)
                menuFactors[i].AnimateOut(new Callback(HideCompleted));
        }
        else
            HideCompleted();
    }

    void ShowCompleted()
    {
        activeAnimCount--;
        if (activeAnimCount <= 0)
        {
            if (animCompletedCallback != null)
                animCompletedCallback();
        }
    }

    void HideCompleted()
    {
        activeAnimCount--;
        if (activeAnimCount <= 0)
        {
            if (animCompletedCallback != null)
            {
                animCompletedCallback();
            }
            // Deactivation comes after the callback, so the callback runs while the screen is
            // still active.
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows screen and deactivates the previous one immediately, with no exit animation, keeping
    /// it as reservedScreen.
    /// </summary>
    public static void QuickScreen(MenuScreen screen, Callback callback = null)
    {
        if(currentScreen != screen)
        {
            reservedScreen = currentScreen;

            screen.ShowMenu(callback);
            currentScreen = screen;
            if (reservedScreen != null)
                reservedScreen.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The previous screen stays active underneath; calling again with the screen already current
    /// removes it and runs GameManager.Game.KillShop once its exit ends.
    /// </summary>
    public static void AddScreen(MenuScreen screen, Callback callback = null)
    {
        if(currentScreen != screen)
        {
            reservedScreen = currentScreen;

            screen.ShowMenu(callback);
            currentScreen = screen;
        }
        else if(currentScreen == screen)
        {
            RemoveScreen(screen, GameManager.Game.KillShop);
        }
    }

    /// <summary>
    /// Acts only on the current screen; reservedScreen becomes current at once, before the exit
    /// finishes, and is not reactivated here.
    /// </summary>
    public static void RemoveScreen(MenuScreen screen, Callback callback = null)
    {
        if(currentScreen == screen)
        {
            screen.HideMenu(callback);
            currentScreen = reservedScreen;
        }
    }
}
