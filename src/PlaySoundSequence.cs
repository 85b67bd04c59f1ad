/*
 * Plays each sound in turn as an interface sound after an optional start delay. It waits for each
 * clip's length plus 0.1 seconds before the next one, then raises onSequenceEnd.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class PlaySoundSequence : MonoBehaviour
{
    public float startDelay;

    public Sound[] sounds;
    public UnityEvent onSequenceEnd;

    bool isPlaying;

    public void Play()
    {
        // While a sequence is running, isPlaying stops a second coroutine from starting.
        if (!isPlaying)
        {
            StartCoroutine(PlaySequence());
        }
    }

    IEnumerator PlaySequence()
    {
        isPlaying = true;
        if (startDelay > 0)
        {
            yield return new WaitForSeconds(startDelay);
        }
        int currentSound = 0;
        while (currentSound < sounds.Length)
        {
            AudioClip clip = SoundManager.PlayInterfaceSound(sounds[currentSound]);
            yield return new WaitForSeconds(clip.length + 0.1f);

            currentSound++;
        }
        onSequenceEnd.Invoke();
        isPlaying = false;
    }
}
