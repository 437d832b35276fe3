using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.Code.WindowsAgent;

/// <summary>
/// The Veeam backup dashboard's tables: each day's check of a backed-up object (DeviceBackupReportObject rows) and the
/// reviews written on it (DeviceBackupObjectHistory), over the devices the caller (or the user asked for) reaches.
/// </summary>
public partial class WindowsAgentController
{
    /// <summary>The devices of the user's organizations (with its customers'), or every one the caller reaches.</summary>
    private IQueryable<DeviceEntity> BackupDevices(int? userId)
    {
        var query = FilteredDevices(new DevicesFilter());
        if (userId is int id && id > 0)
        {
            _security.CheckUserAccess(_db, id);
            var users = Log.AuditLogController.UserTree(_db, id).ToList();
            var packages = _db.Packages.Where(p => users.Contains(p.UserID)).Select(p => (int?)p.PackageID);
            query = query.Where(d => packages.Contains(d.ServiceItem.PackageID));
        }
        return query;
    }

    /// <summary>The panel users that own organizations whose devices report Veeam backups.</summary>
    public List<UserInfo> GetDeviceBackupUsers()
    {
        var owners = (from d in FilteredDevices(new DevicesFilter())
                      where d.DeviceBackupJob.Any()
                      join p in _db.Packages on d.ServiceItem.PackageID equals p.PackageID
                      select p.UserID).Distinct().ToList();
        return _db.Users.Where(u => owners.Contains(u.UserID)).OrderBy(u => u.Username)
            .Select(u => new UserInfo { UserId = u.UserID, Username = u.Username }).ToList();
    }

    private static string DaysSince(DateTime? date, DateTime day) => date is DateTime d ? Math.Max(0, (int)(day - d.Date).TotalDays).ToString() : "";

    /// <summary>The day's checks of the objects, of the devices that the metric picks (offline, licence or connection errors, objects not seen).</summary>
    public DataTable GetBackupReportObjectsByDate(int? userId, DateTime date, int? result, int? category, BackupReportMetric metric)
    {
        var day = date.Date;
        var next = day.AddDays(1);
        var devices = BackupDevices(userId);
        var offline = DateTime.UtcNow - OnlineWindow;
        devices = metric switch
        {
            BackupReportMetric.Offline => devices.Where(d => d.LastHeartbeat < offline),
            BackupReportMetric.LicenseError => devices.Where(d => d.VeeamLicenseExpirationDate != null && d.VeeamLicenseExpirationDate < next),
            BackupReportMetric.ConnectError => devices.Where(d => d.Settings != null && d.Settings.Contains("\"VeeamLastConnectResult\":false")),
            _ => devices,
        };
        if (metric == BackupReportMetric.NotSeen)
            result = (int)BackupReportObjectResult.NotSeen;
        var rows = (from r in _db.DeviceBackupReportObject
                    join d in devices on r.DeviceId equals d.ID
                    where r.CreationTime >= day && r.CreationTime < next && (result == null || r.Result == result) && (category == null || r.Category == category)
                    select new
                    {
                        r.Id, r.ObjectId, r.DeviceId, d.Guid, DeviceName = d.Name, ItemId = d.ItemID ?? 0, d.DeviceType, d.LastHeartbeat, Info = d.DeviceInfo.Info,
                        UserName = d.DeviceUsers.OrderByDescending(u => u.LastHeartbeat).Select(u => u.Name).FirstOrDefault(),
                        ObjectName = _db.DeviceBackupObject.Where(o => o.DeviceId == r.DeviceId && o.Id == r.ObjectId).Select(o => o.ObjectName).FirstOrDefault(),
                        r.SuccessCopiesCount, r.WarningCopiesCount, r.ErrorCopiesCount, r.MinValidCopyCount, r.LastSeenDate, r.LastBackupDate, r.Result, r.Category,
                    }).ToList();
        var table = new DataTable("BackupReportObjects");
        foreach (var (name, type) in new[]
                 {
                     ("Id", typeof(int)), ("ObjectId", typeof(Guid)), ("ItemId", typeof(int)), ("DeviceType", typeof(int)), ("LastHeartbeat", typeof(DateTime)),
                     ("DeviceInfo", typeof(string)), ("UserName", typeof(string)), ("DeviceGuid", typeof(Guid)), ("DeviceId", typeof(int)), ("DeviceName", typeof(string)),
                     ("ObjectName", typeof(string)), ("SuccessCopiesCountStr", typeof(string)), ("WarningCopiesCount", typeof(string)), ("ErrorCopiesCount", typeof(string)),
                     ("NumberOfDaysSinceLastSeen", typeof(string)), ("NumberOfDaysSinceLastBackup", typeof(string)), ("ResultStr", typeof(string)),
                     ("ResultReason", typeof(string)), ("Notes", typeof(string)), ("StatusStr", typeof(string)),
                 })
            table.Columns.Add(name, type);
        foreach (var r in rows)
        {
            var review = LastReview(r.DeviceId, r.ObjectId, next);
            table.Rows.Add(r.Id, r.ObjectId, r.ItemId, r.DeviceType, r.LastHeartbeat, r.Info ?? "{}", r.UserName ?? "", r.Guid, r.DeviceId, r.DeviceName, r.ObjectName ?? "",
                $"{r.SuccessCopiesCount}/{r.MinValidCopyCount}", r.WarningCopiesCount.ToString(), r.ErrorCopiesCount.ToString(), DaysSince(r.LastSeenDate, day),
                DaysSince(r.LastBackupDate, day), ((BackupReportObjectResult)r.Result).ToString(), ((BackupReportObjectCategory)r.Category).ToString(),
                review?.Notes ?? "", review?.StatusCode is int s ? ((BackupReportObjectStatusCode)s).ToString() : "");
        }
        return table;
    }

