/*
 * Hides its object after about 500 frames enabled, since wheelTimer grows by 0.01 per frame from 0
 * until it passes 5.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingWheel : MonoBehaviour
{
    public float wheelTimer = -1;

    void OnEnable()
    {
        wheelTimer = 0;
    }

    void Update()
    {
        if(wheelTimer>=0) 
        {
            wheelTimer += 0.01f;
            if(wheelTimer > 5f) 
            {
                wheelTimer = -1;
                gameObject.SetActive(false);
            }
        }
    }
}
