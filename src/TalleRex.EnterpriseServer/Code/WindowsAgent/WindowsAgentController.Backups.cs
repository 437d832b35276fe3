using System;
using System.Collections.Generic;
using System.Linq;
using TalleRex.EnterpriseServer.Base.PasswordFilter;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.WindowsAgent;

/// <summary>
/// What a device reads from its Veeam server (jobs, sessions, storages, objects, restore points), kept per device,
/// and the password filter of a device acting as a domain controller.
/// </summary>
public partial class WindowsAgentController
{
    #region Veeam backups

    /// <summary>
    /// The agent's read of its Veeam database since its last sync: rows are added or updated by their Veeam ids, the
    /// restore points that the read no longer lists are marked deleted, and the jobs that run now are marked running.
    /// </summary>
    public void SyncBackups(Guid deviceGuid, BackupPackage package)
    {
        ArgumentNullException.ThrowIfNull(package);
        var device = DeviceByGuid(deviceGuid);
        var id = device.ID;
        var now = DateTime.UtcNow;

        var running = (package.RunningJobs ?? []).ToHashSet();
        var jobs = _db.DeviceBackupJob.Where(j => j.DeviceId == id).ToDictionary(j => j.Id);
        foreach (var j in package.Jobs ?? [])
        {
            if (!jobs.TryGetValue(j.Id, out var row))
                _db.DeviceBackupJob.Add(jobs[j.Id] = row = Blank(new DeviceBackupJobEntity { DeviceId = id, Id = j.Id }));
            row.Name = j.Name ?? ""; row.Description = j.Description ?? ""; row.IsDeleted = j.IsDeleted; row.LatestResult = j.LatestResult;
            row.CreationDate = j.CreationDate; row.Version = j.Version; row.Type = j.Type; row.Enabled = j.Enabled;
        }
        foreach (var row in jobs.Values)
            row.IsRunning = running.Contains(row.Id);

        var sessions = _db.DeviceBackupJobSession.Where(s => s.DeviceId == id).ToDictionary(s => s.Id);
        foreach (var s in package.Sessions ?? [])
        {
            if (!sessions.TryGetValue(s.Id, out var row))
                _db.DeviceBackupJobSession.Add(sessions[s.Id] = row = Blank(new DeviceBackupJobSessionEntity { DeviceId = id, Id = s.Id }));
            row.JobId = s.JobId; row.CreationTime = s.CreationTime; row.EndTime = s.EndTime; row.Result = s.Result; row.Progress = s.Progress;
            row.LogXml = s.LogXml ?? ""; row.Reason = s.Reason ?? "";
        }

        var storages = _db.DeviceBackupStorage.Where(s => s.DeviceId == id).ToDictionary(s => s.Id);
        foreach (var s in package.Storages ?? [])
        {
            if (!storages.TryGetValue(s.Id, out var row))
                _db.DeviceBackupStorage.Add(storages[s.Id] = row = Blank(new DeviceBackupStorageEntity { DeviceId = id, Id = s.Id }));
            row.JobId = s.JobId; row.FilePath = s.FilePath ?? ""; row.CreationTime = s.CreationTime; row.ModificationTime = s.ModificationTime;
            row.Version = s.Version; row.BackupSize = s.BackupSize; row.DataSize = s.DataSize; row.DedupRatio = s.DedupRatio; row.CompressRatio = s.CompressRatio; row.Type = s.Type;
        }

        var objects = _db.DeviceBackupObject.Where(o => o.DeviceId == id).ToList();
        foreach (var o in (package.Objects ?? []).Where(o => !string.IsNullOrEmpty(o?.ObjectName)))
            if (!objects.Any(x => x.ObjectName == o.ObjectName))
            {
                var row = Blank(new DeviceBackupObjectEntity { DeviceId = id, Id = Guid.NewGuid(), ObjectName = o.ObjectName });
                _db.DeviceBackupObject.Add(row);
                objects.Add(row);
            }
        var active = (package.ActiveObjectGuids ?? []).ToHashSet();
        foreach (var o in objects.Where(o => active.Contains(o.Id)))
        {
            o.LastSeenDate = now;
            o.DeletedAt = null;
        }

        var points = _db.DeviceBackupRestorePoint.Where(p => p.DeviceId == id && p.DeletedAt == null).ToDictionary(p => p.Id);
        var reported = new HashSet<Guid>();
        foreach (var p in package.RestorePoints ?? [])
        {
            reported.Add(p.Id);
            if (!points.TryGetValue(p.Id, out var row))
                _db.DeviceBackupRestorePoint.Add(points[p.Id] = row = new DeviceBackupRestorePointEntity { DeviceId = id, Id = p.Id, CreatedAt = now });
            row.StorageId = p.StorageId; row.JobId = p.JobId; row.ObjectId = p.ObjectId; row.IsCorrupted = p.IsCorrupted; row.IsConsistent = p.IsConsistent;
            row.State = p.State; row.Type = p.Type; row.Alg = p.Alg; row.CreationTime = p.CreationTime; row.ApproxSize = p.ApproxSize; row.IsRecheckCorrupted = p.IsRecheckCorrupted;
        }
        // A read with restore points is the full list of them; one without leaves those kept.
        if (package.RestorePoints is { Length: > 0 })
            foreach (var gone in points.Values.Where(p => !reported.Contains(p.Id)))
                gone.DeletedAt = now;

        if (package.LicenseExpirationDate != null)
            device.VeeamLicenseExpirationDate = package.LicenseExpirationDate;
        device.LastBackupSyncDate = now;
        _db.SaveChanges();
    }

