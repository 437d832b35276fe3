using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Tests.WebPortalPages;

namespace TalleRex.Tests.WebPortalClient;

/// <summary>MapTokenProvider (053): the maps share one token until it nears its expiry, and a failed fetch gives the
/// maps its error without asking the server again at once.</summary>
public class MapTokenProviderTests
{
	[Fact]
	public async Task AToken_IsReusedUntilItNearsItsExpiry()
	{
		var answers = new Queue<AzureMapsTokenUi>([
			new() { Token = "soon-gone", ExpiresOn = DateTime.UtcNow.AddMinutes(5) },
			new() { Token = "fresh", ExpiresOn = DateTime.UtcNow.AddMinutes(60) },
		]);
		var (settings, fake) = ControllerFake.Create<ISystemSettingsController>((_, _) => Task.FromResult<AzureMapsTokenUi?>(answers.Dequeue()));
		var provider = new MapTokenProvider(settings);

		Assert.Equal("soon-gone", (await provider.GetTokenAsync()).Token);
		Assert.Equal("fresh", (await provider.GetTokenAsync()).Token);
		Assert.Equal("fresh", (await provider.GetTokenAsync()).Token);
		Assert.Equal(2, fake.Calls.Count);
	}

	[Fact]
	public async Task AFailedFetch_GivesItsErrorAndIsNotRepeatedAtOnce()
	{
		var (settings, fake) = ControllerFake.Create<ISystemSettingsController>((_, _) => Task.FromException<AzureMapsTokenUi?>(new HttpRequestException("refused")));
		var (unset, _) = ControllerFake.Create<ISystemSettingsController>((_, _) => Task.FromResult<AzureMapsTokenUi?>(new AzureMapsTokenUi { Error = "Azure Maps is not set up" }));
		var provider = new MapTokenProvider(settings);

		var first = await provider.GetTokenAsync();
		var second = await provider.GetTokenAsync();
		var notSetUp = await new MapTokenProvider(unset).GetTokenAsync();

		Assert.False(first.IsAvailable);
		Assert.Contains("HttpRequestException: refused", first.Error);
		Assert.Same(first, second);
		Assert.Single(fake.Calls);
		Assert.False(notSetUp.IsAvailable);
		Assert.Equal("Azure Maps is not set up", notSetUp.Error);
	}
}
