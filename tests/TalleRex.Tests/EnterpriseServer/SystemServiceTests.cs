using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using NodaTime;
using TalleRex.Core.WebPortal.Dto.FirstSetup;
using TalleRex.Core.WebPortal.Dto.Settings.SystemSettings;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers.FirstSetup;
using TalleRex.Core.WebPortal.Server.Services.Settings.SystemSettings;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.System;
using SystemSettings = TalleRex.EnterpriseServer.Base.System.SystemSettings;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// System settings saved from the portal's pages through esSystem to the SystemSettings rows, read back in a new
/// scope as after a restart; secrets are kept encrypted and never sent back.
/// </summary>
public class SystemServiceTests
{
    [Fact]
    public async Task Proxy_settings_saved_in_the_first_install_wizard_read_back_after_a_restart()
    {
        using var db = new EsDatabase();
        using (var scope = db.Scope(1))
        {
            await FirstSetup(scope).SetProxySettings(new ProxyStepModel
            {
                Enabled = true, Address = "http://proxy.example.test:3128", UseCredentials = true, UserName = "relay", Password = "s3cret",
                // As the wizard loads it with nothing stored (SystemSecrets.HideProxy): the typed password counts.
                UseExistingPassword = false,
            });
        }

        using (var scope = db.Scope(1))
        {
            var model = await FirstSetup(scope).GetProxySettings();

            Assert.True(model.Enabled);
            Assert.Equal("http://proxy.example.test:3128", model.Address);
            Assert.Equal("relay", model.UserName);
            Assert.Equal("", model.Password);
            Assert.True(model.UseExistingPassword);
            var stored = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().SystemSettings
                .Single(s => s.SettingsName == "ProxySettings" && s.PropertyName == "Password").PropertyValue;
            Assert.DoesNotContain("s3cret", stored);
        }
    }

    [Fact]
    public async Task A_secret_is_never_sent_back_is_kept_when_the_page_sends_it_masked_and_only_an_administrator_writes()
    {
        using var db = new EsDatabase();
        var model = new SmtpServerSettingsModel();
        model.RefreshToken.TenantId = "contoso";
        model.RefreshToken.AppClientId = "app-1";
        model.RefreshToken.AccountName = "mail@contoso.test";
        model.RefreshToken.AppClientSecret = "client-secret";
        // Nothing is stored yet, so the page offers no "keep the stored secret" (SystemSecrets.HideSmtp).
        model.RefreshToken.UseExistingAppSecret = false;
        using (var scope = db.Scope(1))
            await SmtpPage(scope).GetAuthProcessStartUrl(model, new DefaultHttpContext(), "https://portal.example.test");

        // The OAuth start again, the secret not re-entered: the page round-trips the group as it reads it.
        model.RefreshToken.AppClientSecret = "";
        model.RefreshToken.UseExistingAppSecret = true;
        using (var scope = db.Scope(1))
            await SmtpPage(scope).GetAuthProcessStartUrl(model, new DefaultHttpContext(), "https://portal.example.test");

        using (var scope = db.Scope(1))
        {
            var proxies = new ProxyProvider(new HttpContextAccessor(), scope.ServiceProvider);
            var shown = await proxies.System.GetSystemSettingsAsync(SystemSettings.SmtpSettings);
            Assert.Equal("", shown[SystemSettings.SmtpAppClientSecret]);
            Assert.True(SystemSecrets.IsStored(shown, SystemSettings.SmtpAppClientSecret));
            Assert.Equal("app-1", shown[SystemSettings.SmtpAppClientId]);
            Assert.Equal("client-secret", scope.ServiceProvider.GetRequiredService<ISystemController>()
                .GetSystemSettingsActive(SystemSettings.SmtpSettings, true)[SystemSettings.SmtpAppClientSecret]);
            // The audit log page lists each save.
            Assert.Equal(2, scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().AuditLog
                .Count(a => a.SourceName == "System" && a.TaskName == "SET_SETTINGS" && a.ItemName == SystemSettings.SmtpSettings));
        }

        using (var scope = db.Scope(2, TalleRex.EnterpriseServer.Base.Users.UserRole.Reseller))
        {
            var proxies = new ProxyProvider(new HttpContextAccessor(), scope.ServiceProvider);
            var result = await proxies.System.SetSystemSettingsAsync(SystemSettings.SmtpSettings, new SystemSettings { [SystemSettings.SmtpAppClientId] = "hijack" });
            Assert.Equal(SystemController.ErrorNotAdministrator, result);
        }
    }

    private static FirstSetupController FirstSetup(IServiceScope scope) =>
        new(new ProxyProvider(new HttpContextAccessor(), scope.ServiceProvider));

    private static SmtpSettingsService SmtpPage(IServiceScope scope) =>
        new(new ProxyProvider(new HttpContextAccessor(), scope.ServiceProvider), SystemClock.Instance);
}
