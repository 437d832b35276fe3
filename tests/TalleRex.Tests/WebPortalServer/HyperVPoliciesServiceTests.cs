using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.Core.WebPortal.Server.Services.Settings.Policies;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base.Virtualization.Config;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The SCVMM DVD library policy lists the disks SCVMM has now: a disk saved in the policy before shows
/// its saved state and description, a new one SCVMM's, and a saved disk SCVMM no longer has is dropped.
/// </summary>
public class HyperVPoliciesServiceTests
{
	[Fact]
	public async Task The_library_is_the_scvmm_disks_with_the_saved_state_of_those_saved_before()
	{
		var admin = new UserInfo { UserId = 1, Username = "admin", Role = UserRole.Administrator };
		var saved = new ConfigFile([
			new LibraryItem { Id = "win", Description = "saved Windows", IsDisabled = true },
			new LibraryItem { Id = "gone", Description = "removed from SCVMM" }]).Xml;
		var fakes = new OrganizationServiceFakes()
			.On("GetCurrentLoggedPeer", admin)
			.On("GetUserRoleById", UserRole.User)
			.On("GetUserSettings", new UserSettings { UserId = 5, SettingsName = UserSettings.VPS_POLICY, SettingsArray = [[UserSettings.VPS_POLICY_SCVMM_DVD_LIBRARY, saved]] })
			.On("GetLibraryDisksForPolicyEditor", new[]
			{
				new LibraryItem { Id = "win", Name = "Windows", Description = "SCVMM Windows" },
				new LibraryItem { Id = "linux", Name = "Linux", Description = "SCVMM Linux" }
			});
		var (authorized, _) = SignedIn(fakes.Provider, Claims(admin, PeerPermContext.Admin));
		var service = new HyperVPoliciesService(fakes.Provider, new UserSettingsService(fakes.Provider, authorized, null!));

		var policy = await service.GetScvmmDvdLibraryPolicySettings(5, 3);

		Assert.Equal(3, fakes.ArgsOf("GetLibraryDisksForPolicyEditor")[0]);
		Assert.Equal(["win", "linux"], policy.ScvmmDvdLibrary.Select(i => i.Id));
		// Saved before: its state and description; new: SCVMM's.
		Assert.Equal(("Windows", "saved Windows", true), (policy.ScvmmDvdLibrary[0].Name, policy.ScvmmDvdLibrary[0].Description, policy.ScvmmDvdLibrary[0].IsDisabled));
		Assert.Equal(("SCVMM Linux", false), (policy.ScvmmDvdLibrary[1].Description, policy.ScvmmDvdLibrary[1].IsDisabled));
	}
}
