using UnityEngine;

public class ImageShift : MonoBehaviour {

    /// <summary>
    /// Assigned in the inspector; Start reads nothing from it.
    /// </summary>
    public Sprite forIOS;
    void Start()
    {
    }
}
