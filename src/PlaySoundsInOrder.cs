/*
 * Each call to Play sends the next sound to SoundManager, either in 3D at this object's position
 * or as an interface sound.
 */
using UnityEngine;

public class PlaySoundsInOrder : MonoBehaviour
{
    public Sound[] sounds;


    [Range(0, 1)]
    public float volume = 1f;

    public bool playIn3D = true;

    [HideWhenFalse("playIn3D")]
    public bool isInteraction;

    int currentSoundIndex;

    void Awake()
    {
        foreach (Sound sound in sounds)
        {
            // Gives every Sound the one shared volume, so later plays use it.
            sound.OverrideVolume(volume);
        }
    }

    public void Play()
    {
        if (playIn3D)
        {
            SoundManager.PlaySound(sounds[currentSoundIndex], transform.position, isInteraction);
        }
        else
        {
            SoundManager.PlayInterfaceSound(sounds[currentSoundIndex]);
        }
        currentSoundIndex++;
        // Wraps around to the start, so with three sounds the index goes 0, 1, 2, 0.
        if (currentSoundIndex >= sounds.Length)
        {
            currentSoundIndex = 0;
        }
    }
}
