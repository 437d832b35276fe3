using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Infos;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;
using TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.WindowsAgent;
using TalleRex.EnterpriseServer.Code.AssetManager;
using TalleRex.EnterpriseServer.Base.AssetManager;
using Xunit;
using static TalleRex.Tests.EnterpriseServer.WindowsAgentMoreServiceTests;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// The scheduled task kinds of the devices and their agent, each saved and run as the schedules pages do
/// (<see cref="ScheduledTaskRun"/>) on devices that registered through the agent's calls.
/// </summary>
public class DevicesScheduledTasksTests
{
    /// <summary>The seeded customer's device PC-01 and a second one, PC-02; gives the customer's space.</summary>
    private static (Seeded Seeded, int PackageId, int Second) Devices(EsDatabase db)
    {
        var s = Seed(db);
        using var scope = db.Scope(1);
        var second = Service(scope).RegisterDevice(Guid.NewGuid(), Guid.NewGuid(), DeviceType.Windows, "ann", "PC-02", s.OrgItemId, 0, false, true, null);
        var packageId = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().ServiceItems.Where(i => i.ItemID == s.OrgItemId).Select(i => i.PackageID ?? 0).First();
        return (s, packageId, second);
    }

    [Fact]
    public async Task Diagnostic_bundle_purge_removes_old_bundles_and_abandons_stalled_uploads()
    {
        using var db = new EsDatabase();
        var (s, _, second) = Devices(db);
        using (var page = db.Scope(s.CustomerId, UserRole.User))
        {
            Service(page).RequestDeviceDiagnostics(s.DeviceId, DiagnosticCollectionProfile.Standard, false, "old", null);
            Service(page).RequestDeviceDiagnostics(s.DeviceId, DiagnosticCollectionProfile.Standard, false, "stalled", null);
            Service(page).RequestDeviceDiagnostics(second, DiagnosticCollectionProfile.Standard, false, "fresh", null);
        }
        PackagesEntity system;
        using (var scope = db.Scope(1))
        {
            var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var old = context.DeviceDiagnosticBundles.Single(b => b.Complaint == "old");
            (old.Status, old.RequestedAtUtc) = ((byte)DiagnosticBundleStatus.Available, DateTime.UtcNow.AddDays(-40));
            context.DeviceDiagnosticBundles.Single(b => b.Complaint == "stalled").ProgressAtUtc = DateTime.UtcNow.AddHours(-30);
            context.Add(system = new PackagesEntity { UserID = 1, PackageName = "System", StatusID = 1 });
            context.SaveChanges();
        }
        using var run = new ScheduledTaskRun(db);

        await run.Run(system.PackageID, DiagnosticBundlePurgeTask.TaskId, new Dictionary<string, string> { ["NUMBER_OF_DAYS"] = "30", ["ABANDONED_UPLOAD_HOURS"] = "24" });

        using var check = db.Scope(1);
        var left = check.ServiceProvider.GetRequiredService<EnterpriseServerContext>().DeviceDiagnosticBundles.OrderBy(b => b.Complaint)
            .Select(b => new { b.Complaint, b.Status }).ToList();
        Assert.Equal(["fresh", "stalled"], left.Select(b => b.Complaint));
        Assert.Equal([(byte)DiagnosticBundleStatus.Pending, (byte)DiagnosticBundleStatus.Failed], left.Select(b => b.Status));
        Assert.Contains("removed", run.Log(DiagnosticBundlePurgeTask.TaskId));
    }

