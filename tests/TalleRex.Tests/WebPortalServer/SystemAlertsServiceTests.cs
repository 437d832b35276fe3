using System.Reflection;
using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging.Abstractions;
using TalleRex.Core.WebPortal.Dto.SystemAlerts;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.Users.PeerRoles;
using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The system alerts of the admin dashboard: only for administrators who may see an alert source, and
/// a failed database migration as a critical alert.
/// </summary>
public class SystemAlertsServiceTests
{
	// Answers each call of the interface it stands for through one function of the member name.
	public class Fake : DispatchProxy
	{
		public Func<string, object?[]?, object?> Answer = null!;

		protected override object? Invoke(MethodInfo? method, object?[]? args) => Answer(method!.Name, args);
	}

	private static T Make<T>(Func<string, object?[]?, object?> answer) where T : class
	{
		var fake = DispatchProxy.Create<T, Fake>();
		((Fake)(object)fake).Answer = answer;
		return fake;
	}

	// An in-memory session for the request, as the session middleware would give.
	private class TestSession : ISession
	{
		private readonly Dictionary<string, byte[]> _values = new();
		public bool IsAvailable => true;
		public string Id => "test";
		public IEnumerable<string> Keys => _values.Keys;
		public void Clear() => _values.Clear();
		public Task CommitAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;
		public Task LoadAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;
		public void Remove(string key) => _values.Remove(key);
		public void Set(string key, byte[] value) => _values[key] = value;
		public bool TryGetValue(string key, out byte[] value) => _values.TryGetValue(key, out value!);
	}

	// Gives every text its key.
	private class Localizer : IStringLocalizer<SystemAlertsService>
	{
		public LocalizedString this[string name] => new(name, name);
		public LocalizedString this[string name, params object[] arguments] => new(name, name);
		public IEnumerable<LocalizedString> GetAllStrings(bool includeParentCultures) => [];
	}

	// The service for the signed-in user, with the given migration error stored. No system peer role
	// and no module is defined; the Microsoft Online checks have no client and are skipped.
	private static SystemAlertsService Service(UserInfo user, string? migrationError)
	{
		var users = Make<IUserController>((name, args) => name switch
		{
			nameof(IUserController.GetCurrentLoggedPeer) => user,
			nameof(IUserController.GetSystemPeerRoles) => new List<PeerRoleTiny>(),
			nameof(IUserController.GetPeerRoleModules) => new List<PeerRoleModule>(),
			nameof(IUserController.GetUserSettings) when (string)args![1]! == UserSettings.MIGRATION_ERRORS =>
				new UserSettings { UserId = 1, SettingsArray = [[UserSettings.MIGRATION_ERRORS, migrationError]] },
			nameof(IUserController.GetUserSettings) => null,
			_ => throw new NotSupportedException(name)
		});
		var es = new esUsers(users, null!, null!, null!, null!, new SecurityContext());
		var proxies = Make<IProxyProvider>((name, _) => name == "get_Users" ? es : throw new NotSupportedException(name));
		var context = new DefaultHttpContext();
		context.Features.Set<ISessionFeature>(new DefaultSessionFeature { Session = new TestSession() });
		context.User = new ClaimsPrincipal(new ClaimsIdentity([new Claim(ClaimTypes.Name, user.Username),
			new Claim("peerroleid", user.PeerRoleId.ToString()), new Claim("userid", user.UserId.ToString()), new Claim("accounttype", "1")], "Cookies"));
		var authorized = new AuthorizedUserProvider(new HttpContextAccessor { HttpContext = context }, proxies);
		var peerRoles = new PeerRoleService(proxies, new MemoryCache(new MemoryCacheOptions()), null!, null!, authorized);
		return new SystemAlertsService(proxies, authorized, new UserSettingsService(proxies, authorized, null!), new Localizer(),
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
