using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using TalleRex.EnterpriseServer.Base.WindowsAgent.ScreenConnect;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.WindowsAgent;
using Xunit;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>The device pages' answers read from what the agents and the hosts hold.</summary>
public class DeviceDataAnswersTests
{
    private static WindowsAgentController Service(IServiceScope scope) =>
        ActivatorUtilities.CreateInstance<WindowsAgentController>(scope.ServiceProvider);

    /// <summary>A device of the customer's organization registered on the IoT hub.</summary>
    private static (WindowsAgentServiceTests.Orgs Orgs, int Id, AzureIoTHub.IoTDevice Hub) Device(EsDatabase db)
    {
        var orgs = WindowsAgentServiceTests.Seed(db);
        var guid = Guid.NewGuid();
        using var agent = db.Scope();
        var id = Service(agent).RegisterDevice(Guid.Empty, guid, DeviceType.Windows, "", "PC-01", orgs.OrgItemId, 0, true, true, null);
        return (orgs, id, AzureIoTHub.IoTHub.Instance.GetDevice(guid.ToString()));
    }

    private static void Send(AzureIoTHub.IoTDevice hub, string type, DateTime date, object data) =>
        hub.SendTelemetry(JsonConvert.SerializeObject(new { type, date, data }));

    [Fact]
    public async Task Telemetry_the_agent_sent_to_the_hub_is_read_by_period_and_its_drives_and_network_rolled_up()
    {
        using var db = new EsDatabase();
        var (orgs, id, hub) = Device(db);
        var now = DateTime.UtcNow;
        Send(hub, "telemetry", now.AddDays(-10), new { Cpu = new[] { new { Name = "_Total", PercentUssage = 90 } } });
        Send(hub, "telemetry", now.AddDays(-2), new { Drive = new[] { new { Name = "C:", TotalMb = 1000, InUseMb = 500 } },
            Network = new[] { new { Name = "eth0", PercentUssage = 10, SentBytesPerSec = 1 } } });
        Send(hub, "telemetry", now.AddDays(-1), new { Drive = new[] { new { Name = "C:", TotalMb = 1000, InUseMb = 600 } },
            Network = new[] { new { Name = "eth0", PercentUssage = 30, SentBytesPerSec = 2 } } });

        using var page = db.Scope(orgs.CustomerId, UserRole.User);
        var service = Service(page);
        var week = service.GetTelemetry(id, now.AddDays(-7), now);
        Assert.Equal(new[] { 500m, 600m }, week.Select(t => t.Drive[0].InUseMb));
        Assert.All(week, t => Assert.Equal(id, t.DeviceId));

        var stats = await service.GetDeviceStats(id);
        var drive = Assert.Single(stats.Drives);
        Assert.Equal(("C:", 400d, 100d, 4d), (drive.Name, drive.FreeMb, Math.Round(drive.FillRateMbPerDay), Math.Round(drive.DaysUntilFull!.Value)));
        var network = Assert.Single(stats.Network);
        Assert.Equal((20d, 30d, 172800d), (network.AvgPercentUsage, network.P95PercentUsage, Math.Round(network.TotalSentBytes)));

        using var other = db.Scope(orgs.OtherCustomerId, UserRole.User);
        Assert.Throws<UnauthorizedAccessException>(() => Service(other).GetTelemetry(id, now.AddDays(-7), now));
    }

    [Fact]
    public async Task Dex_events_the_agent_sent_are_listed_filtered_and_its_year_summed_by_day_and_month()
    {
        using var db = new EsDatabase();
        var (orgs, id, hub) = Device(db);
        var now = DateTime.UtcNow;
        Send(hub, "dex", now, new { OccurredAt = now.AddHours(-3), Category = "AppCrash", Level = "Critical", ApplicationName = "outlook.exe", Summary = "Outlook stopped", Source = "Application" });
        Send(hub, "dex", now, new { OccurredAt = now.AddHours(-2), Category = "AppHang", Level = "Warning", ApplicationName = "teams.exe", Summary = "Teams hung", Source = "Application" });
        Send(hub, "telemetry", now.AddHours(-1), new { Cpu = new[] { new { Name = "_Total", PercentUssage = 40 } }, Memory = new { TotalMb = 100, InUseMb = 25 } });

        using var page = db.Scope(orgs.CustomerId, UserRole.User);
        var service = Service(page);
        var all = service.GetDeviceDexEvents(id, now.AddDays(-1), now, null, "%%", null, 0, 10);
        Assert.Equal((2, "teams.exe"), (all.Total, all.Data[0].ApplicationName));
        var crashes = service.GetDeviceDexEvents(id, now.AddDays(-1), now, "Category", "%crash%", "OccurredAt", 0, 10);
        Assert.Equal(DeviceDexEventLevel.Critical, Assert.Single(crashes.Data).Level);

        var year = await service.GetDeviceStatsYearly(id);
        Assert.Equal((2, 1), (year.Daily.Sum(d => d.DexTotalEvents), year.Daily.Sum(d => d.DexCriticalEvents)));
        var measured = Assert.Single(year.Daily, d => d.CpuP95Percent > 0);
        Assert.Equal((40d, 25d), (measured.CpuP95Percent, measured.MemoryP95UsedPercent));
        Assert.Equal(2, year.ByMonth.Sum(m => m.DexTotalEvents));
        Assert.Equal("Outlook stopped", Assert.Single(year.CriticalIncidents365d).Summary);
    }

