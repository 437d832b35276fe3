using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.ConnectWise.Interfaces;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.Tasks;

namespace TalleRex.EnterpriseServer.Code.WindowsAgent;

/// <summary>
/// The work of SCHEDULE_TASK_DEVICE_DIAGNOSIS_TICKET_STATUS (panel DeviceDiagnosisTicketStatus): the open ConnectWise
/// tickets of the devices' diagnoses (DeviceDiagnosisTickets), at most MAX_TICKETS a run, those checked longest ago
/// first, take their ticket's status from ConnectWise (the administrator's ConnectWise policy); a ticket that
/// ConnectWise closed is closed here. A ticket that ConnectWise doesn't hold is a warning.
/// </summary>
public class DeviceDiagnosisTicketStatusTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_DEVICE_DIAGNOSIS_TICKET_STATUS";

    private readonly EnterpriseServerContext _db;
    private readonly ITaskManager _tasks;

    public DeviceDiagnosisTicketStatusTask(EnterpriseServerContext db, ITaskManager tasks)
    {
        (_db, _tasks) = (db, tasks);
    }

    public async Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var max = schedule.Number("MAX_TICKETS");
        var tickets = _db.DeviceDiagnosisTickets.Where(t => !t.IsTicketClosed).OrderBy(t => t.LastStatusCheckedUtc ?? DateTime.MinValue).ThenBy(t => t.TicketId)
            .Take(max > 0 ? max : int.MaxValue).ToList();
        if (tickets.Count == 0)
        {
            _tasks.Write("No open diagnosis ticket.");
            return;
        }
        var found = await TakeStatus(_db, tickets);
        foreach (var ticket in tickets)
        {
            cancellation.ThrowIfCancellationRequested();
            if (!found.TryGetValue(ticket.TicketId, out var cw))
            {
                _tasks.WriteWarning(Scheduler.Source, TaskId, $"{ticket.TicketId}", $"Ticket #{ticket.TicketId} ({ticket.Summary}) is not in ConnectWise.", "");
                continue;
            }
            _tasks.Write($"Ticket #{ticket.TicketId} ({ticket.Summary}): {cw.Status?.Name}{(cw.ClosedFlag == true ? ", closed" : "")}");
        }
        _db.SaveChanges();
    }

    /// <summary>
    /// The tickets take their status from ConnectWise (the administrator's policy), and those that ConnectWise closed
    /// are closed; gives the ConnectWise tickets found. Not saved.
    /// </summary>
    internal static async Task<Dictionary<int, CwTicket>> TakeStatus(EnterpriseServerContext db, IReadOnlyCollection<DeviceDiagnosisTicketsEntity> tickets)
    {
        if (tickets.Count == 0)
            return [];
        var found = (await ConnectWiseApi.Open(db).List<CwTicket>("service/tickets", $"id in ({string.Join(",", tickets.Select(t => t.TicketId))})"))
            .ToDictionary(t => t.Id);
        var now = DateTime.UtcNow;
        foreach (var ticket in tickets)
        {
            if (!found.TryGetValue(ticket.TicketId, out var cw))
                continue;
            (ticket.LastStatusName, ticket.LastStatusCheckedUtc) = (cw.Status?.Name, now);
            if (cw.ClosedFlag == true)
                (ticket.IsTicketClosed, ticket.ClosedUtc) = (true, now);
        }
        return found;
    }
}
