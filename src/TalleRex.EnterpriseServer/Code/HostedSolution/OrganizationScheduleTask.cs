using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.Server.Client;
using TalleRex.EnterpriseServer.Base;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.EnterpriseServer.Code.HostedSolution;

/// <summary>
/// What the organizations' scheduled tasks share: the schedule's parameters, the organizations that it covers (those
/// of its space and the spaces below it, or the one it names), the task log, and its letter (<see cref="ReportLetter"/>:
/// the space owner's mail template named for the kind, its [Variables] filled in; a template with no body gives the
/// report's lines) with the report as a CSV file.
/// </summary>
public abstract class OrganizationScheduleTask : Scheduler.IScheduleTaskWork
{
    protected readonly IOrganizationController Organizations;
    protected readonly EnterpriseServerContext Db;
    private readonly ITaskManager _tasks;
    private readonly IUserController _users;
    private readonly ISystemController _system;
    private readonly SecurityContext _security;

    /// <summary>The services of the run's scope (signed in as the space's owner).</summary>
    protected OrganizationScheduleTask(IServiceProvider services)
    {
        Organizations = services.GetRequiredService<IOrganizationController>();
        Db = services.GetRequiredService<EnterpriseServerContext>();
        _tasks = services.GetRequiredService<ITaskManager>();
        _users = services.GetRequiredService<IUserController>();
        _system = services.GetRequiredService<ISystemController>();
        _security = services.GetRequiredService<SecurityContext>();
    }

    protected ScheduleInfo Schedule { get; private set; } = null!;

    public Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        Schedule = schedule;
        return Run(cancellation);
    }

    protected abstract Task Run(CancellationToken cancellation);

    protected string Value(string id) => ScheduleTaskLetters.Value(Schedule, id);

    protected int Number(string id) => ScheduleTaskLetters.Number(Schedule, id);

    protected bool Flag(string id) => ScheduleTaskLetters.Flag(Schedule, id);

    /// <summary>The organizations of the schedule's space and the spaces below it; with an item id, that one only (none when it is not among them).</summary>
    protected List<Organization> OrganizationsOf(int itemId = 0)
    {
        var all = Organizations.GetOrganizations(Schedule.PackageId, true);
        return itemId > 0 ? all.Where(o => o.Id == itemId).ToList() : all;
    }

    /// <summary>The organization's directory: the provider of its service on Core.Server.</summary>
    protected OrganizationsProxy Directory(Organization org) => ServiceProxyFactory.GetServiceProxy<OrganizationsProxy>(Db, org.ServiceId);

    /// <summary>The organization's accounts by their logon name (the panel's display name and exclusions).</summary>
    protected Dictionary<string, Data.Entity.Entities.ExchangeAccountsEntity> Accounts(Organization org) =>
        Db.ExchangeAccounts.Where(a => a.ItemID == org.Id).AsEnumerable().GroupBy(a => a.SamAccountName ?? a.AccountName ?? "", StringComparer.OrdinalIgnoreCase)
            .ToDictionary(g => g.Key, g => g.First(), StringComparer.OrdinalIgnoreCase);

    /// <summary>The report's rows of each organization, read by <paramref name="read"/>; one whose read fails is a warning and the others go on.</summary>
    protected List<string[]> RowsOf(IEnumerable<Organization> organizations, Func<Organization, IEnumerable<string[]>> read, CancellationToken cancellation)
    {
        var rows = new List<string[]>();
        foreach (var org in organizations)
        {
            cancellation.ThrowIfCancellationRequested();
            try
            {
                rows.AddRange(read(org));
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                Warn(org.Name, $"{org.Name} was not read: {ex.Message}");
            }
        }
        return rows;
    }

    protected void Write(string text) => _tasks.Write(text);

    /// <summary>One item that failed: a warning of the task log, and the run goes on.</summary>
    protected void Warn(string item, string text) => _tasks.WriteWarning(Scheduler.Source, Schedule.TaskId, item, text, null!);

    /// <summary>Sends the report's letter with its rows, one line each, and as a CSV file; answers whether it went.</summary>
    protected bool SendReport(string addresses, string template, string title, IDictionary<string, string> values, string[] columns, IReadOnlyCollection<string[]> rows)
    {
        var csv = new StringBuilder(string.Join(",", columns.Select(Csv))).Append("\r\n");
        foreach (var row in rows)
            csv.Append(string.Join(",", row.Select(Csv))).Append("\r\n");
        return SendLetter(addresses, template, title, values, rows.Select(r => string.Join(" | ", r)).ToList(), Encoding.UTF8.GetBytes(csv.ToString()));
    }

    /// <summary>
    /// Sends the report's letter (<see cref="ReportLetter.Send"/>) with the file attached; answers whether it went. The values
    /// fill the template's [Variables] ([Report] being the lines, [Count] their number).
    /// </summary>
    protected bool SendLetter(string addresses, string template, string title, IDictionary<string, string> values, IReadOnlyCollection<string> lines, byte[] file)
    {
        var report = lines.Count == 0 ? "None." : string.Join("<br/>" + Environment.NewLine, lines.Select(WebUtility.HtmlEncode));
        var filled = new Dictionary<string, string>(values, StringComparer.OrdinalIgnoreCase)
        {
            ["Count"] = lines.Count.ToString(CultureInfo.InvariantCulture), ["Date"] = DateTime.Now.ToString("g", CultureInfo.InvariantCulture),
        };
        var attachment = new EmailAttachment { FileName = template + ".csv", ContentType = "text/csv", Content = file };
        return ReportLetter.Send(Db, _system, _users, _security, _tasks, Schedule, addresses, template, title, report, filled, [attachment]);
    }

    private static string Csv(string? value) => "\"" + (value ?? string.Empty).Replace("\"", "\"\"") + "\"";
}
