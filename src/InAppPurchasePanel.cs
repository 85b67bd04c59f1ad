/*
 * Drives the panel for buying or restoring a theme pack, showing one of six sub-panels for the
 * state of InAppPurchaseManager. OnEnable picks ready, initialising or unavailable, and waits for
 * initialisation through a registered callback. OpenForTheme builds the preview and price for a
 * theme and stores it in openedTheme, which Buy and Restore pass to the manager. Each request
 * registers its result callbacks first, and each callback unregisters them; on success the level
 * selection re-reads unlocked themes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using MiniatureTools;

public class InAppPurchasePanel : MonoBehaviour
{
	public Transform themePreviewLocator;
	public Localize iapDescription;
	public GameObject purchasingInitPanel;
	public GameObject iapAvailablePanel;
	public Text buyButtonLabel;
	public GameObject restorePurchaseButton;
	public GameObject iapUnavailablePanel;
	public Localize iapUnavailableLabel;
	public Text iapUnavailableErrorLabel;
	public GameObject inProgressPanel;
	public Localize inProgressLabel;
	public GameObject failedPanel;
	public Localize failedLabel;
	public Text failedErrorLabel;
	public GameObject successfulPanel;
	public Localize successfulLabel;

	/// <summary>
	/// Stays empty until OpenForTheme finds a pack for a theme; reopening the same theme keeps the
	/// existing preview.
	/// </summary>
	string openedTheme = string.Empty;
	GameObject currentThemePreview;

	void OnEnable ()
	{
		// Ready shows the buy panel with the restore button hidden. Still initialising shows the
		// wait panel until OnInitialisedPurchasing runs. Anything else shows the unavailable
		// message.
		if(InAppPurchaseManager.purchasingAvailable && InAppPurchaseManager.purchasingInitialised)
		{
			EnablePanel(false, true);
			restorePurchaseButton.SetActive(false);
		}
		else if(InAppPurchaseManager.purchasingInitialising)
		{
			EnablePanel(true);
			InAppPurchaseManager.RegisterInitialiseEvent(OnInitialisedPurchasing, true);
		}
		else
		{
			EnablePanel(false, false, true);

			iapUnavailableLabel.SetTerm("Interface/PurchasingUnavailableSteam");
		}
	}

	void OnDisable ()
	{
		// Paired with the registration in OnEnable so a closed panel gets no initialise callback.
		InAppPurchaseManager.RegisterInitialiseEvent(OnInitialisedPurchasing, false);
	}

	void OnInitialisedPurchasing(string result)
	{
		InAppPurchaseManager.RegisterInitialiseEvent(OnInitialisedPurchasing, false);

		// Re-running OnEnable picks the panel for whatever state initialisation left.
		OnEnable ();
	}

	public void OpenForTheme (string theme)
	{
		if (openedTheme != theme)
		{
			if (currentThemePreview != null)
				Destroy(currentThemePreview);

			bool foundIndex = false;

			for (int i = 0; i < LevelSelectionInterface.instance.iAPLevelButtons.Length; i++)
			{
				// Matching is by substring, and the first pack in iAPLevelButtons whose name
				// contains theme wins.
				if (LevelSelectionInterface.instance.iAPLevelButtons[i].pack.name.Contains(theme))
				{
					foundIndex = true;

					openedTheme = theme;

					// make thumbnail
					currentThemePreview = Instantiate(
						LevelSelectionInterface.instance.iAPLevelButtons[i].preview,
						Vector3.zero, Quaternion.identity,
						themePreviewLocator);

					// The anchors stretch the copy over the locator, while the ContentSizeFitter
					// sizes it to its preferred size.
					RectTransform rectTransform = currentThemePreview.transform as RectTransform;
					rectTransform.anchorMin = Vector2.zero;
					rectTransform.anchorMax = Vector2.one;
					rectTransform.anchoredPosition = Vector2.zero;

					ContentSizeFitter fitter = currentThemePreview.AddComponent<ContentSizeFitter>();
					fitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
					fitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;

					// The copy's first child Button object is destroyed, and its sprites move to
					// the Interface sort layer to draw with the UI.
					Destroy(currentThemePreview.GetComponentInChildren<Button>().gameObject);
					SpriteRenderer[] sprites = currentThemePreview.GetComponentsInChildren<SpriteRenderer>();
					LevelTools.SetSortLayer(sprites, "Interface");

					string price = InAppPurchaseManager.GetIAPPrice(openedTheme);

					// A null or empty price falls back to the unknown-price text; otherwise
					// %price% in the term is replaced with it.
					if (!string.IsNullOrEmpty (price))
					{
						buyButtonLabel.text = InterfaceTools.GetReplacedText("Interface/BuyForPrice", "%price%", price);
					}
					else
						buyButtonLabel.text = LocalizationManager.GetTermTranslation ("Interface/BuyForUnknownPrice");

					iapDescription.SetTerm("Interface/IAPDescription-" + theme);
					break;
				}
			}

			if (!foundIndex)
				Debug.LogError("Couldn't find a preview for " + theme + " to show in the in app purchase window.");
		}
	}

	public void Buy()
	{
		// Registered before BuyIAP so the result callbacks are in place before the request starts;
		// each handler unregisters both.
		InAppPurchaseManager.RegisterPurchaseEvents(OnPurchaseSucceeded, OnPurchaseFailed,  true);
		EnablePanel (false, false, false, true);
		inProgressLabel.SetTerm ("Interface/PurchaseInProgress");

		InAppPurchaseManager.BuyIAP(openedTheme);
		PlayButtonSound();
	}

	void OnPurchaseSucceeded (string result)
	{
		InAppPurchaseManager.RegisterPurchaseEvents(OnPurchaseSucceeded, OnPurchaseFailed, false);
		EnablePanel (false, false, false, false, false, true);
		successfulLabel.SetTerm ("Interface/PurchaseSuccess");

		LevelSelectionInterface.instance.DetermineUnlockedThemes ();

		// The level set is found as a child of the scroller content named exactly openedTheme. If
		// none exists, an error is logged and the scrolling and success sound are skipped.
		RectTransform levelSetRectTransform = LevelSelectionInterface.instance.scroller.content.Find (openedTheme) as RectTransform;
		if(levelSetRectTransform == null)
		{
			Debug.LogError("Couldn't find theme in level selection interface. openedTheme:" + openedTheme);
			return;
		}

		LevelSelectionInterface.instance.SetScrollToLevelSet (levelSetRectTransform);
		LevelSelectionInterface.instance.SetPreferredSelectedLevelToFirstInLevelSet (levelSetRectTransform);

		PlayWoohooSound ();
	}

	void OnPurchaseFailed (string result)
	{
		InAppPurchaseManager.RegisterPurchaseEvents(OnPurchaseSucceeded, OnPurchaseFailed, false);

		// A user cancel returns to the buy panel, an already-owned item counts as a restore
		// success, and any other result shows its raw text as the error.
		if(result.Contains("UserCancelled"))
		{
			EnablePanel(false, true);
			PlayErrorSound();
		}
		else if(result.Contains("BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED"))
		{
			EnablePanel (false, false, false, false, false, true);
			successfulLabel.SetTerm ("Interface/RestorePurchaseSuccess");

			LevelSelectionInterface.instance.DetermineUnlockedThemes ();

			PlayWoohooSound ();
		}
		else
		{
			EnablePanel (false, false, false, false, true);
			failedLabel.SetTerm ("Interface/PurchaseFailed");
			failedErrorLabel.text = result;
			PlayErrorSound ();
		}
	}

	public void Restore ()
	{
		InAppPurchaseManager.RegisterPurchaseEvents(OnRestoreSucceeded, OnRestoreFailed,  true);
		EnablePanel (false, false, false, true);
		inProgressLabel.SetTerm ("Interface/RestorePurchaseInProgress");

		InAppPurchaseManager.RestoreIAP (openedTheme);
		PlayButtonSound ();
	}

	void OnRestoreSucceeded (string result)
	{
		InAppPurchaseManager.RegisterPurchaseEvents(OnRestoreSucceeded, OnRestoreFailed, false);
		EnablePanel (false, false, false, false, false, true);
		successfulLabel.SetTerm ("Interface/RestorePurchaseSuccess");

		LevelSelectionInterface.instance.DetermineUnlockedThemes ();

		PlayWoohooSound ();
	}

	void OnRestoreFailed (string result)
	{
		InAppPurchaseManager.RegisterPurchaseEvents(OnRestoreSucceeded, OnRestoreFailed, false);
		EnablePanel (false, false, false, false, true);
		failedLabel.SetTerm ("Interface/RestorePurchaseFailed");

		// The "No purchases found" case gets a localised message instead of the raw result.
		if (result.Contains ("No purchases found"))
			failedErrorLabel.text = LocalizationManager.GetTermTranslation ("Interface/RestorePurchaseNothing");
		else
			failedErrorLabel.text = result;
				
		PlayErrorSound ();
    }

	/// <summary>
	/// Parameters follow the six panels in order and all default to false, so each call here turns
	/// on one panel and hides the rest.
	/// </summary>
	void EnablePanel (bool purchasingInit = false, bool iapAvailable = false, bool iapUnavailable = false, bool inProgress = false, bool failed = false, bool success = false)
	{
		EnablePanelAndSetSelected(purchasingInitPanel, purchasingInit);
		EnablePanelAndSetSelected(iapAvailablePanel, iapAvailable);
		EnablePanelAndSetSelected(iapUnavailablePanel, iapUnavailable);
		EnablePanelAndSetSelected(inProgressPanel, inProgress);
		EnablePanelAndSetSelected(failedPanel, failed);
		EnablePanelAndSetSelected(successfulPanel, success);
    }

	void EnablePanelAndSetSelected(GameObject panel, bool enable)
	{
		panel.SetActive(enable);

		// With controller input, the first Button in a newly shown panel is selected one frame
		// later.
		if (enable && ApplicationManager.currentInputType == InputType.Controller)
		{
			Button panelButton = panel.GetComponentInChildren<Button>();
			if (panelButton != null)
				StartCoroutine(WaitAndSetSelected(panelButton.gameObject));
		}
	}

	IEnumerator WaitAndSetSelected(GameObject go)
	{
		yield return null;
		EventSystem.current.SetSelectedGameObject(go);
	}

	public void RemoveAllSavedInAppPurchasesForTesting()
	{
		InAppPurchaseManager.RemoveAllSavedInAppPurchasesForTesting();
	}

	public void PlayButtonSound()
	{
		SoundManager.PlayInterfaceSound(new Sound("Toot", true));
	}

	void PlayWoohooSound()
	{
		SoundManager.PlayInterfaceSound(new Sound("Woohoo", true));
	}

	void PlayErrorSound()
	{
		SoundManager.PlayInterfaceSound(new Sound("Error", true));
	}
}
