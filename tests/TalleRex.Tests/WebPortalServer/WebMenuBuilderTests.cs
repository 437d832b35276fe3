using Microsoft.AspNetCore.Http;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Menu;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Users;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The web menu of a space: entries by the space's groups, shared SSL and the file manager only with
/// their quota besides the OS group, a SharePoint submenu, and no menu for a peer or without a space.
/// </summary>
public class WebMenuBuilderTests
{
	// No control of this menu names a permission, so no peer role service is asked.
	private static WebMenuBuilder Builder(string[] groups, params (string Name, int Allocated)[] quotas)
	{
		var fakes = new OrganizationServiceFakes().On("GetPackageContext", new PackageContext
		{
			GroupsArray = groups.Select(g => new HostingPlanGroupInfo { GroupName = g }).ToArray(),
			QuotasArray = quotas.Select(q => new QuotaValueInfo { QuotaName = q.Name, QuotaAllocatedValue = q.Allocated }).ToArray()
		});
		var accessor = new HttpContextAccessor { HttpContext = new DefaultHttpContext() };
		return new WebMenuBuilder(new Keys<WebMenuBuilder>(), null!, accessor, fakes.Provider, new PackageContextService(fakes.Provider, accessor));
	}

	private static string[] Urls(params Control[] controls) => controls.Select(c => UrlInfo.BuildUrl(c, 9, 12)).ToArray();

	[Fact]
	public async Task Entries_follow_the_groups_and_quotas_of_the_space_and_a_peer_gets_none()
	{
		var admin = new UserInfo { UserId = 1, Role = UserRole.Administrator };
		var customer = new UserInfo { UserId = 9, Role = UserRole.User };

		// Web, statistics and OS with the file manager quota; the shared SSL quota is allocated none.
		var menu = await Builder(["Web", "Statistics", "OS"], ("Web.SharedSSL", 0), ("OS.FileManager", 1)).Build(admin, customer, 12);
		Assert.Equal(Urls(Control.SpaceWebSites_Index, Control.SpaceWebIPAddresses_Index, Control.SpaceAdvancedStatistics_Index,
			Control.SpaceFileManager_Index), menu.Items.Select(i => i.Url));

		// The quotas alone are not enough without the OS group; SharePoint gets a submenu of its two pages.
		menu = await Builder(["FTP", "SharePoint"], ("Web.SharedSSL", 1), ("OS.FileManager", 1)).Build(admin, customer, 12);
		Assert.Equal(UrlInfo.BuildUrl(Control.SpaceFtpAccounts_Index, 9, 12), menu.Items[0].Url);
		Assert.Equal(Urls(Control.SpaceSharePointSites_Index, Control.SpaceSharePointUsers_Index), menu.Items[1].Items.Select(i => i.Url));
		Assert.Equal(2, menu.Items.Count);

		// OS with the shared SSL quota: its entry.
		menu = await Builder(["OS"], ("Web.SharedSSL", 1)).Build(admin, customer, 12);
		Assert.Equal(Urls(Control.SpaceSharedSSL_Index), menu.Items.Select(i => i.Url));

		// A peer, no space, or a space with none of the groups: no menu.
		Assert.Null(await Builder(["Web"]).Build(admin, new UserInfo { UserId = 9, Role = UserRole.User, IsPeer = true }, 12));
		Assert.Null(await Builder(["Web"]).Build(admin, customer, null));
		Assert.Null(await Builder(["Mail"]).Build(admin, customer, 12));
	}
}
