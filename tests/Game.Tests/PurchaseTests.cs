/*
 * Xunit tests of the Beach pack's lock state and purchase panel, with Host standing in for Steam's
 * DLC ownership. Each test opens the level selection, changes ownership through
 * Host.SetDlcInstalled before or after the panel opens, and then reads
 * LevelManager.IsLockedContent, scene objects and panel fields.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityHost;
using Xunit;

// The Beach pack, sold as Steam DLC, and the purchase panel of the level selection.
public class PurchaseTests : GameTest
{
	[Fact]
	public void BeachShowsItsPreviewAndThePanelPointsToSteam()
	{
		// No DLC is set as installed here, so the menu should show Beach locked: the preview is
		// active and the real pack object is not.
		Play.Start(LevelManager.menuLevelSelection);
		Assert.True(LevelManager.IsLockedContent("Beach"));
		Assert.True(Scenes.Find("BeachPreview").activeSelf);
		Assert.False(Scenes.Find("Beach").activeSelf);

		Play.Click("UnlockButton");
		// One frame passes after the click, so the panel's opening has run before its fields are
		// read.
		Host.Step();
		InAppPurchasePanel panel = LevelSelectionInterface.instance.inAppPurchasePanel;
		Assert.True(panel.gameObject.activeSelf);
		// On Steam the panel shows its unavailable variant, labelled with the Steam term, instead
		// of the purchase controls.
		Assert.True(panel.iapUnavailablePanel.activeSelf);
		Assert.False(panel.iapAvailablePanel.activeSelf);
		Assert.Equal("Interface/PurchasingUnavailableSteam", panel.iapUnavailableLabel.mTerm);
		Assert.Equal("The beach theme: new areas full of hidden targets.", panel.iapDescription.GetComponent<Text>().text);
		// the locked pack's picture, without its button
		Assert.Equal(1, panel.themePreviewLocator.childCount);
		Assert.Null(panel.themePreviewLocator.GetComponentInChildren<Button>());

		// a restore finds nothing to restore
		Play.Click("RestoreButton");
		Assert.True(panel.failedPanel.activeSelf);
		Assert.Equal("There was nothing to restore.", panel.failedErrorLabel.text);
		Assert.Contains(Play.Playing(), s => s.clip.name == "Error1");
		Assert.True(LevelManager.IsLockedContent("Beach"));

		Play.Click("CloseButton");
		Assert.False(panel.gameObject.activeSelf);
		// Closing the panel should bring the level selection footer back.
		Assert.True(LevelSelectionInterface.instance.footer.gameObject.activeSelf);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void InstalledDlcShowsThePack()
	{
		// Ownership is set before the menu loads, so the scene shows the full pack from its first
		// frame.
		Host.SetDlcInstalled(InAppPurchaseManager.beachDlcAppId, true);
		Play.Start(LevelManager.menuLevelSelection);
		Assert.False(LevelManager.IsLockedContent("Beach"));
		Assert.False(Scenes.Find("BeachPreview").activeSelf);
		Assert.True(Scenes.Find("Beach").activeSelf);
		Assert.Equal(LevelSelectionInterface.instance.levelAvailable, Play.LevelDot("BeachTutorial"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void DlcBoughtWhileThePanelIsOpenIsRestoredButNotStored()
	{
		Play.Start(LevelManager.menuLevelSelection);
		Play.Click("UnlockButton");
		// The DLC turns up only after the panel has opened, so the lock changes only through the
		// restore.
		Host.SetDlcInstalled(InAppPurchaseManager.beachDlcAppId, true);
		Play.Click("RestoreButton");
		Assert.True(LevelSelectionInterface.instance.inAppPurchasePanel.successfulPanel.activeSelf);
		Assert.True(Scenes.Find("Beach").activeSelf);

		// Steam owns the answer: without the DLC Beach is locked again, whatever PlayerPrefs holds
		Host.SetDlcInstalled(InAppPurchaseManager.beachDlcAppId, false);
		Assert.True(LevelManager.IsLockedContent("Beach"));
		PlayerPrefs.SetInt("PurchasedBeach", 1);
		Assert.True(LevelManager.IsLockedContent("Beach"));
		Assert.Empty(Host.errors);
	}
}
