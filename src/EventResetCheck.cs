/*
 * Idle reset for event mode: after 20 seconds without input it shows a notice with a countdown,
 * and at 30 seconds it loads the first level and clears save data. A lastInteractionTime of 0
 * means disarmed, and input or StartChecking outside the first level arms it.
 */
using I2.Loc;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

public class EventResetCheck : MonoBehaviour
{
    public static EventResetCheck instance;
    public Text resetHeader;
    public GameObject noticePanel;

    float lastInteractionTime;
    string resetText;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        if (!Sett.ings || !Sett.ings.eventMode)
        {
            enabled = false;
            return;
        }
        StartChecking();
    }

    public static void StartChecking()
    {
        instance.enabled = true;
        instance.resetText = LocalizationManager.GetTermTranslation("Interface/ResettingInX");
        if (!LevelManager.CurrectLevelIsFirstLevel())
        {
            // Time.time is 0 on the first frame, so 0.1 keeps the timer from reading as disarmed.
            instance.lastInteractionTime = Time.time == 0 ? 0.1f : Time.time;
        }
    }
    
    private void Update()
    {
        if (Inp.ut.any || Input.anyKey || Inp.ut.firstDeltaPosition != Vector2.zero || ReInput.players.GetPlayer(0).GetAnyButton())
        {
            lastInteractionTime = Time.time;
        }

        if (lastInteractionTime != 0 && Time.time > lastInteractionTime + 20f)
        {
            if (!noticePanel.activeSelf)
            {
                noticePanel.SetActive(true);
            }
            // Replaces %count% with the seconds left, rounded up: last input at 100 and time 122.3
            // gives Ceil(7.7) = 8.
            resetHeader.text = resetText.Replace("%count%", Mathf.Ceil((lastInteractionTime + 30f) - Time.time).ToString());
            if (Time.time > lastInteractionTime + 30f)
            {
                // Disarming before the reload stops the countdown until the next input.
                lastInteractionTime = 0;
                LevelManager.LoadFirstLevel();
                SaveGame.ClearAllData();
            }
        }
        else
        {
            if (noticePanel.activeSelf)
            {
                noticePanel.SetActive(false);    
            }
        }
    }
}
