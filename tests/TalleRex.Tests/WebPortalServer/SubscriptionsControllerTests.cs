using TalleRex.Core.WebPortal.Server.Controllers.Organizations.Microsoft365;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Software subscriptions show the package's allocation of their offer and can be added to while
/// their offer's quantities stay under it; an allocated offer with no subscription yet is listed empty.
/// </summary>
public class SubscriptionsControllerTests
{
	[Fact]
	public async Task Offers_are_activatable_under_their_allocation_and_allocated_offers_without_subscription_are_listed()
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetMosSubscriptions", new[]
			{
				new MosSubscription { OfferId = "A", ProductType = "Software", Quantity = 2 },
				new MosSubscription { OfferId = "A", ProductType = "Software", Quantity = 1 },
				new MosSubscription { OfferId = "F", ProductType = "Software", Quantity = 3 },
				new MosSubscription { OfferId = "S", ProductType = "Azure", Quantity = 1 },
			})
			.On("GetPackageSoftwareQuotas", new[]
			{
				new QuotaValueInfo { QuotaName = "Mos.O.A", QuotaAllocatedValue = 4 },
				new QuotaValueInfo { QuotaName = "Mos.O.F", QuotaAllocatedValue = 3 },
				new QuotaValueInfo { QuotaName = "Mos.O.B", QuotaAllocatedValue = 2 },
				new QuotaValueInfo { QuotaName = "Mos.O.Z", QuotaAllocatedValue = 0 },
			})
			.On("GetO365OfferById", new O365Offer { DisplayName = "Offer B" });

		var subscriptions = await new SubscriptionsController(fakes.Provider, null!).GetSoftwareSubscriptions(1, 2);

		// Software only; A's quantities (3) are under its 4, F's (3) are at its 3; B is allocated and listed empty; Z is not.
		Assert.Equal(
			[("A", 2, 4, true), ("A", 1, 4, true), ("F", 3, 3, false), ("B", 0, 2, true)],
			subscriptions.Select(s => (s.OfferId, s.Quantity, s.QuotaAllocated, s.CanActivate)));
		Assert.Equal("Offer B", subscriptions[^1].FriendlyName);
	}
}
