/*
 * Hides every Character found at Start, then lets the numeric keypad bring them back in random
 * order, either one per key press or all at once in batches. Each appearance plays a sound. The
 * two lists split the characters into visible and hidden, and every method moves entries between
 * them in step with SetActive.
 */
using System.Collections;
using System.Collections.Generic;
using MiniatureTools;
using UnityEngine;

public class CharacterPopper : MonoBehaviour
{
    public Sound appearSound;

    private List<Character> shown = new List<Character>();
    private List<Character> hidden = new List<Character>();

    private void Start()
    {
        Character[] characters = FindObjectsOfType<Character>();
        for (int i = 0; i < characters.Length; i++)
        {
            hidden.Add(characters[i]);
            characters[i].gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Keypad0))
            HideAll();
        if (Input.GetKeyDown(KeyCode.Keypad1))
            ShowOne();
        if (Input.GetKeyDown(KeyCode.Keypad2))
            ShowAllAtSpeed(1);
        if (Input.GetKeyDown(KeyCode.Keypad3))
            ShowAllAtSpeed(4);
    }

    private void HideAll()
    {
        // Stops any batch reveal in progress, so it does not keep showing characters after they
        // are hidden.
        StopAllCoroutines();

        for (int i = shown.Count - 1; i >= 0; i--)
        {
            hidden.Add(shown[i]);
            shown[i].gameObject.SetActive(false);
            shown.RemoveAt(i);
        }
    }

    private void ShowOne()
    {
        if (hidden.Count == 0) return;
        // Shuffling before taking index 0 makes the pick random.
        hidden.Shuffle();
        shown.Add(hidden[0]);
        Show(hidden[0]);
        hidden.RemoveAt(0);
    }

    private void ShowAllAtSpeed(int amountPerFrame)
    {
        hidden.Shuffle();
        StopAllCoroutines();
        StartCoroutine(ShowAllCharacters(amountPerFrame));
    }

    /// <summary>
    /// Reveals characters from the end of the shuffled list and pauses for about one frame's
    /// duration after each batch. At 4 per batch, 20 hidden characters appear over 5 batches.
    /// </summary>
    private IEnumerator ShowAllCharacters(int amountPerFrame)
    {
        int amount = 0;
        for (int i = hidden.Count - 1; i >= 0; i--)
        {
            shown.Add(hidden[i]);
            Show(hidden[i]);
            hidden.RemoveAt(i);
            amount++;
            if (amount >= amountPerFrame)
            {
                yield return new WaitForSeconds(Time.deltaTime);
                amount = 0;
            }
        }
    }

    private void Show(Character c)
    {
        c.gameObject.SetActive(true);
        // Restarts the character's current animation each time it appears.
        c.PlayAnimation(c.currentAnimation, -1);

        SoundManager.PlayInterfaceSound(appearSound);
    }
}
