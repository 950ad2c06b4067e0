/*
 * Plays gameplay sound effects on an assigned AudioSource, one clip per method. The missed-shot
 * clip goes through SoundManager instead, and only while isOtherShot is set.
 */
using UnityEngine;

public class SoundFXPlayer : MonoBehaviour
{

    public AudioSource audioSource;

    public AudioClip dodge;
    public AudioClip hit;
    public AudioClip shot;
    public AudioClip empty_shot;
    public AudioClip missed_shot;
    public bool isOtherShot;
    // Use this for initialization
    void Start()
    {
        // The mute setting is copied once, so later SoundManager changes aren't followed.
        audioSource.mute = SoundManager.instance.efxSource.mute;
    }
    public void DodgeSound()
    {
        audioSource.PlayOneShot(dodge);
    }
    public void MissedShoot()
    {
        if (isOtherShot)
        {
            SoundManager.instance.PlaySingle(missed_shot);
            // Clearing the flag means each set produces at most one missed-shot sound.
            isOtherShot = false;
        }

    }
    public void HitSound()
    {
        audioSource.PlayOneShot(hit);
    }
    public void ShotSound()
    {
        audioSource.PlayOneShot(shot);
    }

    public void EmptyShotSound() { 
        audioSource.PlayOneShot(empty_shot);
    }
}
