using Microsoft.Extensions.Logging.Abstractions;
using TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.o365;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The licence change dialog: the offers to change to are the organization's own and the tenant's,
/// less the package's software offers, and an offer no longer sold (or unknown) only while the
/// tenant holds a subscription to it; each asked account gets a row even without licences.
/// </summary>
public class ChangeO365LicensesControllerTests
{
	private static OrganizationServiceFakes Tenant()
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetOrganization", new Organization { PackageId = 12 })
			.On("GetOrganizationStatisticsByOrganization", new OrganizationStatistics
			{
				O365Offers = new[] { "Mos.O.A", "Mos.O.B", "Mos.O.C", "Mos.O.D", "Mos.O.S" }.Select(n => new QuotaValueInfo { QuotaName = n }).ToList(),
			})
			.On("GetPackageSoftwareQuotas", new[] { new QuotaValueInfo { QuotaName = "Mos.O.S" } })
			.On("GetExternalLicensesOffersForTenant", new O365OffersAndSubscriptions
			{
				Offers = [new O365Offer("E") { DisplayName = "E5" }],
				Subscriptions = [new MosSubscription { OfferId = "b" }, new MosSubscription { OfferId = "e" }],
			});
		// A is sold, B and C are no longer sold, D and E are unknown.
		fakes.Table["GetO365OfferLiteData"] = args => (string)args[0] switch
		{
			"A" => new O365Offer("A"),
			"B" or "C" => new O365Offer((string)args[0]) { IsNotAvailableForPurchase = true },
			_ => null,
		};
		return fakes;
	}

	[Fact]
	public async Task Offers_are_kept_while_sold_or_subscribed_and_every_account_gets_a_licence_row()
	{
		var controller = new ChangeO365LicensesController(Tenant().Provider, null!, NullLogger<ChangeO365LicensesController>.Instance);
		Assert.Equal(["Mos.O.A", "Mos.O.B", "Mos.O.E"], (await controller.GetOffersQuotas(3)).Select(q => q.QuotaName));

		// Without the tenant's offers and subscriptions only the organization's sold offers are left.
		var failing = Tenant();
		failing.Table["GetExternalLicensesOffersForTenant"] = _ => throw new InvalidOperationException("tenant unreachable");
		controller = new ChangeO365LicensesController(failing.Provider, null!, NullLogger<ChangeO365LicensesController>.Instance);
		Assert.Equal(["Mos.O.A"], (await controller.GetOffersQuotas(3)).Select(q => q.QuotaName));

		// Account 4 has two licences, account 5 none: a placeholder row stands for it.
		var licences = new OrganizationServiceFakes();
		licences.Table["GetUserO365Licenses"] = args => (int)args[1] == 4
			? new List<O365UserLicense> { new() { AccountId = 4 }, new() { AccountId = 4 } }
			: new List<O365UserLicense>();
		controller = new ChangeO365LicensesController(licences.Provider, null!, NullLogger<ChangeO365LicensesController>.Instance);
		Assert.Equal([4, 4, 5], (await controller.GetUsersLicenses(3, "4,5")).Select(l => l.AccountId));
	}
}
