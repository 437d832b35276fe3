using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// The backup report's drill-down into a device's backups (jobs, sessions, storages, restore points, the objects'
/// copies and their reviewed history, kept in the DeviceBackup* tables that the agent reports fill), the policy that
/// grades them and the users' report notifications.
/// </summary>
public partial class MicrosoftOnlineServicesController
{
    /// <summary>The user settings group of the backup report's notification (one per user).</summary>
    internal const string BackupNotificationSettingsName = "AzureBackupReportNotification";
    private const int BriefHistoryLength = 10;

    /// <summary>The owners of spaces with a Microsoft Online service that the caller reaches: the report's user filter.</summary>
    public List<UserInfo> GetAzureBackupUsers()
    {
        if (!_security.IsAuthenticated)
            throw new UnauthorizedAccessException("Sign in to read the backup report.");
        var services = MsoAllServiceIds();
        var owners = (from ps in _db.PackageServices
                      join p in _db.Packages on ps.PackageID equals p.PackageID
                      where services.Contains(ps.ServiceID)
                      select p.UserID).Distinct().ToList();
        return _db.Users.Where(u => owners.Contains(u.UserID)).OrderBy(u => u.Username).ToList()
            .Where(u => _security.CanAccessUser(_db, u.UserID))
            .Select(u => new UserInfo { UserId = u.UserID, Username = u.Username!, OwnerId = u.OwnerID ?? 0, Email = u.Email! })
            .ToList();
    }

    public BackupReportNotificationSettings GetBackupNotificationSettings(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        var rows = _db.UserSettings.Where(s => s.UserID == userId && s.SettingsName == BackupNotificationSettingsName)
            .ToDictionary(s => s.PropertyName, s => s.PropertyValue);
        return new BackupReportNotificationSettings
        {
            Enabled = bool.TryParse(rows.GetValueOrDefault(nameof(BackupReportNotificationSettings.Enabled)), out var enabled) && enabled,
            Email = rows.GetValueOrDefault(nameof(BackupReportNotificationSettings.Email)) ?? "",
            ResultFlag = int.TryParse(rows.GetValueOrDefault(nameof(BackupReportNotificationSettings.ResultFlag)), NumberStyles.Integer,
                CultureInfo.InvariantCulture, out var flag) ? (BackupReportObjectResultFlag)flag : BackupReportObjectResultFlag.Error,
        };
    }

    /// <summary>Keeps the user's notification; an enabled one needs an address to send to.</summary>
    public void SetBackupNotificationSettings(int userId, BackupReportNotificationSettings settings)
    {
        ArgumentNullException.ThrowIfNull(settings);
        _security.CheckUserAccess(_db, userId);
        var email = settings.Email?.Trim() ?? "";
        if (settings.Enabled && (email.Length == 0 || !email.Split([';', ','], StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).All(a => a.Contains('@'))))
            throw new ArgumentException("An enabled notification needs valid e-mail addresses.", nameof(settings));
        _db.UserSettings.RemoveRange(_db.UserSettings.Where(s => s.UserID == userId && s.SettingsName == BackupNotificationSettingsName));
        foreach (var (name, value) in new[]
        {
            (nameof(BackupReportNotificationSettings.Enabled), settings.Enabled.ToString()),
            (nameof(BackupReportNotificationSettings.Email), email),
            (nameof(BackupReportNotificationSettings.ResultFlag), ((int)settings.ResultFlag).ToString(CultureInfo.InvariantCulture)),
        })
            _db.UserSettings.Add(new UserSettingsEntity { UserID = userId, SettingsName = BackupNotificationSettingsName, PropertyName = name, PropertyValue = value });
        _db.SaveChanges();
    }

