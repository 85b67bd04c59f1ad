/*
 * A junction that decides what a CharacterWalkerRedirectable does when it reaches the end of a
 * path. In sequence mode it moves the walker on to the next or previous entry of linePathsInOrder,
 * and at the ends of the list it turns the walker round or makes it wait. Outside sequence mode it
 * stops the walker and waits. SetNextSelector releases a waiting walker onto a given path and
 * selector. If no walker is waiting yet, the request is queued and Update applies it as soon as
 * one arrives.
 */
using UnityEngine;
using UnityEngine.Events;

public class LinePathSelector : MonoBehaviour
{
	public LinePath[] linePathsInOrder;

	public bool waitOnEnd;
	public UnityEvent onWait;

	public bool isLinePathSequence;

	LinePathSelector queuedSelector;
	LinePath queuedPath;

	CharacterWalkerRedirectable waitingWalker;

	void Awake()
	{
		if(linePathsInOrder.Length == 0)
		{
			Debug.LogError("This selector doesn't have enough paths to select from!", gameObject);
			return;
		}
	}

	void Update()
	{
		// Applies a queued request on the first frame a walker is waiting, so a choice made before
		// the walker arrives is not lost.
		if(waitingWalker!=null && queuedSelector!=null)
		{
			SetNextSelector(queuedSelector, queuedPath);
			queuedSelector = null;
			queuedPath = null;
		}
	}

	public bool SetNextSelector(LinePathSelector selector, LinePath path)
	{
		// Returns false when the request is only queued; a later call replaces any earlier queued
		// pair.
		if(waitingWalker==null)
		{
			queuedSelector = selector;
			queuedPath = path;
			return false;
		}

		SetSpeedToWalkPath(waitingWalker, path);

		// From here on, the walker reports its arrivals to the chosen selector.
		waitingWalker.currentSelector = selector;
		waitingWalker.path = path;
		waitingWalker.walkAfterEndInvoke = true;
		waitingWalker.StartWalking();

		waitingWalker = null;
		return true;
	}

	public void ArrivedAtEnd(CharacterWalkerRedirectable walker)
	{
		if (isLinePathSequence)
		{
			WalkPath(walker);
		}
		else
		{
			Wait(walker);
		}
	}

	void Wait(CharacterWalkerRedirectable walker)
	{
		waitingWalker = walker;
		waitingWalker.StopWalking();

		onWait.Invoke();
	}

	void WalkPath(CharacterWalkerRedirectable walker)
	{
		int indexOfCurrent = System.Array.IndexOf(linePathsInOrder, walker.path);

		if(indexOfCurrent == -1)
		{
			Debug.LogError("This path isn't in the list of this selector.", gameObject);
			return;
		}

		// The end is the last entry when walking forward and the first when walking backward. For
		// example, with three paths walking forward, index 2 turns or waits, while index 1 moves
		// on to index 2.
		int endIndex = walker.walkingForward ? linePathsInOrder.Length - 1 : 0;

		if(indexOfCurrent == endIndex)
		{
			if(waitOnEnd)
			{
				Wait(walker);
			}
			else
			{
				// Only walkingForward flips here; the walker's path and speed are left as they
				// are.
				walker.walkingForward = !walker.walkingForward;
			}
		}
		else
		{
			int nextIndex = walker.walkingForward ? indexOfCurrent + 1 : indexOfCurrent - 1;

			walker.walkAfterEndInvoke = true;
			walker.path = linePathsInOrder[nextIndex];
			SetSpeedToWalkPath(walker, linePathsInOrder[nextIndex]);
			walker.UpdateAnimation();
		}
	}

	/// <summary>
	/// Sets the sign of walker.speed so the walker heads away from the nearer end of the path. A
	/// walker that projects onto the lower end, or nearer to it, gets a positive speed. For
	/// example, being 0.2 from the lower end and 0.8 from the higher end gives a positive speed.
	/// </summary>
	void SetSpeedToWalkPath(CharacterWalkerRedirectable walker, LinePath path)
	{
		Vector2 closestPoint = MiniatureTools.MathVector.ClosestPointOnLineSegment(path.lowerPointWorldSpace, path.higherPointWorldSpace, walker.transform.position);

		bool towardsUpperEnd = true;

		if (closestPoint == path.lowerPointWorldSpace)
		{
			towardsUpperEnd = true;
		}
		else if (closestPoint == path.higherPointWorldSpace)
		{
			towardsUpperEnd = false;
		}
		else
		{
			float deltaUpper = Vector2.Distance(closestPoint, path.higherPointWorldSpace);
			float deltaLower = Vector2.Distance(closestPoint, path.lowerPointWorldSpace);

			// At exactly the midpoint the distances tie and the speed becomes negative.
			towardsUpperEnd = (deltaUpper > deltaLower);
		}

		if (towardsUpperEnd)
		{
			walker.speed = Mathf.Abs(walker.speed);
		}
		else
		{
			walker.speed = Mathf.Abs(walker.speed) * -1;
		}
	}
}
