using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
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
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// What the Microsoft 365 scheduled task kinds share: the schedule's parameters as their panels store them, the
/// organizations that a run covers (the one chosen, else those of the schedule's space and the spaces below it that are
/// joined to a tenant), each organization's work done apart (a failed one is a warning of the task log and the run goes
/// on), and the letter to the panel's addresses, else to the schedule's notification groups. Abstract, so the
/// registration skips it; each kind's class is the TaskType of its kind.
/// </summary>
public abstract class MicrosoftOnlineScheduledTask : MicrosoftOnlineSatelliteBase, Scheduler.IScheduleTaskWork
{
    protected readonly ITaskManager Tasks;
    private readonly ISystemController _system;
    private readonly IUserController _users;

    protected ScheduleInfo Schedule { get; private set; } = null!;

    /// <summary>How many organizations of the run failed.</summary>
    protected int Failed { get; private set; }

    protected MicrosoftOnlineScheduledTask(EnterpriseServerContext db, SecurityContext security, IOrganizationController orgs, ITaskManager tasks, ISystemController system, IUserController users)
        : base(db, security, orgs)
    {
        Tasks = tasks;
        _system = system;
        _users = users;
    }

    public Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        Schedule = schedule;
        return Run(cancellation);
    }

    protected abstract Task Run(CancellationToken cancellation);

    protected string Value(string id) => ScheduleTaskLetters.Value(Schedule, id);

    protected bool Flag(string id) => ScheduleTaskLetters.Flag(Schedule, id);

    protected int Number(string id) => ScheduleTaskLetters.Number(Schedule, id);

    /// <summary>The organization of the id, or with 0 those of the schedule's space (and below it) joined to a tenant.</summary>
    protected List<Organization> Organizations(int itemId)
    {
        if (itemId > 0)
            return Orgs.GetOrganization(itemId) is { } one ? [one] : throw new InvalidOperationException($"Organization {itemId} is not found.");
        return Orgs.GetOrganizations(Schedule.PackageId, true).Where(o => O365Settings(o.Id)?.TenantId != null).ToList();
    }

    /// <summary>Runs the work on each organization; one that fails is a warning and the others still run.</summary>
    protected async Task ForEachOrganization(int itemId, CancellationToken cancellation, Func<Organization, Task> work)
    {
        foreach (var org in Organizations(itemId))
        {
            cancellation.ThrowIfCancellationRequested();
            try
            {
                await work(org);
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                Failed++;
                Warn(org.Name, $"Organization {org.Name}: {ex.Message}");
            }
        }
    }

    protected void Warn(string item, string text) =>
        Tasks.WriteWarning(Scheduler.Source, Schedule.TaskId, item, text, $"SCHEDULE_ID={Schedule.ScheduleId}");

    /// <summary>
    /// Sends the letter to the addresses (separated by ; or ,), else to the recipients of the schedule's notification
    /// groups, in the mail template of the kind (<see cref="ReportLetter.Send"/>: [Report] is the html, the values fill
    /// their [Name]); a run with neither, or a letter that the SMTP server refuses, is a warning.
    /// </summary>
    protected bool Send(string addresses, string template, string subject, string html, IDictionary<string, string>? values = null) =>
        ReportLetter.Send(Db, _system, _users, Security, Tasks, Schedule, addresses, template, subject, html, values);

    /// <summary>An HTML table of the rows under a heading, or the heading and "none" when there are none.</summary>
    protected static string Table(string heading, string[] columns, IEnumerable<string?[]> rows)
    {
        var list = rows.ToList();
        return $"<h3>{WebUtility.HtmlEncode(heading)}</h3>" + (list.Count == 0 ? "<p>None.</p>" : ReportLetter.Table(columns, list));
    }
}
