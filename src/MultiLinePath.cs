/*
 * Sets a speed multiplier on every LinePath in linePaths, or restores each one's original
 * multiplier, so a group of segments changes speed together.
 */
using System.Collections.Generic;

using UnityEngine;

public class MultiLinePath : MonoBehaviour
{
	public List<LinePath> linePaths;

	public void SetSpeedMultiplier(float speedMultiplier)
	{
		for (int i = 0; i < linePaths.Count; i++) linePaths[i].SetSpeedMultiplier(speedMultiplier);
	}

	public void ResetSpeedMultiplier()
	{
		for (int i = 0; i < linePaths.Count; i++) linePaths[i].ResetSpeedMultiplier();
	}
}