    /// <summary>Where the agent's next read starts: after its last sync (the model carries no fields; the mark is kept on the device).</summary>
    public BackupTimeMark GetBackupTimeMark(Guid deviceGuid)
    {
        DeviceByGuid(deviceGuid);
        return new BackupTimeMark();
    }

    public BackupJob GetBackupJob(int deviceId, Guid id)
    {
        AccessibleDevice(deviceId);
        return _db.DeviceBackupJob.Where(j => j.DeviceId == deviceId && j.Id == id).Select(j => new BackupJob
        {
            Id = j.Id, Name = j.Name, Description = j.Description, IsDeleted = j.IsDeleted, LatestResult = j.LatestResult ?? 0, CreationDate = j.CreationDate,
            Version = j.Version, Type = j.Type, Enabled = j.Enabled == true,
        }).FirstOrDefault()!;
    }

    public BackupJobSession GetBackupJobSession(int deviceId, Guid id)
    {
        AccessibleDevice(deviceId);
        return _db.DeviceBackupJobSession.Where(s => s.DeviceId == deviceId && s.Id == id).Select(s => new BackupJobSession
        {
            Id = s.Id, JobId = s.JobId ?? Guid.Empty, CreationTime = s.CreationTime, EndTime = s.EndTime, Result = s.Result, Progress = s.Progress, LogXml = s.LogXml, Reason = s.Reason,
        }).FirstOrDefault()!;
    }

    /// <summary>The storage that the session's job wrote last before the session ended.</summary>
    public BackupStorage GetBackupStorage(int deviceId, Guid sessionId)
    {
        AccessibleDevice(deviceId);
        var session = _db.DeviceBackupJobSession.FirstOrDefault(s => s.DeviceId == deviceId && s.Id == sessionId);
        var query = _db.DeviceBackupStorage.Where(s => s.DeviceId == deviceId);
        query = session == null ? query.Where(s => s.Id == sessionId) : query.Where(s => s.JobId == session.JobId && s.CreationTime <= session.EndTime);
        return query.OrderByDescending(s => s.CreationTime).Select(s => new BackupStorage
        {
            Id = s.Id, JobId = s.JobId ?? Guid.Empty, FilePath = s.FilePath, CreationTime = s.CreationTime, ModificationTime = s.ModificationTime, Version = s.Version,
            BackupSize = s.BackupSize, DataSize = s.DataSize, DedupRatio = s.DedupRatio, CompressRatio = s.CompressRatio, Type = s.Type,
        }).FirstOrDefault()!;
    }

