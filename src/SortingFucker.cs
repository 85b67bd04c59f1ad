/*
 * Debug toggle (Ctrl+S with debug shortcuts on) that sets the sortingOrder of every SpriteRenderer
 * in the scene to 0 and restores the saved values on the next press. The dictionary holds each
 * renderer's original order between the two presses, and the flag records which press comes next.
 */
using System.Collections.Generic;
using UnityEngine;

public class SortingFucker : MonoBehaviour
{
    bool sortFucked = false;
    Dictionary<SpriteRenderer, int> sortedObjects = new Dictionary<SpriteRenderer, int>();

    #region updates

    void Start()
    {
    }

    void Update()
    {
        if (Sett.ings.enableDebugShortkeys && Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.S))
        {
            ToggleEverythingSorted();
        }
    }

    #endregion

    void ToggleEverythingSorted()
    {
        SpriteRenderer[] sprites = FindObjectsOfType<SpriteRenderer>();

        if (sortFucked)
        {
            for (int i = 0; i < sprites.Length; i++)
            {
                // Sprites that came after the flatten have no saved order and keep their own.
                if (sortedObjects.ContainsKey(sprites[i]))
                    sprites[i].sortingOrder = sortedObjects[sprites[i]];
            }

            // Clearing here stops the next flatten from adding a renderer that is already a key,
            // which Dictionary.Add would reject with an exception.
            sortedObjects.Clear();
            sortFucked = false;
        }
        else
        {
            for (int i = 0; i < sprites.Length; i++)
            {
                sortedObjects.Add(sprites[i], sprites[i].sortingOrder);
                sprites[i].sortingOrder = 0;
            }

            sortFucked = true;
        }
    }
}
