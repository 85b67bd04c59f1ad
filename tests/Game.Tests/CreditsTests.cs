using UnityHost;
using Xunit;

// The credits ("Menu-Credits"), where a tap on a person shows who they are.
public class CreditsTests : GameTest
{
	[Fact]
	public void TapShowsNameAndRoleOnceUntilTheCircleIsGone()
	{
		Play.Start(LevelManager.menuCredits);
		Play.Tap("Kim");
		Host.Step();
		CreditsCircle circle = Scenes.Find("CreditsFeedback").GetComponentInChildren<CreditsCircle>();
		Assert.NotNull(circle);
		Assert.Equal("Kim", circle.personName.text);
		Assert.Equal("GameDesigner", circle.personRole.text);
		// over Kim, left of and above the middle of the screen
		Assert.True(circle.panelToPosition.anchoredPosition.x < 0f && circle.panelToPosition.anchoredPosition.y > 0f);

		Play.Tap("Kim");
		Assert.Equal(1, Scenes.Find("CreditsFeedback").transform.childCount);

		Host.RunSeconds(5f);
		Assert.Equal(0, Scenes.Find("CreditsFeedback").transform.childCount);
		Play.Tap("Kim");
		Host.Step();
		Assert.Equal(1, Scenes.Find("CreditsFeedback").transform.childCount);
		Assert.Empty(Host.errors);
	}
}
