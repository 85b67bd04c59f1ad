/*
 * Checks that CommonTypesUtil.StatusIsSuccess accepts Success and SuccessWithStale and rejects
 * NotAuthorized and Timeout.
 */
using GooglePlayGames.BasicApi;
using Xunit;

// The Google Play status check.
public class GooglePlayTests : GameTest
{
	[Fact]
	public void OnlySuccessStatusesCountAsSuccess()
	{
		Assert.True(CommonTypesUtil.StatusIsSuccess(ResponseStatus.Success));
		Assert.True(CommonTypesUtil.StatusIsSuccess(ResponseStatus.SuccessWithStale));
		Assert.False(CommonTypesUtil.StatusIsSuccess(ResponseStatus.NotAuthorized));
		Assert.False(CommonTypesUtil.StatusIsSuccess(ResponseStatus.Timeout));
	}
}
