/*
 * Stores a chain of cubic Bézier curves in which neighbouring curves share a joint point, so n
 * curves use 3n+1 points and n+1 joint modes. SetControlPoint, SetControlPointMode and
 * AddCurvePart call EnforceMode to keep a joint's two handles consistent with its mode. GetPoint
 * and GetVelocity map a single t in [0, 1] across all curves into world space.
 */
using UnityEngine;

public class BezierPath : MonoBehaviour {
	[SerializeField]
	private Vector3[] points;
	[SerializeField]
	private BezierControlPointMode[] modes;

	public int ControlPointCount 
    {
        get { return points.Length; }
    }

	public int CurveCount 
    {
		// Example: 7 points give (7 - 1) / 3 = 2 curves.
		get { return (points.Length - 1) / 3; }
	}

	public Vector3 GetControlPoint (int index) 
    {
		return points[index];
	}

	public void SetControlPoint (int index, Vector3 point) 
    {
		// Moving a joint drags both its handles by the same delta, keeping the shape around it.
		if (index % 3 == 0) 
        {
			Vector3 delta = point - points[index];
			
			if (index > 0) 
            {
				points[index - 1] += delta;
			}

			if (index + 1 < points.Length) 
            {
				points[index + 1] += delta;
			}
		}

		points[index] = point;
		EnforceMode(index);
	}

	public BezierControlPointMode GetControlPointMode (int index) 
    {
		// Points 2, 3 and 4 all map to joint 1: a joint and its two handles share one mode.
		return modes[(index + 1) / 3];
	}

	public void SetControlPointMode (int index, BezierControlPointMode mode) 
    {
		int modeIndex = (index + 1) / 3;
		modes[modeIndex] = mode;
		EnforceMode(index);
	}

	void EnforceMode (int index) 
    {
		int modeIndex = (index + 1) / 3;
		BezierControlPointMode mode = modes[modeIndex];

		// End joints have a handle on one side only, so there is nothing to enforce.
		if (mode == BezierControlPointMode.Free || modeIndex == 0 || modeIndex == modes.Length - 1) 
        {
			return;
		}

		int middleIndex = modeIndex * 3;
		int fixedIndex, enforcedIndex;
		
		// Editing the joint or its incoming handle keeps the incoming handle and adjusts the
		// outgoing one; editing the outgoing handle does the reverse.
		if (index <= middleIndex) 
        {
			fixedIndex = middleIndex - 1;

			// End joints returned above, so these wraps to the other end are not reached.
			if (fixedIndex < 0) 
            {
				fixedIndex = points.Length - 2;
			}

			enforcedIndex = middleIndex + 1;

			if (enforcedIndex >= points.Length) 
            {
				enforcedIndex = 1;
			}
		} 
        else 
        {
			fixedIndex =  middleIndex + 1;

			if (fixedIndex >= points.Length) 
            {
				fixedIndex = 1;
			}

			enforcedIndex = middleIndex - 1;

			if (enforcedIndex < 0) 
            {
				enforcedIndex = points.Length - 2;
			}
		}

		Vector3 middle = points[middleIndex];
		Vector3 enforcedTangent = middle - points[fixedIndex];
		
		// Aligned keeps the enforced handle's own length; any other non-Free mode mirrors the
		// fixed handle exactly.
		if (mode == BezierControlPointMode.Aligned) 
        {
			enforcedTangent = enforcedTangent.normalized * Vector3.Distance(middle, points[enforcedIndex]);
		}

		points[enforcedIndex] = middle + enforcedTangent;
	}

	public Vector3 GetPoint (float t) 
    {
		int i;
		
		if (t >= 1f) 
        {
			t = 1f;
			i = points.Length - 4;
		} 
        else 
        {
			// Example: with 2 curves, t = 0.75 scales to 1.5, giving curve 1 (points 3 to 6) and
			// local t 0.5. A t of 1 or more uses the end of the last curve.
			t = Mathf.Clamp01(t) * CurveCount;
			i = (int)t;
			t -= i;
			i *= 3;
		}
		
		return transform.TransformPoint(Bezier.GetPoint(points[i], points[i + 1], points[i + 2], points[i + 3], t));
	}

	public Vector3 GetVelocity (float t) 
    {
		int i;
		
		if (t >= 1f) 
        {
			t = 1f;
			i = points.Length - 4;
		} 
        else 
        {
			t = Mathf.Clamp01(t) * CurveCount;
			i = (int)t;
			t -= i;
			i *= 3;
		}
		
		// Subtracting the origin removes translation, leaving the derivative with only this
		// transform's rotation and scale.
		return transform.TransformPoint(Bezier.GetFirstDerivative(points[i], points[i + 1], points[i + 2], points[i + 3], t)) - transform.position;
	}

	public Vector3 GetDirection (float t) 
    {
		return GetVelocity(t).normalized;
	}

	public void AddCurvePart () 
    {
		Vector3 point = points[points.Length - 1];
		System.Array.Resize(ref points, points.Length + 3);

		// The new curve repeats the shape Reset gives the first one, offset from the current end.
		point.x += 0.3f;
		point.y += 0.5f;
		points[points.Length - 3] = point;
		
		point.x += 0.3f;
		points[points.Length - 2] = point;
		
		point.x += 0.4f;
		point.y -= 0.5f;
		points[points.Length - 1] = point;
		
		System.Array.Resize(ref modes, modes.Length + 1);
		// The new end joint copies the previous mode, and the old end joint, now interior, has its
		// mode enforced.
		modes[modes.Length - 1] = modes[modes.Length - 2];
		EnforceMode(points.Length - 4);
	}

	public void RemoveCurvePart () 
    {
		// At least one curve, four points, is always kept.
		if(points.Length > 4)
		{
			System.Array.Resize(ref points, points.Length - 3);
			System.Array.Resize(ref modes, modes.Length - 1);
		}
		else
		{
			Debug.LogWarning("can't delete the first part of the bezier, yo!");
		}
	}

	/// <summary>
	/// Unity calls Reset when the component is added or reset in the editor; it leaves one curve
	/// with two Free joints.
	/// </summary>
	private void Reset () 
    {
		name = "BezierPath";
		
		points = new Vector3[] {
			new Vector3(0f, 0f, 0f),
			new Vector3(0.3f, 0.5f, 0f),
			new Vector3(0.6f, 0.5f, 0f),
			new Vector3(1f, 0f, 0f)
		};
		
		modes = new BezierControlPointMode[] 
        {
			BezierControlPointMode.Free,
			BezierControlPointMode.Free
		};
	}
}