    [Fact]
    public async Task Local_users_report_goes_to_the_address_and_without_one_is_a_warning()
    {
        using var db = new EsDatabase();
        var (s, packageId, _) = Devices(db);
        using var run = new ScheduledTaskRun(db);

        await run.Run(packageId, DevicesLocalUsersReportTask.TaskId, new Dictionary<string, string> { ["EMAIL_ADDRESS_TO_NOTIFY"] = "it@acme.test" }, s.CustomerId, UserRole.User);
        await run.Run(packageId, DevicesLocalUsersReportTask.TaskId, new Dictionary<string, string> { ["EMAIL_ADDRESS_TO_NOTIFY"] = "" }, s.CustomerId, UserRole.User);

        var letter = Assert.Single(run.Letters);
        Assert.Equal(("it@acme.test", "Devices local users report"), (letter.To, letter.Subject));
        Assert.Contains("An address to send the report to is needed", run.Log(DevicesLocalUsersReportTask.TaskId));
    }

    [Fact]
    public async Task Dex_score_report_lists_the_devices_lowest_score_first()
    {
        using var db = new EsDatabase();
        var (s, packageId, second) = Devices(db);
        using (var agent = db.Scope())
        {
            Service(agent).SetInfo(s.DeviceId, "{}");
            Service(agent).SetInfo(second, "{}");
        }
        using (var scope = db.Scope(1))
        {
            var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            (context.DeviceInfo.Single(i => i.Id == s.DeviceId).DexScoreOverall, context.DeviceInfo.Single(i => i.Id == second).DexScoreOverall) = (91, 42);
            context.SaveChanges();
        }
        using var run = new ScheduledTaskRun(db);

        await run.Run(packageId, DexScoreReportTask.TaskId, new Dictionary<string, string> { ["RECIPIENTS"] = "it@acme.test" }, s.CustomerId, UserRole.User);

        var letter = Assert.Single(run.Letters);
        Assert.Equal(("it@acme.test", "DEX score report"), (letter.To, letter.Subject));
        var body = letter.Body.Replace("=\r\n", "");
        Assert.True(body.IndexOf("PC-02") is var low and > 0 && low < body.IndexOf("PC-01"), body);
        Assert.Contains("42", body);
    }

    [Fact]
    public async Task Devices_report_lists_the_offline_and_the_low_space_devices()
    {
        using var db = new EsDatabase();
        var (s, packageId, second) = Devices(db);
        using (var admin = db.Scope(1))
        {
            var def = Service(admin).GetWinAgentSettingsDefault();
            def.Settings = [new WinAgentSettingsValue { Key = nameof(WinAgentSettingsKey.LowSpaceAlert), Value = "10" }];
            Service(admin).CreateOrUpdateWinAgentSettings(def);
        }
        using (var agent = db.Scope())
        {
            Service(agent).SetInfo(s.DeviceId, "{}");
            Service(agent).SetInfo(second, "{}");
        }
        using (var scope = db.Scope(1))
        {
            var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            context.Device.Single(d => d.ID == s.DeviceId).LastHeartbeat = DateTime.UtcNow.AddHours(-2);
            context.Device.Single(d => d.ID == second).LastHeartbeat = DateTime.UtcNow;
            context.DeviceInfo.Single(i => i.Id == second).LowestDiskFreeSpace = 3;
            context.SaveChanges();
        }
        using var run = new ScheduledTaskRun(db);

        await run.Run(packageId, DevicesReportTask.TaskId, new Dictionary<string, string>
        {
            ["EMAIL"] = "it@acme.test", ["SUBJECT"] = "Acme devices", ["ADDITIONAL_TEXT"] = "Weekly", ["OFFLINE_DEVICES"] = "True", ["LOW_DRIVE_SPACE"] = "True",
            ["ONLINE_DEVICES"] = "False", ["ORGANIZATION_ID"] = $"{s.OrgItemId}",
        }, s.CustomerId, UserRole.User);

        var letter = Assert.Single(run.Letters);
        Assert.Equal(("it@acme.test", "Acme devices"), (letter.To, letter.Subject));
        var body = letter.Body.Replace("=\r\n", "");
        var offline = body[body.IndexOf("Offline devices (1)")..body.IndexOf("Low drive space (1)")];
        Assert.Contains("PC-01", offline);
        Assert.DoesNotContain("PC-02", offline);
        Assert.Contains("PC-02", body[body.IndexOf("Low drive space (1)")..]);
        Assert.DoesNotContain("Online devices", body);
    }

