/*
 * Carries out the in-game menu actions: opening and closing options and settings, interface
 * sounds, and leaving the level. Each open or close also calls InGameControllerInterface so the
 * controller mode matches what is shown. Leaving the level first animates every panel out, then
 * waits the targets panel's animation duration before loading. The levelLoading flag keeps a
 * second request from starting another load. On desktop and Android, Escape opens options, closes
 * target info, or goes to level select.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


public class InGameInterface : MonoBehaviour
{
    public static InGameInterface instance;
    public Canvas[] canvases;

    public GameObject settingsPanel;
    public GameObject demoPanel;

    private bool levelLoading = false;


    void Awake()
    {
        instance = this;

        // Points all canvases at the main camera at scene start.
        CanvasHelper.SetAllCanvasCamera(Camera.main);

        settingsPanel.SetActive(false);
        demoPanel.SetActive(false);

        // Checks that Sett.ings exists before reading eventMode. The demo panel appears only on
        // the first level and hides after 1.5 s.
        if(Sett.ings && Sett.ings.eventMode && LevelManager.CurrectLevelIsFirstLevel())
        {
            demoPanel.SetActive(true);
            StartCoroutine(WaitAndHideDemo());
        }
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            if(ApplicationManager.isDesktop || Application.platform == RuntimePlatform.Android)
            {
                // Escape is ignored while the settings panel is open.
                if(!settingsPanel.activeSelf)
                {
                    if(TargetInfo.instance.IsClosedAndCanBeOpened())
                    {
                        ScrollViewSnappable.instance.AnimateTo(0);
                        OpenOptions();
                    }
                    else if (ApplicationManager.isDesktop)
                    {
                        TargetInfo.instance.Close();
                    }
                    else
                    {
                        GoToLevelSelect();
                    }
                }
            }
        }
    }

    public void OpenOptions()
    {
        TargetInfo.instance.OpenOptions();
        InGameControllerInterface.SetSelectedOptions();
    }

    public void CloseOptions()
    {
        TargetInfo.instance.Close();
        InGameControllerInterface.ContinueInGame();
    }

    public void OpenSettings()
    {
        settingsPanel.SetActive(true);
        // Forces the layout first so the settings controls are in place before controller focus is
        // set.
        Canvas.ForceUpdateCanvases();
        InGameControllerInterface.SetSelectedSettings();

        if(TargetInfo.instance)
        {
            TargetInfo.instance.Close();
        }
    }

    public void CloseSettings()
    {
        settingsPanel.SetActive(false);
        InGameControllerInterface.ContinueInGame();
        PlaySoundButton();
    }

    public void PlaySoundButton()
    {
        SoundManager.PlayInterfaceSound(new Sound("Toot", true));
    }

    public void PlaySoundError()
    {
        SoundManager.PlayInterfaceSound(new Sound("Error", true));
    }

    public void PlaySound(string soundName)
    {
        SoundManager.PlayInterfaceSound(new Sound(soundName, false));
    }

    public void PlayAnySound(string soundGroupName)
    {
        SoundManager.PlayInterfaceSound(new Sound(soundGroupName, true));
    }

    public void LoadCustomLevelEditor()
    {
        LevelManager.LoadCustomLevelEditor(LevelManager.CurrentLevel());
    }

    public void GoToNextLevel()
    {
        // Nothing in this class clears the flag, so only one load is started per scene instance.
        if(levelLoading) { return; }
        levelLoading = true;

        StartCoroutine(WaitAndLoadNextLevel());
    }

    public void GoToLevelSelect()
    {
        if(levelLoading) { return; }
        levelLoading = true;

        StartCoroutine(WaitAndLoadMenu());
    }

    public void CloseAndHideAllInterface()
    {
        TargetsPanel.instance.animatablePanel.AnimateOut();
        LevelProgressPopup.instance.Close();
        TargetInfo.instance.Close();
        InGameControllerInterface.AnimateOnScreenControls(false);
    }

    IEnumerator WaitAndLoadNextLevel()
    {
        CloseAndHideAllInterface();
        // Waits as long as the panel's slide-out animation, so the load begins after the interface
        // is hidden.
        yield return new WaitForSeconds(TargetsPanel.instance.animatablePanel.animationDuration);
        
        LevelManager.LoadNextLevel(0f);
    }

    IEnumerator WaitAndLoadMenu()
    {
        CloseAndHideAllInterface();
        yield return new WaitForSeconds(TargetsPanel.instance.animatablePanel.animationDuration);
        
        LevelManager.LoadMenu();
    }

    IEnumerator WaitAndHideDemo()
    {
        yield return new WaitForSeconds(1.5f);

        demoPanel.SetActive(false);
        // Runs the screen fade again once the demo panel is gone.
        ScreenFade.RedoFadeOut();
    }
}
