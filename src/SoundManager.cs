/*
 * Wraps the one SoundManager in the scene behind static methods. Awake registers the first
 * instance and builds a pool of sound-effect AudioSources plus one looping music source. The
 * static methods go through that instance, so a call with a non-null clip before any Awake throws
 * a NullReferenceException. Effects rotate through the pool. Pausing music fades it with a
 * coroutine started by name, and unpausing stops that coroutine and restores the volume. SetBGM
 * and SetSound are UI toggles that flip a volume and swap the sprites on three buttons each.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SoundManager : MonoBehaviour
{
    private static SoundManager soundMan;// static instance

    private AudioSource[] sfxAudio;
    private AudioSource musicAudio;
    private int nextSfxIdx;

    private float sfxVolume = 1.0f;
    private float musicVolume = 0.5f;
    private int maxConcurrentSfx = 4;

    private void Awake()
    {
        // A second instance logs an error and keeps no pool. The static methods go on using the
        // first instance.
        if (soundMan != null)
        {
            Debug.LogError("More than one SoundManager found in the scene");
            return;
        }
        soundMan = this;

        // Setup audio sources
        // For playback of sounds, a pool of audiosources are used
        // to allow PlaySfx calls to be made from tight loops, while still
        // allowing the sounds to overlap. Any extra sounds beyond the number
        // of audio sources available will stomp each other.
        sfxAudio = new AudioSource[maxConcurrentSfx];
        for (int i = 0; i < maxConcurrentSfx; i++)
        {
            AudioSource audioSource = gameObject.AddComponent<AudioSource>();
            audioSource.playOnAwake = false;
            sfxAudio[i] = audioSource;
        }

        // For music, only a single audiosource is needed.
        musicAudio = gameObject.AddComponent<AudioSource>();
        musicAudio.playOnAwake = false;
        musicAudio.volume = musicVolume;
        musicAudio.loop = true;
    }

    public static void PlaySfx(AudioClip clip, float volume = 1.0f)
    {
        if (clip == null)
        {
            return;
        }
        AudioSource audio = soundMan.sfxAudio[soundMan.nextSfxIdx];
        // The index runs 0, 1, 2, 3, 0 and so on. A fifth overlapping sound restarts the source
        // holding the oldest one.
        soundMan.nextSfxIdx = (soundMan.nextSfxIdx + 1) % soundMan.maxConcurrentSfx;

        audio.clip = clip;
        // The volume is fixed at play time, so sfxVolume 0 plays the clip silently instead of
        // skipping it. For example, volume 0.5 × sfxVolume 1 gives 0.5.
        audio.volume = volume * soundMan.sfxVolume;
        audio.Play();
    }

    public static void PlayMusic(AudioClip clip)
    {
        if (clip == null)
        {
            return;
        }
        // Playback restarts from the beginning, even if the same clip is already playing.
        soundMan.musicAudio.time = 0;
        soundMan.musicAudio.volume = soundMan.musicVolume;
        soundMan.musicAudio.clip = clip;
        soundMan.musicAudio.Play();
    }

    public static void PauseMusic(float fadeTime = 0.5f)
    {
        if (fadeTime > 0)
        {
            // The coroutine is started by string name because StopCoroutine with a name, as
            // UnpauseMusic uses, only stops coroutines started that way.
            soundMan.StartCoroutine("FadeMusicOut", fadeTime);
        }
        else
        {
            // A fadeTime of zero or less pauses at once without fading.
            soundMan.musicAudio.Pause();
        }
    }

    public static void UnpauseMusic()
    {
        soundMan.StopCoroutine("FadeMusicOut");
        // The volume is restored because a fade may have left it lowered.
        soundMan.musicAudio.volume = soundMan.musicVolume;
        if (!soundMan.musicAudio.isPlaying)
        {
            soundMan.musicAudio.Play();
        }
    }

    IEnumerator FadeMusicOut(float time)
    {
        float startVol = musicAudio.volume;
        // Real time is used, so the fade still runs when Time.timeScale is 0.
        float startTime = Time.realtimeSinceStartup;
        while (true)
        {
            float t = (Time.realtimeSinceStartup - startTime) / time;
            if (t < 1.0f)
            {
                // Example: with time 0.5, after 0.25 s t is 0.5, and the volume is half its
                // starting value.
                musicAudio.volume = (1 - t) * startVol;
                yield return 0;
            }
            else
            {
                break;
            }
        }
        // The source pauses at the small volume of the last step. UnpauseMusic restores the
        // volume.
        musicAudio.Pause();
    }

    public Button soundHome;
    public Button soundPause;
    public Button soundInfo;

    public Sprite soundOn;
    public Sprite soundOff;

    public Button bgmHome;
    public Button bgmPause;
    public Button bgmInfo;

    public Sprite bgmOn;
    public Sprite bgmOff;

    public AudioClip buttonPress;

    public void SetBGM()
    {
        PlaySfx(buttonPress);

        // The toggle reads the source's current volume, so a partly faded source counts as on.
        // These toggles always act on the static instance.
        if (soundMan.musicAudio.volume > 0)
        {
            soundMan.musicAudio.volume = 0;
            soundMan.musicVolume = 0;

            bgmHome.GetComponent<Image>().sprite = bgmOff;
            bgmPause.GetComponent<Image>().sprite = bgmOff;
            bgmInfo.GetComponent<Image>().sprite = bgmOff;

        }
        else
        {
            // Turning music back on always sets 0.5, not the volume it had before.
            soundMan.musicAudio.volume = 0.5f;
            soundMan.musicVolume = 0.5f;

            bgmHome.GetComponent<Image>().sprite = bgmOn;
            bgmPause.GetComponent<Image>().sprite = bgmOn;
            bgmInfo.GetComponent<Image>().sprite = bgmOn;
        }
    }

    public void SetSound()
    {
        // This click plays at the old volume, before the toggle.
        PlaySfx(buttonPress);

        if (soundMan.sfxVolume > 0)
        {
            soundMan.sfxVolume = 0;

            soundHome.GetComponent<Image>().sprite = soundOff;
            soundPause.GetComponent<Image>().sprite = soundOff;
            soundInfo.GetComponent<Image>().sprite = soundOff;

        }
        else
        {
            soundMan.sfxVolume = 1.0f;

            soundHome.GetComponent<Image>().sprite = soundOn;
            soundPause.GetComponent<Image>().sprite = soundOn;
            soundInfo.GetComponent<Image>().sprite = soundOn;
        }
        // Because the click plays before and after the toggle, only one is heard: the first when
        // turning sound off, the second when turning it on.
        PlaySfx(buttonPress);
    }
}
