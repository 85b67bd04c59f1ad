using UnityEngine;

public class CreditsFeedback : MonoBehaviour
{
    /// <summary>
    /// Only one instance is expected, on the interface canvas of the credits scene.
    /// </summary>
    static CreditsFeedback instance;

    public GameObject creditsCirclePrefab;

    void Awake ()
    {
        instance = this;
    }

    public static void Show(TriggerCredits trigger)
    {
        GameObject creditsFeedback = Instantiate (instance.creditsCirclePrefab);
        // worldPositionStays false keeps the prefab's local layout under the canvas.
        creditsFeedback.transform.SetParent (instance.transform, false);
        creditsFeedback.GetComponent<CreditsCircle> ().PlayCreditsAnimation (trigger);
    }
}
