using Microsoft.AspNetCore.Http;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Menu;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Users;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The mail menu of a space with the Mail group: one entry per allocated mail quota and always the
/// domains; none for an administrator's view, a space without mail or no space.
/// </summary>
public class MailMenuBuilderTests
{
	// No control of this menu names a permission, so no peer role service is asked.
	private static MailMenuBuilder Builder(string group)
	{
		var fakes = new OrganizationServiceFakes().On("GetPackageContext", new PackageContext
		{
			GroupsArray = [new() { GroupName = group }],
			QuotasArray = [new() { QuotaName = "Mail.Accounts", QuotaAllocatedValue = -1 }, new() { QuotaName = "Mail.Forwardings", QuotaAllocatedValue = 0 },
				new() { QuotaName = "Mail.Lists", QuotaAllocatedValue = 5 }]
		});
		var accessor = new HttpContextAccessor { HttpContext = new DefaultHttpContext() };
		return new MailMenuBuilder(new Keys<MailMenuBuilder>(), null!, accessor, fakes.Provider, new PackageContextService(fakes.Provider, accessor));
	}

	[Fact]
	public async Task Entries_follow_the_allocated_quotas_and_the_domains_are_always_there()
	{
		var admin = new UserInfo { UserId = 1, Role = UserRole.Administrator };
		var customer = new UserInfo { UserId = 9, Role = UserRole.User };

		// Accounts (unlimited) and lists; no forwardings (none allocated) nor groups (no quota).
		var menu = await Builder("Mail").Build(admin, customer, 12);
		Assert.Equal(new[] { Control.SpaceMailAccounts_Index, Control.SpaceMailLists_Index, Control.SpaceMailDomains_Index }
			.Select(c => UrlInfo.BuildUrl(c, 9, 12)), menu!.Items.Select(i => i.Url));

		// An administrator's view, a space without mail, or no space: no menu.
		Assert.Null(await Builder("Mail").Build(admin, admin, 12));
		Assert.Null(await Builder("Web").Build(admin, customer, 12));
		Assert.Null(await Builder("Mail").Build(admin, customer, null));
	}
}
