/*
 * Debug toggle (Ctrl+T when debug shortcuts are enabled) that spawns one indicator prefab per
 * Findable target, sets each to follow its target, and removes them again on the next press.
 */
using UnityEngine;

public class FindableIndicator : MonoBehaviour
{
    public GameObject indicator;
    GameObject[] indicators;

    #region updates

    void Update()
    {
        if (Sett.ings && Sett.ings.enableDebugShortkeys)
        {
            if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.T))
            {
                // If the array's first indicator has been destroyed, the array is rebuilt rather
                // than cleared, so the press still shows indicators.
                if (indicators != null && indicators.Length > 0 && indicators[0] == null)
                {
                    DestroyIndicators();
                    CreateIndicatorsAtFindables();
                }
                else if (indicators == null || indicators.Length == 0)
                {
                    CreateIndicatorsAtFindables();
                }
                else
                {
                    DestroyIndicators();
                }
            }
        }
    }

    #endregion

    void CreateIndicatorsAtFindables()
    {
        indicators = new GameObject[Findable.targets.Count];
        for (int i = 0; i < Findable.targets.Count; i++)
        {
            indicators[i] =
                Instantiate(indicator, Findable.targets[i].transform.position, Quaternion.identity);
            // The prefab needs a PositionFollow component; the indicator then tracks the target's
            // transform.
            indicators[i].GetComponent<PositionFollow>().meFollowObject = Findable.targets[i].transform;
        }
    }

    void DestroyIndicators()
    {
        foreach (GameObject g in indicators)
        {
            if (g != null)
                Destroy(g);
        }

        // An empty array, not null, marks the indicators as off, so the next press takes the
        // create branch.
        indicators = new GameObject[0];
    }
}
