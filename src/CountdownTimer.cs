/*
 * Shows a minutes-and-seconds countdown that starts at 100 s and can be adjusted from the keypad,
 * and switches to a start message once it passes zero.
 */
using UnityEngine;

public class CountdownTimer : MonoBehaviour
{
    public TextMesh showStartsText;
    public TextMesh timerText;

    float  secondsLeft = 100;
    void Start()
    {
   
    }

    private void Update()
    {

        if (Input.GetKeyDown(KeyCode.KeypadPlus)){
            secondsLeft += 60;
            showStartsText.text = "The show starts in";
        }
        if (Input.GetKeyDown(KeyCode.KeypadMinus)){
            // Stops at zero, so the next update still shows the start message below.
            secondsLeft = Mathf.Max(0, secondsLeft - 10);
            
        }
        // Once the message is shown, the timer stays frozen here until plus adds time back. From
        // -0.2 s, plus gives 59.8 s and resets the caption.
        if (secondsLeft < 0) return;
        secondsLeft -= Time.deltaTime;

        System.TimeSpan t = System.TimeSpan.FromSeconds(secondsLeft);
 
        // 100 s shows as "01m, 40s". Only the minutes and seconds components of the TimeSpan are
        // used.
        string answer = string.Format("{0:D2}m, {1:D2}s", t.Minutes, t.Seconds);
 

        timerText.text = answer;

        if (secondsLeft < 0)
        {
            showStartsText.text = "Show starts";

            timerText.text = "any time now!!!";

        }

    }

}
