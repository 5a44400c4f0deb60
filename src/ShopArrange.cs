/*
 * Moves this shop panel between two fixed x positions, -285 when disabled and -815 for the second
 * page, and highlights the page indicator matching the current x.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopArrange : MonoBehaviour
{
    public Image page1;
    public Image page2;

    void OnDisable()
    {
        Vector3 pos = transform.localPosition;
        pos.x = -285f;
        transform.localPosition = pos;
    }

	public void ToPinkoPage ()
    {
        Vector3 pos = transform.localPosition;
        pos.x = -815f;
        transform.localPosition = pos;
    }

    public void SetPageColor()
    {
        // Between -750 and -350 neither branch runs, so the indicator colors stay as they were.
        if(transform.localPosition.x > -350)
        {
            page1.color = new Vector4(1, 1, 1, 1);
            page2.color = new Vector4(0.745f, 0.745f, 0.745f, 0.313f);
        }

        if(transform.localPosition.x < -750)
        {
            page1.color = new Vector4(0.745f, 0.745f, 0.745f, 0.313f);
            page2.color = new Vector4(1, 1, 1, 1);
        }
    }
}