    [Fact]
    public async Task Windows_agent_policy_report_names_each_devices_policy()
    {
        using var db = new EsDatabase();
        var (s, packageId, second) = Devices(db);
        using (var page = db.Scope(s.CustomerId, UserRole.User))
        {
            var profile = Service(page).CreateOrUpdateWinAgentSettings(new WinAgentSettings { Name = "Acme policy", ItemId = s.OrgItemId, Type = WinAgentSettingsType.WinAgentSettingsDefault, Settings = [] });
            await Service(page).SetDeviceWinAgentSettings(second, profile);
        }
        using var run = new ScheduledTaskRun(db);

        await run.Run(packageId, WindowsAgentPolicyReportTask.TaskId, new Dictionary<string, string>
        {
            ["EMAIL_ADDRESS_TO_NOTIFY"] = "it@acme.test", ["ORGANIZATION_ID"] = $"{s.OrgItemId}", ["SCHEDULED"] = "True",
        }, s.CustomerId, UserRole.User);

        var body = Assert.Single(run.Letters).Body.Replace("=\r\n", "");
        Assert.Contains("PC-01", body);
        Assert.Contains("Acme policy", body[body.IndexOf("PC-02")..]);
    }

    [Fact]
    public async Task Solvitia_program_report_lists_the_devices_of_each_matching_program()
    {
        using var db = new EsDatabase();
        var (s, packageId, second) = Devices(db);
        static DeviceInfo_App App(string name) => new() { AdditionalData = new Dictionary<string, JToken> { ["Name"] = name, ["Version"] = "16.0" } };
        using (var agent = db.Scope())
        {
            await Service(agent).SetDeviceApplications(s.DeviceId, [App("Microsoft Office Professional Plus 2021"), App("Notepad++")]);
            await Service(agent).SetDeviceApplications(second, [App("Microsoft Visio Standard")]);
        }
        using var run = new ScheduledTaskRun(db);

        await run.Run(packageId, SolvitiaProgramReportTask.TaskId, new Dictionary<string, string>
        {
            ["EMAIL_ADDRESS_TO_NOTIFY"] = "it@acme.test", ["OFFICE_APP_REGEX"] = "office", ["PROJECT_APP_REGEX"] = "(", ["VISIO_APP_REGEX"] = "visio",
        }, s.CustomerId, UserRole.User);

        var body = Assert.Single(run.Letters).Body.Replace("=\r\n", "");
        var office = body[body.IndexOf("<h3>Office")..body.IndexOf("<h3>Visio")];
        Assert.Contains("PC-01", office);
        Assert.DoesNotContain("PC-02", office);
        Assert.DoesNotContain("Notepad", body);
        Assert.Contains("PC-02", body[body.IndexOf("<h3>Visio")..]);
        Assert.Contains("PROJECT_APP_REGEX is not a valid pattern", run.Log(SolvitiaProgramReportTask.TaskId));
    }

    [Fact]
    public async Task Connection_alert_goes_once_to_the_offline_devices_notification_group()
    {
        using var db = new EsDatabase();
        var (s, packageId, second) = Devices(db);
        using (var scope = db.Scope(1))
        {
            var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var group = new NotificationGroupsEntity { Name = "IT", Description = "", UserId = s.CustomerId };
            group.User.Add(context.Users.Single(u => u.UserID == s.CustomerId));
            context.Users.Single(u => u.UserID == s.CustomerId).Email = "it@acme.test";
            context.Add(group);
            context.Device.Single(d => d.ID == s.DeviceId).LastHeartbeat = DateTime.UtcNow.AddHours(-2);
            context.Device.Single(d => d.ID == second).LastHeartbeat = DateTime.UtcNow;
            context.SaveChanges();
            var def = Service(scope).GetWinAgentSettingsDefault();
            def.Settings = [new WinAgentSettingsValue { Key = nameof(WinAgentSettingsKey.ConnectionAlertsMins), Value = "30" }];
            Service(scope).CreateOrUpdateWinAgentSettings(def);
            await Service(scope).SetDeviceNotificationGroups(s.DeviceId, [group.Id]);
        }
        using var run = new ScheduledTaskRun(db);
        var start = new Dictionary<string, string> { ["START_DATE"] = "0001-01-01 00:00:00" };

        await run.Run(packageId, DeviceConnectionAlertsTask.TaskId, start, s.CustomerId, UserRole.User);
        await run.Run(packageId, DeviceConnectionAlertsTask.TaskId, start, s.CustomerId, UserRole.User);

        var letter = Assert.Single(run.Letters);
        Assert.Equal("it@acme.test", letter.To);
        Assert.Contains("PC-01", letter.Body);
        Assert.DoesNotContain("PC-02", letter.Body);
    }

