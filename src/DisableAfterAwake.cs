/*
 * Lets the object run its Awake with the other components, then deactivates the object in this
 * component's Start. ToggleActive flips the active state afterwards.
 */
using UnityEngine;

public class DisableAfterAwake : MonoBehaviour
{
    bool wasDisabledOnce;

    void Awake()
    {
    }

    void Start()
    {
        if(!wasDisabledOnce)
        {
            gameObject.SetActive(false);
            wasDisabledOnce = true;
        }
    }

    public void ToggleActive()
    {
        gameObject.SetActive(!this.gameObject.activeSelf);
    }
}
