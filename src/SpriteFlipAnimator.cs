/*
 * Flips the SpriteRenderer on X and/or Y at an interval set in OnEnable and counted in Update.
 */
using UnityEngine;

public class SpriteFlipAnimator : MonoBehaviour
{
	public bool playing = true;
	public bool flipOverX = true;
	public bool flipOverY = false;
	public int framesPerSecond = 4;
	public bool randomStartOffset = true;
	public bool randomSpeedOffset = true;

	private float delay = 1;
	private float timer;
	private SpriteRenderer spriteRenderer;

	void Awake()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
	}

	void OnEnable()
	{
		timer = 0;
		// Values above 99 are read as hundredths of a second per flip, so 150 gives a 1.5 second
		// delay.
		if (framesPerSecond > 99)
		{
			delay = framesPerSecond / 100f;
		}
		else
		{
			delay = 1f / framesPerSecond;
		}
		if (randomSpeedOffset)
		{
			// Scales the delay by a random factor from 0.8 to 1.2, so 0.25 becomes 0.2 to 0.3.
			delay = delay * 0.8f + Random.value * 0.4f * delay;
		}
		if (randomStartOffset)
		{
			timer += Random.value * delay;
		}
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
		}
		else
		{
			// Subtracting keeps the overshoot, so the flip rhythm does not drift.
			timer -= delay;
			Flip();
		}
	}

    public void TogglePlaying()
    {
        playing = !playing;
    }

    public void Play()
    {
        playing = true;
        // Re-runs OnEnable to reset the timer and re-roll the delay.
        OnEnable();
    }

    public void Stop()
    {
        playing = false;
    }

	public void Flip()
	{
		if (flipOverX)
		{
			spriteRenderer.flipX = !spriteRenderer.flipX;
		}
		if (flipOverY)
		{
			spriteRenderer.flipY = !spriteRenderer.flipY;
		}
	}
}
