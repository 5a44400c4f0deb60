/*
 * Gives a control hint a damped bounce whenever the player uses the input it stands for. With
 * forShoot set, that is right-half touches or Fire1; otherwise it is left-half touches or Jump. A
 * press resets Timer and offset, and Update shapes the scale from them until Timer runs out.
 */
using UnityEngine;

public class HelperAction : MonoBehaviour
{
    public float Timer;
    public bool forShoot;
    float offset = 0.2f;

    void HandleInput()
    {
        //** mouse down / touch begin for shooting.
        if(Application.isMobilePlatform) 
        {
            for(int i = 0; i < Input.touchCount; i++) 
            {
                Touch touch = Input.GetTouch(i);
                if(touch.phase == TouchPhase.Began) 
                {
                    bool right = touch.position.x > 0.5f * Screen.width;
                    
                    if(right == forShoot) 
                    {
                        Timer = 1f;
                        offset=0.2f;
                        transform.localScale = new Vector3(1f, 1f, 1f);
                        
                    }
                }
            }
        }

        else
        {
            if(Input.GetButtonDown("Jump") && !forShoot) 
            {
                Timer = 1f;
                offset=0.2f;
                transform.localScale = new Vector3(1f, 1f, 1f);
            }

            else if(Input.GetButtonDown("Fire1") && forShoot) 
            {
                Timer = 1f;
                offset=0.2f;
                transform.localScale = new Vector3(1f, 1f, 1f);
            }
        }

    }
    

    void Update()
    {
        HandleInput();
        if(Timer>0) 
        {
            Timer-= Time.deltaTime;
            // Scale is 1 minus cos((Timer−1)·10)·offset. At the press Timer is about 1, giving
            // about 0.8; after that the scale swings around 1 while offset shrinks by 5% each
            // frame.
            float pos = 1f - Mathf.Cos((Timer-1f)*10) * offset;
            transform.localScale = new Vector3(pos, pos, 1);
            offset*=0.95f;
        }

    }
}
