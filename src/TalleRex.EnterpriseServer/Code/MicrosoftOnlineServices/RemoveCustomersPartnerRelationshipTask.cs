using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// The work of SCHEDULE_TASK_REMOVE_CUSTOMERS_PARTNER_RELATIONSHIP (the administrator's): each customer tenant queued in
/// CustomersPendingForDelete whose time has come loses its reseller relationship with the partner in Partner Center
/// and leaves the queue; one that Partner Center refuses stays queued and is a warning. The removed and the refused
/// are mailed to NOTIFY_EMAIL (else the schedule's notification groups) when NOTIFY_ON_SUCCESS / NOTIFY_ON_FAIL ask,
/// with the mail template RemoveCustomersPartnerRelationshipLetter.
/// </summary>
public class RemoveCustomersPartnerRelationshipTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_REMOVE_CUSTOMERS_PARTNER_RELATIONSHIP";
    public static readonly string[] Parameters = ["NOTIFY_EMAIL", "NOTIFY_ON_FAIL:Boolean=false", "NOTIFY_ON_SUCCESS:Boolean=false"];

    private readonly MicrosoftOnlineServicesController _online;
    private readonly ISystemController _system;
    private readonly IUserController _users;
    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly ITaskManager _tasks;

    public RemoveCustomersPartnerRelationshipTask(MicrosoftOnlineServicesController online, ISystemController system, IUserController users, EnterpriseServerContext db, SecurityContext security, ITaskManager tasks)
    {
        _online = online;
        _system = system;
        _users = users;
        _db = db;
        _security = security;
        _tasks = tasks;
    }

    public async Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var (removed, failed) = (new List<string>(), new List<string>());
        var due = _db.CustomersPendingForDelete.ToList().Where(c => c.StartDeleteTime <= DateTime.UtcNow).ToList();
        var partner = due.Count > 0 ? _online.MsoPartnerProxy() : null;
        foreach (var customer in due)
        {
            cancellation.ThrowIfCancellationRequested();
            var name = $"{customer.Name} ({customer.TenantId})";
            try
            {
                await partner!.DeletePartnerCustomerRelationshipAsync(customer.TenantId);
                _db.CustomersPendingForDelete.Remove(customer);
                _db.SaveChanges();
                removed.Add(name);
                _tasks.Write($"The partner relationship of {name} is removed.");
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                failed.Add($"{name}: {ex.Message}");
                _tasks.WriteWarning(Scheduler.Source, TaskId, customer.Name, $"The partner relationship of {name} was not removed: {ex.Message}", $"TenantId: {customer.TenantId}");
            }
        }
        var items = (schedule.Flag("NOTIFY_ON_SUCCESS") ? removed.Select(r => "Removed: " + r) : [])
            .Concat(schedule.Flag("NOTIFY_ON_FAIL") ? failed.Select(f => "Not removed: " + f) : []).ToList();
        if (items.Count > 0)
            ReportLetter.Send(_db, _system, _users, _security, _tasks, schedule, schedule.Text("NOTIFY_EMAIL"), "RemoveCustomersPartnerRelationshipLetter",
                "Customers' partner relationships removed", ReportLetter.List(items, "The partner relationships of these customers were handled:"));
    }
}
