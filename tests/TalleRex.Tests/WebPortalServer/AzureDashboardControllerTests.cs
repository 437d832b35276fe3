using TalleRex.Core.WebPortal.Server.Controllers.Organizations.Azure;
using TalleRex.EnterpriseServer.Base.Azure;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The cloud cost dashboards: consumed items are priced for admins without margin and for others
/// with it, the burn rate fills a missing period start and currency, and the organizations offered
/// are sorted by name and, unless asked otherwise, only those with a tenant and a plan.
/// </summary>
public class AzureDashboardControllerTests
{
	[Fact]
	public async Task Prices_burn_rate_defaults_and_the_organizations_with_a_plan_follow_the_request()
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetAzureConsumedReport", new ConsumedReport { ReportItems = [new ConsumedReportItem { BillableItem = new BillableItem { Price = 10, PriceWithMargin = 12 } }] })
			.On("GetAzureBurnRateData", new BurnRateData())
			.On("GetAzureCostByResourcesData", new TalleRex.EnterpriseServer.Base.ResourcesChart.AzureResourcesDataChart { Subscriptions = [], Items = [], ResourceTreeBase = [], ResourceTreeDetailsBase = [] })
			.On("GetOrganizations", new List<Organization> { new() { Id = 1, Name = "Zeta" }, new() { Id = 2, Name = "Alpha" }, new() { Id = 3, Name = "Mid" } });
		// Only Zeta has both a tenant and a plan; Mid has a tenant only.
		fakes.Table["GetOrganizationO365Settings"] = args => (int)args[0] switch
		{
			1 => new OrganizationO365Settings { TenantId = Guid.NewGuid(), OrganizationAzureSettings = new OrganizationAzureSettings { AzurePlanId = "p1" } },
			3 => new OrganizationO365Settings { TenantId = Guid.NewGuid() },
			_ => null,
		};
		var controller = new AzureDashboardController(fakes.Provider, null!, null!);

		// The admin sees the base price, anyone else the price with margin; the date gives year and month.
		Assert.Equal(10, (await controller.GetAzureConsumedReports(5, "2024-03-01", true)).Single().Price);
		Assert.Equal(12, (await controller.GetAzureConsumedReports(5, "2024-03", false)).Single().Price);
		Assert.Equal([2024, 3, 5], fakes.Calls.Last(c => c.Name == "GetAzureConsumedReport").Args);

		// No period start nor currency: the first of the billing month, in USD; the subscriptions are split without empties.
		var burnRate = await controller.GetAzureBurnRateData(5, 2024, 3, 15, false, [], "s1;;s2;");
		Assert.Equal((new DateTime(2024, 3, 1), "USD"), (burnRate.BillingPeriodStartDate, burnRate.Currency));
		Assert.Equal(["s1", "s2"], (string[])fakes.ArgsOf("GetAzureBurnRateData")[6]);

		// The dashboard's first load sends no subscriptions (its empty text arrives as null): none are asked for.
		await controller.GetAzureCostByResourcesData(0, 2024, 3, 15, "", "", true, [], null!);
		Assert.Empty((string[])fakes.ArgsOf("GetAzureCostByResourcesData")[8]);

		// Sorted by name; without the flag only the organization with a tenant and a plan.
		Assert.Equal(["Zeta"], (await controller.GetAllHostedOrganizations(7, false)).Select(o => o.Name));
		Assert.Equal(["Alpha", "Mid", "Zeta"], (await controller.GetAllHostedOrganizations(7, true)).Select(o => o.Name));
	}
}
