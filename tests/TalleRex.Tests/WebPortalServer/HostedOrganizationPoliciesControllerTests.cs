using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.ExchangePolicies;
using TalleRex.Core.WebPortal.Server.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.Users;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Saving the Exchange policy with the organization policy on brings the stored additional groups in
/// line with the page's: a new group is added, a known one renamed, one the page dropped deleted; with
/// the organization policy off the groups are left alone.
/// </summary>
public class HostedOrganizationPoliciesControllerTests
{
	// User 5 has its own Exchange policy and the additional groups Sales (1) and Ops (2).
	private static (HostedOrganizationPoliciesController, OrganizationServiceFakes) Controller()
	{
		var admin = new UserInfo { UserId = 1, Username = "admin", Role = UserRole.Administrator };
		var fakes = new OrganizationServiceFakes()
			.On("GetCurrentLoggedPeer", admin)
			.On("GetUserRoleById", UserRole.User)
			.On("GetUserSettings", new UserSettings { UserId = 5, SettingsName = UserSettings.EXCHANGE_POLICY })
			.On("GetHostedOrganizationPolicy", new UserSettings { UserId = 5, SettingsName = UserSettings.EXCHANGE_POLICY })
			.On("GetAdditionalGroups", new List<AdditionalGroup> { new() { GroupId = 1, GroupName = "Sales" }, new() { GroupId = 2, GroupName = "Ops" } });
		var (authorized, _) = SignedIn(fakes.Provider, Claims(admin, PeerPermContext.Admin));
		return (new HostedOrganizationPoliciesController(fakes.Provider, authorized, new UserSettingsService(fakes.Provider, authorized, null!)), fakes);
	}

	private static ExchangePolicyUi Policy(bool enabled) => new()
	{
		Source = SettingsSource.OverrideHost,
		OrgPolicy = new OrgPolicyUi
		{
			Enable = enabled,
			AdditionalGroups = [new() { GroupId = 1, GroupName = "Sales EU" }, new() { GroupName = "Support" }, new() { GroupId = 9, GroupName = "Unknown" }]
		}
	};

	[Fact]
	public async Task The_stored_groups_follow_the_page_only_with_the_organization_policy_on()
	{
		var (controller, fakes) = Controller();

		var saved = await controller.SaveHostedOrganizationPolicy(5, Policy(true));

		// Sales renamed, Support added, Ops deleted; a group the server does not know is not renamed.
		Assert.Equal(new object[] { 1, "Sales EU" }, fakes.ArgsOf("UpdateAdditionalGroup"));
		Assert.Equal(new object[] { 5, "Support" }, fakes.ArgsOf("AddAdditionalGroup"));
		Assert.Equal(new object[] { 2 }, fakes.ArgsOf("DeleteAdditionalGroup"));
		// The answer is the policy read back, with the stored groups.
		Assert.Equal(["Sales", "Ops"], saved.OrgPolicy.AdditionalGroups.Select(g => g.GroupName));

		(controller, fakes) = Controller();
		await controller.SaveHostedOrganizationPolicy(5, Policy(false));
		Assert.DoesNotContain(fakes.Calls, c => c.Name.EndsWith("AdditionalGroup"));
	}
}
