using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.ExchangeOnline;

/// <summary>
/// The work of SCHEDULE_TASK_MAILBOXES_SPACE_REPORT: the Exchange Online mailboxes of the space's organizations whose
/// used size is at USAGE_THRESHOLD percent of their limit or more (every mailbox with INCLUDE_ALL_MAILBOXES), in the
/// MailboxesSpaceReportLetter to EMAIL_ADDRESS_TO_NOTIFY or the notification groups; an organization whose general settings
/// notify of oversized mailboxes gets its own at their address, in the MailboxesSpaceReportCustomerLetter. ConnectWise tickets
/// (ENABLE_CREATING_CONNECTWISE_TICKETS, AUTO_CLOSE_THRESHOLD, NOT_ESCALATE_AFTER_HOURS) have no ticket service in this
/// Enterprise Server: the run says so. An organization that can't be read is a warning.
/// </summary>
public class MailboxesSpaceReportTask(IExchangeOnlineController online, IOrganizationController organizations, EnterpriseServerContext db,
    ISystemController system, IUserController users, SecurityContext security, ITaskManager tasks) : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_MAILBOXES_SPACE_REPORT";
    public static readonly string[] Parameters = ["EMAIL_ADDRESS_TO_NOTIFY", "INCLUDE_ALL_MAILBOXES:Boolean=false", "USAGE_THRESHOLD:Integer=90",
        "ENABLE_CREATING_CONNECTWISE_TICKETS:Boolean=false", "AUTO_CLOSE_THRESHOLD:Integer=80", "NOT_ESCALATE_AFTER_HOURS:Boolean=false"];

    private static readonly string[] Columns = ["Organization", "Mailbox", "Used (MB)", "Limit (MB)", "Used (%)"];

    public Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var (all, threshold) = (schedule.Flag("INCLUDE_ALL_MAILBOXES"), schedule.Number("USAGE_THRESHOLD", 90));
        var rows = new List<string?[]>();
        foreach (var org in organizations.GetOrganizations(schedule.PackageId, true))
        {
            cancellation.ThrowIfCancellationRequested();
            var own = new List<string?[]>();
            try
            {
                foreach (var mailbox in online.GetExchangeMailboxesStatistics(org.Id))
                {
                    var percent = mailbox.LimitSizeInBytes > 0 ? mailbox.TotalSizeInBytes * 100.0 / mailbox.LimitSizeInBytes : 0;
                    if (all || (mailbox.LimitSizeInBytes > 0 && percent >= threshold))
                        own.Add([org.Name, mailbox.MailboxName, Mb(mailbox.TotalSizeInBytes), Mb(mailbox.LimitSizeInBytes),
                            mailbox.LimitSizeInBytes > 0 ? percent.ToString("0.#", CultureInfo.InvariantCulture) : "no limit"]);
                }
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                tasks.WriteWarning(Scheduler.Source, schedule.TaskId, org.Name, $"The mailboxes of {org.Name} were not read: {ex.Message}", $"ITEM_ID={org.Id}");
            }
            rows.AddRange(own);
            if (own.Count > 0 && organizations.GetOrganizationGeneralSettings(org.Id) is { NotifyOversizedMailboxes: true } settings && !string.IsNullOrWhiteSpace(settings.NotifyOversizedMailboxesEmail))
                ReportLetter.Send(db, system, users, security, tasks, schedule, settings.NotifyOversizedMailboxesEmail, "MailboxesSpaceReportCustomerLetter",
                    $"Mailboxes space report of {org.Name}: {own.Count} mailbox(es)", ReportLetter.Table(Columns, own), new Dictionary<string, string> { ["Organization"] = org.Name });
        }
        tasks.Write($"{rows.Count} mailbox(es) reported ({(all ? "all mailboxes" : $"at {threshold}% of their limit or more")}).");
        if (schedule.Flag("ENABLE_CREATING_CONNECTWISE_TICKETS"))
            tasks.Write("ConnectWise tickets were not made: this Enterprise Server has no ConnectWise ticket service.");
        ReportLetter.Send(db, system, users, security, tasks, schedule, schedule.Text("EMAIL_ADDRESS_TO_NOTIFY"), "MailboxesSpaceReportLetter",
            $"Mailboxes space report: {rows.Count} mailbox(es)", ReportLetter.Table(Columns, rows));
        return Task.CompletedTask;
    }

    private static string Mb(long bytes) => (bytes / (1024.0 * 1024.0)).ToString("0.#", CultureInfo.InvariantCulture);
}
