/*
 * Every frame sets this Image to the logged-on or logged-off sprite from
 * Social.localUser.authenticated; the iosGameCenter variant deactivates itself on Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class SocialStatus : MonoBehaviour
{
    public enum ButtonType { iosGameCenter, androidPlayService }

    public Sprite logOn;
    public Sprite logOff;
    
	public ButtonType buttonType;
	public Image image;

	private void Awake()
    {
        if(buttonType == ButtonType.iosGameCenter)
            gameObject.SetActive(false);

		image = GetComponent<Image>();
    }

	void Update ()
    {
        if(Social.localUser.authenticated)
            image.sprite = logOn;
        else
            image.sprite = logOff;
    }
}
