/*
 * Shows a transition screen between levels. On Awake it reads the static screenToShow, which is
 * set before this scene loads, and shows either the rate panel or the game-completed panel, moving
 * controller focus to that panel's first button. It then resets screenToShow to None so a later
 * load of the scene starts from a clean request. When no screen was requested it logs an error and
 * moves on: to the queued level through Continue, or to the menu outside the editor. The remaining
 * public methods are button handlers: store review, a feedback mail link, the signup panels, a
 * subscribe page, and Continue, which starts the level load at most once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class InBetweenInterface : MonoBehaviour
{
    public enum InBetweenScreen
    {
        None,
        Rate,
        GameCompleted
    }

    /// <summary>
    /// Static so that code in another scene can set it before this one loads; Awake reads it and
    /// then clears it.
    /// </summary>
    public static InBetweenScreen screenToShow = InBetweenScreen.None;

    public GameObject rateGamePanel;
    public GameObject firstSelectedRate;
    public GameObject gameCompletedPanel;
    public GameObject signupAvailablePanel;
    public GameObject signupUnavailablePanel;

    public GameObject firstSelectedGameCompleted;
    public GameObject firstSelectedSignupAvailable;
    public GameObject firstSelectedSignupUnavailable;

    private bool isLoading = false;
    /// <summary>
    /// Holds the [version] and [language] placeholders that SendFeedback replaces before opening
    /// the link.
    /// </summary>
    private string feedbackURL = "mailto:feedback@studio.example?Subject=Feedback%20on%20Hidden%20Folks&Body=%0A%0A--%0AVersion%3A%20[version]%0ALanguage%3A%20[language]";

    public void Awake()
    {
        if (screenToShow == InBetweenScreen.Rate)
        {
            rateGamePanel.SetActive(true);
            gameCompletedPanel.SetActive(false);
            SetSelectedButton(firstSelectedRate);
            // Stores the running app version under "RatedGame" each time the rate panel is shown.
            PlayerPrefs2.SetString("RatedGame", Application.version);
        }
        else if (screenToShow == InBetweenScreen.GameCompleted)
        {
            rateGamePanel.SetActive(false);
            gameCompletedPanel.SetActive(true);
            SetSelectedButton(firstSelectedGameCompleted);
        }
        else
        {
            Debug.LogError("Couldn't figure out what interface to show in the in between scene! screenToShow = InBetweenScreen.None.");

            // In the editor with no level queued, nothing is loaded and the scene stays open.
            if(LevelManager.levelToLoadAfterInBetween != string.Empty)
            {
                Continue();
            }
            else if(!Application.isEditor)
            {
                LevelManager.LoadMenu();
            }
        }

        //reset screenToShow
        screenToShow = InBetweenScreen.None;
    }

    public void RateGame()
    {
        UnityEngine.iOS.Device.RequestStoreReview();
    }

    public void SendFeedback()
    {
        // Fills the placeholders with the app version and the current localization language, then
        // hands the link to the OS.
        feedbackURL = feedbackURL.Replace("[version]", Application.version);
        feedbackURL = feedbackURL.Replace("[language]", I2.Loc.LocalizationManager.CurrentLanguage);
        Application.OpenURL(feedbackURL);
    }

    public void ShowSignupOptions()
    {
        signupAvailablePanel.SetActive(true);
        signupUnavailablePanel.SetActive(false);
        SetSelectedButton(firstSelectedSignupAvailable);
    }

    public void OpenWebSubscribe()
    {
        Application.OpenURL("https://studio.example/subscribe");
        PlayerPrefs2.SetInt("Subscribed", 1);
    }

    public void Continue()
    {
        PlaySoundButton();

        // The button sound plays on every press, but this guard stops extra presses from starting
        // a second load; nothing in this class sets isLoading back to false.
        if(isLoading) { return; }

        LevelManager.LoadLevelAfterInBetween();
        isLoading = true;
    }

    public void PlaySoundButton()
    {
        SoundManager.PlayInterfaceSound(new Sound("Toot", true));
    }

    public void SetSelectedButton(GameObject go)
    {
        // Focus is set only for controller input, so mouse and touch users get no preselected
        // button.
        if(ApplicationManager.currentInputType != InputType.Controller) { return; }

        EventSystem.current.SetSelectedGameObject(go);
    }
}
