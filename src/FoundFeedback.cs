/*
 * Spawns a FoundCircle under this object for a found findable through a static call; Awake must
 * have run first so instance is set.
 */
using UnityEngine;
using MiniatureTools;

public class FoundFeedback : MonoBehaviour
{
    static FoundFeedback instance;

    public GameObject foundCirclePrefab;

    void Awake ()
    {
        instance = this;
    }

    public static void Show(Findable findable)
    {
        GameObject foundFeedback = Instantiate (instance.foundCirclePrefab);
        foundFeedback.transform.SetParent (instance.transform, false);
        foundFeedback.GetComponent<FoundCircle> ().PlayFoundAnimation (findable);
    }
}