    /// <summary>The storage's restore points that existed on the day, with their objects.</summary>
    public BackupRestorePointWithObject[] GetBackupRestorePoints(int deviceId, Guid storageId, DateTime date)
    {
        AccessibleDevice(deviceId);
        var end = date.Date.AddDays(1);
        var points = _db.DeviceBackupRestorePoint.Where(p => p.DeviceId == deviceId && p.StorageId == storageId && p.CreationTime < end && (p.DeletedAt == null || p.DeletedAt >= date.Date))
            .OrderByDescending(p => p.CreationTime).ToList();
        var objects = _db.DeviceBackupObject.Where(o => o.DeviceId == deviceId).ToDictionary(o => o.Id, o => o.ObjectName);
        return points.Select(p => new BackupRestorePointWithObject
        {
            Id = p.Id, StorageId = p.StorageId, ObjectId = p.ObjectId, JobId = p.JobId, IsCorrupted = p.IsCorrupted, IsConsistent = p.IsConsistent, State = p.State,
            Type = p.Type, Alg = p.Alg, IsRecheckCorrupted = p.IsRecheckCorrupted, CreationTime = p.CreationTime, ApproxSize = p.ApproxSize,
            Object = new BackupObject { ObjectName = objects.GetValueOrDefault(p.ObjectId) ?? "" },
        }).ToArray();
    }

    /// <summary>The object's review (status, reason, notes, archive) as it stood on the date, with its thresholds.</summary>
    public BackupReportObjectHistoryItem GetLastBackupReportObjectHistoryItem(int deviceId, Guid objectId, DateTime? date)
    {
        AccessibleDevice(deviceId);
        var until = (date ?? DateTime.UtcNow).Date.AddDays(1);
        var h = _db.DeviceBackupObjectHistory.Where(x => x.DeviceId == deviceId && x.ObjectId == objectId && x.CreationTime < until).OrderByDescending(x => x.CreationTime).FirstOrDefault();
        var o = _db.DeviceBackupObject.FirstOrDefault(x => x.DeviceId == deviceId && x.Id == objectId);
        if (h == null && o == null)
            return null!;
        return new BackupReportObjectHistoryItem
        {
            StatusCode = (BackupReportObjectStatusCode?)h?.StatusCode, ReasonCode = (BackupReportObjectReasonCode?)h?.ReasonCode, Notes = h?.Notes!,
            IsArchived = h?.IsArchived ?? o?.IsArchived ?? false,
            MaxLastSeenDaysCount = o?.MaxLastSeenDaysCount, MinRestorePointsCount = o?.MinRestorePointsCount, MinCopiesCount = o?.MinCopiesCount,
        };
    }

    /// <summary>A new review of the object: a history row, and the object's archive flag and thresholds follow it.</summary>
    public void SetLastBackupReportObjectHistoryItem(int deviceId, Guid objectId, BackupReportObjectHistoryItem item)
    {
        ArgumentNullException.ThrowIfNull(item);
        AccessibleDevice(deviceId);
        var o = _db.DeviceBackupObject.FirstOrDefault(x => x.DeviceId == deviceId && x.Id == objectId)
                ?? throw new ArgumentException($"Backup object {objectId} doesn't exist on device {deviceId}.", nameof(objectId));
        _db.DeviceBackupObjectHistory.Add(new DeviceBackupObjectHistoryEntity
        {
            DeviceId = deviceId, ObjectId = objectId, CreationTime = DateTime.UtcNow, Notes = item.Notes ?? "", IsArchived = item.IsArchived,
            StatusCode = (int?)item.StatusCode, ReasonCode = (int?)item.ReasonCode,
        });
        o.IsArchived = item.IsArchived;
        o.MaxLastSeenDaysCount = item.MaxLastSeenDaysCount;
        o.MinRestorePointsCount = item.MinRestorePointsCount;
        o.MinCopiesCount = item.MinCopiesCount;
        _db.SaveChanges();
    }

