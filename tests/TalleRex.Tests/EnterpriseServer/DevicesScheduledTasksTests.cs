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
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.WindowsAgent;
using Xunit;
using static TalleRex.Tests.EnterpriseServer.WindowsAgentMoreServiceTests;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// The scheduled task kinds of the devices and their agent (issue 88), each saved and run as the schedules pages do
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
}
