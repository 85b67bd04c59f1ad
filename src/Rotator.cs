using UnityEngine;

/// <summary>
/// Turns its transform around Z. With sineAngle set it swings sineAngle degrees to both sides of
/// baseAngle, one full swing per loopTime; with sineAngle 0 it makes a full turn per loopTime.
/// Angles are world directions: spriteAngle is the direction the sprite shows at the rotation the
/// object has when the Rotator starts, so baseAngle equal to spriteAngle swings around that
/// rotation.
/// </summary>
public class Rotator : MonoBehaviour
{
	public float baseAngle;
	public float spriteAngle;
	public float sineAngle;
	public float loopTime = 1f;
	public bool clockwise = true;

	private Quaternion startRotation;
	private float time;

	void Awake()
	{
		startRotation = transform.rotation;
	}

	void Update()
	{
		// Both motions repeat every loopTime, so the clock wraps and stays precise.
		time = (time + Time.deltaTime) % loopTime;

		// Positive angles turn counter-clockwise, so clockwise runs the other way.
		float direction = clockwise ? -1f : 1f;
		float angle;

		if (sineAngle != 0f)
			angle = baseAngle + direction * sineAngle * Mathf.Sin(time / loopTime * 2f * Mathf.PI);
		else
			angle = baseAngle + direction * 360f * (time / loopTime);

		transform.rotation = Quaternion.AngleAxis(angle - spriteAngle, Vector3.forward) * startRotation;
	}
}
