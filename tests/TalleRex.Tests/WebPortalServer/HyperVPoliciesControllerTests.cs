using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HyperV;
using TalleRex.Core.WebPortal.Server.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Base.Users;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The virtual server policy: a save of the DVD library rewrites the one stored policy with the rest of
/// it as it was, and the libraries are shown only to an administrator of a server with a VPS service.
/// </summary>
public class HyperVPoliciesControllerTests
{
	// User 5's own VPS policy: a host name pattern, a CPU limit and a start action; the server has the VPS services given.
	private static (HyperVPoliciesController, OrganizationServiceFakes) Controller(UserInfo signedIn, PeerPermContext accountType, params ServiceInfo[] vpsServices)
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetCurrentLoggedPeer", signedIn)
			.On("GetUserRoleById", UserRole.User)
			.On("GetAllVPSServices", vpsServices.ToList())
			.On("GetUserSettings", new UserSettings
			{
				UserId = 5, SettingsName = UserSettings.VPS_POLICY,
				SettingsArray = [[UserSettings.VPS_POLICY_HOSTNAME_PATTERN, "vm-[user]"], [UserSettings.VPS_POLICY_CPU_LIMIT, "80"],
					[UserSettings.VPS_POLICY_START_ACTION, "2"], [UserSettings.VPS_POLICY_DVD_LIBRARY_PATH, @"\\old\iso"]]
			});
		var (authorized, _) = SignedIn(fakes.Provider, Claims(signedIn, accountType));
		return (new HyperVPoliciesController(fakes.Provider, authorized, new UserSettingsService(fakes.Provider, authorized, null!), null!), fakes);
	}

	private static readonly UserInfo Admin = new() { UserId = 1, Username = "admin", Role = UserRole.Administrator };

	[Fact]
	public async Task A_dvd_library_save_keeps_the_rest_of_the_policy()
	{
		var (controller, fakes) = Controller(Admin, PeerPermContext.Admin);

		await controller.SaveDVDLibraryPolicySettings(5, new DvdLibraryPolicyUi { DvdLibraryPath = @"\\new\iso", DvdLibrary = [new() { Name = "Windows", Path = "win.iso" }] });

		// The policy goes to whichever settings call the page's control names.
		var saved = (UserSettings)fakes.Calls.Single(c => c.Name is "UpdateUserSettings" or "UpdateUserAccountPolicySettings").Args[1];
		Assert.Equal((5, UserSettings.VPS_POLICY), (saved.UserId, saved.SettingsName));
		Assert.Equal(@"\\new\iso", saved[UserSettings.VPS_POLICY_DVD_LIBRARY_PATH]);
		Assert.Contains("win.iso", saved[UserSettings.VPS_POLICY_DVD_LIBRARY]);
		Assert.Equal(("vm-[user]", "80", "2"), (saved[UserSettings.VPS_POLICY_HOSTNAME_PATTERN], saved[UserSettings.VPS_POLICY_CPU_LIMIT], saved[UserSettings.VPS_POLICY_START_ACTION]));
	}

	[Fact]
	public async Task Libraries_are_shown_to_an_administrator_of_a_server_with_a_vps_service()
	{
		Assert.True(await Controller(Admin, PeerPermContext.Admin, new ServiceInfo { ServiceId = 3 }).Item1.IsLibrariesVisible());
		Assert.False(await Controller(Admin, PeerPermContext.Admin).Item1.IsLibrariesVisible());
		var reseller = new UserInfo { UserId = 2, Username = "reseller", Role = UserRole.Reseller };
		Assert.False(await Controller(reseller, PeerPermContext.Reseller, new ServiceInfo { ServiceId = 3 }).Item1.IsLibrariesVisible());
	}
}
