using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Server.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.EnterpriseServer.Base.Users;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// A save of the reseller policy is logged with the signed-in user and each of the reseller's
/// permissions it changes, read against the stored policy (where no stored value grants them), or as
/// no change.
/// </summary>
public class TalleRexAccountProfilePoliciesControllerTests
{
	[Fact]
	public async Task A_reseller_policy_save_logs_the_permissions_it_changes()
	{
		var admin = new UserInfo { UserId = 1, Username = "admin", Role = UserRole.Administrator };
		// Reseller 9's own policy, with no value stored: every permission granted.
		var fakes = new OrganizationServiceFakes().On("GetCurrentLoggedPeer", admin).On("GetUserRoleById", UserRole.Reseller)
			.On("GetUserSettings", new UserSettings { UserId = 9, SettingsName = UserSettings.TALLEREX_RESELLER_ACCOUNT_PROFILE_POLICY });
		var (authorized, _) = SignedIn(fakes.Provider, Claims(admin, PeerPermContext.Admin));
		var controller = new TalleRexAccountProfilePoliciesController(fakes.Provider, authorized, new UserSettingsService(fakes.Provider, authorized, null!));

		await controller.SaveResellerAccountProfilePolicySettings(9, new ResellerPolicyUi
		{
			Source = SettingsSource.OverrideHost, AllowResellerToEditTemplate = true, AllowResellerToCreateCustomPlans = false, AllowCustomerCreation = false,
		});
		await controller.SaveResellerAccountProfilePolicySettings(9, new ResellerPolicyUi
		{
			Source = SettingsSource.OverrideHost, AllowResellerToEditTemplate = true, AllowResellerToCreateCustomPlans = true, AllowCustomerCreation = true,
		});

		var logged = fakes.Calls.Where(c => c.Name == "WriteInfo").Select(c => (string)c.Args[3]).ToArray();
		Assert.Equal("User: admin, UserID: 1, Changes: Allow Reseller to create custom plans: True -> False; Allow Customer Creation: True -> False", logged[0]);
		Assert.Equal("User: admin, UserID: 1, NoChanges: true", logged[1]);
		Assert.Equal(2, fakes.Calls.Count(c => c.Name is "UpdateUserSettings" or "UpdateUserAccountPolicySettings"));
	}
}
