/*
 * Runs rawText through RTLFixer once on Awake and writes the result into the assigned Text.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class ArabicFixForText : MonoBehaviour {
    public string rawText;
    public Text text;
    
	// Use this for initialization
	void Awake () {
        text.text = RTLFixer.Fix(rawText);
	}
}
