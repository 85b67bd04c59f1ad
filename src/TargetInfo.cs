using UnityEngine;
using I2.Loc;
using MiniatureTools;

/// <summary>
/// The info panel beside the clues: the description of a target, the level progress or the
/// options, depending on the clue rect it was opened for.
/// </summary>
public class TargetInfo : MonoBehaviour
{
	public static TargetInfo instance;

	public enum InfoType
	{
		None,
		Options,
		Progress,
		Target
	}

	public AnimatableInterfacePanel panel;
	public Localize infoLabel;
	public GameObject optionsPanel;
	// the rects in the clues scroller that stand for the options and the level progress
	public RectTransform optionsRect;
	public RectTransform progressRect;

	[System.NonSerialized]
	public InfoType openedType = InfoType.None;

	private RectTransform lastOpenedRect;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		// a quick tap on a clue opens its info
		ScrollViewSnappable.instance.OnRectQuickTap.AddListener(OpenForRect);
	}

	public void OpenForRect(RectTransform rect)
	{
		if(rect == optionsRect)
		{
			InGameInterface.instance.OpenOptions();
			return;
		}

		lastOpenedRect = rect;

		if(rect == progressRect)
		{
			Open(InfoType.Progress);
			string term = LevelProgressPanel.instance.GetProgressTerm();
			infoLabel.SetTerm(term);
			// the count of targets left is filled into the translation
			((LocalizeTarget_UnityUI_Text)infoLabel.mLocalizeTarget).mTarget.text = InterfaceTools.GetReplacedText(term, "%count%", Findable.TargetsLeftForUnlock().ToString());
			return;
		}

		Open(InfoType.Target);
		Findable findable = rect.GetComponent<TargetPreview>().findable;
		// custom targets have no term, their description is written straight into the label
		if(findable.isCustom)
			((LocalizeTarget_UnityUI_Text)infoLabel.mLocalizeTarget).mTarget.text = CustomTargetInterface.instance.GetFindableProperty(findable, "description");
		else
			infoLabel.SetTerm(findable.GetLocalisationKey("description"));
	}

	// reopens the last clue, or the one in the middle of the scroller when none was opened yet
	public void OpenForLastRect()
	{
		if(lastOpenedRect == null)
			lastOpenedRect = ScrollViewSnappable.instance.GetRectClosestToCenter();

		ScrollViewSnappable.instance.AnimateTo(lastOpenedRect);
		OpenForRect(lastOpenedRect);
	}

	public RectTransform GetLastOpenedRect()
	{
		return lastOpenedRect;
	}

	public void OpenOptions()
	{
		Open(InfoType.Options);
	}

	public bool IsClosedAndCanBeOpened()
	{
		return openedType == InfoType.None && TargetsPanel.instance.allowTargetInfoToBeOpened;
	}

	public void Close()
	{
		if(openedType == InfoType.None)
			return;

		openedType = InfoType.None;
		panel.AnimateOut();
	}

	void Open(InfoType type)
	{
		if(openedType == InfoType.None)
			panel.AnimateIn();

		openedType = type;
		optionsPanel.SetActive(type == InfoType.Options);
		infoLabel.gameObject.SetActive(type != InfoType.Options);
	}
}
