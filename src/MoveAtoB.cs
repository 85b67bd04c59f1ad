/*
 * Places this object on the segment from its start position to the offset b. Awake caches both
 * world-space ends and Start snaps the object to a. SetNormalizedPosition then interpolates
 * between the ends and stores the fraction as the inherited currentValue.
 */
using UnityEngine;

public class MoveAtoB : ValueBehaviour
{
    Vector2 _aWorldSpace, _bWorldSpace;
    /// <summary>
    /// Not serialized and never assigned, so a stays the zero offset and aWorldSpace is the
    /// position the object had at Awake.
    /// </summary>
    Vector2 a = new Vector2(0, 0f);
    public Vector2 b = new Vector2(0, 0.5f);

    public Vector2 aWorldSpace
    {
        get
        {
            if (Application.isPlaying) return _aWorldSpace;
            else return a + (Vector2)transform.position;
        }
    }

    public Vector2 bWorldSpace
    {
        get
        {
            if (Application.isPlaying) return _bWorldSpace;
            else return b + (Vector2)transform.position;
        }
    }

    void Awake()
    {
        _aWorldSpace = a + (Vector2)transform.position;
        _bWorldSpace = b + (Vector2)transform.position;
    }

    void Start()
	{
		transform.position = aWorldSpace;
	}

	public void SetNormalizedPosition(float nPos)
	{
		// Negative input is mirrored, so -0.5 and 0.5 both land halfway. Vector3.Lerp clamps
		// values above 1 to b, but currentValue keeps the unclamped value.
		nPos = Mathf.Abs(nPos);
		transform.position = Vector3.Lerp(aWorldSpace, bWorldSpace, nPos);

        currentValue = nPos;
    }
}
