using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using ServiceLevelsIndex = TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.ServiceLevels.Index;
using TalleRex.Core.WebPortal.Controllers.MicrosoftOnline;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.O365Offers;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Service levels (016): the licences column names each offer of a level by the offer's display name, and
/// shows the raw offer id of an offer that the offer list does not hold.</summary>
public class ServiceLevelsPageTests
{
	[Fact]
	public async Task TheLicencesColumnShowsOfferNames_FallingBackToTheId()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (levels, _) = ControllerFake.Create<IServiceLevelsController>((name, _) => name switch
		{
			nameof(IServiceLevelsController.GetServiceLevels) => Task.FromResult(new[] { new ServiceLevelUi { LevelId = 4, LevelName = "Gold" } }),
			nameof(IServiceLevelsController.GetServiceLevel) => Task.FromResult(new ServiceLevelUi { LevelId = 4, LevelName = "Gold", LicenseOffers = ["offer-e3", "offer-gone"] }),
			_ => throw new InvalidOperationException(name)
		});
		var (offers, _) = ControllerFake.Create<IMicrosoftOnlineSharedController>((name, _) => name switch
		{
			nameof(IMicrosoftOnlineSharedController.GetHostingPlanAddonsOffers) => Task.FromResult(new[]
			{
				new O365OfferRow { OfferId = "offer-e3", DisplayName = "Microsoft 365 E3" },
				new O365OfferRow { OfferId = "offer-e5", DisplayName = "Microsoft 365 E5" }
			}),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(levels);
		context.Services.AddSingleton(offers);

		var cut = context.Render<ServiceLevelsIndex>();

		cut.WaitForAssertion(() => Assert.Contains("Microsoft 365 E3, offer-gone", cut.Markup));
		Assert.DoesNotContain("Microsoft 365 E5", cut.Markup);
	}
}
