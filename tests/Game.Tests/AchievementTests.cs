/*
 * Checks the two ways an unlock can go: set on Steam at once, or written to achievements.data in
 * Host.dataFolder and pushed on a later start once SteamManager has the stats. One test plays the
 * three snow levels by tapping every target; the other boots "Menu-Boot" twice, first without and
 * then with a SteamManager. Steam's side is read through SteamUserStats.GetAchievement and the
 * pending side through the file's text, so an id counts as pending while its name appears anywhere
 * in the file.
 */
using System.IO;
using Steamworks;
using UnityEngine;
using UnityHost;
using Xunit;

// Achievements reach Steam, or wait in achievements.data until Steam's stats arrive.
public class AchievementTests : GameTest
{
	/// <summary>
	/// The call's own success result is dropped; only the achieved flag it gives back is returned.
	/// </summary>
	static bool OnSteam(string id)
	{
		bool done;
		SteamUserStats.GetAchievement(id, out done);
		return done;
	}

	static string Pending()
	{
		// A file that does not exist counts as nothing pending, so the DoesNotContain checks also
		// pass when the save was never written.
		string file = Path.Combine(Host.dataFolder, "achievements.data");
		return File.Exists(file) ? File.ReadAllText(file) : "";
	}

	[Fact]
	public void CompletingAThemeReachesSteam()
	{
		Play.Start("SnowTutorial");
		foreach (string level in new[] { "SnowTutorial", "SnowSki", "SnowMountain" })
		{
			Assert.Equal(level, LevelManager.CurrentLevel());
			Assert.False(OnSteam("snowthemecompleted"));
			// A copy is iterated so that any change to Findable.targets during the taps cannot
			// break the enumeration.
			foreach (Findable target in Findable.targets.ToArray())
				Play.Tap(target.transform.position);
			Host.RunSeconds(6f);
			LevelManager.LoadNextLevel();
			Host.RunSeconds(2f);
		}

		Assert.True(OnSteam("snowthemecompleted"));
		Assert.DoesNotContain("snowthemecompleted", Pending());
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void WithoutSteamItWaitsInTheSaveUntilStatsArrive()
	{
		// SteamManager is fetched by name from the game's assembly so that it can be added as a
		// component type through new GameObject(name, type) in the second start.
		System.Type steamManager = typeof(LevelManager).Assembly.GetType("SteamManager");
		AchievementManager achievements = null;
		Host.RegisterScene("Menu-Boot", () => achievements = new GameObject("AchievementManager").AddComponent<AchievementManager>());
		Host.LoadScene("Menu-Boot");
		Host.Step(2);
		achievements.UnlockAchievement(AchievementManager.AvailableAchievement.ForestCompleted);
		Assert.Contains("forestthemecompleted", Pending());
		achievements.OpenAchievementUI();
		// With no SteamManager in the scene, opening the achievement UI shows no Steam overlay.
		Assert.Empty(Host.steamOverlays);

		// next start, with Steam: the stats are asked for at start and arrive in a later frame
		SecondStart();
		Host.RegisterScene("Menu-Boot", () =>
		{
			new GameObject("AchievementManager").AddComponent<AchievementManager>();
			new GameObject("SteamManager", steamManager);
		});
		Host.LoadScene("Menu-Boot");
		// The city unlock happens in the same frame as the load, before the stats have arrived, so
		// it goes to the file and not to Steam.
		AchievementManager.instance.UnlockAchievement(AchievementManager.AvailableAchievement.CityCompleted);
		Assert.False(OnSteam("citythemecompleted"));
		Assert.Contains("citythemecompleted", Pending());
		AchievementManager.instance.OpenAchievementUI();
		Assert.Equal("Achievements", Assert.Single(Host.steamOverlays));

		// Four frames later the stats have arrived, and both the forest unlock from the first
		// start and the city one reach Steam, leaving no "completed" id in the file.
		Host.Step(4);
		Assert.True(OnSteam("forestthemecompleted"));
		Assert.True(OnSteam("citythemecompleted"));
		Assert.DoesNotContain("completed", Pending());
		Assert.Empty(Host.errors);
	}
}
