using UnityEngine;
using MiniatureTools;

public class VisibilityCheck : ValueBehaviour
{
	[Header("VisibilityCheck will return 1 when none of the renderers overlaps.")]
	public SpriteRenderer[] renderersToCheck;
	public Bounds localBounds = new Bounds(Vector3.zero, Vector3.one * 0.05f);

	private void Awake()
	{
		#if UNITY_EDITOR
		if (!PlayerPrefs2.GetBool("VisibilityCheckBoundsShown", false))
		{
			Debug.LogWarning("This VisibilityCheck script has a tiny collider (0.05 units). This value should be manually set to the object you want to check against. If there is no need for these checks: disable this script to improve performance.", gameObject);
			PlayerPrefs2.SetBool("VisibilityCheckBoundsShown", true);
		}
		#endif
	}

	public override float GetCurrentValue()
	{
		CheckSpritesStillExist();
		if (renderersToCheck == null || renderersToCheck.Length == 0)
			return 1f;
		
		Bounds bounds = localBounds;
		bounds.center = transform.position + localBounds.center;

		SpriteRenderer[] sprites = LevelTools.GetOverlappingSpritesByBounds(bounds, renderersToCheck, renderersToCheck[0].sortingLayerID);
		if (sprites == null || sprites.Length == 0)
			return 1f;

		return 0f;
	}

	private void CheckSpritesStillExist()
	{
		if (renderersToCheck == null || renderersToCheck.Length == 0)
			return;
		int missingCount = 0;
		foreach (var sprite in renderersToCheck)
		{
			if (sprite == null)
				missingCount++;
		}
		if (missingCount > 0)
		{
			SpriteRenderer[] spritesToKeep = new SpriteRenderer[renderersToCheck.Length - missingCount];
			int spritesToKeepCounter = 0;
			for (int i = 0; i < renderersToCheck.Length; i++)
			{
				if (renderersToCheck[i] == null)
					continue;
				spritesToKeep[spritesToKeepCounter] = renderersToCheck[i];
				spritesToKeepCounter++;
			}
			renderersToCheck = spritesToKeep;
		}
	}

	private void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawWireCube(transform.position + localBounds.center, localBounds.size);
	}
}
