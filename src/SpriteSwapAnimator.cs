using UnityEngine;

/// <summary>
/// Plays frames on the SpriteRenderer beside it at framesPerSecond. A run without loop ends with
/// playing false, leaving the last frame or, with emptySpriteOnStop, no sprite.
/// </summary>
public class SpriteSwapAnimator : MonoBehaviour
{
	public bool playing = true;
	public int framesPerSecond = 12;
	public bool loop = true;
	public bool emptySpriteOnStop;
	public Sprite[] frames;

	private SpriteRenderer spriteRenderer;
	/// <summary>
	/// -1 until the first frame of a run is shown, so a run that starts playing from the scene or
	/// after a delay shows frame 0 first.
	/// </summary>
	private int currentFrame = -1;
	private float timeUntilNextFrame;

	void Awake()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
	}

	void Update()
	{
		if (!playing)
			return;

		timeUntilNextFrame -= Time.deltaTime;
		if (timeUntilNextFrame > 0f)
			return;

		if (!HasFrames())
			return;

		// Adding instead of resetting keeps the leftover time, so the average rate stays steady.
		timeUntilNextFrame += 1f / framesPerSecond;
		currentFrame++;

		if (currentFrame >= frames.Length)
		{
			if (!loop)
			{
				Stop();
				return;
			}
			currentFrame = 0;
		}

		spriteRenderer.sprite = frames[currentFrame];
	}

	public void Play()
	{
		if (!HasFrames())
			return;

		playing = true;
		currentFrame = 0;
		timeUntilNextFrame = 1f / framesPerSecond;
		spriteRenderer.sprite = frames[0];
	}

	/// <summary>
	/// Counts as playing straight away; the first frame shows once the delay has passed.
	/// </summary>
	public void PlayWithDelay(float delay)
	{
		playing = true;
		currentFrame = -1;
		timeUntilNextFrame = delay;
	}

	// Without frames it turns itself off, as ImageSwapAnimator does.
	bool HasFrames()
	{
		if (frames != null && frames.Length > 0)
			return true;

		Debug.Log("Empty spritesheet animator here!", gameObject);
		enabled = false;
		return false;
	}

	public void Stop()
	{
		playing = false;

		if (emptySpriteOnStop)
			spriteRenderer.sprite = null;
	}
}
