using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers.Account;
using TalleRex.Core.WebPortal.Server.Controllers.Dashboards;
using TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Account;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Organization;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// Pages that the administrator opens on a new install, through the portal server's controllers to the services on
/// SQLite: nothing set up yet (no PAM groups, no location, no ConnectWise policy) is read as empty, not as a failure.
/// </summary>
public class NewInstallPagesTests
{
    private static (ProxyProvider Proxies, HttpContextAccessor Accessor, AuthorizedUserProvider Authorized, UserSettingsService Settings) Admin(IServiceScope scope)
    {
        var accessor = new HttpContextAccessor { HttpContext = Request(Claims(new UserInfo { UserId = 1, Username = "serveradmin", Role = UserRole.Administrator }, PeerPermContext.Admin)) };
        var proxies = new ProxyProvider(accessor, scope.ServiceProvider);
        var authorized = new AuthorizedUserProvider(accessor, proxies);
        return (proxies, accessor, authorized, new UserSettingsService(proxies, authorized, scope.ServiceProvider));
    }

    [Fact]
    public async Task My_account_page_reads_the_signed_in_administrator()
    {
        using var db = new EsDatabase();
        using var scope = db.Scope(1);
        var (proxies, accessor, authorized, settings) = Admin(scope);
        var users = new UsersService(proxies, settings, null!, authorized, NullLogger<UsersService>.Instance);

        var me = await new UsersController(proxies, authorized, users, null!, null!, accessor, null!).GetCurrentUserInfo();

        Assert.Equal((1, "serveradmin"), (me.UserId, me.UserName));
        Assert.Empty(me.PAMIdentityGroups!);
    }

    [Fact]
    public async Task Create_peer_page_starts_from_an_empty_address_when_the_account_has_no_location()
    {
        using var db = new EsDatabase();
        using var scope = db.Scope(1);
        var (proxies, accessor, authorized, _) = Admin(scope);

        var location = await new OrganizationSharedController(proxies, authorized, null!, null!, new PackageContextService(proxies, accessor), null!)
            .GetDefaultOrganizationLocationByUserId(1);

        Assert.Null(location.Country);
    }

    [Fact]
    public async Task Risky_users_dashboard_gets_a_ticket_link_template_with_no_connectwise_policy()
    {
        using var db = new EsDatabase();
        using var scope = db.Scope(1);
        var (proxies, _, authorized, settings) = Admin(scope);

        var template = await new RiskyUsersController(proxies, authorized, settings).GetConnectWiseUrlTemplate();

        Assert.Contains("service_recid={0}", template);
    }

    [Fact]
    public async Task Veeam_dashboard_counts_a_backup_device_that_stopped_reporting_as_offline()
    {
        using var db = new EsDatabase();
        var org = UserRolesServiceTests.SeedOrganization(db);
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var device = new DeviceEntity { Guid = Guid.NewGuid(), Name = "pc", FriendlyName = "", ApiKey = "", Settings = "", IoTName = "", ExclusionReason = "",
            AzureAdMigrationStatusDescription = "", PrimaryUserPrincipalName = "", ItemID = org.ItemId, LastHeartbeat = DateTime.UtcNow.AddHours(-2) };
        context.Device.Add(device);
        context.SaveChanges();
        context.DeviceBackupJob.Add(new DeviceBackupJobEntity { DeviceId = device.ID, Id = Guid.NewGuid(), Name = "Daily", Description = "", Enabled = true, IsRunning = false });
        context.SaveChanges();
        var (proxies, _, authorized, _) = Admin(scope);

        var metrics = await new VeeamBackupsDashboardController(proxies, authorized, null!).GetMetrics(null);

        Assert.Equal((1, 0, 0, 0, 0), (metrics.OfflineCount, metrics.DbConnectionErrorCount, metrics.LicenseErrorCount, metrics.LowSpaceCount, metrics.NotSeenVmCount));
    }

    [Fact]
    public async Task Veeam_dashboard_details_list_the_offline_device_with_its_organization_and_last_connection_message()
    {
        using var db = new EsDatabase();
        var org = UserRolesServiceTests.SeedOrganization(db);
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var device = new DeviceEntity { Guid = Guid.NewGuid(), Name = "pc", FriendlyName = "", ApiKey = "", IoTName = "", ExclusionReason = "",
            Settings = "{\"VeeamLastConnectResult\":false,\"VeeamLastConnectMessage\":\"login refused\"}",
            AzureAdMigrationStatusDescription = "", PrimaryUserPrincipalName = "", ItemID = org.ItemId, LastHeartbeat = DateTime.UtcNow.AddHours(-2) };
        context.Device.Add(device);
        context.SaveChanges();
        context.DeviceBackupJob.Add(new DeviceBackupJobEntity { DeviceId = device.ID, Id = Guid.NewGuid(), Name = "Daily", Description = "", Enabled = true, IsRunning = false });
        context.SaveChanges();
        var (proxies, accessor, authorized, _) = Admin(scope);
        var devices = new DevicesService(proxies, authorized, new PackageContextService(proxies, accessor),
            new TalleRex.Base.Common.CacheService(new Microsoft.Extensions.Caching.Memory.MemoryCache(new Microsoft.Extensions.Caching.Memory.MemoryCacheOptions())), NodaTime.SystemClock.Instance);

        var details = await new VeeamBackupsDashboardController(proxies, authorized, devices).GetMetricDetails(null,
            TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.VeeamBackupMetricType.Offline);

        var row = Assert.Single(details);
        Assert.Equal(("pc", "Acme", org.ItemId, "login refused"), (row.DeviceName, row.CompanyName, row.OrgItemId, row.VeeamLastConnectMessage));
    }
}
