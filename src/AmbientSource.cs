/*
 * Plays a sound's clips from one AudioSource in one of two modes: as a continuous loop when
 * maxTimeBetweenPlays is 0, or as single plays separated by random gaps. Each play can get a
 * random volume and pitch. Awake checks the setup and registers with SoundManager for distance
 * muting, Start fetches the clips and starts a loop, and Update schedules the interval plays.
 * PlaySource is the only place that starts the AudioSource. SetDistanceMute stops and restarts
 * playback through OnDisable and OnEnable, and the fade coroutines set flags so PlaySource does
 * not overwrite the volume or pitch they are driving.
 */
using System.Collections;
using System.Collections.Generic;
using MiniatureTools;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AmbientSource : MonoBehaviour
{
    public Sound sound;

    /// <summary>
    /// Zero selects looping mode. A positive value is the upper bound of the random silence between
    /// one clip's end and the next play.
    /// </summary>
    public float maxTimeBetweenPlays = 5f;
    public bool  randomizeVolume;

    [HideWhenFalse("randomizeVolume")]
    public float maxVolumeOffset = 0.2f;

    /// <summary>
    /// Volume and pitch are read from the AudioSource in Awake, and the random offsets, FadeIn and
    /// the multiplier are all measured from them, so values do not drift from play to play.
    /// </summary>
    float originalVolume;
    float volumeMultiplier = 1f;
    public bool randomizePitch;

    [HideWhenFalse("randomizePitch")]
    public float maxPitchOffset = 0.1f;

    float originalPitch;

    AudioSource source;

    AudioClip[] clips;
    float       nextPlayTime;
    /// <summary>
    /// Index of the clip in use. It stays 0 when sound.playAny is false, so such a source only ever
    /// plays the first clip.
    /// </summary>
    int         currentClipId;

    /// <summary>
    /// While a fade coroutine runs, its flag makes PlaySource leave that property alone instead of
    /// jumping it to a random value.
    /// </summary>
    bool isFadingVolume;
    bool isFadingPitch;
    Coroutine volumeFade;
    Coroutine pitchFade;

    /// <summary>
    /// Squared AudioSource.maxDistance, filled in Awake only for sources that take part in distance
    /// muting; the others keep 1.
    /// </summary>
    [System.NonSerialized]
    public float sourceMaxDistanceSqrd = 1f;

    public bool disregardDistanceMuting;
    bool        distanceMuted;

    /// <summary>
    /// Slot handed out in Awake by the static counter below, which all instances share. If
    /// SoundManager.distanceMuteCheckFrames were 4, successive sources would get slots 0, 1, 2, 3,
    /// 0, and so on.
    /// </summary>
    [System.NonSerialized]
    public int distanceMuteCheckFrame;
    static int nextDistanceMuteCheckFrame = 0;

    #region Basics

    void Awake()
    {
        source = GetComponent<AudioSource>();

        source.playOnAwake = false;

        originalVolume = source.volume;
        originalPitch  = source.pitch;

        transform.position = transform.position.SetZ(-10);

        // Setup errors disable the component but Awake carries on, so a source with a missing
        // mixer group still registers for distance muting.
        if (string.IsNullOrEmpty(sound.name))
        {
            Debug.LogError("This ambient source doesn't have a sound name: " + name, gameObject);
            enabled = false;
        }

        if (source.outputAudioMixerGroup == null)
        {
            Debug.LogError("This ambient source is missing an audio group: " + name, gameObject);
            enabled = false;
        }

        if (!disregardDistanceMuting)
        {
            sourceMaxDistanceSqrd    = source.maxDistance * source.maxDistance;
            distanceMuteCheckFrame   = nextDistanceMuteCheckFrame;
            nextDistanceMuteCheckFrame = (nextDistanceMuteCheckFrame + 1) % SoundManager.distanceMuteCheckFrames;

            SoundManager.RegisterAmbientSource(this);
        }

        // Looping mode relies on AudioSource.loop to repeat one clip. Interval mode plays each
        // clip once and leaves it to Update to schedule the next.
        source.loop = maxTimeBetweenPlays == 0;
    }

    void OnEnable()
    {
        // The first interval play comes at a random time within maxTimeBetweenPlays, anywhere in
        // the next 0 to 5 s with the default.
        if (maxTimeBetweenPlays > 0)
            nextPlayTime = Time.time + Random.value * maxTimeBetweenPlays;

        // clips is still null on the first enable, which runs before Start, so Start makes the
        // first loop start. Later re-enables, including an unmute through SetDistanceMute, restart
        // the loop here.
        if (maxTimeBetweenPlays == 0 && clips != null)
            PlaySource();
    }

    void OnDisable()
    {
        // SetDistanceMute reads the AudioSource's enabled state to tell whether playback is shut
        // off. PlaySource turns it back on.
        source.Stop();
        source.enabled = false;
    }

    void Start()
    {
        clips = SoundManager.GetAllClips(sound);

        if (clips == null || clips.Length == 0)
        {
            Debug.LogError("This ambient source doesn't have any audio clips!", gameObject);
            enabled = false;
            return;
        }

        // With playAny, looping mode picks one random clip for good, while interval mode picks a
        // new clip for each play in Update.
        if (!sound.playAny)
            source.clip = clips[currentClipId];
        else if (maxTimeBetweenPlays == 0)
        {
            currentClipId = Random.Range(0, clips.Length);
            source.clip   = clips[currentClipId];
        }

        if (maxTimeBetweenPlays == 0)
        {
            // The distance check runs before PlaySource, so a source muted at this point never
            // starts. Without a camera instance the check is skipped.
            if (CameraControls.instance != null)
            {
                SoundManager.CheckDistanceMuteAmbientSource(this);
            }

            PlaySource();
        }
    }

    #endregion

    #region updates

    void Update()
    {
        // A muted source does not advance its schedule. After it is unmuted, OnEnable picks a
        // fresh start time.
        if (distanceMuted)
            return;

        if (maxTimeBetweenPlays > 0 && Time.time > nextPlayTime)
        {
            if (sound.playAny)
            {
                // With two or more clips, it keeps redrawing until the index differs from the last
                // one, so no clip plays twice in a row. With one clip the loop is skipped, because
                // it could never end.
                int newClipIndex = currentClipId;
                if (clips.Length >= 2)
                    while (currentClipId == newClipIndex)
                    {
                        newClipIndex = Random.Range(0, clips.Length);
                    }


                currentClipId = newClipIndex;

                source.clip = clips[currentClipId];
            }


            PlaySource();
            // The gap is measured from the clip's end. A 3 s clip with maxTimeBetweenPlays of 5
            // starts again 3 to 8 s after this play.
            nextPlayTime = Time.time + clips[currentClipId].length + Random.value * maxTimeBetweenPlays;
        }
    }

    #endregion

    #region SourcePlaying

    void PlaySource()
    {
        if (distanceMuted) return;
        // A clip that is still playing is not cut off, so an interval that comes due before the
        // clip ends skips this play.
        if (source.isPlaying) return;
        // For example, originalVolume 0.5 with offset 0.2 gives a value from 0.3 to 0.7, which is
        // then scaled by the multiplier. Pitch works the same way but has no multiplier.
        if (randomizeVolume)
        {
            if (!isFadingVolume)
                source.volume = (originalVolume - maxVolumeOffset + Random.value * maxVolumeOffset * 2) * volumeMultiplier;
        }

        if (randomizePitch)
        {
            if (!isFadingPitch)
                source.pitch = originalPitch - maxPitchOffset + Random.value * maxPitchOffset * 2;
        }


        // OnDisable may have disabled the AudioSource, and a disabled source does not play.
        source.enabled = true;
        source.Play();

        // The loop starts at a random sample instead of at the clip's beginning.
        if (maxTimeBetweenPlays == 0)
            source.timeSamples = Random.Range(0, source.clip.samples);
    }

    #endregion

    #region Fade

    public void FadeIn(float fadeTime = 1f)
    {
        // Stopping the running volume fade keeps two fades from fighting over the volume; a pitch
        // fade runs on.
        if (volumeFade != null) StopCoroutine(volumeFade);
        // Fades back to the Awake volume scaled by the current multiplier, not to the last
        // randomized volume.
        volumeFade = StartCoroutine(FadeVolume(originalVolume * volumeMultiplier, fadeTime));
    }

    public void FadeOutToZeroInTime(float fadeTime = 1f)
    {
        if (volumeFade != null) StopCoroutine(volumeFade);
        volumeFade = StartCoroutine(FadeVolume(0, fadeTime));
    }

    /// <summary>
    /// Uses FadeVolume's default duration of 0.5 s.
    /// </summary>
    public void FadeOutInHalfASecondToVolume(float volume)
    {
        if (volumeFade != null) StopCoroutine(volumeFade);
        volumeFade = StartCoroutine(FadeVolume(volume));
    }

    /// <summary>
    /// Mathf.Lerp clamps its fraction to 1, so once fadeTime has passed the volume lands exactly on
    /// endVolume and the loop ends. Each step waits for the end of a frame.
    /// </summary>
    IEnumerator FadeVolume(float endVolume, float fadeTime = 0.5f)
    {
        isFadingVolume = true;

        float startVolume = source.volume;
        float startTime   = Time.time;

        while (source.volume != endVolume)
        {
            source.volume = Mathf.Lerp(startVolume, endVolume, (Time.time - startTime) / fadeTime);
            yield return new WaitForEndOfFrame();
        }

        isFadingVolume = false;
    }

    public void FadePitchInHalfASecond(float pitch)
    {
        if (pitchFade != null) StopCoroutine(pitchFade);
        pitchFade = StartCoroutine(FadePitch(pitch));
    }

    /// <summary>
    /// Works the same way as FadeVolume, but drives pitch. While isFadingPitch is set, PlaySource
    /// skips the random pitch.
    /// </summary>
    IEnumerator FadePitch(float endPitch, float fadeTime = 0.5f)
    {
        isFadingPitch = true;

        float startPitch = source.pitch;
        float startTime  = Time.time;

        while (source.pitch != endPitch)
        {
            source.pitch = Mathf.Lerp(startPitch, endPitch, (Time.time - startTime) / fadeTime);
            yield return new WaitForEndOfFrame();
        }

        isFadingPitch = false;
    }

    #endregion

    #region api

    /// <summary>
    /// Acts only while the object is active and the component is enabled, and only when the
    /// AudioSource's state disagrees with the new value. Muting a playing source goes through
    /// OnDisable. Unmuting a stopped one goes through OnEnable, which reschedules an interval
    /// source or restarts a loop.
    /// </summary>
    public void SetDistanceMute(bool mute)
    {
        distanceMuted = mute;

        if (gameObject.activeInHierarchy && enabled)
            if (distanceMuted && source.enabled)
                OnDisable();
            else if (!distanceMuted && !source.enabled)
                OnEnable();
    }

    public void SetVolumeMultipier(float multipier)
    {
        // Scales from the volume set at Awake, so repeated calls do not compound; random volumes and
        // fades in keep it.
        volumeMultiplier = multipier;
        source.volume = originalVolume * multipier;
    }

    #endregion


    /// <summary>
    /// Deregisters by passing false to the same SoundManager method that Awake uses to register.
    /// </summary>
    void OnDestroy()
    {
        SoundManager.RegisterAmbientSource(this, false);
    }
}