    public DateTime? GetLatestDeviceBackupReportDate()
    {
        var devices = FilteredDevices(new DevicesFilter()).Select(d => d.ID);
        return _db.DeviceBackupReportObject.Where(r => devices.Contains(r.DeviceId)).OrderByDescending(r => r.CreationTime).Select(r => (DateTime?)r.CreationTime).FirstOrDefault();
    }

    #endregion

    #region Password filter of a domain controller

    /// <summary>The organization of the device whose API key the domain controller's filter presents.</summary>
    private int? OrgOfKey(string key)
    {
        if (string.IsNullOrEmpty(key))
            return null;
        var match = Devices().Where(d => d.ApiKey != null && d.ApiKey != "").Select(d => new { d.ApiKey, d.ItemID }).ToList()
            .FirstOrDefault(d => global::System.Security.Cryptography.CryptographicOperations.FixedTimeEquals(
                global::System.Text.Encoding.UTF8.GetBytes(d.ApiKey), global::System.Text.Encoding.UTF8.GetBytes(key)));
        return match?.ItemID;
    }

    private ExchangeAccountsEntity? OrgAccount(int itemId, string userName)
    {
        var n = (userName ?? "").Trim().ToLower();
        if (n.Contains('\\'))
            n = n[(n.LastIndexOf('\\') + 1)..];
        if (n == "")
            return null;
        return _db.ExchangeAccounts.FirstOrDefault(a => a.ItemID == itemId && ((a.UserPrincipalName != null && a.UserPrincipalName.ToLower() == n)
            || (a.SamAccountName != null && (a.SamAccountName.ToLower() == n || a.SamAccountName.ToLower().EndsWith("\\" + n)))
            || (a.AccountName != null && a.AccountName.ToLower() == n) || (a.PrimaryEmailAddress != null && a.PrimaryEmailAddress.ToLower() == n)
            || (a.UserPrincipalName != null && a.UserPrincipalName.ToLower().StartsWith(n + "@"))));
    }

    /// <summary>Whether the new password meets the organization's password policy (a key of no device: refused).</summary>
    public bool PasswordFilter(PasswordFilterRequestModel request)
    {
        if (request == null || OrgOfKey(request.Key) is not int itemId)
            return false;
        var s = Service<HostedSolution.IOrganizationController>().GetOrganizationPasswordSettings(itemId);
        if (s == null || !s.Enabled)
            return !string.IsNullOrEmpty(request.Password);
        var policy = new UserPasswordPolicy
        {
            MinLength = s.MinimumLength > 0 ? s.MinimumLength : null, MaxLength = s.MaximumLength > 0 ? s.MaximumLength : null,
            MinNumbers = s.PasswordComplexityEnabled && s.NumbersCount > 0 ? s.NumbersCount : null,
            MinUpperCase = s.PasswordComplexityEnabled && s.UppercaseLettersCount > 0 ? s.UppercaseLettersCount : null,
            MinSymbols = s.PasswordComplexityEnabled && s.SymbolsCount > 0 ? s.SymbolsCount : null,
            NotEqualToUserName = s.NotEqualedUserName,
        };
        return PasswordPolicyValidator.IsValid(policy, request.Password, request.Username);
    }

    /// <summary>
    /// A password changed in the domain: the organization user it belongs to no longer has its cloud copy in step.
    /// Answers whether the user is known.
    /// </summary>
    public bool PasswordChangeNotify(PasswordChangeNotifyRequestModel request)
    {
        if (request == null || OrgOfKey(request.Key) is not int itemId)
            return false;
        var account = OrgAccount(itemId, request.Username);
        if (account == null)
            return false;
        account.IsO365PasswordSynced = false;
        _db.SaveChanges();
        return true;
    }

    #endregion
}
