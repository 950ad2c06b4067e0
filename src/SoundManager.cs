/*
 * Plays sounds through one AudioSource for effects and one for music. Awake keeps the first
 * instance as the shared one, survives scene loads, and reads the saved mute settings. A
 * PlayerPrefs value of 1 mutes a source, and a missing key reads as 0, which leaves it unmuted.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager instance = null;

    public AudioSource efxSource;
    public AudioSource musicSource;

    public float lowPitchRange = .95f;
    public float highPitchRange = 1.05f;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;

            efxSource.mute = (PlayerPrefs.GetInt("fxMute") == 1);
            musicSource.mute = (PlayerPrefs.GetInt("musicMute") == 1);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);
    }

    public void PlaySingle(AudioClip clip)
    {
        // The pitch is not reset here, so it keeps whatever value RandomizeSfx last set.
        efxSource.clip = clip;

        efxSource.Play();
    }

    public void RandomizeSfx(params AudioClip[] clips)
    {
        // The int overload excludes the upper bound, so the index runs from 0 to Length-1. With
        // zero clips, clips[0] throws.
        int randomIndex = Random.Range(0, clips.Length);
        // The float overload includes both ends, so the pitch falls between 0.95 and 1.05.
        float randomPitch = Random.Range(lowPitchRange, highPitchRange);

        efxSource.pitch = randomPitch;
        efxSource.clip = clips[randomIndex];

        efxSource.Play();
    }
}
