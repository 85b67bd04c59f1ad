/*
 * Shows the player's progress toward the next area. ShowTheCorrectStuff, which
 * InGameControllerInterface calls on input changes, first works out whether the next area is
 * unlocked or completed from LevelManager and SaveGame. It then shows the targets-left counter,
 * the challenge hint or the next-area button. Each path stores a localization term in
 * progressTerm, which GetProgressTerm returns. ShowCreditsNext and ShowIAPNext reuse the button
 * path, but redirect LoadLevel to the credits or the purchase screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelProgressPanel : MonoBehaviour
{
    public static LevelProgressPanel instance;

    public GameObject progressPanel;
    public GameObject progressTargetsPanel;
    public GameObject progressChallengePanel;
    public GameObject nextAreaButton;
    public Text targetsLeftToUnlockLabel;

    private string progressTerm = string.Empty;
    private bool nextAreaUnlocked;
    private bool nextAreaCompleted;
    private bool loadCredits = false;
    private bool loadIAPPurchase = false;


    void Awake()
    {
        instance = this;
    }


    void Start()
    {
        // Creates session data for the current level only when none exists, so no duplicate entry
        // is added.
        if(!SaveGame.HasLevelSessionData(LevelManager.CurrentLevel()))
            SaveGame.AddLevelSessionData(LevelManager.CurrentLevel());
    }

    public void ShowTheCorrectStuff()
    {
        CheckCompletionAndLocks();

        if(Findable.LevelHasTargets())
        {
            if(Findable.TargetsLeftForUnlock() <= 0)
            {
                ShowLoadLevelButton();
            }
            else
            {
                ShowTargetsLeft();
            }
        }
        else
        {       
            if(SaveGame.GetLevelChallengeCompleted(LevelManager.CurrentLevel()))
            {
                ShowLoadLevelButton();
            }
            else
            {
                ShowChallenge();
            }
        }
    }

    public string GetProgressTerm()
    {
        return progressTerm;
    }

    void CheckCompletionAndLocks()
    {
        // When the current level is the last one or the next is locked content, the next area
        // counts as both unlocked and completed, which sends the button to the menu. This method
        // only ever sets the two flags to true, so once set they stay set.
        if(LevelManager.CurrentLevelIsLastLevel() || LevelManager.IsLockedContent(LevelManager.NextLevel()))
        {
            nextAreaUnlocked = true;
            nextAreaCompleted = true;
        }
        else
        {
            string levelToCheck = LevelManager.NextLevel();

            if(LevelManager.IsUnlockedLevel(levelToCheck))
            {
                nextAreaUnlocked = true;
            }
            else if(SaveGame.HasLevelSessionData(levelToCheck) && SaveGame.GetLevelUnlocked(levelToCheck))
            {
                nextAreaUnlocked = true;
            }

            if(SaveGame.GetLevelCompleted(levelToCheck, LevelManager.targetSet))
            {
                nextAreaCompleted = true;
            }
        }
    }

    public void ShowTargetsLeft()
    {
        ShowProgressPanel(true);
        ShowTargetsPanel(true);

        int targetsForUnlock = Findable.TargetsLeftForUnlock();
        targetsLeftToUnlockLabel.text = targetsForUnlock.ToString();

        if(nextAreaUnlocked)
        {
            // One target left gives the singular term, any other count the plural one, with the
            // label showing the number; for example 3 gives FindXMoreTargets and "3". The EndGame
            // variants are used once the next area is unlocked.
            progressTerm = (targetsForUnlock == 1) ? "Interface/FindOneMoreTargetEndGame" : "Interface/FindXMoreTargetsEndGame";
        }
        else
        {            
            progressTerm = (targetsForUnlock == 1) ? "Interface/FindOneMoreTarget" : "Interface/FindXMoreTargets";
        }
    }

    public void ShowChallenge()
    {
        ShowProgressPanel(true);
        ShowTargetsPanel(false);

        // Builds a per-level hint term from the current level's name.
        progressTerm = "Interface/NoTargetsHint-" + LevelManager.CurrentLevel();
    }

    public void ShowLoadLevelButton()
    {
        CheckCompletionAndLocks();
        ShowProgressPanel(false);

        // The button points to the next level's goto term until that level is completed, and after
        // that to the menu.
        if(!nextAreaCompleted)
        {
            progressTerm = "Interface/"+LevelManager.NextLevel()+"-goto";      
        }
        else
        {
            progressTerm = "Interface/Menu";
        }

        InGameControllerInterface.ShowNextAreaControlsHint();

        if(ApplicationManager.currentInputType == InputType.Controller && nextAreaUnlocked)
        {            
            // With a controller and the next area unlocked, this whole panel is hidden and the
            // Next Area input takes its place.
            gameObject.SetActive(false);

            if(!Findable.LevelHasTargets())
            {
                // if there aren't targets, and the conditions for the new level being unlocked are met,
                // we want to show the controls out hints, because the next area button in the clues panel will not show
                TargetsPanel.instance.DetermineShowOrHide();
            }
        }
        else
        {
            gameObject.SetActive(true);
        }
    }

    void ShowProgressPanel(bool show)
    {
        progressPanel.SetActive(show);

        // The continue button appears only when the progress panel is hidden, off tvOS, and
        // without controller input.
        bool showContinueAreaButton = show == false && Application.platform != RuntimePlatform.tvOS && ApplicationManager.currentInputType != InputType.Controller;
        nextAreaButton.SetActive(showContinueAreaButton);
    }

    void ShowTargetsPanel(bool show)
    {
        progressTargetsPanel.SetActive(show);
        progressChallengePanel.SetActive(!show);
    }

    public void ShowCreditsNext()
    {
        // The button path runs first so that the term set afterwards replaces the one it chose.
        ShowLoadLevelButton();
        loadCredits = true;
        progressTerm = "Interface/FindOutWhatsNext";
    }

    public void ShowIAPNext()
    {
        ShowLoadLevelButton();
        loadIAPPurchase = true;
        if(Application.isMobilePlatform)
            progressTerm = "Interface/MoreAreasIAP";
        else
            progressTerm = "Interface/MoreAreasDLC";
    }

    public void LoadLevel()
    {
        // Priority is purchase screen, then credits, then the next level, then the menu.
        if(loadIAPPurchase)
        {
            LevelManager.LoadIAPScreen();
        }
        else if(loadCredits)
        {
            LevelManager.LoadCredits();
        }
        else if(!nextAreaCompleted)
        {
            LevelManager.LoadNextLevel(0f);
        }
        else
        {
            LevelManager.LoadMenu();
        }

        //close the target info panel, it's replaced by the LevelProgress panel
        TargetInfo.instance.Close();
    }
}
