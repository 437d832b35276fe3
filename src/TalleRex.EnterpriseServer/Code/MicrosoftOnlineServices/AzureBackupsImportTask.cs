using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// The work of SCHEDULE_TASK_AZURE_BACKUPS_IMPORT: the Microsoft 365 Backup units of the organization ORG_ID (its item
/// id; empty: each organization with Microsoft 365 settings that the space's owner reaches) are kept as the protected
/// items that the Azure backups report and its events read (<see cref="IMicrosoftOnlineServicesController.ImportTenantMicrosoft365Backups"/>).
/// An organization that fails is a warning. APP_SECRET, which the panel keeps without showing it, is not read here:
/// the tenant is reached with its own settings. Then each report user whose backup alerts are on (the Azure backups
/// dashboard's notification settings) gets the latest report's units of the results that they tick (not seen counts as
/// an error) in AzureBackupReportLetter ([Report], [Date], [Count]).
/// </summary>
public class AzureBackupsImportTask(IMicrosoftOnlineServicesController msol, IOrganizationController orgs, SecurityContext security, ITaskManager tasks,
    EnterpriseServerContext db, ISystemController system)
    : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_AZURE_BACKUPS_IMPORT";
    public static readonly string[] Parameters = ["ORG_ID", "APP_SECRET"];

    public Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var value = schedule.Parameters?.FirstOrDefault(p => p.ParameterId == "ORG_ID")?.ParameterValue;
        var organizations = int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var itemId) && itemId > 0
            ? [(itemId, orgs.GetOrganization(itemId)?.Name ?? value!)]
            : orgs.GetOrganizationsWithO365Settings(security.EffectiveUserId).Select(o => (o.Id, o.Name)).ToList();
        foreach (var (id, name) in organizations)
        {
            cancellation.ThrowIfCancellationRequested();
            try
            {
                tasks.Write($"{name}: {msol.ImportTenantMicrosoft365Backups(id)} Microsoft 365 Backup unit(s) kept.");
            }
            catch (Exception e)
            {
                tasks.WriteWarning(Scheduler.Source, TaskId, name, $"The backups of {name} were not imported: {e.Message}", null);
            }
        }
        foreach (var user in msol.GetAzureBackupUsers())
        {
            var alerts = msol.GetBackupNotificationSettings(user.UserId);
            if (!alerts.Enabled || string.IsNullOrWhiteSpace(alerts.Email) || msol.GetLatestAzureBackupReportDate(user.UserId) is not { } date)
                continue;
            var rows = msol.GetBackupReportObjectsByDate(user.UserId, date, null, null, BackupReportMetric.None).Rows.Cast<DataRow>()
                .Where(r => alerts.ResultFlag.HasFlag(Enum.Parse<BackupReportObjectResult>((string)r["ResultStr"]) switch
                {
                    BackupReportObjectResult.Success => BackupReportObjectResultFlag.Success,
                    BackupReportObjectResult.Warning => BackupReportObjectResultFlag.Warning,
                    _ => BackupReportObjectResultFlag.Error,
                })).ToList();
            if (rows.Count == 0)
                continue;
            var report = ReportLetter.Table(["Customer", "Name", "Type", "Result", "Restore points"],
                rows.Select(r => new[] { r["UserName"], r["Name"], r["TypeStr"], r["ResultStr"], r["RestorePointsCountStr"] }));
            var subject = $"Azure backup report of {date:yyyy-MM-dd}: {rows.Count} item(s)";
            var letter = MailTemplateLetters.Compose(db, user.UserId, "AzureBackupReportLetter", new Dictionary<string, string?>
            {
                ["Report"] = report, ["Date"] = date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), ["Count"] = rows.Count.ToString(CultureInfo.InvariantCulture),
            }, subject, $"<p>{subject}</p>{report}", true);
            ScheduleTaskLetters.Deliver(system, tasks, schedule, alerts.Email, letter.Subject, letter.Body, letter.IsHtml, null, letter.From, letter.Priority);
        }
        return Task.CompletedTask;
    }
}
