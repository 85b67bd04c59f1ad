/*
 * Sound holds a clip name and an optional volume override, and hands playback to SoundManager
 * either at a world position or as an interface sound. PlaySoundOnMovement compares its position
 * every frame with the position from the frame before. On the first frame it moves, it turns on
 * the ambient source, fades it in and plays the start sound. On the first frame it stands still,
 * it fades the ambient source out and plays the stop sound. The start and stop sounds share one
 * 0.2 second cooldown.
 */
using UnityEngine;

[System.Serializable]
public class Sound
{
    public string name;

    public Sound(string name)
    {
        this.name = name;
    }

    public Sound(string name, bool playAny)
    {
        this.name = name;
        this.playAny = playAny;
    }

    bool overrideVolume;
    public bool playAny = true;
    float volume = 1;

    public void OverrideVolume(float vol)
    {
        overrideVolume = true;
        volume = vol;
    }

    /// <summary>
    /// Gives the stored volume only after OverrideVolume has been called, and 1 in every other
    /// case.
    /// </summary>
    public float GetVolume()
    {
        if (overrideVolume)
        {
            return volume;
        }
        else
        {
            return 1f;
        }
    }

    public void PlayInWorld(Vector3 position)
    {
        // An empty name skips playback here, but PlayInInterface has no such check.
        if (name == string.Empty)
        {
            return;
        }
        SoundManager.PlaySound(this, position, true);
    }

    public void PlayInInterface()
    {
        SoundManager.PlayInterfaceSound(this);
    }
}

public class PlaySoundOnMovement : MonoBehaviour
{
    public AmbientSource ambientSource;

    public Sound soundOnMovementStart;
    public Sound soundOnMovementStop;

    Vector3 lastPosition;
    /// <summary>
    /// Holds whether the object moved on the frame before, so the fades and sounds fire once per
    /// change and not on every frame.
    /// </summary>
    bool shouldPlay;

    float lastPlayTime;
	
	void Start () {
        lastPosition = transform.position;
        ambientSource.gameObject.SetActive(false);
    }

    void Update()
    {
        if (transform.position != lastPosition)
        {
            lastPosition = transform.position;
            if (!shouldPlay)
            {
                shouldPlay = true;
                ambientSource.gameObject.SetActive(true);
                ambientSource.FadeIn(0.2f);

                if (soundOnMovementStart.name != string.Empty && Time.time > lastPlayTime + 0.2f)
                {
                    lastPlayTime = Time.time;
                    soundOnMovementStart.PlayInWorld(transform.position);
                }
            }
        }
        else
        {
            if (shouldPlay)
            {
                shouldPlay = false;
                ambientSource.FadeOutToZeroInTime(0.2f);
                // The cooldown is shared with the start sound: a start at t=1.0 and a stop at
                // t=1.1 fail the check because 1.1 is not greater than 1.2. The stop sound is then
                // skipped, but the fade out still runs.
                if (soundOnMovementStop.name != string.Empty && Time.time > lastPlayTime + 0.2f)
                {
                    lastPlayTime = Time.time;
                    soundOnMovementStop.PlayInWorld(transform.position);
                }
            }
        }
    }
}
