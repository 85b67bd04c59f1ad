/*
 * Animates a UI Image like a flipbook by swapping its sprite through frames at framesPerSecond.
 * Looping, random pauses between loops, shuffled order and a random start offset are optional.
 * Update drives playback, and Play and Stop set currentValue to 1 and 0. The Image is fetched in
 * OnEnable, so the other methods need the component to have been enabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

public class ImageSwapAnimator : ValueBehaviour
{
    #region Public Fields

    public bool playing = true;
    [HideWhenTrue("playing")] public bool setFirstFrameOnEnable = true;
    public int framesPerSecond = 2;
    public bool loop = true;
	[HideWhenFalse("loop")] public bool randomTimeBetweenLoop;
	[HideWhenFalse("randomTimeBetweenLoop")] public float maxTimeBetweenLoop = 2;
	[FormerlySerializedAs("randomOrder")] public bool randomFrameOrder;
	public bool emptySpriteOnStop;
	public Sprite[] frames;
	public bool randomTimeOffset = true;

	#endregion

	#region Private Fields
	private Image image;
	private int currentFrame;
	private float timer;
	/// <summary>
	/// Seconds per frame. Play sets it to 1 / framesPerSecond, so 2 fps gives 0.5.
	/// </summary>
	private float delay = 0.16f;

	#endregion

    void OnEnable()
    {
        image = GetComponent<Image>();

		if(randomFrameOrder)
			ShuffleSprites();
		

        if (playing)
		{
			Play();
		}

		// Runs after Play, which zeroes timer, so the offset survives. It is up to one frame's
		// time, 0 to 0.5 s at 2 fps.
		if (randomTimeOffset)
		{
			timer = UnityEngine.Random.value * (1f / framesPerSecond);
		}
		
		if(!playing && setFirstFrameOnEnable)
			image.sprite = frames[currentFrame];
    }

    public void Stop()
    {
        playing = false;
        currentValue = 0;

		if(emptySpriteOnStop)
			image.sprite = null;
	}

	public void ResetToFirstFrame ()
	{
		image.sprite = frames[0];
	}

    public void Play()
    {
        if (frames == null || frames.Length == 0)
        {
            Debug.Log("Empty spritesheet animator here!", gameObject);
            enabled = false;
            return;
        }

        delay = 1f / framesPerSecond;
        timer = 0f;
        currentFrame = 0;
        currentValue = 1;
        playing = true;

        image.sprite = frames[currentFrame];
    }

    public void GoToFrame(int frame)
    {
        if (frame >= frames.Length || frame < 0)
        {
            Debug.LogError("Can't set the frame to an index that's higher than the max!", gameObject);
            return;

        }

        currentFrame = frame;

        image.sprite = frames[currentFrame];
    }

    public void NextFrame()
    {
        currentFrame++;
        if (currentFrame >= frames.Length)
        {

			currentFrame = 0;
			
			if(!loop)
				return;
			
			if(randomFrameOrder)
				ShuffleSprites();

        }
        image.sprite = frames[currentFrame];
    }

	/// <summary>
	/// Fisher-Yates shuffle, repeated until the first sprite differs from the previous last one, so
	/// a new pass does not open with the sprite just shown. With one frame it runs once.
	/// </summary>
	void ShuffleSprites ()
	{
		Sprite lastSprite = frames[frames.Length - 1];

		do
		{
			for (int t = 0; t < frames.Length; t++)
			{
				int r = UnityEngine.Random.Range(t, frames.Length);
				Sprite tmp = frames[r];
				frames[r] = frames[t];
				frames[t] = tmp;
			}
		} while (frames.Length > 1 && frames[0] == lastSprite);
    }

    void Update()
    {
        if (!playing)
        {
            return;
        }

        if (timer < delay)
        {
            timer += Time.deltaTime;
            return;
        }
        if (timer >= delay)
        {
            // Subtracting delay keeps the overshoot, so delay 0.5 and timer 0.53 leave 0.03. At
            // most one frame advances per Update.
            timer -= delay;
            currentFrame++;
            if (currentFrame >= frames.Length)
            {

				if (loop)
				{
					currentFrame = 0;

					if (randomTimeBetweenLoop)
					{
						// A negative timer adds a pause of up to maxTimeBetweenLoop seconds before
						// the next frame.
						timer -= UnityEngine.Random.value * maxTimeBetweenLoop;
					}
				}
				else
				{
					currentFrame = frames.Length - 1;
					playing = false;
				}
				
                if (randomFrameOrder)
                    ShuffleSprites();

            }
            image.sprite = frames[currentFrame];
        }
    }

    public void Empty()
    {
        Stop();
        image.sprite = null;
    }

    /// <summary>
    /// Unity calls Reset when the component is added or reset in the editor; it seeds frames with
    /// the Image's current sprite.
    /// </summary>
    void Reset()
    {
        frames = new[] {GetComponent<Image>().sprite};
    }
}
