/*
 * Fades a full-screen white image in and out around scene changes and ties the game's sound volume
 * to it. Static methods act on the single instance. FadeInAndLoadLevel and FadeInAndQuitGame start
 * a fade to white, after an optional delay for level loads. Once the screen is fully white, Update
 * loads the stored scene or quits. Awake starts fully white and silent, then fades out, so each
 * scene opens with a fade from white. Alpha changes linearly and is shaped by an ease-in-out curve
 * before use.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UIImage = UnityEngine.UI.Image;

public class ScreenFade : MonoBehaviour
{
	static ScreenFade instance;

	public UIImage image;
	public GameObject loadingText;
	private float fadeInDuration = 0.25f;
	private float fadeOutDuration = 0.5f;
	private float fadeStartTime;
	int currentFrame;
	/// <summary>
	/// Number of frames skipped after the start time before alpha begins to change.
	/// </summary>
	private int frameWait = 3;
	bool isFading;
	bool fadeIn;
	bool exitGame;
	private Color white = Color.white;
	private float currentAlpha = 1f;
	private string levelToLoad = string.Empty;
	AnimationCurve fadeCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

	private void Awake()
	{
		instance = this;

		image.color = white;
		image.enabled = true;

		SoundManager.SetVolumeMultiplier(0f);
		FadeOut();
	}

	void Update()
	{
		if (!isFading) return;

		if (Time.time < fadeStartTime)
		{ return; }

		if (currentFrame < frameWait)
		{
			currentFrame++;
			return;
		}

		// At 60 fps a fade-in adds about 0.067 per frame and reaches 1 after about 0.25 s; a
		// fade-out subtracts about 0.033 per frame.
		if (fadeIn)
		{ currentAlpha += Time.deltaTime * (1f / fadeInDuration); }
		else
		{ currentAlpha -= Time.deltaTime * (1f / fadeOutDuration); }

		// Overshoot is clamped to the end value, and the final colour is applied in this same
		// frame.
		if (currentAlpha > 1f || currentAlpha < 0f)
		{
			isFading = false;
			currentAlpha = fadeIn ? 1f : 0f;

			if (fadeIn)
			{
				if (Application.platform == RuntimePlatform.Android ||
				    Application.platform == RuntimePlatform.Switch)
				{ instance.loadingText.SetActive(true); }

				if (exitGame)
				{ QuitGame(); }
				else
				{ LevelManager.LoadScene(levelToLoad); }
			}
			else
			{ image.enabled = false; }
		}

		var alpha = fadeCurve.Evaluate(currentAlpha);
		image.color = MiniatureTools.ColorTools.WithAlpha(white, alpha);
		// Volume is the inverse of the visible alpha, so full white is silent.
		SoundManager.SetVolumeMultiplier(1f - alpha);
	}

	public static void FadeInAndLoadLevel(string levelToLoad, float delay = 0f)
	{
		instance.levelToLoad = levelToLoad;
		instance.fadeStartTime = Time.time + delay;
		FadeIn();
	}

	public static void FadeInAndQuitGame()
	{
		instance.exitGame = true;
		instance.fadeStartTime = Time.time;
		FadeIn();
	}

	static void FadeIn()
	{
		instance.isFading = true;
		instance.fadeIn = true;
		instance.image.enabled = true;
	}

	public static void FadeOut()
	{
		instance.loadingText.SetActive(false);
		instance.isFading = true;
		instance.fadeIn = false;
	}

	/// <summary>
	/// Snaps to fully white without starting a fade.
	/// </summary>
	public static void MakeWhite()
	{
		instance.image.color = instance.white;
		instance.currentAlpha = 1;
		instance.image.enabled = true;
	}
	
	public static void RedoFadeOut()
	{
		instance.image.color = instance.white;
		instance.image.enabled = true;
		instance.currentAlpha = 1;
		instance.isFading = true;
		instance.fadeIn = false;
	}

	void QuitGame()
	{
		Application.Quit();
	}
}
