/*
 * Deactivates its GameObject in Awake by platform, unless the editor or translation-build override
 * applies first. With enableForSpecificPlatforms, listed platforms keep it active and all others
 * lose it; with disableForSpecificPlatforms, listed platforms lose it; with neither flag, nothing
 * changes.
 */
using UnityEngine;

public class PlatformDependentEnabler : MonoBehaviour
{
    public bool enableInTranslationBuild = false;
    /// <summary>
    /// Each flag hides the other in the inspector; if both are set, the enable list wins.
    /// </summary>
    [HideWhenTrue("disableForSpecificPlatforms")]
    public bool enableForSpecificPlatforms;
    [HideWhenTrue("enableForSpecificPlatforms")]
    public bool disableForSpecificPlatforms;
    public RuntimePlatform[] platforms;
    public bool alwaysEnableInEditor = true;

    void Awake()
    {
        if (Application.isEditor && alwaysEnableInEditor)
        {
            return;
        }

        if (Sett.ings && Sett.ings.translationBuild && enableInTranslationBuild)
        {
            return;
        }
        if (enableForSpecificPlatforms)
        {
            for (int i = 0; i < platforms.Length; i++)
            {
                if (platforms[i] == Application.platform)
                {
                    return;
                }
            }

            gameObject.SetActive(false);
        }
        else if (disableForSpecificPlatforms)
        {
            for (int i = 0; i < platforms.Length; i++)
            {
                if (platforms[i] == Application.platform)
                {
                    gameObject.SetActive(false);
                    return;
                }
            }
        }
    }
}