    [Fact]
    public void The_device_page_shows_the_tabs_that_the_device_s_profile_the_IP_geolocation_policy_and_the_plan_turn_on()
    {
        using var db = new EsDatabase();
        var (orgs, id, _) = Device(db);
        static bool[] Tabs(DeviceInfo d) => [d.TelemetryEnabled, d.GeolocationEnabled, d.WarrantyInfoEnabled, d.IntuneDeviceOwnershipEnabled, d.GeolocationApiEnabled, d.DeviceBackupReportEnabled];
        using (var page = db.Scope(orgs.CustomerId, UserRole.User))
            Assert.All(Tabs(Service(page).GetDeviceById(id, false)), Assert.False);
        using (var admin = db.Scope(1))
        {
            var profile = Service(admin).GetWinAgentSettingsDefault();
            foreach (var key in new[] { WinAgentSettingsKey.TelemetryEnabled, WinAgentSettingsKey.GeolocationEnabled, WinAgentSettingsKey.WarrantyInfoEnabled, WinAgentSettingsKey.IntuneDeviceOwnershipEnabled })
                profile[key].BoolValue = true;
            Service(admin).CreateOrUpdateWinAgentSettings(profile);
            var context = admin.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            context.UserSettings.AddRange(
                new UserSettingsEntity { UserID = 1, SettingsName = UserSettings.IP_GEOLOCATION_POLICY, PropertyName = UserSettings.IP_GEOLOCATION_POLICY_ENABLE_API, PropertyValue = "True" },
                new UserSettingsEntity { UserID = 1, SettingsName = UserSettings.IP_GEOLOCATION_POLICY, PropertyName = UserSettings.IP_GEOLOCATION_POLICY_API_KEY, PropertyValue = "key" });
            var quota = context.Quotas.Single(q => q.QuotaName == "HostedSolution.DeviceBackupReportEnabled");
            var space = context.Packages.Single(p => p.UserID == orgs.CustomerId);
            space.OverrideQuotas = true;
            context.PackageResources.Add(new PackageResourcesEntity { PackageID = space.PackageID, GroupID = quota.GroupID });
            context.PackageQuotas.Add(new PackageQuotasEntity { PackageID = space.PackageID, QuotaID = quota.QuotaID, QuotaValue = 1 });
            context.SaveChanges();
        }
        using (var page = db.Scope(orgs.CustomerId, UserRole.User))
            Assert.All(Tabs(Service(page).GetDeviceById(id, false)), Assert.True);
    }

    [Fact]
    public void Timeline_reads_the_session_events_of_the_profile_s_ScreenConnect_host()
    {
        using var db = new EsDatabase();
        var (orgs, id, _) = Device(db);
        var url = $"https://sc-{Guid.NewGuid():N}.example.test";
        var sc = new TalleRex.EnterpriseServer.Base.WindowsAgent.ScreenConnect.SCHostInterface(url, "host", "pw");
        sc.CreateAccessSessionMSI("PC-01", ["All"]);
        var session = sc.FindSessions("PC-01").Single();
        var now = DateTime.UtcNow;
        session.Details.Events.Add(new() { EventType = SCHostSessionEventType.Connected, Time = now.AddHours(-1), Host = "tech" });
        session.Details.Events.Add(new() { EventType = SCHostSessionEventType.Disconnected, Time = now.AddDays(-3), Host = "old" });
        Guid guid;
        using (var admin = db.Scope(1))
        {
            var service = Service(admin);
            var profile = service.GetWinAgentSettingsDefault();
            profile[WinAgentSettingsKey.ScreenConnectIntegration].BoolValue = true;
            profile[WinAgentSettingsKey.ScreenConnectUrl].StringValue = url;
            profile[WinAgentSettingsKey.ScreenConnectUserName].StringValue = "host";
            profile[WinAgentSettingsKey.ScreenConnectPassword].StringValue = "pw";
            service.CreateOrUpdateWinAgentSettings(profile);
            guid = service.GetDeviceById(id, false).Guid;
        }

        using var page = db.Scope(orgs.CustomerId, UserRole.User);
        var events = Service(page).GetScreenConnectTimeLineTelemetry(guid, session.SessionID, now.AddDays(-1), now);
        Assert.Equal(("tech", SCHostSessionEventType.Connected), (Assert.Single(events).Name, events[0].Type));
        Assert.Empty(Service(page).GetScreenConnectTimeLineTelemetry(guid, "no-such-session", now.AddDays(-1), now));
    }

