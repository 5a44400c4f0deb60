/*
 * On enable, plays a timed welcome sequence with Invoke: the fade-in sound at once, the first
 * gift's animator at 1.7 s and its particle at 2.2 s, the second at 2.7 s and 3.2 s, then at 4.2 s
 * both animators stop and GameManager hides the welcome.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class WelcomScreen : MonoBehaviour
{
    public Animator gift_1;
    public Animator gift_2;

    public  MenuScreen menuScreen;

    public AudioClip jump;
    public AudioClip fadeIn;
    
    void OnEnable()
    {
        // Invoke delays run on scaled time, so a time scale of 0 would stall the whole sequence.
        Time.timeScale = 1;
        Invoke("GetPinko", 1.7f);
        Invoke("GetTrampoline", 2.7f);

        Invoke("PinkoParticleOn", 2.2f);
        Invoke("TrampolineParticleOn", 3.2f);
        Invoke("HideThisObject", 4.2f);

        SoundManager.PlaySfx(fadeIn, 1f);
    }
    
	void GetPinko ()
    {
        gift_1.enabled = true;
        SoundManager.PlaySfx(jump, 1);
    }

    void GetTrampoline()
    {
        gift_2.enabled = true;
        SoundManager.PlaySfx(jump, 1);
    }

    void PinkoParticleOn()
    {
        PointManager.Point.ActivatePinkoParticle();
    }

    void TrampolineParticleOn()
    {
        PointManager.Point.ActivateTrampolinePurchaseParticle();
    }

    void HideThisObject()
    {
        gift_1.enabled = false;
        gift_2.enabled = false;

        GameManager.Game.HideWelcome();
    }
}
