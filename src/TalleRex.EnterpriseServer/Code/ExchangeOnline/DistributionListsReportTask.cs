using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.ExchangeServer;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.EnterpriseServer.Code.ExchangeOnline;

/// <summary>
/// The work of the kinds of the organization users report panel that the distribution list and mail-enabled security
/// group pages schedule: the groups of the organization that ORGANIZATION_ID names (of every organization of the space
/// when none), each with its members, in the kind's letter to EMAIL or the notification groups.
/// SCHEDULE_TASK_EXCHANGE_DISTRIBUTION_LISTS_REPORT reads Exchange Server's lists (the service's CSV of lists and
/// members, attached); the Exchange Online kinds read the tenant's distribution groups or mail-enabled security groups.
/// An organization that can't be read is a warning.
/// </summary>
public class DistributionListsReportTask(IExchangeOnlineController online, IExchangeServerController exchange, IOrganizationController organizations,
    EnterpriseServerContext db, ISystemController system, IUserController users, SecurityContext security, ITaskManager tasks) : Scheduler.IScheduleTaskWork
{
    public const string ExchangeTaskId = "SCHEDULE_TASK_EXCHANGE_DISTRIBUTION_LISTS_REPORT";
    public const string OnlineTaskId = "SCHEDULE_TASK_EXCHANGEONLINE_DISTRIBUTION_LISTS_REPORT";
    public const string SecurityGroupsTaskId = "SCHEDULE_TASK_EXCHANGEONLINE_MESG_REPORT";
    public static readonly string[] Parameters = ["EMAIL", "ORGANIZATION_ID", "REMOVE_SCHEDULE_AFTER_EXECUTION:Boolean=false"];

    public Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var rows = new List<string?[]>();
        var files = new List<EmailAttachment>();
        foreach (var org in schedule.Organizations(organizations, tasks, "ORGANIZATION_ID"))
        {
            cancellation.ThrowIfCancellationRequested();
            try
            {
                if (schedule.TaskId == ExchangeTaskId)
                    files.Add(ExchangeLists(org));
                else
                    rows.AddRange(OnlineGroups(schedule.TaskId, org));
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                tasks.WriteWarning(Scheduler.Source, schedule.TaskId, org.Name, $"The groups of {org.Name} were not read: {ex.Message}", $"ITEM_ID={org.Id}");
            }
        }
        var (template, title) = schedule.TaskId switch
        {
            ExchangeTaskId => ("ExchangeDistributionListsReportLetter", "Distribution lists report"),
            SecurityGroupsTaskId => ("ExchangeOnlineMesgReportLetter", "Mail-enabled security groups report"),
            _ => ("ExchangeOnlineDistributionListsReportLetter", "Exchange Online distribution lists report"),
        };
        tasks.Write(schedule.TaskId == ExchangeTaskId ? $"{files.Count} organization(s) reported." : $"{rows.Count} group(s) reported.");
        var report = schedule.TaskId == ExchangeTaskId
            ? ReportLetter.Table(["Attached report"], files.Select(f => new string?[] { f.FileName }))
            : ReportLetter.Table(["Organization", "Group", "E-mail address", "Members"], rows);
        ReportLetter.Send(db, system, users, security, tasks, schedule, schedule.Text("EMAIL"), template, title, report, null, files.ToArray());
        return Task.CompletedTask;
    }

    /// <summary>The Exchange Server service's CSV of the organization's lists and members, as an attachment.</summary>
    private EmailAttachment ExchangeLists(Organization org)
    {
        var folder = Path.Combine(Path.GetTempPath(), "tallerex-reports", Guid.NewGuid().ToString("N"));
        var file = $"{org.OrganizationId}-distribution-lists.csv";
        try
        {
            exchange.GenerateDistributionListReport(org.Id, ((int)ExchangeAccountType.DistributionList).ToString(), org.PackageId, folder, file);
            return new EmailAttachment { FileName = file, ContentType = "text/csv", Content = File.ReadAllBytes(Path.Combine(folder, file)) };
        }
        finally
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }
    }

    private IEnumerable<string?[]> OnlineGroups(string taskId, Organization org)
    {
        var groups = taskId == SecurityGroupsTaskId
            ? online.GetExchangeOnlineMailEnabledSecurityGroups(org.Id, null!, null!, null!, 0, int.MaxValue)
            : online.GetExchangeOnlineDistributionGroups(org.Id, null!, null!, null!, 0, int.MaxValue);
        foreach (var group in groups.Items ?? [])
        {
            var members = online.GetDistributionGroupGeneralSettings(org.Id, group.EmailAddress ?? group.Name)?.Members ?? [];
            yield return [org.Name, group.DisplayName ?? group.Name, group.EmailAddress,
                string.Join("; ", members.Select(m => m.PrimaryEmailAddress ?? m.DisplayName))];
        }
    }
}