    [Fact]
    public async Task Send_device_command_queues_the_command_for_the_devices_count_those_without_it_first()
    {
        using var db = new EsDatabase();
        var (s, packageId, second) = Devices(db);
        using var run = new ScheduledTaskRun(db);
        const string install = "TalleRex.EnterpriseServer.Base.WindowsAgent.Commands.InstallUpdatesCommand, TalleRex.EnterpriseServer.Base";
        var parameters = new Dictionary<string, string> { ["COMMAND_TYPE"] = install, ["DEVICES_COUNT"] = "1", ["SERIALIZED_CONTENT"] = "" };

        await run.Run(packageId, SendDeviceCommandTask.TaskId, parameters, s.CustomerId, UserRole.User);
        await run.Run(packageId, SendDeviceCommandTask.TaskId, parameters, s.CustomerId, UserRole.User);
        await run.Run(packageId, SendDeviceCommandTask.TaskId, new Dictionary<string, string> { ["COMMAND_TYPE"] = "Format.C", ["DEVICES_COUNT"] = "0" }, s.CustomerId, UserRole.User);

        using var agent = db.Scope();
        Assert.Equal(install, Assert.Single(Service(agent).GetDeviceCommandsByDeviceId(s.DeviceId)).CommandType);
        Assert.Equal(install, Assert.Single(Service(agent).GetDeviceCommandsByDeviceId(second)).CommandType);
        Assert.Contains("\"Format.C\" is not a command", run.Log(SendDeviceCommandTask.TaskId));
    }

    [Fact]
    public async Task Device_backup_report_checks_each_object_as_the_backup_dashboard_reads_it()
    {
        using var db = new EsDatabase();
        var (s, packageId, _) = Devices(db);
        var (job, storage, good, unseen) = (Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid());
        using (var scope = db.Scope(1))
        {
            var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            context.AddRange(
                new DeviceBackupJobEntity { DeviceId = s.DeviceId, Id = job, Name = "Daily", Description = "", Enabled = true, IsRunning = false },
                new DeviceBackupStorageEntity { DeviceId = s.DeviceId, Id = storage, JobId = job, FilePath = "" },
                new DeviceBackupObjectEntity { DeviceId = s.DeviceId, Id = good, ObjectName = "FILESRV", LastSeenDate = DateTime.UtcNow },
                new DeviceBackupObjectEntity { DeviceId = s.DeviceId, Id = unseen, ObjectName = "OLDSRV", LastSeenDate = DateTime.UtcNow.AddDays(-10) },
                new DeviceBackupRestorePointEntity { DeviceId = s.DeviceId, Id = Guid.NewGuid(), JobId = job, StorageId = storage, ObjectId = good, CreationTime = DateTime.UtcNow.Date, CreatedAt = DateTime.UtcNow });
            context.SaveChanges();
        }
        using var run = new ScheduledTaskRun(db);

        await run.Run(packageId, DeviceBackupReportTask.TaskId, new Dictionary<string, string> { ["CREATION_DATE"] = "", ["DAYS_COUNT"] = "1", ["OBJECT_ID"] = "" }, s.CustomerId, UserRole.User);

        using var page = db.Scope(s.CustomerId, UserRole.User);
        var rows = Service(page).GetBackupReportObjectsByDate(null, DateTime.UtcNow, null, null, BackupReportMetric.None).Rows.Cast<System.Data.DataRow>()
            .ToDictionary(r => (string)r["ObjectName"], r => ((string)r["ResultStr"], (string)r["ResultReason"], (string)r["SuccessCopiesCountStr"]));
        Assert.Equal(("Success", "Sucess", "1/1"), rows["FILESRV"]);
        Assert.Equal(("Error", "LastSeenError", "0/1"), rows["OLDSRV"]);
    }

