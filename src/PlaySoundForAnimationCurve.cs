using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

[RequireComponent(typeof(TriggerAnimationCurve))]
public class PlaySoundForAnimationCurve : MonoBehaviour
{
    //idea: play a sound when a TriggerAnimationCurve crosses its minimum value, for examlple objects rising or falling

    public Sound sound;
    public TriggerAnimationCurve curve;

    List<float> soundTriggers = new List<float>();

    private void Awake()
    {
        if (curve == null)
        {
            Debug.LogWarning("this curve is missing reference to trigger animation curve", this.gameObject);
            enabled = false;
        }
    }


    void Start()
    {
        ResetSoundTriggers();
    }

    //finds minimumvalue of the curve and adds matching times to the list of sounds to play
    public void ResetSoundTriggers()
    {
        soundTriggers.Clear();
        // 1000 is a starting ceiling, so the minimum is only found for curves with a key below it.
        float min = 1000;

        for (int i = 0; i < curve.curveForward.length; i++)
        {
            if (curve.curveForward[i].value < min)
                min = curve.curveForward[i].value;
        }

        float lengthMultiplier = curve.overrideLength ? curve.animationLength : 1;

        for (int i = 0; i < curve.curveForward.length; i++)
        {
            // Keys within 0.1 of the minimum all count as lows, so one curve can give several
            // trigger times.
            if (Mathf.Abs(curve.curveForward[i].value - min) < 0.1f)
            {
                soundTriggers.Add(curve.curveForward[i].time * lengthMultiplier / lengthMultiplier);
            }
        }
    }

    public void ValueChanged()
    {
        if (soundTriggers.Count == 0) return;
        // Triggers fire in list order, at most one per call; a skipped trigger waits for a later
        // call.
        if (curve.currentValue >= soundTriggers[0])
        {
            //play sound
            SoundManager.PlaySound(sound, transform.position, true);
            //remove trigger time from the list
            soundTriggers.RemoveAt(0);
        }
    }
}
