using UnityEngine;
using UnityHost;
using Xunit;

// Tapping the hidden targets of a level finds each once, with its circle, clue checkmark and save entry.
public class FindTargetsTests : GameTest
{
	[Fact]
	public void TappingATargetFindsItOnce()
	{
		Play.Start("JungleTutorial");
		Assert.Equal(new[] { "Monkey", "Parrot", "Snake" }, Findable.targets.ConvertAll(f => f.name).ToArray());
		Findable monkey = Play.Target("Monkey");
		Assert.False(monkey.wasFound);
		Assert.False(monkey.interfacePreview.checkmark.enabled);

		Play.Tap(monkey.transform.position);
		Assert.True(monkey.wasFound);
		Assert.True(Play.SavedFound("JungleTutorial", "Monkey"));
		Assert.False(Play.SavedFound("JungleTutorial", "Parrot"));
		FoundCircle circle = Object.FindObjectOfType<FoundCircle>();
		Assert.Equal("JungleTutorial/Monkey-name", circle.targetName.mTerm);
		Assert.Equal(1, Findable.TargetsLeftForUnlock());

		// a second tap does nothing: no other circle, nothing more counted
		Play.Tap(monkey.transform.position);
		Assert.Single(Object.FindObjectsOfType<FoundCircle>());
		Assert.Equal(1, Findable.TargetsLeftForUnlock());

		// the clue is checked once the circle has played its found sound, then the circle goes
		Host.RunSeconds(3f);
		Assert.True(monkey.interfacePreview.checkmark.enabled);
		Assert.False(Play.Target("Parrot").interfacePreview.checkmark.enabled);
		Host.RunSeconds(4f);
		Assert.Empty(Object.FindObjectsOfType<FoundCircle>());
		Assert.Empty(Host.errors);
	}

	// More than half of a level's targets unlock the next (10 -> 6, not half rounded up; 9 -> 5, not
	// 60 % rounded up); a level's LevelResources may ask for its own amount (not for a custom set);
	// never below 0.
	[Fact]
	public void TargetsLeftAreMoreThanHalfOrTheLevelsOverride()
	{
		Assert.Equal(6, Findable.GetUnlockAmountForTargetCount(10));
		Assert.Equal(5, Findable.GetUnlockAmountForTargetCount(9));

		Play.Start("JungleTutorial");
		LevelResources.instance.overrideTargetsToBeFound = true;
		LevelResources.instance.targetsToBeFound = 1;
		Assert.Equal(1, Findable.TargetsLeftForUnlock());
		LevelManager.targetSet = Findable.Set.Custom;
		Assert.Equal(2, Findable.TargetsLeftForUnlock());
		LevelManager.targetSet = Findable.Set.One;

		Play.Tap(Play.Target("Monkey").transform.position);
		Assert.Equal(0, Findable.TargetsLeftForUnlock());
		Assert.True(SaveGame.GetLevelUnlocked("Jungle"));
		Play.Tap(Play.Target("Parrot").transform.position);
		Play.Tap(Play.Target("Snake").transform.position);
		Assert.Equal(0, Findable.TargetsLeftForUnlock());
		Host.RunSeconds(6f);
		Assert.Empty(Host.errors);
	}
}
