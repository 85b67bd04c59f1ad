using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One clue in the targets panel: a picture of its findable and a checkmark once it's found.
/// </summary>
public class TargetPreview : MonoBehaviour
{
	// the findable's interface copy is placed here
	public RectTransform findableLocator;
	public Image checkmark;

	[System.NonSerialized]
	public Findable findable;

	public void SetFound(bool found)
	{
		checkmark.enabled = found;
	}
}
