using Microsoft.AspNetCore.Http;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Telrivan;
using TalleRex.Core.WebPortal.Server.Controllers.Account;
using TalleRex.Core.WebPortal.Server.Controllers.Documentation;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.EnterpriseServer.Base.System;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base.HostedSolution;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The account home's calls: widget settings read for the signed-in user (another user's only with access), the bot
/// page's per-organization Telrivan switches of one space, and the PAM counts of the notification bar.
/// </summary>
public class HomeTelrivanPamControllersTests
{
	private static readonly UserInfo Admin = new() { UserId = 1, Username = "serveradmin", Role = UserRole.Administrator };

	private static AuthorizedUserProvider Signed(OrganizationServiceFakes fakes) =>
		new(new HttpContextAccessor { HttpContext = Request(Claims(Admin, PeerPermContext.Admin)) }, fakes.Provider);

	[Fact]
	public async Task Widget_settings_are_the_users_own_and_another_users_need_access()
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetUserById", Admin).On("GetCurrentLoggedPeer", Admin)
			.On("GetUserSettings", new UserSettings { UserId = 1, SettingsName = UserSettings.WIDGET_SETTINGS })
			.On("HasAccessToUser", false);
		var authorized = Signed(fakes);
		var controller = new HomeController(fakes.Provider, authorized, null!, new HttpContextAccessor(), new UserSettingsService(fakes.Provider, authorized, null!));

		Assert.NotNull(await controller.GetUserWidgetSettings(1));
		Assert.Equal([1, UserSettings.WIDGET_SETTINGS], fakes.ArgsOf("GetUserSettings"));
		await Assert.ThrowsAsync<ForbiddenAccessException>(() => controller.GetUserWidgetSettings(7));
	}

	[Fact]
	public async Task Telrivan_switches_are_read_and_written_for_the_spaces_organizations_only()
	{
		var policy = new UserSettings { UserId = 4, SettingsName = UserSettings.BOT_POLICY };
		policy[UserSettings.BOT_POLICY_ENABLED] = "True";
		var fakes = new OrganizationServiceFakes()
			.On("GetUserSettings", policy)
			.On("GetOrganizations", new List<Organization> { new() { Id = 7, Name = "Contoso" } })
			.On("GetOrganizationO365Settings", new OrganizationO365Settings { InstallTelrivanForAllUsers = true });
		var controller = new TelrivanSettingsController(fakes.Provider, Signed(fakes));

		var model = await controller.GetTelrivanSettings(4, 12);
		Assert.True(model.IsTelrivanServiceEnabled);
		var org = Assert.Single(model.TelrivanOrgItemSettings);
		Assert.Equal((7, "Contoso", true, false), (org.OrgId, org.OrganizationName, org.InstallTelrivanForAllUsers, org.ConsentTelrivanAppForAllUsers));

		model.TelrivanOrgItemSettings = [new() { OrgId = 7, InstallTelrivanForAllUsers = true, ConsentTelrivanAppForAllUsers = true }, new() { OrgId = 99, ConsentTelrivanAppForAllUsers = true }];
		await controller.UpdateTelrivanSettings(4, 12, model);
		var args = fakes.ArgsOf("UpdateOrganizationO365Settings");
		Assert.Equal(7, args[0]);
		Assert.True(((OrganizationO365Settings)args[1]).ConsentTelrivanAppForAllUsers);
	}

	[Fact]
	public async Task Pam_response_keeps_the_services_counts()
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetPamResponseData", new PamResponseData { HasUserAccess = true, TotalPendingCount = 2, AllPendingCount = 5 });
		var controller = new PrivilegedAccessController(fakes.Provider, null!, Signed(fakes), null!);

		var data = await controller.GetPamResponseData(0);

		Assert.Equal((true, 2, 5), (data.HasUserAccess, data.TotalPendingCount, data.AllPendingCount));
	}

	[Fact]
	public async Task Pam_access_is_marked_revoked_by_the_signed_in_user()
	{
		var fakes = new OrganizationServiceFakes().On("GetCurrentLoggedPeer", Admin);
		var controller = new PrivilegedAccessController(fakes.Provider, null!, Signed(fakes), null!);

		await controller.SetPamCurrentAccessStatusRevoked(5, 7);

		Assert.Equal([5, 1], fakes.ArgsOf("SetPamCurrentAccessStatusRevoked"));
	}
}
