using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.ConnectWise.Interfaces;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;

namespace TalleRex.EnterpriseServer.Code.ConnectWise.Services;

/// <summary>
/// The work of SCHEDULE_TASK_TICKET_DASHBOARD: the ticket dashboard's figures (the load of the current ticket board and
/// the open tickets of each client, as ConnectWise gives them) e-mailed to the RECIPIENTS users and the schedule's
/// notification groups; ConnectWise not answering is a warning of the task log.
/// </summary>
public class TicketDashboardTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_TICKET_DASHBOARD";

    private readonly IConnectWiseController _connectWise;
    private readonly ISystemController _system;
    private readonly EnterpriseServerContext _db;
    private readonly ITaskManager _tasks;

    public TicketDashboardTask(IConnectWiseController connectWise, ISystemController system, EnterpriseServerContext db, ITaskManager tasks)
    {
        _connectWise = connectWise;
        _system = system;
        _db = db;
        _tasks = tasks;
    }

    public async Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var ids = schedule.Value("RECIPIENTS").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .Select(id => int.TryParse(id, out var n) ? n : 0).Where(n => n > 0).ToList();
        var users = _db.Users.Where(u => ids.Contains(u.UserID) && u.Email != null && u.Email != "").Select(u => u.Email).ToList();
        var to = string.Join(";", users.Concat(ScheduleTaskLetters.Recipients(_db, schedule, "", ';', ',').Split(';', StringSplitOptions.RemoveEmptyEntries)).Distinct());
        string body;
        try
        {
            var scores = await _connectWise.GetTicketsCount();
            var clients = await _connectWise.GetTicketsCountByClients();
            body = "Ticket board:\r\n" + string.Join("\r\n", scores.Select(s => $"{s.Key}: {s.Value:0.##}"))
                + "\r\n\r\nOpen tickets by client:\r\n" + string.Join("\r\n", clients.Select(c => $"{(c.Key == "" ? "(no company)" : c.Key)}: {c.Value}"));
        }
        catch (Exception ex) when (ex is InvalidOperationException or global::System.Net.Http.HttpRequestException)
        {
            _tasks.WriteWarning(Scheduler.Source, TaskId, "ConnectWise", $"The ticket dashboard was not read: {ex.Message}", "");
            return;
        }
        _tasks.Write(body);
        ScheduleTaskLetters.Deliver(_system, _tasks, schedule, to, "Ticket dashboard", body);
    }
}
