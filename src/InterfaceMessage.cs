/*
 * Shows one message panel with the given body and button text; Awake stores the instance so other
 * code can call ShowMessage.
 */
using UnityEngine;
using UnityEngine.UI;

public class InterfaceMessage : MonoBehaviour
{
    public static InterfaceMessage instance;
    public RectTransform messagePanel;
    public Text messageText;
    public Text buttonText;


	void Awake ()
    {
        instance = this;	
	}

    public void ShowMessage(string message, string button)
    {
        messagePanel.gameObject.SetActive(true);

        messageText.text = message;
        buttonText.text = button;
    }


}
