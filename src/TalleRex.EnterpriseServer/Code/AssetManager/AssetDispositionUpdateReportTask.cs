using System;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.EnterpriseServer.Code.WindowsAgent;

namespace TalleRex.EnterpriseServer.Code.AssetManager;

/// <summary>
/// The work of SCHEDULE_TASK_ASSSET_DISPOSITION_UPDATE_REPORT (panel AssetDispositionUpdateReport): the assets of the
/// customer that owns ORGANIZATION_ID that changed since the schedule's last run (their asset log; all of them on the
/// first run), each with its disposition (status, sub-status, notes) and the changes logged, sent to
/// EMAIL_ADDRESS_TO_NOTIFY (else the notification groups) in the AssetDispositionUpdateReport mail template.
/// </summary>
public class AssetDispositionUpdateReportTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_ASSSET_DISPOSITION_UPDATE_REPORT";

    private readonly IAssetManagerController _assets;
    private readonly EnterpriseServerContext _db;
    private readonly ISystemController _system;
    private readonly IUserController _users;
    private readonly ITaskManager _tasks;
    private readonly SecurityContext _security;

    public AssetDispositionUpdateReportTask(IAssetManagerController assets, EnterpriseServerContext db, ISystemController system, IUserController users, ITaskManager tasks, SecurityContext security)
    {
        (_assets, _db, _system, _users, _tasks, _security) = (assets, db, system, users, tasks, security);
    }

    public async Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var orgItemId = schedule.Number("ORGANIZATION_ID");
        var org = _db.ServiceItems.Where(i => i.ItemID == orgItemId).Select(i => new { i.ItemName, i.PackageID }).FirstOrDefault();
        var owner = org == null ? null : Scheduler.OwnerOf(_db, org.PackageID ?? 0);
        if (owner == null)
        {
            _tasks.WriteWarning(Scheduler.Source, TaskId, "ORGANIZATION_ID", $"Organization {orgItemId} doesn't exist.", "");
            return;
        }
        var since = schedule.LastRun?.UtcDateTime ?? DateTime.MinValue;
        var assets = await _assets.GetAssets(owner.Value, null, false);
        var ids = assets.Select(a => a.Id).ToList();
        var logs = _db.AssetsLog.Where(l => ids.Contains(l.AssetId) && l.ModifiedDate > since).OrderBy(l => l.ModifiedDate)
            .Select(l => new { l.AssetId, l.ModifiedDate, l.Comment }).ToList();
        static string E(object? v) => WebUtility.HtmlEncode(v?.ToString() ?? "");
        var changed = assets.Where(a => logs.Any(l => l.AssetId == a.Id)).ToList();
        var table = "<table><tr><th>Asset</th><th>Disposition</th><th>Sub-status</th><th>Notes</th><th>Changes</th></tr>" + string.Concat(changed.Select(a =>
            $"<tr><td>{E(a.Name)}</td><td>{E(a.DispositionStatus)}</td><td>{E(a.DispositionSubStatus)}</td><td>{E(a.DispositionNotes)}</td><td>"
            + string.Join("<br/>", logs.Where(l => l.AssetId == a.Id).Select(l => $"{l.ModifiedDate:u} {E(l.Comment)}")) + "</td></tr>")) + "</table>";
        _tasks.Write($"{org!.ItemName}: {changed.Count} of {assets.Length} assets changed since {(since == DateTime.MinValue ? "ever" : since.ToString("u"))}.");
        ReportLetter.Send(_db, _system, _users, _security, _tasks, schedule, schedule.Value("EMAIL_ADDRESS_TO_NOTIFY"),
            "AssetDispositionUpdateReport", $"Asset disposition update report: {org.ItemName}", table);
    }
}