    [Fact]
    public async Task Diagnosis_ticket_status_takes_connectwise_status_and_closes_closed_tickets()
    {
        using var db = new EsDatabase();
        var (s, _, second) = Devices(db);
        await using var connectWise = global::ConnectWise.Api.Program.CreateApp(["--urls", "http://127.0.0.1:0"]);
        await connectWise.StartAsync();
        var url = connectWise.Urls.First() + "/v4_6_release/apis/3.0/";
        using var http = new System.Net.Http.HttpClient();
        http.DefaultRequestHeaders.Authorization = new("Basic", Convert.ToBase64String("c+p:k"u8.ToArray()));
        foreach (var (status, closed) in new[] { ("Closed", true), ("In Progress", false) })
            (await http.PostAsync(url + "service/tickets", System.Net.Http.Json.JsonContent.Create(new { summary = "PC slow", status = new { name = status }, closedFlag = closed }))).EnsureSuccessStatusCode();
        PackagesEntity system;
        using (var scope = db.Scope(1))
        {
            var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            foreach (var (name, value) in new[] { (UserSettings.CONNECT_WISE_POLICY_INTEGRATION_ENABLED, "True"), (UserSettings.CONNECT_WISE_POLICY_API_URL, url) })
                context.UserSettings.Add(new UserSettingsEntity { UserID = 1, SettingsName = UserSettings.CONNECT_WISE_POLICY, PropertyName = name, PropertyValue = value });
            foreach (var (ticket, device) in new[] { (1, s.DeviceId), (2, second), (99, second) })
                context.DeviceDiagnosisTickets.Add(new DeviceDiagnosisTicketsEntity { TicketId = ticket, DeviceId = device, Summary = $"T{ticket}", CreatedUtc = DateTime.UtcNow });
            context.Add(system = new PackagesEntity { UserID = 1, PackageName = "System", StatusID = 1 });
            context.SaveChanges();
        }
        using var run = new ScheduledTaskRun(db);

        await run.Run(system.PackageID, DeviceDiagnosisTicketStatusTask.TaskId, new Dictionary<string, string> { ["MAX_TICKETS"] = "10" });

        using var check = db.Scope(1);
        var tickets = check.ServiceProvider.GetRequiredService<EnterpriseServerContext>().DeviceDiagnosisTickets.ToDictionary(t => t.TicketId);
        Assert.True(tickets[1].IsTicketClosed);
        Assert.Equal(("In Progress", false), (tickets[2].LastStatusName, tickets[2].IsTicketClosed));
        Assert.Contains("#99 (T99) is not in ConnectWise", run.Log(DeviceDiagnosisTicketStatusTask.TaskId));
    }

