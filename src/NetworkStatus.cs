/*
 * Each frame dims this Image to 0.4 alpha and shows networkImage while the device reports no
 * internet reachability, otherwise restoring full alpha.
 */
using UnityEngine;
using UnityEngine.UI;

public class NetworkStatus : MonoBehaviour
{
    Color color;
    public GameObject networkImage;

    private void Awake()
    {
        color = GetComponent<Image>().color;
    }

    void Update ()
    {
        Color temp = color;
        if(Application.internetReachability == NetworkReachability.NotReachable)
            temp.a = 0.4f;
        else
            temp.a = 1;

        GetComponent<Image>().color = temp;
        networkImage.SetActive(temp.a < 1f);
	}
}
