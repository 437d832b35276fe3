using TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline;
using TalleRex.Core.WebPortal.Server.Controllers.Organizations.SharePointOnline;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.SharePointOnline;
using TalleRex.Providers.Base.SharePointOnlineServices;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// A new site collection is refused when its address is taken (whatever its case) or its warning
/// size passes a set limit; otherwise it is created at its name's address, owned by its login.
/// Quotas are refused by the same limit rule.
/// </summary>
public class SharePointOnlineControllerTests
{
	[Fact]
	public async Task A_site_collection_needs_a_free_address_and_a_warning_within_the_limit()
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetSharePointOnlineSiteCollectionsPaged", new SharePointOnlineSiteCollectionListPaged { SiteCollections = [new SharePointOnlineSiteCollection { Url = "https://t.sharepoint.com/sites/Sales" }] });
		var controller = new SharePointOnlineController(fakes.Provider, null!, null!);
		SharePointOnlineSiteUi Site(string name, long? max = 0, int warning = 0) => new() { Name = name, OwnerLogin = "ann@t.test", MaxSiteStorage = max, WarningStorage = warning };

		// The address is taken, in other case; the search was on the site's own name.
		await Assert.ThrowsAsync<ApiException>(() => controller.CreateSiteCollection(1, Site("https://t.sharepoint.com/sites/SALES")));
		Assert.Equal("%SALES%", ((DataQueryOptions)fakes.Calls[0].Args[2]).FilterValue);
		// A warning above a set limit is refused; above no limit (0) it is not.
		await Assert.ThrowsAsync<ApiException>(() => controller.CreateSiteCollection(1, Site("https://t.sharepoint.com/sites/Hr", max: 100, warning: 200)));
		await controller.CreateSiteCollection(1, Site("https://t.sharepoint.com/sites/Hr", max: 0, warning: 200));

		// Created at its name's address, its owner named by the login.
		var created = (SharePointOnlineSiteCollection)fakes.ArgsOf("AddSharePointOnlineSiteCollection")[1];
		Assert.Equal(("https://t.sharepoint.com/sites/Hr", "ann@t.test", "ann@t.test"), (created.Url, created.OwnerName, created.OwnerEmail));

		// Quotas: the same limit rule, and nothing sent when refused.
		await Assert.ThrowsAsync<ApiException>(() => controller.UpdateQuotas(1, 5, 100, 200));
		await controller.UpdateQuotas(1, 5, 300, 200);
		Assert.Single(fakes.Calls, c => c.Name == "UpdateQuotas");
	}
}