    [Fact]
    public async Task Asset_disposition_update_report_lists_the_organizations_changed_assets()
    {
        using var db = new EsDatabase();
        var (s, packageId, _) = Devices(db);
        using (var scope = db.Scope(1))
        {
            var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var type = new AssetManagerAssetTypesEntity { Name = "Laptop", Category = new AssetManagerCategoriesEntity { Name = "IT", IsActive = true, Section = new AssetManagerSectionsEntity { Name = "HW", Description = "", IsActive = true } } };
            foreach (var (name, status) in new[] { ("Laptop 7", AssetDispositionStatus.Uncollected), ("Laptop 8", AssetDispositionStatus.Issued) })
                context.Add(new AssetManagerAssetsEntity { Name = name, UserId = s.CustomerId, AssetType = type, IsActive = true, DispositionStatus = (int)status, DispositionNotes = "" });
            context.SaveChanges();
            context.AssetsLog.Add(new AssetsLogEntity { AssetId = context.AssetManagerAssets.Single(a => a.Name == "Laptop 7").Id, Comment = "The associated user was deleted; asset Uncollected", ModifiedDate = DateTime.UtcNow });
            context.SaveChanges();
        }
        using var run = new ScheduledTaskRun(db);

        await run.Run(packageId, AssetDispositionUpdateReportTask.TaskId, new Dictionary<string, string> { ["ORGANIZATION_ID"] = $"{s.OrgItemId}", ["EMAIL_ADDRESS_TO_NOTIFY"] = "it@acme.test" }, s.CustomerId, UserRole.User);
        await run.Run(packageId, AssetDispositionUpdateReportTask.TaskId, new Dictionary<string, string> { ["ORGANIZATION_ID"] = "999", ["EMAIL_ADDRESS_TO_NOTIFY"] = "it@acme.test" }, s.CustomerId, UserRole.User);

        var body = Assert.Single(run.Letters).Body.Replace("=\r\n", "");
        Assert.Contains("Laptop 7", body);
        Assert.Contains("Uncollected", body);
        Assert.DoesNotContain("Laptop 8", body);
        Assert.Contains("Organization 999 doesn't exist", run.Log(AssetDispositionUpdateReportTask.TaskId));
    }

    [Fact]
    public async Task Solvitia_not_compliant_accounts_are_the_office_users_without_a_licence()
    {
        using var db = new EsDatabase();
        var (s, packageId, second) = Devices(db);
        static DeviceInfo_App App(string name) => new() { AdditionalData = new Dictionary<string, JToken> { ["Name"] = name, ["Version"] = "16.0" } };
        using (var scope = db.Scope(1))
        {
            var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var jo = new ExchangeAccountsEntity { ItemID = s.OrgItemId, AccountName = "jo", DisplayName = "Jo Licensed", UserPrincipalName = "jo@acme.test", CreatedDate = DateTime.UtcNow };
            context.AddRange(jo, new ExchangeOrganizationsEntity { ItemID = s.OrgItemId, OrganizationID = "acme" });
            context.SaveChanges();
            context.DeviceUsers.Single(u => u.DeviceId == s.DeviceId).AccountID = jo.AccountID;
            context.O365UserLicenses.Add(new O365UserLicensesEntity { ItemID = s.OrgItemId, AccountID = jo.AccountID, Name = "Microsoft 365 Business Standard" });
            context.SaveChanges();
            await Service(scope).SetDeviceApplications(s.DeviceId, [App("Microsoft Office Professional Plus 2021")]);
            await Service(scope).SetDeviceApplications(second, [App("Microsoft Office Professional Plus 2021")]);
        }
        using var run = new ScheduledTaskRun(db);

        await run.Run(packageId, SolvitiaReportNotCompliantAccountsTask.TaskId, new Dictionary<string, string> { ["EMAIL_ADDRESS_TO_NOTIFY"] = "it@acme.test", ["OFFICE_APP_REGEX"] = "office" }, s.CustomerId, UserRole.User);

        var body = Assert.Single(run.Letters).Body.Replace("=\r\n", "");
        Assert.Contains("PC-02", body);
        Assert.Contains("ann", body);
        Assert.DoesNotContain("Jo Licensed", body);
    }

