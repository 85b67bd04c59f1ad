/*
 * Plays a sound on demand, either at this object's position through SoundManager.PlaySound or as
 * an interface sound, after Awake has applied the inspector volume to the sound.
 */
using UnityEngine;

public class PlaySound : MonoBehaviour
{
    public Sound sound;

    [HideWhenFalse("playIn3D")]
    public bool isInteraction;

    [Range(0, 1)]
    public float volume = 1;

    public bool playIn3D = true;

    void Awake()
    {
        sound.OverrideVolume(volume);
    }

    public void Play()
    {
        if (playIn3D)
            SoundManager.PlaySound(sound, transform.position, isInteraction);
        else
            SoundManager.PlayInterfaceSound(sound);
    }
}