    [Fact]
    public async Task Unmanaged_devices_are_the_synced_entra_devices_that_no_agent_device_is_listed_exported_and_deleted()
    {
        using var db = new EsDatabase();
        var orgs = WindowsAgentServiceTests.Seed(db);
        Guid agentAad = Guid.NewGuid(), laptop = Guid.NewGuid(), phone = Guid.NewGuid();
        using (var seed = db.Scope(1))
        {
            var context = seed.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var device = new DeviceEntity { Guid = Guid.NewGuid(), Name = "PC-1", FriendlyName = "", ApiKey = "", Settings = "", IoTName = "", ExclusionReason = "",
                AzureAdMigrationStatusDescription = "", PrimaryUserPrincipalName = "", ItemID = orgs.OrgItemId, LastHeartbeat = DateTime.UtcNow };
            context.Add(device);
            context.SaveChanges();
            context.Add(new DeviceInfoEntity { Id = device.ID, Guid = device.Guid, Info = "{}", AgentVersion = "", AzureAdId = agentAad });
            ManagedDeviceEntity Row(Guid id, string name, string os, int daysAgo) => new()
            {
                OrgItemId = orgs.OrgItemId, DeviceId = id, ObjectId = Guid.NewGuid(), DisplayName = name, OperatingSystem = os, Enabled = true,
                Registered = DateTimeOffset.UtcNow.AddYears(-1), Activity = DateTimeOffset.UtcNow.AddDays(-daysAgo), ManagementAgent = "none", Ownership = "Company",
            };
            context.AddRange(Row(agentAad, "PC-1", "Windows", 1), Row(laptop, "LAPTOP-7", "Windows", 100), Row(phone, "Ann's phone", "iOS", 1));
            context.SaveChanges();
        }

        using var page = db.Scope(orgs.CustomerId, UserRole.User);
        var service = Service(page);
        var listed = await service.GetUnmanagedDevices(new UnmanagedDevicesFilterPaged { OrgItemId = orgs.OrgItemId, PageSize = 10 });
        Assert.Equal(new[] { "LAPTOP-7" }, listed.Items.Select(d => d.DisplayName));
        Assert.Equal(2, (await service.GetUnmanagedDevices(new UnmanagedDevicesFilterPaged { OrgItemId = orgs.OrgItemId, ShowMobile = true })).Count);
        Assert.Empty((await service.GetUnmanagedDevices(new UnmanagedDevicesFilterPaged { OrgItemId = orgs.OrgItemId, Status = UnmanagedDevicesFilter.NoContact180 })).Items);
        using (var book = new System.IO.Compression.ZipArchive(new System.IO.MemoryStream(await service.ExportUnmanagedDevices(orgs.OrgItemId, new UnmanagedDevicesFilterPaged()))))
        {
            var sheet = new System.IO.StreamReader(book.GetEntry("xl/worksheets/sheet1.xml")!.Open()).ReadToEnd();
            Assert.Contains(laptop.ToString(), sheet);
            Assert.DoesNotContain(agentAad.ToString(), sheet);
        }

        await Assert.ThrowsAsync<ArgumentException>(() => service.DeleteUnmanagedDevices(orgs.OrgItemId, [Guid.NewGuid().ToString()]));
        await service.DeleteUnmanagedDevices(orgs.OrgItemId, [listed.Items[0].ObjectId]);
        Assert.Equal(0, (await service.GetUnmanagedDevices(new UnmanagedDevicesFilterPaged { OrgItemId = orgs.OrgItemId })).Count);
        using var other = db.Scope(orgs.OtherCustomerId, UserRole.User);
        await Assert.ThrowsAsync<UnauthorizedAccessException>(() => Service(other).GetUnmanagedDevices(new UnmanagedDevicesFilterPaged { OrgItemId = orgs.OrgItemId }));
    }
}
