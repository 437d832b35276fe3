using TalleRex.Core.WebPortal.Server.Controllers.Organizations.Microsoft365;
using TalleRex.EnterpriseServer.Base.o365;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The organization's Microsoft 365 licence statistics: the items as the Enterprise Server gives them,
/// and an empty list, not an error, when it fails.
/// </summary>
public class OrganizationO365LicensesControllerTests
{
	[Fact]
	public async Task Statistics_are_mapped_item_by_item_and_a_failure_reads_as_no_licences()
	{
		var fakes = new OrganizationServiceFakes().On("GetO365LicenseStatistics", new O365LicenseStatistics
		{
			// An item with no quota or offer yet still maps.
			Items = [new O365LicenseStatisticsItem { Name = "E3", OfferId = "o-1", Total = 10, Assigned = 7 }],
		});
		var item = Assert.Single((await new OrganizationO365LicensesController(fakes.Provider, null!).GetO365LicenseStatistics(2)).Items);
		Assert.Equal(("E3", "o-1", 10, 7), (item.Name, item.OfferId, item.Total, item.Assigned));

		var failing = new OrganizationServiceFakes();
		failing.Table["GetO365LicenseStatistics"] = _ => throw new InvalidOperationException("Partner Center is down");
		Assert.Empty((await new OrganizationO365LicensesController(failing.Provider, null!).GetO365LicenseStatistics(2)).Items);
	}
}
