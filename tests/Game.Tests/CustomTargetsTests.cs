using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;
using Xunit;

// A custom target set read from JSON is spawned in a level by CustomTargetInterface and found
// there by a tap, without touching the regular save.
public class CustomTargetsTests : GameTest
{
	const string json = "[{\"type\":\"default\",\"id\":\"Frog\",\"name\":\"Green frog\",\"description\":\"On a leaf\",\"position\":[2,1],\"sort_order\":10}," +
		"{\"type\":\"default\",\"id\":\"Toucan\",\"name\":\"Big beak\",\"description\":\"Up high\",\"position\":[-3,-2.5],\"sort_order\":4}]";

	[Fact]
	public void ACustomSetIsSpawnedAndFound()
	{
		Play.Start("JungleTutorial");
		JSONNode set = JSONNode.Parse(json);
		for (int i = 0; i < set.Count; i++)
			CustomTargetInterface.customFindables.Add(CustomFindableData.ConvertFromJSON((JSONObject)set[i]));
		LevelManager.LoadCustomTargetsLevel("Jungle");
		Play.WaitForLoad();

		Assert.Equal("Jungle", LevelManager.CurrentLevel());
		Assert.Equal(new[] { "Frog", "Toucan" }, Findable.targets.ConvertAll(f => f.name).ToArray());
		Findable frog = Findable.targets[0];
		Assert.True(frog.isCustom);
		Assert.Equal(new Vector3(2f, 1f, 0f), frog.transform.position);
		Assert.Equal(9, frog.GetComponent<SpriteRenderer>().sortingOrder);

		Play.Tap(frog.transform.position);
		Assert.True(frog.wasFound);
		Assert.True(CustomTargetInterface.customFindables[0].found);
		Assert.False(Findable.targets[1].wasFound);
		Assert.Equal("Green frog", Object.FindObjectOfType<FoundCircle>().targetName.GetComponent<Text>().text);
		Host.RunSeconds(3f);
		Assert.True(frog.interfacePreview.checkmark.enabled);

		// a second tap finds nothing more; the regular targets and levels are left as they were
		Play.Tap(frog.transform.position);
		Assert.Single(Object.FindObjectsOfType<FoundCircle>());
		Assert.Equal(0, SaveGame.GetFindablesTotalCount("Jungle", Findable.Set.One));
		Assert.False(SaveGame.HasLevelSessionData("Jungle") && SaveGame.GetLevelVisited("Jungle"));
		Assert.Null(Play.SavedFound("Jungle", "Frog"));
		Assert.Empty(Host.errors);
	}

	// A default target written back to JSON reads the same; a character takes its parts by name.
	[Fact]
	public void JsonRoundTripAndCharacterParts()
	{
		CustomFindableData frog = CustomFindableData.ConvertFromJSON((JSONObject)JSONNode.Parse(json)[0]);
		CustomFindableData again = CustomFindableData.ConvertFromJSON(frog.ConvertToJSON());
		Assert.Equal(("Frog", "Green frog", "On a leaf", new Vector2(2f, 1f), 10),
			(again.id, again.name, again.description, again.position, again.baseSortOrder));

		CustomFindableData person = CustomFindableData.ConvertFromJSON((JSONObject)JSONNode.Parse("{\"type\":\"character\",\"animation\":\"Wave\",\"name\":\"Ann\"," +
			"\"position\":[0,0],\"parts\":[{\"part\":\"head\",\"id\":\"Head2\"},{\"part\":\"tail\",\"id\":\"X\"},{\"part\":\"legR\",\"id\":\"Leg1\"}]}"));
		Assert.Equal(("character", "Wave", "Head2", "Leg1", ""), (person.id, person.animation, person.headSpriteName, person.legRSpriteName, person.bodySpriteName));
	}
}
