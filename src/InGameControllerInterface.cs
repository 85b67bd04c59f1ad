/*
 * Runs the in-game UI for controller input as a state machine with five modes: game, clue scroll,
 * options, settings and progress popup. The static SetSelected methods and ContinueInGame, called
 * from InGameInterface among others, set one mode through SetState. UpdateInterfaceState then
 * applies that mode to the cursor, camera control, world interaction, the clue scroller and the
 * tvOS hint labels. Each frame under controller input, Update reads player 0's Rewired input and
 * maps Cancel, the secondary axis and Next Area to mode changes; on tvOS it also detects double
 * quick taps. OnInputTypeChange re-syncs the panels whenever the input type switches. A single
 * live instance is kept in a static field, which Awake sets and OnDestroy clears.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InGameControllerInterface : MonoBehaviour 
{
    /// <summary>
    /// Every static helper except TvOSDoubleQuickTap dereferences this without a null check, so
    /// they need a live instance.
    /// </summary>
    static private InGameControllerInterface instance = null;
    /// <summary>
    /// True from Awake until OnDestroy.
    /// </summary>
    static public bool isActive { get { return instance != null; } }

    public ScrollViewSnappable scroller;
    public GameObject optionsPanelInScroller;
    public GameObject optionsFirstSelected;
    public SettingsPanel settingsPanel;
    public GameObject progressPopupFirstSelected;
    public GameObject controlsPanel;
    public AnimatableInterfacePanel controlHintsAnimatable;
    public GameObject controllerHintsPanel;
    public GameObject nintendoSwitchJoyconHintsPanel;
    public GameObject tvOSHintsPanel;
    public GameObject controllerNextAreaButtonPanel;
    public I2.Loc.Localize tvOSTouchAreaLabel;
    public I2.Loc.Localize tvOSMenuButtonLabel;
    public GameObject tvOSPlayButtonButtonPanel;
    public GameObject nintendoSwitchNextAreaButtonPanel;

    /// <summary>
    /// These five flags describe one mode at a time; every SetState call writes all of them
    /// together.
    /// </summary>
    private bool inGame = true;
    private bool inScroll = false;
    private bool inOptions = false;
    private bool inSettings = false;
    private bool inProgressPopup = false;
    private Rewired.Player input;

    /// <summary>
    /// -1 means no finger has been tracked yet; the touch fields below are only used by
    /// UpdateTvOSZoomCheck.
    /// </summary>
    private int lastTouch = -1;
    private float timeTouchBegan;
    private float timeTouchEnded;
    private Vector2 touchStartPosition;
    private bool lastTouchWasQuickTap;
    private bool doubleQuickTap;

    void Awake()
    {
        instance = this;
        input = Rewired.ReInput.players.GetPlayer(0);

        // Chooses the hint panel by platform: tvOS gets the tvOS panel, Switch gets the Joy-Con
        // panel, and every other platform gets the generic controller hints.
        if(Application.platform == RuntimePlatform.tvOS)
        {
            EnablePanel(false, false, true);
        }
        else if(Application.platform == RuntimePlatform.Switch)
        {
            EnablePanel(false, true);
        }
        else
        {
            EnablePanel(true, false);
        }
    }

    void Start()
    {
        // Running once here makes the starting state match the current input type before the
        // listener is added; OnDestroy removes the listener.
        OnInputTypeChange();
        ApplicationManager.onInputTypeChange.AddListener(OnInputTypeChange);
    }

    void OnInputTypeChange()
    {
        // The progress panel is refreshed first, because which of its buttons it shows depends on
        // the input type.
        LevelProgressPanel.instance.ShowTheCorrectStuff();

        if(ApplicationManager.currentInputType == InputType.Controller)
        {
            // Under controller input, the options entry inside the scroller is hidden and the
            // scroller snaps to the nearest active clue.
            optionsPanelInScroller.SetActive(false);
            TargetsPanel.instance.SnapScrollerToClosestActiveRect(false);

            scroller.enableSecondaryControls = true;

            // The default of 1 shows the hints unless the player turned them off; a level flagged
            // noInterface hides them whatever the preference says.
            if(PlayerPrefs2.GetInt("ShowOnScreenControls", 1) == 1)
            {
                ShowOnScreenControls(true);
            }
            else
            {
                ShowOnScreenControls(false);
            }

            if(LevelResources.instance != null && LevelResources.instance.noInterface)
            {
                ShowOnScreenControls(false);
            }

            // If target info was open, it is reopened so that controller focus lands inside it.
            if(TargetInfo.instance.openedType == TargetInfo.InfoType.Options)
            {
                TargetInfo.instance.OpenOptions();
                SetSelectedOptions();
            }
            else if(TargetInfo.instance.openedType == TargetInfo.InfoType.Progress)
            {
                TargetInfo.instance.OpenForRect(scroller.GetRectClosestToCenter());
            }

            if(inProgressPopup)
            {
                SetSelectedLevelProgressPopup();
            }            
        }
        else
        {
            optionsPanelInScroller.SetActive(true);
            scroller.enableSecondaryControls = false;
            ShowOnScreenControls(false);
            CustomCursor.SetCursorVisible(true);

            // Switching away from the controller while options are open closes them, which returns
            // the mode to game through ContinueInGame.
            if(inOptions)
            {
                InGameInterface.instance.CloseOptions();
            }
        }

        if(TargetInfo.instance.GetLastOpenedRect() != null)
        {
            // Forces the layout to be computed so the scroller jumps to the rect's current
            // position.
            Canvas.ForceUpdateCanvases();
            scroller.SetTo(TargetInfo.instance.GetLastOpenedRect());
        }

        UpdateInterfaceState();
    }

    void Update()
    {
        // All per-frame handling is skipped for non-controller input, so tvOS tap tracking is not
        // updated then either.
        if(ApplicationManager.currentInputType != InputType.Controller) { return; }

        if(Application.platform == RuntimePlatform.tvOS)
        {
            UpdateTvOSZoomCheck();

            // On tvOS, Tap while browsing clues returns to play.
            if(input.GetButtonDown("Tap") && inScroll)
            {
                ContinueInGame();
            }
        }

        // Cancel does nothing while TargetsPanel disallows target info. Otherwise: game opens
        // options (on tvOS with targets it browses clues instead), scroll opens options, options
        // closes (on tvOS it goes to the menu), and settings and popup close.
        if (input.GetButtonDown("UICancel") && TargetsPanel.instance.allowTargetInfoToBeOpened)
        {
            if(inGame)
            {
                if(Application.platform != RuntimePlatform.tvOS || !Findable.LevelHasTargets())
                {
                    InGameInterface.instance.PlaySoundButton();
                    InGameInterface.instance.OpenOptions();
                }
                else if(Findable.LevelHasTargets())
                {
                    SetSelectedScroll();
                    TargetsPanel.instance.SnapScrollerToClosestActiveRect(true);
                }
            }
            else if(inScroll)
            {
                InGameInterface.instance.PlaySoundButton();
                InGameInterface.instance.OpenOptions();
            }
            else if(inOptions)
            {
                InGameInterface.instance.PlaySoundButton();

                if(Application.platform == RuntimePlatform.tvOS)
                {
                    LevelManager.LoadMenu();
                }
                else
                {
                    InGameInterface.instance.CloseOptions();
                }
            }
            else if(inSettings)
            {
                InGameInterface.instance.CloseSettings();
            }
            else if(inProgressPopup)
            {
                LevelProgressPopup.instance.Close();
            }
        }

        // Off tvOS during play, tilting the secondary axis past 0.2 opens target info for the last
        // clue. The horizontal axis is used when the panel is at the top, the vertical one
        // otherwise. Levels without targets open it only while their challenge is not yet
        // completed.
        if(Application.platform != RuntimePlatform.tvOS && inGame && TargetInfo.instance.IsClosedAndCanBeOpened())
        {
            string strMove = (TargetsPanel.instance.currentTargetsPanelPosition == TargetsPanel.PanelPosition.Top) ? "UIHorizontalSecondary" : "UIVerticalSecondary";

            if (Mathf.Abs(input.GetAxisRaw(strMove)) > 0.2f)
            {
                if(Findable.LevelHasTargets())
                {
                    TargetInfo.instance.OpenForLastRect();
                }
                else if(!SaveGame.GetLevelChallengeCompleted(LevelManager.CurrentLevel()))
                {
                    TargetInfo.instance.OpenForLastRect();
                }
            }
        }

        if(input.GetButtonDown("Next Area"))
        {
            // && binds tighter than ||, so the next area opens when the level has targets and none
            // are left for the unlock, or has no targets and its challenge is completed. With 3
            // targets left, for example, the error sound plays.
            if(Findable.LevelHasTargets() && Findable.TargetsLeftForUnlock() <= 0 || !Findable.LevelHasTargets() && SaveGame.GetLevelChallengeCompleted(LevelManager.CurrentLevel()))
            {
                InGameInterface.instance.GoToNextLevel();
            }
            else
            {
                InGameInterface.instance.PlaySoundError();
            }            
        }
    }

    /// <summary>
    /// A touch counts as a quick tap when it lasts under Inp.quickTapTime and moves less than 150
    /// pixels. A second quick tap that ends within 0.8 s of the previous touch's end sets
    /// doubleQuickTap. That flag is cleared at the start of every call, so it stays true for a
    /// single frame only.
    /// </summary>
    void UpdateTvOSZoomCheck()
    {
        doubleQuickTap = false;

        if(input.GetButtonDown("Tap"))
        {          
            // A Tap button press cancels any pending first quick tap.
            lastTouchWasQuickTap = false;
        }

        if(Inp.ut.touchCount > 0)
        {
            Touch touch = Inp.ut.GetTouch(0);

            if(touch.phase == TouchPhase.Began)
            {
                lastTouch = touch.fingerId;
                timeTouchBegan = Time.time;
                touchStartPosition = touch.position;
            }

            if(touch.phase == TouchPhase.Ended && touch.fingerId == lastTouch)
            {
                if(Time.time - timeTouchBegan < Inp.quickTapTime && (touchStartPosition - touch.position).magnitude < 150f)
                {
                    // Example: a quick tap ends at t=10.0 and the flag is set; a second quick tap
                    // ends at t=10.5, and 0.5 < 0.8 gives a double. If the second one ends at 11.0
                    // there is no double, and the flag is still cleared, so the third tap starts a
                    // new pair.
                    if(lastTouchWasQuickTap)
                    {
                        lastTouchWasQuickTap = false;

                        if(Time.time - timeTouchEnded < 0.8f)
                        {
                            doubleQuickTap = true;
                        }
                    }
                    else
                    {
                        lastTouchWasQuickTap = true;
                    }
                }
                else
                {
                    lastTouchWasQuickTap = false;
                }

                // This time is recorded at the end of every tracked touch, quick or not, so a slow
                // touch also restarts the 0.8 s window.
                timeTouchEnded = Time.time;
            }
        }
    }

    /// <summary>
    /// Returns false when no instance exists.
    /// </summary>
    static public bool TvOSDoubleQuickTap()
    {
        if(instance == null) { return false; }
        return instance.doubleQuickTap;
    }

    /// <summary>
    /// Activates all three next-area hint panels whatever the platform.
    /// </summary>
    static public void ShowNextAreaControlsHint()
    {
        instance.controllerNextAreaButtonPanel.SetActive(true);
        instance.tvOSPlayButtonButtonPanel.SetActive(true);
        instance.nintendoSwitchNextAreaButtonPanel.SetActive(true);
    }

    /// <summary>
    /// Arguments left out default to false, so each call leaves only the given mode set;
    /// SetState(true) means game only.
    /// </summary>
    void SetState(bool game = false, bool options = false, bool settings = false, bool scroll = false, bool progressPopup = false)
    {
        inGame = game;
        inOptions = options;
        inSettings = settings;
        inScroll = scroll;
        inProgressPopup = progressPopup;
    }

    static public void ContinueInGame()
    {   
        instance.SetState(true);
        instance.UpdateInterfaceState();

        if(ApplicationManager.currentInputType == InputType.Controller)
        {
            // Clears controller focus so that no UI button stays selected during play.
            EventSystem.current.SetSelectedGameObject(null);
        }

        InteractionManager.instance.AvoidInputAfterUI();
    }

    /// <summary>
    /// Only reached from Cancel on tvOS when the level has targets.
    /// </summary>
    static void SetSelectedScroll()
    {
        instance.SetState(false, false, false, true);
        instance.UpdateInterfaceState();
    }

    static public void SetSelectedOptions()
    {
        instance.SetState(false, true);
        instance.UpdateInterfaceState();

        if(ApplicationManager.currentInputType == InputType.Controller)
        {
            EventSystem.current.SetSelectedGameObject(instance.optionsFirstSelected);
        }
    }

    static public void SetSelectedSettings()
    {
        instance.SetState(false, false, true);
        instance.UpdateInterfaceState();
        // SettingsPanel chooses its own first focused control.
        instance.settingsPanel.SetSelectedSettings();
    }

    static public void SetSelectedLevelProgressPopup()
    {
        instance.SetState(false, false, false, false, true);
        instance.UpdateInterfaceState();

        if(ApplicationManager.currentInputType == InputType.Controller)
        {
            EventSystem.current.SetSelectedGameObject(instance.progressPopupFirstSelected);
        }
    }

    /// <summary>
    /// Checks the flags in the order game, scroll, options, then settings or popup; if all are
    /// false, nothing is changed. The tvOS labels are set on every platform.
    /// </summary>
    void UpdateInterfaceState()
    {
        if(inGame)
        {
            CustomCursor.SetCursorVisible(true);
            CameraControls.instance.SetControllable(true);
            InteractionManager.instance.SetInteractable(true);

            if(Application.platform == RuntimePlatform.tvOS)
            {
                // On tvOS the clue scroller is locked during play and is unlocked only in scroll
                // mode.
                scroller.ToggleScrolling(false);
            }
            else
            {
                scroller.ToggleScrolling(true);
            }

            tvOSTouchAreaLabel.SetTerm("Interface/TouchAreaTvOS");
            tvOSMenuButtonLabel.SetTerm("Interface/ScrollThroughClues");
        }
        else if(inScroll)
        {
            CustomCursor.SetCursorVisible(false);
            CameraControls.instance.SetControllable(false);
            InteractionManager.instance.SetInteractable(false);
            scroller.ToggleScrolling(true);        
            
            tvOSTouchAreaLabel.SetTerm("Interface/Continue");
            tvOSMenuButtonLabel.SetTerm("Interface/Options");
        }
        else if(inOptions)
        {
            // With mouse or touch, options leave the camera and world usable; with a controller
            // they are locked so the stick drives the menu.
            if(ApplicationManager.currentInputType == InputType.Controller)
            {
                CustomCursor.SetCursorVisible(false);
                CameraControls.instance.SetControllable(false);
                InteractionManager.instance.SetInteractable(false);
                scroller.ToggleScrolling(false);  
            }
            else
            {
                CustomCursor.SetCursorVisible(true);
                CameraControls.instance.SetControllable(true);
                InteractionManager.instance.SetInteractable(true);
                scroller.ToggleScrolling(true);  
            }

            tvOSTouchAreaLabel.SetTerm("Interface/NavigateInterface");
            tvOSMenuButtonLabel.SetTerm("Interface/Menu");
        }
        else if(inSettings || inProgressPopup)
        {
            if(ApplicationManager.currentInputType == InputType.Controller)
            {
                CustomCursor.SetCursorVisible(false);
            }
            else
            {
                CustomCursor.SetCursorVisible(true);
            }

            CameraControls.instance.SetControllable(false);
            InteractionManager.instance.SetInteractable(false);
            scroller.ToggleScrolling(false);  

            tvOSTouchAreaLabel.SetTerm("Interface/NavigateInterface");
            tvOSMenuButtonLabel.SetTerm("Interface/ClosePopup");
        }
    }

    static public void ShowOnScreenControls(bool show)
    {
        instance.controlsPanel.SetActive(show);   
    }

    static public void AnimateOnScreenControls(bool animateIn)
    {
        // Animates in only from the fully hidden position 0, so a panel that is partly shown is
        // not restarted; animating out is always requested.
        if(animateIn && instance.controlHintsAnimatable.currentAnimatablePosition == 0f)
        {
            instance.controlHintsAnimatable.AnimateIn();
        }
        else if(!animateIn)
        {
            instance.controlHintsAnimatable.AnimateOut();
        }
    }

    static public void UpdateControlHintsPanelPosition(TargetsPanel.PanelPosition position)
    {
        if(position == TargetsPanel.PanelPosition.Top)
        {
            // positionAtOne is the shown spot and positionAtZero the hidden one. Top and Left
            // slide horizontally from x 600 to -20 at y 220 or 20; any other panel position slides
            // vertically at x -220 from y -600 to 20.
            instance.controlHintsAnimatable.positionAtOne = new Vector2(-20f, 220f);
            instance.controlHintsAnimatable.positionAtZero = new Vector2(600f, 220f);
        }
        else if(position == TargetsPanel.PanelPosition.Left)
        {
            instance.controlHintsAnimatable.positionAtOne = new Vector2(-20f, 20f);
            instance.controlHintsAnimatable.positionAtZero = new Vector2(600f, 20f);
        }
        else
        {
            instance.controlHintsAnimatable.positionAtOne = new Vector2(-220f, 20f);
            instance.controlHintsAnimatable.positionAtZero = new Vector2(-220f, -600f);
        }

        // Re-applies the current animation position against the new endpoints, so the panel takes
        // its new placement in its present state.
        instance.controlHintsAnimatable.Set(instance.controlHintsAnimatable.currentAnimatablePosition);
    }

    /// <summary>
    /// Every argument defaults to false, so each call turns off the panels not passed true.
    /// </summary>
    private void EnablePanel(bool controllerHints = false, bool nintendoSwitchHints = false, bool tvOSHints = false)
    {
        controllerHintsPanel.SetActive(controllerHints);
        EnableSwitchPanel(nintendoSwitchHints);
        tvOSHintsPanel.SetActive(tvOSHints);
    }

    private void EnableSwitchPanel(bool enable)
    {
        nintendoSwitchJoyconHintsPanel.SetActive(enable);
    }

    void OnDestroy()
    {
        ApplicationManager.onInputTypeChange.RemoveListener(OnInputTypeChange);

        // Clearing the instance makes isActive false and TvOSDoubleQuickTap return false.
        instance = null;
    }
}