    private DeviceBackupObjectHistoryEntity? LastReview(int deviceId, Guid objectId, DateTime before) =>
        _db.DeviceBackupObjectHistory.Where(h => h.DeviceId == deviceId && h.ObjectId == objectId && h.CreationTime < before).OrderByDescending(h => h.CreationTime).FirstOrDefault();

    /// <summary>The object's daily checks up to the date, newest first.</summary>
    public DataTable GetObjectHistory(int deviceId, Guid objectId, DateTime date)
    {
        AccessibleDevice(deviceId);
        var until = date.Date.AddDays(1);
        var table = new DataTable("ObjectHistory");
        table.Columns.Add("Date", typeof(DateTime));
        foreach (var c in new[] { "SuccessCopiesCountStr", "WarningCopiesCount", "ErrorCopiesCount", "NumberOfDaysSinceLastSeen", "NumberOfDaysSinceLastBackup", "ResultStr", "ResultReason", "Notes", "StatusStr" })
            table.Columns.Add(c, typeof(string));
        foreach (var r in _db.DeviceBackupReportObject.Where(r => r.DeviceId == deviceId && r.ObjectId == objectId && r.CreationTime < until).OrderByDescending(r => r.CreationTime).ToList())
        {
            var review = LastReview(deviceId, objectId, r.CreationTime.Date.AddDays(1));
            table.Rows.Add(r.CreationTime, $"{r.SuccessCopiesCount}/{r.MinValidCopyCount}", r.WarningCopiesCount.ToString(), r.ErrorCopiesCount.ToString(),
                DaysSince(r.LastSeenDate, r.CreationTime.Date), DaysSince(r.LastBackupDate, r.CreationTime.Date), ((BackupReportObjectResult)r.Result).ToString(),
                ((BackupReportObjectCategory)r.Category).ToString(), review?.Notes ?? "", review?.StatusCode is int s ? ((BackupReportObjectStatusCode)s).ToString() : "");
        }
        return table;
    }

    /// <summary>The reviews written on the object up to the date, newest first.</summary>
    public DataTable GetObjectBriefHistory(int deviceId, Guid objectId, DateTime date)
    {
        AccessibleDevice(deviceId);
        var until = date.Date.AddDays(1);
        var table = new DataTable("ObjectBriefHistory");
        table.Columns.Add("CreationTime", typeof(DateTime));
        table.Columns.Add("ReasonStr", typeof(string));
        table.Columns.Add("Notes", typeof(string));
        table.Columns.Add("StatusStr", typeof(string));
        table.Columns.Add("IsArchived", typeof(bool));
        foreach (var h in _db.DeviceBackupObjectHistory.Where(h => h.DeviceId == deviceId && h.ObjectId == objectId && h.CreationTime < until).OrderByDescending(h => h.CreationTime).ToList())
            table.Rows.Add(h.CreationTime, h.ReasonCode is int r ? ((BackupReportObjectReasonCode)r).ToString() : "", h.Notes ?? "",
                h.StatusCode is int s ? ((BackupReportObjectStatusCode)s).ToString() : "", h.IsArchived);
        return table;
    }

