/*
 * Handles a language grid panel. While enabled, it keeps the grid's side padding fitted to the
 * safe area and refits it on orientation and resolution changes. A picked language is forwarded to
 * SettingsPanel, and Escape closes the panel on Android and desktop.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguagePickerPanel : MonoBehaviour
{
    public SettingsPanel settings;
    public GridLayoutGroup grid;

    void OnEnable()
    {
        UpdatePadding();

        // OnDisable removes these listeners, so each enable leaves exactly one subscription of
        // each.
        CanvasHelper.onOrientationChange.AddListener(UpdatePadding);
        CanvasHelper.onResolutionChange.AddListener(UpdatePadding);
    }

    void OnDisable()
    {
        CanvasHelper.onOrientationChange.RemoveListener(UpdatePadding);
        CanvasHelper.onResolutionChange.RemoveListener(UpdatePadding);
    }

    void UpdatePadding()
    {
        // when the safe screen area is too narrow, don't apply padding
        if(CanvasHelper.SafeAreaSize().x < grid.cellSize.x * 3f)
        {
            // Example: 300-wide cells need a 900-wide safe area; at 800 the padding drops to 0,
            // otherwise each side gets 130.
            grid.padding.right = grid.padding.left = 0;
        }
        else
        {
            grid.padding.right = grid.padding.left = 130;
        }
    }

    public void SetLanguage(string language)
    {
        settings.SetLanguage(language);
    }

    void Update()
    {
        if(Application.platform == RuntimePlatform.Android || ApplicationManager.isDesktop)
        {
            // Acts on key release, not on press.
            if(Input.GetKeyUp(KeyCode.Escape))
            {
                settings.CloseLanguagePanel();
            }
        }
    }
}
