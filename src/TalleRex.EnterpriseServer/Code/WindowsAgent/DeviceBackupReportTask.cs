using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.Tasks;

namespace TalleRex.EnterpriseServer.Code.WindowsAgent;

/// <summary>
/// The work of SCHEDULE_TASK_DEVICE_BACKUP_REPORT (panel DeviceBackupReport): the day's check of each object that the
/// devices' Veeam servers back up (DeviceBackupReportObject, with a copy per job and the restore points it counted),
/// which the Veeam backup dashboard reads: for the day of CREATION_DATE (today where none) and the DAYS_COUNT - 1 days
/// before it, of every object (OBJECT_ID alone where given) of the devices that the owner reaches. The thresholds are
/// the object's, else its device's (Veeam settings), else 1: a copy is good with at least MinRestorePointsCount sound
/// restore points, the last one sound and not older than MinRpoDaysAllowed days; the object with MinValidCopyCount good
/// copies, seen by Veeam within MaxLastSeenDaysCount days. A day checked again is replaced.
/// </summary>
public class DeviceBackupReportTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_DEVICE_BACKUP_REPORT";

    private readonly IWindowsAgentController _agent;
    private readonly EnterpriseServerContext _db;
    private readonly ITaskManager _tasks;

    /// <summary>The last ids given per device (report objects and copies are numbered per device).</summary>
    private readonly Dictionary<int, int> _reportIds = [], _copyIds = [];

    public DeviceBackupReportTask(IWindowsAgentController agent, EnterpriseServerContext db, ITaskManager tasks)
    {
        (_agent, _db, _tasks) = (agent, db, tasks);
    }

    public Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var last = DateTime.TryParse(schedule.Value("CREATION_DATE"), CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) && d > DateTime.MinValue ? d.Date : DateTime.UtcNow.Date;
        var days = Math.Max(1, schedule.Number("DAYS_COUNT"));
        Guid? only = Guid.TryParse(schedule.Value("OBJECT_ID"), out var g) ? g : null;
        var reached = (_agent.GetDevicesPagedByFilter(new DevicesFilterPaged()).Items ?? []).Select(x => x.ID).ToList();
        var objects = _db.DeviceBackupObject.Where(o => reached.Contains(o.DeviceId) && !o.IsArchived && (only == null || o.Id == only)).ToList();
        var settings = objects.Select(o => o.DeviceId).Distinct().ToDictionary(id => id, id => _agent.GetDeviceSettings(id));
        for (var day = last.AddDays(1 - days); day <= last; day = day.AddDays(1))
        {
            var (end, results) = (day.AddDays(1), new Dictionary<BackupReportObjectResult, int>());
            foreach (var o in objects.Where(o => o.DeletedAt == null || o.DeletedAt >= day))
            {
                cancellation.ThrowIfCancellationRequested();
                var result = Check(o, settings[o.DeviceId], day, end);
                results[result] = results.GetValueOrDefault(result) + 1;
            }
            _db.SaveChanges();
            _tasks.Write($"{day:yyyy-MM-dd}: " + (results.Count == 0 ? "no backed-up object" : string.Join(", ", results.Select(r => $"{r.Value} {r.Key}"))));
        }
        return Task.CompletedTask;
    }

    private BackupReportObjectResult Check(DeviceBackupObjectEntity o, DeviceSettings device, DateTime day, DateTime end)
    {
        var old = _db.DeviceBackupReportObject.Where(r => r.DeviceId == o.DeviceId && r.ObjectId == o.Id && r.CreationTime >= day && r.CreationTime < end).ToList();
        var oldIds = old.Select(r => r.Id).ToList();
        var oldCopies = _db.DeviceBackupReportObjectCopy.Where(c => c.DeviceId == o.DeviceId && oldIds.Contains(c.ReportObjectId)).ToList();
        var oldCopyIds = oldCopies.Select(c => c.Id).ToList();
        _db.DeviceBackupReportObjectCopyRestorePoint.RemoveRange(_db.DeviceBackupReportObjectCopyRestorePoint.Where(p => p.DeviceId == o.DeviceId && oldCopyIds.Contains(p.CopyId)));
        _db.DeviceBackupReportObjectCopy.RemoveRange(oldCopies);
        _db.DeviceBackupReportObject.RemoveRange(old);

        var report = new DeviceBackupReportObjectEntity
        {
            DeviceId = o.DeviceId, ObjectId = o.Id, CreationTime = day, LastSeenDate = o.LastSeenDate, LastBackupSyncDate = DateTime.UtcNow,
            Id = _reportIds[o.DeviceId] = 1 + (_reportIds.TryGetValue(o.DeviceId, out var r) ? r : _db.DeviceBackupReportObject.Where(x => x.DeviceId == o.DeviceId).Max(x => (int?)x.Id) ?? 0),
            MaxLastSeenDaysCount = o.MaxLastSeenDaysCount ?? device.VeeamMaxLastSeenDaysCount ?? 1, MinRestorePointsCount = o.MinRestorePointsCount ?? device.VeeamMinRestorePointsCount ?? 1,
            MinValidCopyCount = o.MinCopiesCount ?? device.VeeamMinCopiesCount ?? 1, MinRpoDaysAllowed = device.VeeamMinRpoDaysAllowed ?? 1,
        };
        var points = _db.DeviceBackupRestorePoint.AsNoTracking()
            .Where(p => p.DeviceId == o.DeviceId && p.ObjectId == o.Id && p.CreationTime < end && (p.DeletedAt == null || p.DeletedAt >= end)).ToList();
        var copyId = _copyIds.TryGetValue(o.DeviceId, out var c) ? c : _db.DeviceBackupReportObjectCopy.Where(x => x.DeviceId == o.DeviceId).Max(x => (int?)x.Id) ?? 0;
        foreach (var job in points.GroupBy(p => p.JobId))
        {
            var sound = job.Where(p => !p.IsCorrupted).ToList();
            var latest = job.MaxBy(p => p.CreationTime)!;
            var copy = new DeviceBackupReportObjectCopyEntity
            {
                Id = ++copyId, DeviceId = o.DeviceId, ReportObjectId = report.Id, JobId = job.Key, CreationTime = day, MaxLastSeenDaysCount = report.MaxLastSeenDaysCount,
                MinRestorePointsCount = report.MinRestorePointsCount, ValidRestorePointsCount = sound.Count, LastBackupDate = latest.CreationTime,
                LastBackupIsOk = !latest.IsCorrupted, FullBackupIsOk = sound.Count > 0, RestorePointsCountIsOk = sound.Count >= report.MinRestorePointsCount,
                LastBackupDateIsOk = latest.CreationTime >= end.AddDays(-report.MinRpoDaysAllowed),
                LastSessionId = _db.DeviceBackupJobSession.Where(s => s.DeviceId == o.DeviceId && s.JobId == job.Key && s.EndTime < end).OrderByDescending(s => s.EndTime).Select(s => (Guid?)s.Id).FirstOrDefault(),
            };
            var good = copy.LastBackupIsOk && copy.FullBackupIsOk && copy.RestorePointsCountIsOk && copy.LastBackupDateIsOk;
            copy.Result = (int)(good ? BackupReportObjectResult.Success : BackupReportObjectResult.Error);
            report.DeviceBackupReportObjectCopy.Add(copy);
            foreach (var p in job)
                _db.DeviceBackupReportObjectCopyRestorePoint.Add(new DeviceBackupReportObjectCopyRestorePointEntity
                {
                    DeviceId = o.DeviceId, CopyId = copy.Id, RestorePointId = p.Id, StorageId = p.StorageId, JobId = p.JobId, ObjectId = p.ObjectId, IsCorrupted = p.IsCorrupted,
                    IsConsistent = p.IsConsistent, State = p.State, Type = p.Type, Alg = p.Alg, CreationTime = p.CreationTime, ApproxSize = p.ApproxSize, IsRecheckCorrupted = p.IsRecheckCorrupted,
                });
            if (good)
                report.SuccessCopiesCount++;
            else
                report.ErrorCopiesCount++;
            report.LastBackupDate = report.LastBackupDate > latest.CreationTime ? report.LastBackupDate : latest.CreationTime;
        }
        _copyIds[o.DeviceId] = copyId;
        var copies = report.DeviceBackupReportObjectCopy;
        (var outcome, var category) =
            o.LastSeenDate == null ? (BackupReportObjectResult.NotSeen, BackupReportObjectCategory.NotSeen)
            : o.LastSeenDate < end.AddDays(-report.MaxLastSeenDaysCount) ? (BackupReportObjectResult.Error, BackupReportObjectCategory.LastSeenError)
            : report.SuccessCopiesCount >= report.MinValidCopyCount ? (BackupReportObjectResult.Success, BackupReportObjectCategory.Sucess)
            : copies.Any(c => !c.LastBackupDateIsOk) ? (BackupReportObjectResult.Error, BackupReportObjectCategory.RpoError)
            : copies.Any(c => !c.RestorePointsCountIsOk || !c.LastBackupIsOk) ? (BackupReportObjectResult.Error, BackupReportObjectCategory.RestorePointError)
            : (BackupReportObjectResult.Error, BackupReportObjectCategory.CopyCountError);
        (report.Result, report.Category) = ((int)outcome, (int)category);
        _db.DeviceBackupReportObject.Add(report);
        return outcome;
    }
}
