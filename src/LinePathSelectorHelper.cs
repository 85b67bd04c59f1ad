/*
 * Forwards a preset next selector and path to currentSelector.SetNextSelector, so an event with no
 * arguments can release the waiting walker or queue the request.
 */
using UnityEngine;

public class LinePathSelectorHelper : ValueBehaviour
{
    public LinePathSelector currentSelector;
    public LinePathSelector nextSelector;
    public LinePath nextPath;

	public void SetNextSelector()
	{
		currentSelector.SetNextSelector(nextSelector, nextPath);
	}
}
