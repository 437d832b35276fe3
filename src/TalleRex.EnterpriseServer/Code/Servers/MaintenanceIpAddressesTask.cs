using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.Tasks;

namespace TalleRex.EnterpriseServer.Code.Servers;

/// <summary>
/// The work of the SCHEDULE_TASK_MAINTENANCE_IP_ADDRESSES kind (the IP addresses maintenance panel): the unallocated
/// IP addresses that the organizations keep (external addresses their devices report that no location holds, with
/// their comments) get the last time a device reported them; with CLEANUP_UNALLOCATED_IPS those that no device has
/// reported for DAYS_TO_KEEP_UNALLOCATED_IPS days (counted from their record when none ever did) are removed.
/// </summary>
public class MaintenanceIpAddressesTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_MAINTENANCE_IP_ADDRESSES";
    public static readonly string[] Parameters = ["CLEANUP_UNALLOCATED_IPS:Boolean=false", "DAYS_TO_KEEP_UNALLOCATED_IPS:Integer=30"];

    private readonly EnterpriseServerContext _db;
    private readonly IServerController _servers;
    private readonly ITaskManager _tasks;

    public MaintenanceIpAddressesTask(EnterpriseServerContext db, IServerController servers, ITaskManager tasks)
    {
        _db = db;
        _servers = servers;
        _tasks = tasks;
    }

    public Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var cleanup = schedule.Flag("CLEANUP_UNALLOCATED_IPS");
        var keepFrom = DateTime.UtcNow.AddDays(-Math.Max(0, schedule.Number("DAYS_TO_KEEP_UNALLOCATED_IPS", 30)));
        var (updated, removed) = (0, 0);
        foreach (var itemId in _db.UnallocatedIPAddressComment.Select(c => c.ItemID).Distinct().ToList())
        {
            cancellation.ThrowIfCancellationRequested();
            try
            {
                foreach (var address in _servers.GetUnallocatedIPAddressesCommentsWithDevicesInfo(itemId, false))
                {
                    var comment = _db.UnallocatedIPAddressComment.First(c => c.ID == address.CommentId);
                    if (address.LastHeartbeat != null && address.LastHeartbeat != comment.LastSeen)
                    {
                        _servers.UpdateUnallocatedIPAddressCommentLastSeen(itemId, comment.ID, address.LastHeartbeat);
                        updated++;
                    }
                    if (!cleanup || (address.LastHeartbeat ?? comment.CreatedDate) >= keepFrom)
                        continue;
                    _db.UnallocatedIPAddressComment.Remove(comment);
                    _db.SaveChanges();
                    removed++;
                    _tasks.Write($"The unallocated IP address {address.ExternalIP} of organization {itemId} is removed: last seen {(address.LastHeartbeat ?? comment.CreatedDate):yyyy-MM-dd}.");
                }
            }
            catch (Exception ex) when (ex is InvalidOperationException or UnauthorizedAccessException)
            {
                _tasks.WriteWarning(Scheduler.Source, TaskId, itemId.ToString(), $"The unallocated IP addresses of organization {itemId} were not maintained: {ex.Message}", $"ITEM_ID={itemId}");
            }
        }
        _tasks.Write($"Unallocated IP addresses: {updated} last seen time(s) updated, {removed} removed.");
        return Task.CompletedTask;
    }
}