    /// <summary>The device backup policy that binds the user (its own or inherited; the administrator's without a user).</summary>
    public BackupReportPolicy GetBackupReportPolicyByDate(int? userId, DateTime date)
    {
        var id = userId ?? GdapAdminUserId();
        if (userId != null)
            _security.CheckUserAccess(_db, id);
        var s = UserSettingsStore.Load(_db, id, UserSettings.DEVICE_BACKUP_REPORT_POLICY);
        int? Int(string name) => int.TryParse(s[name], NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : null;
        return new BackupReportPolicy
        {
            MaxLastSeenDaysCount = Int(UserSettings.DEVICE_BACKUP_REPORT_POLICY_MAX_LAST_SEEN_DAYS_COUNT),
            MinRestorePointsCount = Int(UserSettings.DEVICE_BACKUP_REPORT_POLICY_MIN_RESTORE_POINTS_COUNT),
            MinValidCopyCount = Int(UserSettings.DEVICE_BACKUP_REPORT_POLICY_MIN_COPIES_COUNT),
            MinRpoDaysAllowed = Int(UserSettings.DEVICE_BACKUP_REPORT_POLICY_MIN_RPO_DAYS_ALLOWED),
            AllowCustomerOverride = s.GetBool(UserSettings.DEVICE_BACKUP_REPORT_POLICY_ALLOW_CUSTOMER_OVERRIDE),
        };
    }

    /// <summary>The copies of a report object (one per job that backs it up), optionally of one result.</summary>
    public DataTable GetBackupReportObjectCopies(int deviceId, int objectId, int? result)
    {
        MsoDeviceById(deviceId);
        var copies = _db.DeviceBackupReportObjectCopy.Where(c => c.DeviceId == deviceId && c.ReportObjectId == objectId
            && (result == null || c.Result == result)).OrderBy(c => c.CreationTime).ToList();
        var jobIds = copies.Select(c => c.JobId).Distinct().ToList();
        var jobs = _db.DeviceBackupJob.Where(j => j.DeviceId == deviceId && jobIds.Contains(j.Id)).ToDictionary(j => j.Id, j => j.Name);
        var table = MsoTable("Copies", ("Id", typeof(int)), ("JobId", typeof(Guid)), ("JobName", typeof(string)), ("Result", typeof(int)),
            ("LastBackupDate", typeof(DateTime)), ("ValidRestorePointsCount", typeof(int)), ("MinRestorePointsCount", typeof(int)),
            ("LastBackupIsOk", typeof(bool)), ("FullBackupIsOk", typeof(bool)), ("RestorePointsCountIsOk", typeof(bool)),
            ("LastBackupDateIsOk", typeof(bool)), ("LastSessionId", typeof(Guid)));
        foreach (var c in copies)
            table.Rows.Add(c.Id, c.JobId, jobs.GetValueOrDefault(c.JobId) ?? "", c.Result, (object?)c.LastBackupDate ?? DBNull.Value,
                c.ValidRestorePointsCount, c.MinRestorePointsCount, c.LastBackupIsOk, c.FullBackupIsOk, c.RestorePointsCountIsOk,
                c.LastBackupDateIsOk, (object?)c.LastSessionId ?? DBNull.Value);
        return table;
    }

    /// <summary>The object's reviewed history up to the end of the day.</summary>
    public DataTable GetObjectHistory(int deviceId, Guid objectId, DateTime date) =>
        MsoObjectHistory(deviceId, objectId, date, int.MaxValue, brief: false);

    /// <summary>The last entries of the object's history, without the thresholds.</summary>
    public DataTable GetObjectBriefHistory(int deviceId, Guid objectId, DateTime date) =>
        MsoObjectHistory(deviceId, objectId, date, BriefHistoryLength, brief: true);

    public BackupJob GetBackupJob(int deviceId, Guid id)
    {
        MsoDeviceById(deviceId);
        var job = _db.DeviceBackupJob.FirstOrDefault(j => j.DeviceId == deviceId && j.Id == id);
        if (job == null)
            return null!;
        var reason = _db.DeviceBackupJobSession.Where(s => s.DeviceId == deviceId && s.JobId == id)
            .OrderByDescending(s => s.CreationTime).Select(s => s.Reason).FirstOrDefault();
        return new BackupJob
        {
            Id = job.Id, Name = job.Name, IsDeleted = job.IsDeleted, LatestResult = job.LatestResult ?? 0,
            LatestResultReason = reason!, Description = job.Description, CreationDate = job.CreationDate, Version = job.Version,
            Type = job.Type, Enabled = job.Enabled ?? false,
        };
    }

    public BackupJobSession GetBackupJobSession(int deviceId, Guid id)
    {
        MsoDeviceById(deviceId);
        var s = _db.DeviceBackupJobSession.FirstOrDefault(x => x.DeviceId == deviceId && x.Id == id);
        return s == null ? null! : new BackupJobSession
        {
            Id = s.Id, JobId = s.JobId ?? Guid.Empty, CreationTime = s.CreationTime, EndTime = s.EndTime, Result = s.Result,
            Progress = s.Progress, Reason = s.Reason, LogXml = s.LogXml,
        };
    }

    /// <summary>The storage (backup file) that the session wrote: its job's newest one made by the session's end.</summary>
    public BackupStorage GetBackupStorage(int deviceId, Guid sessionId)
    {
        MsoDeviceById(deviceId);
        var session = _db.DeviceBackupJobSession.FirstOrDefault(x => x.DeviceId == deviceId && x.Id == sessionId);
        if (session?.JobId == null)
            return null!;
        var storages = _db.DeviceBackupStorage.Where(x => x.DeviceId == deviceId && x.JobId == session.JobId).ToList();
        var storage = storages.Where(x => x.CreationTime <= session.EndTime).OrderByDescending(x => x.CreationTime).FirstOrDefault()
            ?? storages.OrderByDescending(x => x.CreationTime).FirstOrDefault();
        return storage == null ? null! : new BackupStorage
        {
            Id = storage.Id, FilePath = storage.FilePath, JobId = storage.JobId ?? Guid.Empty, CreationTime = storage.CreationTime,
            ModificationTime = storage.ModificationTime, Version = storage.Version, BackupSize = storage.BackupSize,
            DataSize = storage.DataSize, DedupRatio = storage.DedupRatio, CompressRatio = storage.CompressRatio, Type = storage.Type,
        };
    }

    /// <summary>The restore points of the storage that existed at the end of the day, with their objects.</summary>
    public BackupRestorePointWithObject[] GetBackupRestorePoints(int deviceId, Guid storageId, DateTime date)
    {
        MsoDeviceById(deviceId);
        var end = date.Date.AddDays(1);
        var points = _db.DeviceBackupRestorePoint.Where(p => p.DeviceId == deviceId && p.StorageId == storageId
            && p.CreationTime < end && (p.DeletedAt == null || p.DeletedAt >= end)).OrderBy(p => p.CreationTime).ToList();
        var objectIds = points.Select(p => p.ObjectId).Distinct().ToList();
        var names = _db.DeviceBackupObject.Where(o => o.DeviceId == deviceId && objectIds.Contains(o.Id)).ToDictionary(o => o.Id, o => o.ObjectName);
        return points.Select(p => new BackupRestorePointWithObject
        {
            Id = p.Id, StorageId = p.StorageId, ObjectId = p.ObjectId, JobId = p.JobId, IsCorrupted = p.IsCorrupted,
            IsConsistent = p.IsConsistent, State = p.State, Type = p.Type, Alg = p.Alg, IsRecheckCorrupted = p.IsRecheckCorrupted,
            CreationTime = p.CreationTime, ApproxSize = p.ApproxSize,
            Object = new BackupObject { ObjectName = names.GetValueOrDefault(p.ObjectId) ?? "" },
        }).ToArray();
    }

    /// <summary>The object's last review up to the date (the newest without one), with its own thresholds.</summary>
    public BackupReportObjectHistoryItem GetLastBackupReportObjectHistoryItem(int deviceId, Guid objectId, DateTime? date)
    {
        MsoDeviceById(deviceId);
        var end = (date ?? DateTime.UtcNow).Date.AddDays(1);
        var last = _db.DeviceBackupObjectHistory.Where(h => h.DeviceId == deviceId && h.ObjectId == objectId && h.CreationTime < end)
            .OrderByDescending(h => h.CreationTime).ThenByDescending(h => h.Id).FirstOrDefault();
        var obj = _db.DeviceBackupObject.FirstOrDefault(o => o.DeviceId == deviceId && o.Id == objectId);
        if (last == null && obj == null)
            return null!;
        return new BackupReportObjectHistoryItem
        {
            StatusCode = (BackupReportObjectStatusCode?)last?.StatusCode,
            ReasonCode = (BackupReportObjectReasonCode?)last?.ReasonCode,
            Notes = last?.Notes!,
            IsArchived = last?.IsArchived ?? obj?.IsArchived ?? false,
            MaxLastSeenDaysCount = obj?.MaxLastSeenDaysCount,
            MinRestorePointsCount = obj?.MinRestorePointsCount,
            MinCopiesCount = obj?.MinCopiesCount,
        };
    }

    /// <summary>Records a review of the object and gives it the thresholds the reviewer set for it.</summary>
    public void SetLastBackupReportObjectHistoryItem(int deviceId, Guid objectId, BackupReportObjectHistoryItem item)
    {
        ArgumentNullException.ThrowIfNull(item);
        MsoDeviceById(deviceId);
        var obj = _db.DeviceBackupObject.FirstOrDefault(o => o.DeviceId == deviceId && o.Id == objectId)
            ?? throw new InvalidOperationException($"Backup object {objectId} is not found on device {deviceId}.");
        if (item.MaxLastSeenDaysCount is < 0 || item.MinRestorePointsCount is < 0 || item.MinCopiesCount is < 0)
            throw new ArgumentOutOfRangeException(nameof(item), "A threshold can't be negative.");
        obj.IsArchived = item.IsArchived;
        obj.MaxLastSeenDaysCount = item.MaxLastSeenDaysCount;
        obj.MinRestorePointsCount = item.MinRestorePointsCount;
        obj.MinCopiesCount = item.MinCopiesCount;
        _db.DeviceBackupObjectHistory.Add(new DeviceBackupObjectHistoryEntity
        {
            DeviceId = deviceId,
            ObjectId = objectId,
            CreationTime = DateTime.UtcNow,
            Notes = item.Notes,
            ReasonCode = (int?)item.ReasonCode,
            StatusCode = (int?)item.StatusCode,
            IsArchived = item.IsArchived,
        });
        _db.SaveChanges();
    }

    private DataTable MsoObjectHistory(int deviceId, Guid objectId, DateTime date, int take, bool brief)
    {
        MsoDeviceById(deviceId);
        var end = date.Date.AddDays(1);
        var rows = _db.DeviceBackupObjectHistory.Where(h => h.DeviceId == deviceId && h.ObjectId == objectId && h.CreationTime < end)
            .OrderByDescending(h => h.CreationTime).ThenByDescending(h => h.Id).Take(take).ToList();
        var table = brief
            ? MsoTable("History", ("Id", typeof(int)), ("CreationTime", typeof(DateTime)), ("StatusCode", typeof(int)), ("Notes", typeof(string)))
            : MsoTable("History", ("Id", typeof(int)), ("CreationTime", typeof(DateTime)), ("StatusCode", typeof(int)), ("ReasonCode", typeof(int)),
                ("Notes", typeof(string)), ("IsArchived", typeof(bool)));
        foreach (var h in rows)
        {
            if (brief)
                table.Rows.Add(h.Id, h.CreationTime, (object?)h.StatusCode ?? DBNull.Value, h.Notes ?? "");
            else
                table.Rows.Add(h.Id, h.CreationTime, (object?)h.StatusCode ?? DBNull.Value, (object?)h.ReasonCode ?? DBNull.Value, h.Notes ?? "", h.IsArchived);
        }
        return table;
    }

    /// <summary>The device, checked for the caller through its organization (a device of none: administrators only).</summary>
    private DeviceEntity MsoDeviceById(int deviceId)
    {
        var device = _db.Device.FirstOrDefault(d => d.ID == deviceId)
            ?? throw new InvalidOperationException($"Device {deviceId} is not found.");
        if (device.ItemID != null)
            MsoOrganization(device.ItemID.Value);
        else if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException($"The signed-in user may not reach device {deviceId}.");
        return device;
    }

    private static DataTable MsoTable(string name, params (string Name, Type Type)[] columns)
    {
        var table = new DataTable(name) { Locale = CultureInfo.InvariantCulture };
        foreach (var (column, type) in columns)
            table.Columns.Add(column, type);
        return table;
    }
}
