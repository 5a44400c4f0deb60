using UnityEngine;
using UnityEngine.UI;

public class ImageShift : MonoBehaviour {

    /// <summary>
    /// Assigned in the inspector; on iOS Start puts it on the Image.
    /// </summary>
    public Sprite forIOS;
    void Start()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            GetComponent<Image>().sprite = forIOS;
    }
}
