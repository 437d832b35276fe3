using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;

using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.Connectors;

/// <summary>
/// The work of SCHEDULE_TASK_CONNECTOR_AUTH_HEALTH_MONITOR: each enabled connector connection of every organization is
/// tested as its page's "Test" does; a connection whose sign-in fails is a warning of the task log, and the failures
/// are e-mailed to NOTIFY_EMAIL (else the schedule's notification groups).
/// </summary>
public class ConnectorAuthHealthMonitorTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_CONNECTOR_AUTH_HEALTH_MONITOR";

    private readonly IConnectorsController _connectors;
    private readonly ISystemController _system;
    private readonly EnterpriseServerContext _db;
    private readonly ITaskManager _tasks;

    public ConnectorAuthHealthMonitorTask(IConnectorsController connectors, ISystemController system, EnterpriseServerContext db, ITaskManager tasks)
    {
        _connectors = connectors;
        _system = system;
        _db = db;
        _tasks = tasks;
    }

    public async Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var failed = new List<string>();
        var connections = _db.ConnectorConnections.Where(c => c.IsEnabled).OrderBy(c => c.OrgItemId).ThenBy(c => c.Id)
            .Select(c => new { c.Id, c.OrgItemId, c.DisplayName, c.ConnectorKey, Organization = _db.ServiceItems.Where(i => i.ItemID == c.OrgItemId).Select(i => i.ItemName).FirstOrDefault() }).ToList();
        foreach (var c in connections)
        {
            cancellation.ThrowIfCancellationRequested();
            var result = await _connectors.TestConnection(c.OrgItemId, c.Id);
            var line = $"{c.Organization}: {c.DisplayName} ({c.ConnectorKey}): {(result.Success ? "signed in" : result.Message)}";
            if (result.Success)
                _tasks.Write(line);
            else
            {
                failed.Add(line);
                _tasks.WriteWarning(Scheduler.Source, TaskId, c.DisplayName, line, $"ORG_ITEM_ID={c.OrgItemId}");
            }
        }
        _tasks.Write($"{connections.Count} connections tested, {failed.Count} failed.");
        if (failed.Count > 0)
        {
            var letter = MailTemplateLetters.Compose(_db, Scheduler.OwnerOf(_db, schedule.PackageId) ?? 0, "ConnectorAuthHealthMonitorLetter", new Dictionary<string, string?>
            {
                ["Report"] = ReportLetter.List(failed), ["Count"] = failed.Count.ToString(), ["Total"] = connections.Count.ToString(),
            }, "Connector sign-in failures", $"{failed.Count} of {connections.Count} connector connections failed their sign-in test:\r\n" + string.Join("\r\n", failed), false);
            ScheduleTaskLetters.Deliver(_system, _tasks, schedule, ScheduleTaskLetters.Recipients(_db, schedule, schedule.Value("NOTIFY_EMAIL"), ';', ','),
                letter.Subject, letter.Body, letter.IsHtml, null, letter.From, letter.Priority);
        }
    }
}
