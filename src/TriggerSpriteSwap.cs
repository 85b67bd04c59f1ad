/*
 * Steps a sprite renderer through an array of sprites on each tap. Progress is exposed as
 * currentValue, from 0 at the first sprite to 1 at the last. onEnd fires at the end of the frame
 * in which the last sprite is reached. Looping wraps back to the first sprite and reshuffles when
 * random order is set; non-looping stops at the last sprite.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

public class TriggerSpriteSwap : TriggerBehaviour {
	public UnityEngine.SpriteRenderer spriteRenderer;
	public Sprite[] sprites;

	public bool loop = true;
	public bool randomSpriteOrder;
	private int currentSpriteId;

	public UnityEvent onEnd;
	bool onEndActivated = false;

	void Start() {
		// Falls back first to the object's own renderer, then to a child named
		// Generated-SpriteRenderer.
		if (spriteRenderer == null) spriteRenderer = GetComponent<SpriteRenderer>();

		if (spriteRenderer == null) {
			Transform generatedSpriteRendererObj = transform.Find("Generated-SpriteRenderer");
			if (generatedSpriteRendererObj) spriteRenderer = generatedSpriteRendererObj.GetComponent<SpriteRenderer>();
		}

		if (spriteRenderer == null) Debug.LogWarning("Missing SpriteRenderer for this TriggerSpriteSwap", this.gameObject);

		if (randomSpriteOrder) {
			ShuffleSprites();
		}
	}

	/// <summary>
	/// Swaps each slot with a random slot at or after it; the integer Random.Range excludes its
	/// upper bound, so the last slot can only swap with itself.
	/// </summary>
	void ShuffleSprites() {
		for (int i = 0; i < sprites.Length; i++) {
			int randomIndex = Random.Range(i, sprites.Length);
			var randomSprite = sprites[randomIndex];
			sprites[randomIndex] = sprites[i];
			sprites[i] = randomSprite;
		}
	}

	public void ResetToFirstFrame() {
		currentSpriteId = 0;
		spriteRenderer.sprite = sprites[currentSpriteId];
		// With 5 sprites, index 2 gives 2 / 4 = 0.5. The float divisor avoids integer division.
		currentValue = currentSpriteId / (sprites.Length - 1f);
		onEndActivated = false;
	}

	public void Trigger() {
		TriggerQuickTap();
	}

	public override bool TriggerQuickTap() {
		currentSpriteId++;
		if (loop) {
			// In loop mode onEnd fires every time the last sprite is reached, once per cycle.
			if (currentSpriteId == sprites.Length - 1) {	// if we are currently displaying the last frame of the current loop
				StartCoroutine(WaitAndInvokeAfterFrameEnd());
			}
			if (currentSpriteId >= sprites.Length) {	// if we are currently displaying one extra frame
				currentSpriteId = 0;
				if (randomSpriteOrder) {
					ShuffleSprites();
				}
			}
		} else {
			// In non-looping mode onEnd fires only once until ResetToFirstFrame. Later taps keep
			// raising the index past the end and return false without changing the sprite.
			if (currentSpriteId == sprites.Length - 1) {
				if (!onEndActivated) {
					onEndActivated = true;
					StartCoroutine(WaitAndInvokeAfterFrameEnd());
				}
				// allow to draw until the desired sprite
			} else if (currentSpriteId >= sprites.Length) {						// if we are currently displaying one extra frame
				return false;
			}
		}
		spriteRenderer.sprite = sprites[currentSpriteId];
		currentValue = currentSpriteId / (sprites.Length - 1f);
		return true;
	}

	IEnumerator WaitAndInvokeAfterFrameEnd() {
		yield return new WaitForEndOfFrame();
		onEnd.Invoke();
	}
}
