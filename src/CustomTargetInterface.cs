/*
 * Spawns a scene object for each entry in the static customFindables list when the component
 * wakes, and answers name and found queries about them. Entries must be in the list before Awake
 * runs. Each one gets a prefab copy chosen by matching its id to a prefab name, a Findable flagged
 * as custom and added to Findable.targets, and re-sorted sprites. Lookups from a Findable back to
 * its data search the list by reference.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniatureTools;

public class CustomTargetInterface : MonoBehaviour
{
    /// <summary>
    /// Static, so its entries outlive this component; Awake spawns only what is already in the
    /// list.
    /// </summary>
    public static List<CustomFindableData> customFindables = new List<CustomFindableData> ();

    public static CustomTargetInterface instance;
    /// <summary>
    /// Index 0 is the fallback when no prefab name matches, so the array must not be empty.
    /// </summary>
    public GameObject[] customTargetPrefabs;

    void Awake ()
    {
        instance = this;

        for (int i = 0; i < customFindables.Count; i++)
            CreateTargetFromData (customFindables[i]);
    }

    void CreateTargetFromData (CustomFindableData data)
    {
        // figure out which prefab is needed, if it cant find an appropriate one use the first one
        GameObject targetToUse = customTargetPrefabs[0];
        for (int i = 0; i < customTargetPrefabs.Length; i++)
        {
            if (data.id == customTargetPrefabs[i].name)
            {
                targetToUse = customTargetPrefabs[i];
                break;
            }
        }

        GameObject createdTarget = Instantiate (targetToUse);
        // Instantiate appends "(Clone)" to the name, so it is reset here to match the prefab name.
        createdTarget.name = targetToUse.name;
        createdTarget.transform.position = data.position;
        createdTarget.transform.localScale = Vector3.one;
            
        data.gameObject = createdTarget;

        // Character prefabs get their Findable added here along with a found sound. Other prefabs
        // must already carry a Findable.
        if (data.id == "character")
        {
            data.findable = createdTarget.AddComponent<Findable> ();
            data.findable.foundSound = new Sound("Hallo", true);
        }
        else
            data.findable = createdTarget.GetComponent<Findable> ();

        // FoundCircle checks isCustom to take the name from GetFindableProperty instead of from
        // localisation.
        data.findable.isCustom = true;
        Findable.targets.Add(data.findable);

        SpriteRenderer[] custromTargetRenderers = createdTarget.GetComponentsInChildren<SpriteRenderer> ();
        LevelTools.SetSortLayer (custromTargetRenderers, "Default");
        LevelTools.SortDepthRelativeToOutmost (custromTargetRenderers, data.baseSortOrder - 1);
    }

    /// <summary>
    /// Returns null for a Findable that is not in the list. GetFindableProperty and
    /// GetFindableFound dereference the result, so they need a custom findable.
    /// </summary>
    CustomFindableData GetCustomData (Findable findable)
    {
        for (int i = 0; i < customFindables.Count; i++)
        {
            if (customFindables[i].findable == findable)
            {
                return customFindables[i];
            }
        }

        return null;
    }

    public void FindCustomTarget (Findable findable)
    {
        FindCustomTarget (GetCustomData (findable));
    }

    void FindCustomTarget (CustomFindableData data)
    {
        FoundFeedback.Show(data.findable);
        TargetsPanel.instance.FindTarget(data.findable);

        if (AllCustomTargetsFound ())
            ;
    }

    /// <summary>
    /// Returns true when the list is empty.
    /// </summary>
    bool AllCustomTargetsFound ()
    {
        foreach (CustomFindableData data in customFindables)
        {
            if (!data.found)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Only "name" and "description" are answered; any other property gives an empty string.
    /// </summary>
    public string GetFindableProperty (Findable findable, string property)
    {
        CustomFindableData data = GetCustomData(findable);
        switch (property) {
            case "name":
                return data.name;
            case "description":
                return data.description;
        }

        return string.Empty;
    }

    public bool GetFindableFound (Findable findable)
    {
        return GetCustomData(findable).found;
    }
}
