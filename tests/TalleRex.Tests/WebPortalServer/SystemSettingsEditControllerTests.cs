using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging.Abstractions;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers.Settings;
using TalleRex.Core.WebPortal.Server.Services.Telemetry;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Tests.EnterpriseServer;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Settings → System settings through SystemSettingsEditController, the es client and the system service on SQLite;
/// and the enum names that the customers pages add, which must leave the roles' and statuses' own names in place.
/// </summary>
public class SystemSettingsEditControllerTests
{
	[Fact]
	public async Task A_saved_setting_reads_back_in_a_new_controller()
	{
		using var db = new EsDatabase();
		var telemetry = new TelemetrySettingsProvider();
		using (var scope = db.Scope(1, UserRole.Administrator))
		{
			var controller = NewController(scope.ServiceProvider, telemetry);
			var model = await controller.LoadSettings();
			model.PortalUrl = "https://portal.example.test";
			await controller.SaveSettings(model);
		}

		using (var scope = db.Scope(1, UserRole.Administrator))
		{
			var model = await NewController(scope.ServiceProvider, new TelemetrySettingsProvider()).LoadSettings();
			Assert.Equal("https://portal.example.test", model.PortalUrl);
			// No CryptoKey in the test configuration or no device service: either way the status names its reason.
			Assert.False(string.IsNullOrEmpty(model.TelemetrySettings.StatusMessage));
		}
	}

	[Fact]
	public void Page_names_of_roles_and_statuses_keep_the_values_and_the_own_names()
	{
		Assert.Equal(UserRoleUi.Reseller, UserRoleUi.ResellerAdministrator);
		Assert.Equal(UserRoleUi.Reseller, UserRoleUi.RegularReseller);
		Assert.Equal(UserRoleUi.Customer, UserRoleUi.CustomerAdministrator);
		Assert.Equal(ExternalLoginTypeUi.Microsoft, ExternalLoginTypeUi.MicrosoftAzureOAuth);
		// The sign-in claim and HasRole compare these names.
		Assert.Equal(new[] { "Administrator", "Reseller", "Customer" }, new[] { UserRoleUi.Administrator, UserRoleUi.Reseller, UserRoleUi.Customer }.Select(r => r.ToString()));
		Assert.Equal(new[] { "Active", "Inactive", "Invited" }, new[] { UserStatusUi.Activate, UserStatusUi.Deactivate, UserStatusUi.NewUser }.Select(s => s.ToString()));
	}

	private static SystemSettingsEditController NewController(IServiceProvider services, TelemetrySettingsProvider telemetry) =>
		new(new ProxyProvider(new HttpContextAccessor(), services), null!, new KeyLocalizer(), telemetry,
			NullLogger<SystemSettingsEditController>.Instance);

	private sealed class KeyLocalizer : IStringLocalizer<SystemSettingsEditController>
	{
		public LocalizedString this[string name] => new(name, name);
		public LocalizedString this[string name, params object[] arguments] => new(name, name);
		public IEnumerable<LocalizedString> GetAllStrings(bool includeParentCultures) => [];
	}
}
