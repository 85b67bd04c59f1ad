using UnityEngine;

/// <summary>
/// Sits on animated objects; FoundCircle looks it up on a findable's interface copy and turns it
/// off together with the Animator. It holds no settings of its own.
/// </summary>
public class OverrideAnimatedTransforms : MonoBehaviour
{
}
