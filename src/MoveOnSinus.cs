/*
 * Bobs the object along the direction given by angle, following one sine cycle every loopTime
 * seconds with a total swing of height. It moves by the difference between consecutive sine
 * samples rather than setting a position, so other movement of the transform is kept. The cycle
 * phase lives in the inherited currentValue. The sprite can be flipped while the phase is between
 * 0.25 and 0.75, the falling half of the sine, when the motion runs opposite to dir.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class MoveOnSinus : ValueBehaviour
{
	[FormerlySerializedAs("speed")]
	public float loopTime = 3;
	public float height = 0.02f;
	[Range(0,360)]
	public float angle = 0;
	public bool addRandomOffset = true;
	[Range(0, 1)]
	public float startOffset = 0;
	public bool flipSpriteOnEnds = false;

	Vector3 dir;
	SpriteRenderer sr;
	Vector3 up, down;
	bool flippedOnStart;

	float speedMultiplier = 1;

	void Start()
	{
		// With addRandomOffset set, this phase is then replaced by a random value.
		currentValue += startOffset;

		// Scaled by half of height, so sine values from -1 to 1 move the object between minus dir
		// and plus dir.
		dir = MiniatureTools.MathVector.ToVector3(angle) * ((height) / 2);

		if (addRandomOffset)
		{
			currentValue = Random.value;

			// Varies loopTime by up to 20 percent, so 3 becomes a value between 2.4 and 3.6.
			loopTime *= Random.Range(0.8f, 1.2f);

			// Jumps straight to the offset of the random phase, because Update only applies
			// changes from this point on.
			transform.Translate(dir * Mathf.Sin(currentValue * Mathf.PI * 2));
		}

		if (flipSpriteOnEnds)
		{
			sr = GetComponent<SpriteRenderer>();
			flippedOnStart = sr.flipX;
		}
	}

	void Update()
	{
		// A zero multiplier freezes both the phase and the position.
		if (speedMultiplier == 0) return;

		// update value
		float oldValue = currentValue;

		float newValue = currentValue + Time.deltaTime * (1f/loopTime) * speedMultiplier;
		// Wraps the phase back into 0 to 1, so 1.02 becomes 0.02; the sine repeats every cycle, so
		// the wrap causes no jump.
		if (newValue > 1) newValue--;

		if (flipSpriteOnEnds)
        {
			if(newValue > 0.25f && newValue < 0.75f && sr.flipX == flippedOnStart)
            {
				sr.flipX = !flippedOnStart;
            }else if(newValue < 0.25f || newValue > 0.75f)
            {

				if (sr.flipX != flippedOnStart)
				{
					sr.flipX = flippedOnStart;
				}
			}
        }

		// calculate delta
		Vector3 oldPos = dir * Mathf.Sin(oldValue * Mathf.PI * 2);
		Vector3 newPos = dir * Mathf.Sin(newValue * Mathf.PI * 2);

		Vector3 delta = newPos - oldPos;

		// move
		transform.position += delta;

		//update
		currentValue = newValue;
	}

	public void SetSpeedMultiplier(float mult)
	{
		// Clamped to 0 to 1, so these calls can only slow or stop the motion. The inverted form
		// maps 1 to a stop and 0 to full speed.
		speedMultiplier = Mathf.Clamp01(mult);
    }

	public void SetSpeedMultiplierInverted(float mult)
    {
		speedMultiplier = 1 - Mathf.Clamp01(mult);
    }

	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.blue;
		Gizmos.DrawLine(transform.position + MiniatureTools.MathVector.ToVector3(angle) * ((height)/2), transform.position -  MiniatureTools.MathVector.ToVector3(angle) * ((height) / 2));
	}
}
