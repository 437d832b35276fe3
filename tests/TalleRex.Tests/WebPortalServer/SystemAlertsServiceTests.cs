using Microsoft.Extensions.Logging.Abstractions;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.SystemAlerts;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.Users.PeerRoles;
using TalleRex.EnterpriseServer.Code.Users;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The system alerts of the admin dashboard: only for administrators who may see an alert source, and
/// a failed database migration as a critical alert.
/// </summary>
public class SystemAlertsServiceTests
{
	// The service for the signed-in user, with the given migration error stored. No system peer role
	// and no module is defined; the Microsoft Online checks have no client and are skipped.
	private static SystemAlertsService Service(UserInfo user, string? migrationError)
	{
		var proxies = UsersServer((name, args) => name switch
		{
			nameof(IUserController.GetCurrentLoggedPeer) => user,
			nameof(IUserController.GetSystemPeerRoles) => new List<PeerRoleTiny>(),
			nameof(IUserController.GetPeerRoleModules) => new List<PeerRoleModule>(),
			nameof(IUserController.GetUserSettings) when (string)args![1]! == UserSettings.MIGRATION_ERRORS =>
				new UserSettings { UserId = 1, SettingsArray = [[UserSettings.MIGRATION_ERRORS, migrationError]] },
			nameof(IUserController.GetUserSettings) => null,
			_ => throw new NotSupportedException(name)
		});
		var (authorized, peerRoles) = SignedIn(proxies, Claims(user, PeerPermContext.Admin));
		return new SystemAlertsService(proxies, authorized, new UserSettingsService(proxies, authorized, null!), new Keys<SystemAlertsService>(),
			new AipTokenHealthCache(), new MsolTokenHealthCache(), peerRoles, NullLogger<SystemAlertsService>.Instance);
	}

	[Fact]
	public async Task A_failed_migration_alerts_administrators_who_may_see_it_and_nobody_else_gets_alerts()
	{
		var admin = new UserInfo { UserId = 1, Username = "admin", Role = UserRole.Administrator };

		var failed = await Service(admin, "Script 42 failed").GetSystemAlertsAsync();
		Assert.True(failed.Enabled);
		var alert = Assert.Single(failed.Alerts);
		Assert.Equal((SystemAlertType.DbMigrationFailure, SystemAlertSeverity.Critical), (alert.Type, alert.Severity));
		Assert.Equal(1, failed.CriticalCount);

		// A blank migration error: alerts on, none raised.
		var clean = await Service(admin, " ").GetSystemAlertsAsync();
		Assert.True(clean.Enabled);
		Assert.Empty(clean.Alerts);

		// Not an administrator, or an administrator peer whose role shows no alert source: alerts off.
		Assert.False((await Service(new UserInfo { UserId = 2, Username = "reseller", Role = UserRole.Reseller }, "x").GetSystemAlertsAsync()).Enabled);
		var peer = new UserInfo { UserId = 3, Username = "peer", Role = UserRole.Administrator, IsPeer = true, PeerRoleId = 5 };
		Assert.False((await Service(peer, "x").GetSystemAlertsAsync()).Enabled);
	}
}
