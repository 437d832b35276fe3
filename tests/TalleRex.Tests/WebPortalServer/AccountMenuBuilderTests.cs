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
/// The account menu: entries by the roles of the signed-in and the viewed user, the reseller visibility
/// switches of the server, the user policies (read once per request, with their own fallbacks) and the
/// groups and quotas of the space.
/// </summary>
public class AccountMenuBuilderTests
{
	// A space with the OS and email security groups, inbound routes and the bot quota.
	private static readonly PackageContext Space = new()
	{
		GroupsArray = [new() { GroupName = "OS" }, new() { GroupName = "EmailSecurity" }],
		QuotasArray = [new() { QuotaName = "EmailSecurity.InboundCustomerRoutesAllowed", QuotaAllocatedValue = 1, QuotaTypeId = 1 },
			new() { QuotaName = "Bot.*", QuotaAllocatedValue = 1, QuotaTypeId = 1 }]
	};

	// No control of this menu names a permission, so no peer role service is asked.
	private static (AccountMenuBuilder, OrganizationServiceFakes) Builder(params (string Policy, string Name, string Value)[] policies)
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetPackageContext", Space)
			.On("ECommerceEnabled", true).On("AllowUpdateCustomerProfile", true)
			.On("IsHostingPlansHiddenForResellers", true).On("IsPeerRolesHiddenForResellers", true);
		fakes.Table["GetUserSettings"] = args => new UserSettings
		{
			SettingsArray = policies.Where(p => p.Policy == (string)args[1]).Select(p => new[] { p.Name, p.Value }).ToArray()
		};
		var accessor = new HttpContextAccessor { HttpContext = new DefaultHttpContext() };
		return (new AccountMenuBuilder(new Keys<AccountMenuBuilder>(), null!, accessor, fakes.Provider, new PackageContextService(fakes.Provider, accessor)), fakes);
	}

	private static string[] Urls(MenuItem menu) => menu.Items.Select(i => i.Url).ToArray();

	[Fact]
	public async Task Entries_follow_both_roles_the_reseller_switches_the_policies_read_once_and_the_space()
	{
		var (builder, fakes) = Builder((UserSettings.TalleRex_POLICY, UserSettings.TALLEREX_POLICY_SHOW_AUDIT_LOG_ARCHIVE_PAGE, "False"),
			(UserSettings.BOT_POLICY, UserSettings.BOT_POLICY_ENABLED, "True"));
		var admin = new UserInfo { UserId = 1, Role = UserRole.Administrator };

		var menu = await builder.Build(admin, new UserInfo { UserId = 9, Role = UserRole.User }, 12, null);

		// No customers, plans or invitations of a customer; the archive page is off by policy, the bot
		// on by policy and quota.
		Assert.Equal([
			UrlInfo.BuildUrl(Control.Home_Index, 9), UrlInfo.BuildUrl(Control.Ecommerce_Subscriptions, 9),
			UrlInfo.BuildUrl(Control.UserSpaces_Index, 9), UrlInfo.BuildUrl(Control.SpaceHome_Index, 9, 12),
			UrlInfo.BuildUrl(Control.SpaceAddons_Index, 9, 12), UrlInfo.BuildUrl(Control.UserPeers_Index, 9),
			UrlInfo.BuildUrl(Control.PeerRoles_Index, 9), UrlInfo.BuildUrl(Control.PeersInvitations_Index, 9),
			UrlInfo.BuildUrl(Control.NotificationGroups_Index, 9), UrlInfo.BuildUrl(Control.ScheduledTasks_Index, 9, 12),
			UrlInfo.BuildUrl(Control.UserTasks_Index, 9), UrlInfo.BuildUrl(Control.CustomerEmailSecurityRoutes_Index, 9, 12),
			UrlInfo.BuildUrl(Control.AuditLog_Index, 9), UrlInfo.BuildUrl(Control.Telrivan_Index, 9),
			UrlInfo.BuildUrl(Control.SpaceDomains_Index, 9, 12)], Urls(menu));

		// Policies are read for the signed-in user, each once in the request.
		Assert.All(fakes.Calls.Where(c => c.Name == "GetUserSettings"), c => Assert.Equal(1, c.Args[0]));
		await builder.Build(admin, new UserInfo { UserId = 9, Role = UserRole.User }, 12, null);
		Assert.Equal(2, fakes.Calls.Count(c => c.Name == "GetUserSettings"));

		// A reseller on its own account.
		(builder, _) = Builder((UserSettings.TalleRex_POLICY, "SelfCreatedUsersEnabled", "True"));
		var reseller = new UserInfo { UserId = 2, Role = UserRole.Reseller };

		menu = await builder.Build(reseller, reseller, null, null);

		// No subscriptions on its own account, no plans or peer roles (hidden by the server), the add-ons,
		// and the archive page (no policy value: shown).
		Assert.Equal([
			UrlInfo.BuildUrl(Control.Home_Index, 2), UrlInfo.BuildUrl(Control.UserCustomers_Index, 2),
			UrlInfo.BuildUrl(Control.UserSpaces_Index, 2), UrlInfo.BuildUrl(Control.HostingAddons_Index, 2),
			UrlInfo.BuildUrl(Control.UserPeers_Admin_Index, 2), UrlInfo.BuildUrl(Control.PeersInvitations_Admin_Index, 2),
			UrlInfo.BuildUrl(Control.UsersInvitations_Index, 2), UrlInfo.BuildUrl(Control.NotificationGroups_Index, 2),
			UrlInfo.BuildUrl(Control.ScheduledTasks_Index, 2), UrlInfo.BuildUrl(Control.UserTasks_Index, 2),
			UrlInfo.BuildUrl(Control.AuditLog_Index, 2), UrlInfo.BuildUrl(Control.AuditLogArchive_Index, 2)], Urls(menu));
	}
}
