/*
 * Watches a list of transforms and fires onEachPositionMatch when each comes within 0.1 units of
 * its target, removing that entry from the list. Once the list is empty it fires
 * onAllPositionsMatch and disables itself.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

public class PositionMatchEvent : ValueBehaviour
{
	public UnityEvent onEachPositionMatch;
	[FormerlySerializedAs("onPositionMatch")]
	public UnityEvent onAllPositionsMatch;

	public List<Positions> transforms = new List<Positions>();

	int frameCounter = 0;

	void Start()
	{
		// A random start value spreads the checks of several instances across frames. Checks run
		// on every eleventh frame, because the counter counts 0 to 9 and then checks on 10.
		frameCounter += Random.Range(0, 10);	
	}

	void Update()
	{
		if (frameCounter < 10)
		{
			frameCounter++;
		}
		else
		{
			frameCounter = 0;

			// Iterates backwards so that RemoveAt does not skip the following entry.
			for(int i = transforms.Count - 1; i >= 0; i--)
			{
				if (Vector2.Distance(transforms[i].transform.position, transforms[i].matchPosition) < 0.1f)
				{
					transforms.RemoveAt(i);
					onEachPositionMatch.Invoke();
				}
			}

			// A list that is empty from the start also fires on the first check.
			if(transforms.Count == 0)
			{
				onAllPositionsMatch.Invoke();
				this.enabled = false;
			}
		}
	}

	[System.Serializable]
	public class Positions
	{
		public Transform transform;
		public Vector2 matchPosition;
	}
}
