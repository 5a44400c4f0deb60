/*
 * ShowUp sets this Image to full opacity, then Update lowers alpha by 0.1 each frame until it is
 * no longer above 0, about ten frames.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowTouch : MonoBehaviour
{
    Image image;
    Color c;
    
	void Start ()
    {
        image = GetComponent<Image>();
        c = image.color;
    }
	public void ShowUp ()
    {
        c.a = 1;
        image.color = c;
    }

    void Update ()
    {
        if (c.a > 0)
        {
            c.a -= 0.1f;
            image.color = c;
        }
    }
}