    /// <summary>The copies (one per job) that the object's check counted, with what each passed.</summary>
    public DataTable GetBackupReportObjectCopies(int deviceId, int objectId, int? result)
    {
        AccessibleDevice(deviceId);
        var rows = (from c in _db.DeviceBackupReportObjectCopy
                    where c.DeviceId == deviceId && c.ReportObjectId == objectId && (result == null || c.Result == result)
                    orderby c.CreationTime descending
                    select new
                    {
                        c.Id, c.Result, c.ValidRestorePointsCount, c.MinRestorePointsCount, c.FullBackupIsOk, c.LastBackupIsOk, c.LastBackupDateIsOk, c.RestorePointsCountIsOk,
                        Job = _db.DeviceBackupJob.Where(j => j.DeviceId == deviceId && j.Id == c.JobId).Select(j => new { j.Name, j.IsRunning, j.Enabled }).FirstOrDefault(),
                        Reason = _db.DeviceBackupJobSession.Where(x => x.DeviceId == deviceId && x.Id == c.LastSessionId).Select(x => x.Reason).FirstOrDefault(),
                    }).ToList();
        var table = new DataTable("BackupReportObjectCopies");
        foreach (var (name, type) in new[]
                 {
                     ("Id", typeof(int)), ("DeviceId", typeof(int)), ("Result", typeof(string)), ("ValidRestorePointsCount", typeof(int)), ("MinRestorePointsCount", typeof(int)),
                     ("JobName", typeof(string)), ("JobIsRunning", typeof(bool)), ("JobEnabled", typeof(bool)), ("FullBackupIsOk", typeof(bool)), ("LastBackupIsOk", typeof(bool)),
                     ("LastBackupDateIsOk", typeof(bool)), ("RestorePointsCountIsOk", typeof(bool)), ("LastJobSessionReason", typeof(string)),
                 })
            table.Columns.Add(name, type);
        foreach (var r in rows)
            table.Rows.Add(r.Id, deviceId, ((BackupReportObjectResult)r.Result).ToString(), r.ValidRestorePointsCount, r.MinRestorePointsCount, r.Job?.Name ?? "",
                r.Job?.IsRunning == true, r.Job?.Enabled == true, r.FullBackupIsOk, r.LastBackupIsOk, r.LastBackupDateIsOk, r.RestorePointsCountIsOk, r.Reason ?? "");
        return table;
    }

    /// <summary>The restore points that the copy counted.</summary>
    public BackupRestorePoint[] GetBackupReportCopyRestorePoints(int deviceId, int copyId)
    {
        AccessibleDevice(deviceId);
        return _db.DeviceBackupReportObjectCopyRestorePoint.Where(p => p.DeviceId == deviceId && p.CopyId == copyId).OrderByDescending(p => p.CreationTime)
            .Select(p => new BackupRestorePoint
            {
                Id = p.RestorePointId, StorageId = p.StorageId, JobId = p.JobId, ObjectId = p.ObjectId, IsCorrupted = p.IsCorrupted, IsConsistent = p.IsConsistent, State = p.State,
                Type = p.Type, Alg = p.Alg, CreationTime = p.CreationTime, ApproxSize = p.ApproxSize, IsRecheckCorrupted = p.IsRecheckCorrupted,
            }).ToArray();
    }

    /// <summary>The thresholds that the day's checks of the user's objects ran with (the most used, where they differ).</summary>
    public BackupReportPolicy GetBackupReportPolicyByDate(int? userId, DateTime date)
    {
        var day = date.Date;
        var next = day.AddDays(1);
        var devices = BackupDevices(userId).Select(d => d.ID);
        var policy = _db.DeviceBackupReportObject.Where(r => devices.Contains(r.DeviceId) && r.CreationTime >= day && r.CreationTime < next)
            .GroupBy(r => new { r.MaxLastSeenDaysCount, r.MinRestorePointsCount, r.MinValidCopyCount, r.MinRpoDaysAllowed })
            .OrderByDescending(g => g.Count()).Select(g => g.Key).FirstOrDefault();
        return policy == null
            ? null!
            : new BackupReportPolicy
            {
                MaxLastSeenDaysCount = policy.MaxLastSeenDaysCount, MinRestorePointsCount = policy.MinRestorePointsCount, MinValidCopyCount = policy.MinValidCopyCount,
                MinRpoDaysAllowed = policy.MinRpoDaysAllowed,
            };
    }
}
