/*
 * Tests of two start-up gate scenes built by hand in builder lambdas. In the first, the licence
 * check refuses and the game must stay on its overlay. In the second, the anti-addiction statement
 * moves on to JungleTutorial after TimeToShow. UI creates a named object with one component under
 * a parent, or at the root when the parent is null.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityHost;
using Xunit;

// The TapTap licence gate (the licence server refuses) and the anti-addiction statement.
public class LicenceTests : GameTest
{
	static T UI<T>(string name, Transform parent) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		return go.AddComponent<T>();
	}

	[Fact]
	public void RefusedLicenceEndsOnTheOverlayAndNeverLoadsTheGame()
	{
		TapTapImplementation gate = null;
		Host.RegisterScene("JungleTutorial", () => new GameObject("Level"));
		Host.RegisterScene("TapTap", () =>
		{
			Canvas overlay = UI<Canvas>("TapTapOverlay", null);
			// The overlay starts inactive; the gate is expected to show it within 5 s after the
			// refusal.
			overlay.gameObject.SetActive(false);
			gate = new GameObject("TapTap").AddComponent<TapTapImplementation>();
			gate.TapTapOverlay = overlay;
			gate.TapTapButton = UI<Button>("Button", overlay.transform);
			// The button text is a child object because the test reads it with
			// GetComponentInChildren.
			UI<Text>("ButtonText", gate.TapTapButton.transform);
			gate.TapTapLabel = UI<Text>("Label", overlay.transform);
			gate.DebugText = UI<Text>("Debug", null);
		});
		Host.LoadScene("TapTap");
		Host.RunSeconds(5f);

		Assert.True(gate.TapTapOverlay.gameObject.activeInHierarchy);
		Assert.True(gate.TapTapButton.gameObject.activeInHierarchy);
		Assert.Equal("游戏未激活， 请前往TapTap购买此游戏", gate.TapTapLabel.text);
		Assert.Equal("打开TapTap", gate.TapTapButton.GetComponentInChildren<Text>().text);
		// The debug text names the result, and the active scene never changes although
		// JungleTutorial is registered.
		Assert.Equal("TapTap license result: LicenseNo", gate.DebugText.text);
		Assert.Equal("TapTap", SceneManager.GetActiveScene().name);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AntiAddictionStatementLoadsTheFirstLevelAfterItsTime()
	{
		Host.RegisterScene("JungleTutorial", () => new GameObject("Level"));
		Host.RegisterScene("AntiAddiction", () => new GameObject("Statement").AddComponent<AntiAddictionStatementImplementation>().TimeToShow = 2f);
		Host.LoadScene("AntiAddiction");

		// With TimeToShow at 2, the statement is still active at 1.9 s and the first level at 2.1
		// s.
		Host.RunSeconds(1.9f);
		Assert.Equal("AntiAddiction", SceneManager.GetActiveScene().name);
		Host.RunSeconds(0.2f);
		Assert.Equal("JungleTutorial", SceneManager.GetActiveScene().name);
		Assert.Empty(Host.errors);
	}
}