    [Fact]
    public async Task Os_servicing_refresh_marks_the_devices_past_their_end_of_servicing()
    {
        using var db = new EsDatabase();
        var (s, _, second) = Devices(db);
        PackagesEntity system;
        using (var scope = db.Scope(1))
        {
            Service(scope).SetInfo(s.DeviceId, """{"SystemInfo":{"OS":{"Caption":"Microsoft Windows 10 Pro","DisplayVersion":"22H2"}}}""");
            Service(scope).SetInfo(second, """{"SystemInfo":{"OS":{"Caption":"Microsoft Windows 11 Enterprise","DisplayVersion":"23H2"}}}""");
            var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var win10 = new OperationSystemsEntity { Name = "Windows 10" };
            win10.Families.Add(new OperationSystemFamiliesEntity { Major = 19045, DisplayVersion = "22H2", EndOfServicingConsumer = new DateTime(2025, 10, 14) });
            var win11 = new OperationSystemsEntity { Name = "Windows 11" };
            win11.Families.Add(new OperationSystemFamiliesEntity { Major = 22631, DisplayVersion = "23H2", EndOfServicingConsumer = new DateTime(2025, 11, 11), EndOfServicingEnterprise = DateTime.UtcNow.AddYears(1) });
            context.AddRange(win10, win11);
            context.Add(system = new PackagesEntity { UserID = 1, PackageName = "System", StatusID = 1 });
            context.SaveChanges();
        }
        using var run = new ScheduledTaskRun(db);

        await run.Run(system.PackageID, OsServicingStatusRefreshTask.TaskId, new Dictionary<string, string>());

        using var page = db.Scope(s.CustomerId, UserRole.User);
        Assert.False(Service(page).IsDeviceOperationSystemMeetSla(s.DeviceId));
        Assert.True(Service(page).IsDeviceOperationSystemMeetSla(second));
    }

    [Fact]
    public async Task Telemetry_rollup_keeps_each_devices_dex_score_and_its_top_issue()
    {
        using var db = new EsDatabase();
        var (s, packageId, _) = Devices(db);
        var (full, fine) = (Guid.NewGuid(), Guid.NewGuid());
        int fullId, fineId;
        using (var agent = db.Scope())
        {
            fullId = Service(agent).RegisterDevice(Guid.Empty, full, DeviceType.Windows, "", "PC-FULL", s.OrgItemId, 0, true, true, null);
            fineId = Service(agent).RegisterDevice(Guid.Empty, fine, DeviceType.Windows, "", "PC-FINE", s.OrgItemId, 0, true, true, null);
            Service(agent).SetInfo(fullId, "{}");
            Service(agent).SetInfo(fineId, "{}");
        }
        foreach (var (guid, inUse) in new[] { (full, 980), (fine, 300) })
            AzureIoTHub.IoTHub.Instance.GetDevice(guid.ToString()).SendTelemetry(Newtonsoft.Json.JsonConvert.SerializeObject(new
            {
                type = "telemetry", date = DateTime.UtcNow.AddHours(-1),
                data = new { Cpu = new[] { new { Name = "_Total", PercentUssage = 50 } }, Memory = new { TotalMb = 100, InUseMb = 50 }, Drive = new[] { new { Name = "C:", TotalMb = 1000, InUseMb = inUse } } },
            }));
        using var run = new ScheduledTaskRun(db);

        await run.Run(packageId, DeviceTelemetryRollupTask.TaskId, new Dictionary<string, string> { ["ORGANIZATION_ID"] = $"{s.OrgItemId}" }, s.CustomerId, UserRole.User);

        using var page = db.Scope(s.CustomerId, UserRole.User);
        var info = page.ServiceProvider.GetRequiredService<EnterpriseServerContext>().DeviceInfo.ToDictionary(i => i.Id);
        Assert.Equal((77, (byte)DexBand.Caution), (info[fullId].DexScoreOverall, info[fullId].DexBand));
        Assert.Equal(DexRollupIssue.Storage, Service(page).GetDeviceRollupIssue(fullId));
        Assert.Equal(100, info[fineId].DexScoreOverall);
        Assert.Contains("PC-01: no telemetry", run.Log(DeviceTelemetryRollupTask.TaskId));
    }
}
