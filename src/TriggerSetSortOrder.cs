/*
 * On the first quick tap, sets the sorting order of renderersToSort. Relative mode places them one
 * above (push) or one below this object's SpriteRenderer; otherwise they get sortOrder. Later taps
 * return false.
 */
using UnityEngine;

public class TriggerSetSortOrder : TriggerBehaviour
{
    public bool relative = true;

    [HideWhenFalse("relative")]
    public bool push;
    [HideWhenTrue("relative")]
    public int sortOrder;

    private bool wasSorted;

    public SpriteRenderer[] renderersToSort;

    private SpriteRenderer spriteRenderer;

    public override bool TriggerQuickTap()
    {
        if (wasSorted)
            return false;

        // Relative mode needs a SpriteRenderer on this object; the fixed mode never reads it.
        if (spriteRenderer == null)
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
        }

        if (relative)
        {
            foreach (var renderer in renderersToSort)
            {
                // Example: own order 5 gives 6 with push, 4 without.
                renderer.sortingOrder = spriteRenderer.sortingOrder + (push ? 1 : -1);
            }
        }
        else
        {
            foreach (var renderer in renderersToSort)
            {
                renderer.sortingOrder = sortOrder;
            }
        }

        wasSorted = true;

        return true;
    }
}
