using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// The Azure backup report over the protected items the panel keeps (the AzureBackupsProtectedItem* detail tables).
/// Only Microsoft 365 units name whose they are (their directory object or address is an organization's account), so
/// they are scoped to the organizations the caller reaches; the vault items (file shares, agents, DPM servers) carry no
/// organization and show in the administrator's whole report only.
/// </summary>
public partial class MicrosoftOnlineServicesController
{
    private const int DefaultAzureMaxLastSeenDays = 2;

    private sealed record AzureBackupUnit(int Id, AzureProtectedItemType Type, string Name, int ItemId, string AzureId, string UserName,
        DateTime? Date, BackupReportObjectResult Result, int? RestorePoints, int? DiskRestorePoints, string Status);

    public BackupReportEvent[] GetBackupReportEvents(BackupReportViewType viewType, int? userId, DateTime start, DateTime end) =>
        GetScopedBackupReportEvents(viewType, userId, start, end, null);

    /// <summary>
    /// One event a day and result (and, by category, a type): how many units had that outcome that day; a type may be
    /// left out.
    /// </summary>
    public BackupReportEvent[] GetScopedBackupReportEvents(BackupReportViewType viewType, int? userId, DateTime start, DateTime end, int? excludeType)
    {
        var byType = viewType == BackupReportViewType.Category;
        return AzureBackupUnits(userId)
            .Where(u => (excludeType == null || (int)u.Type != excludeType) && u.Date is { } d && d.Date >= start.Date && d <= end)
            .GroupBy(u => (Day: u.Date!.Value.Date, u.Result, Type: byType ? (int)u.Type : -1))
            .OrderBy(g => g.Key.Day).ThenBy(g => g.Key.Result).ThenBy(g => g.Key.Type)
            .Select(g => new BackupReportEvent
            {
                Id = string.Create(CultureInfo.InvariantCulture, $"{g.Key.Day:yyyyMMdd}-{(int)g.Key.Result}-{g.Key.Type}"),
                Name = g.Count().ToString(CultureInfo.InvariantCulture),
                NameFormatResourceKey = byType ? "AzureBackup_" + (AzureProtectedItemType)g.Key.Type : "AzureBackup_" + g.Key.Result,
                Start = g.Key.Day,
                End = g.Key.Day,
                AllDay = true,
                Result = g.Key.Result,
                EventOrder = (int)g.Key.Result,
            }).ToArray();
    }

    /// <summary>The units of the day (of a result, a type as category, NotSeen as metric), in the columns the report reads.</summary>
    public DataTable GetBackupReportObjectsByDate(int? userId, DateTime date, int? result, int? category, BackupReportMetric metric)
    {
        var table = MsoTable("AzureBackupObjects", ("Id", typeof(int)), ("ItemId", typeof(int)), ("AzureId", typeof(string)),
            ("UserName", typeof(string)), ("Type", typeof(int)), ("TypeStr", typeof(string)), ("Name", typeof(string)),
            ("ResultStr", typeof(string)), ("CategoryStr", typeof(string)), ("RestorePointsCountStr", typeof(string)),
            ("DiskRestorePointsCountStr", typeof(string)), ("StatusStr", typeof(string)));
        foreach (var u in AzureBackupUnits(userId).Where(u => u.Date?.Date == date.Date
                     && (result == null || (int)u.Result == result) && (category == null || (int)u.Type == category)
                     && (metric != BackupReportMetric.NotSeen || u.Result == BackupReportObjectResult.NotSeen)))
            table.Rows.Add(u.Id, u.ItemId, u.AzureId, u.UserName, (int)u.Type, u.Type.ToString(), u.Name, u.Result.ToString(),
                u.Type.ToString(), u.RestorePoints?.ToString(CultureInfo.InvariantCulture) ?? "",
                u.DiskRestorePoints?.ToString(CultureInfo.InvariantCulture) ?? "", u.Status);
        return table;
    }

    /// <summary>The protected item with its type's details; null when the caller's report does not hold it.</summary>
    public AzureProtectedItem GetAzureBackupProtectedItem(int id)
    {
        var unit = AzureBackupUnits(null).FirstOrDefault(u => u.Id == id);
        if (unit == null)
            return null!;
        var item = new AzureProtectedItem { Id = unit.AzureId, Name = unit.Name, Type = unit.Type };
        switch (unit.Type)
        {
            case AzureProtectedItemType.Microsoft365Backup:
                var m = _db.AzureBackupsProtectedItemMicrosoft365Backups.AsNoTracking().First(r => r.ProtectedItemId == id);
                item.Microsoft365Backup = new Microsoft365BackupProperties
                {
                    UnitType = (Microsoft365BackupUnitType)m.UnitType, ProtectionStatus = m.ProtectionStatus!, CreatedDateTime = m.CreatedDateTime,
                    LastModifiedDateTime = m.LastModifiedDateTime, DirectoryObjectId = m.DirectoryObjectId!, Email = m.Email!, Error = m.Error!,
                    LastRestorePointDateTime = m.LastRestorePointDateTime, RestorePointCount = m.RestorePointCount,
                };
                break;
            case AzureProtectedItemType.AzureFileShare:
                var f = _db.AzureBackupsProtectedItemAzureFileShares.AsNoTracking().First(r => r.ProtectedItemId == id);
                item.AzureFileShare = new AzureFileShareProperties
                {
                    LastBackupStatus = (AzureBackupStatus)(f.LastBackupStatus ?? 0), LastBackupTime = f.LastBackupTime,
                    IsArchiveEnabled = f.IsArchiveEnabled, RecoveryPointOldest = f.RecoveryPointOldest, RecoveryPointTotal = f.RecoveryPointTotal,
                };
                break;
            case AzureProtectedItemType.BackupAgent:
                var a = _db.AzureBackupsProtectedItemBackupAgents.AsNoTracking().First(r => r.ProtectedItemId == id);
                item.BackupAgent = new BackupAgentProperties
                {
                    LastBackupStatus = (AzureBackupStatus)(a.LastBackupStatus ?? 0), LastBackupTime = a.LastBackupTime,
                    RecoveryPointStats = new AzureRecoveryPointStats { Latest = a.RecoveryPointLatest, Oldest = a.RecoveryPointOldest, Total = a.RecoveryPointTotal },
                };
                break;
            case AzureProtectedItemType.Dpm:
                var d = _db.AzureBackupsProtectedItemDpms.AsNoTracking().First(r => r.ProtectedItemId == id);
                item.Dpm = new DpmProperties
                {
                    CloudRecoveryPointStats = new AzureRecoveryPointStats { Latest = d.CloudRecoveryPointLatest, Oldest = d.CloudRecoveryPointOldest, Total = d.CloudRecoveryPointTotal },
                    DiskRecoveryPointStats = new AzureRecoveryPointStats { Latest = d.DiskRecoveryPointLatest, Oldest = d.DiskRecoveryPointOldest, Total = d.DiskRecoveryPointTotal },
                    DiskStorageUsedInBytes = d.DiskStorageUsedInBytes, TotalDiskStorageSizeInBytes = d.TotalDiskStorageSizeInBytes,
                };
                break;
        }
        return item;
    }

    /// <summary>The report's counts by type: all, and of each result.</summary>
    public DataTable GetAzureBackupMetrics(int? userId)
    {
        var table = MsoTable("AzureBackupMetrics", ("Type", typeof(int)), ("TypeStr", typeof(string)), ("Total", typeof(int)),
            ("Success", typeof(int)), ("Warning", typeof(int)), ("Error", typeof(int)), ("NotSeen", typeof(int)));
        foreach (var g in AzureBackupUnits(userId).GroupBy(u => u.Type).OrderBy(g => g.Key))
            table.Rows.Add((int)g.Key, g.Key.ToString(), g.Count(), g.Count(u => u.Result == BackupReportObjectResult.Success),
                g.Count(u => u.Result == BackupReportObjectResult.Warning), g.Count(u => u.Result == BackupReportObjectResult.Error),
                g.Count(u => u.Result == BackupReportObjectResult.NotSeen));
        return table;
    }

    /// <summary>
    /// The units behind a metric, of one organization or all the caller reaches: NotSeen the ones without a recent
    /// backup, None all, the agent's other metrics the ones in error (a vault item has no agent to be offline).
    /// </summary>
    public DataTable GetAzureBackupMetricDetails(int? itemId, BackupReportMetric metric)
    {
        if (itemId != null)
            MsoOrganization(itemId.Value);
        var table = MsoTable("AzureBackupMetricDetails", ("Id", typeof(int)), ("ItemId", typeof(int)), ("Type", typeof(int)),
            ("TypeStr", typeof(string)), ("Name", typeof(string)), ("ResultStr", typeof(string)), ("LastBackupDate", typeof(DateTime)));
        foreach (var u in AzureBackupUnits(null).Where(u => (itemId == null || u.ItemId == itemId) && metric switch
                 {
                     BackupReportMetric.None => true,
                     BackupReportMetric.NotSeen => u.Result == BackupReportObjectResult.NotSeen,
                     _ => u.Result == BackupReportObjectResult.Error,
                 }))
            table.Rows.Add(u.Id, u.ItemId, (int)u.Type, u.Type.ToString(), u.Name, u.Result.ToString(), (object?)u.Date ?? DBNull.Value);
        return table;
    }

    public DateTime? GetLatestAzureBackupReportDate(int? userId) =>
        AzureBackupUnits(userId).Select(u => u.Date).Where(d => d != null).DefaultIfEmpty(null).Max();

    /// <summary>
    /// The protected units of the report: the Microsoft 365 ones of the organizations of the user's spaces (the caller's
    /// reach without a user), and for an administrator's whole report the vault items too. A unit without a backup in
    /// the policy's days is NotSeen.
    /// </summary>
    private List<AzureBackupUnit> AzureBackupUnits(int? userId)
    {
        if (!_security.IsAuthenticated)
            throw new UnauthorizedAccessException("Sign in to read the backup report.");
        if (userId != null)
            _security.CheckUserAccess(_db, userId.Value);
        var root = userId ?? _security.EffectiveUserId;
        var users = Log.AuditLogController.UserTree(_db, root).ToList();
        var whole = userId == null && _security.IsAdministrator;
        var orgs = (from o in _db.ExchangeOrganizations
                    join i in _db.ServiceItems on o.ItemID equals i.ItemID
                    join p in _db.Packages on i.PackageID equals p.PackageID
                    join u in _db.Users on p.UserID equals u.UserID
                    where whole || users.Contains(p.UserID)
                    select new { o.ItemID, u.Username }).ToList();
        var orgIds = orgs.Select(o => o.ItemID).ToList();
        var ownerOf = orgs.ToDictionary(o => o.ItemID, o => o.Username ?? "");
        var accounts = _db.ExchangeAccounts.AsNoTracking().Where(a => orgIds.Contains(a.ItemID))
            .Select(a => new { a.ItemID, a.AzureObjectId, a.PrimaryEmailAddress, a.UserPrincipalName, a.DisplayName }).ToList();
        var byKey = new Dictionary<string, (int ItemId, string? Name)>(StringComparer.OrdinalIgnoreCase);
        foreach (var a in accounts)
            foreach (var key in new[] { a.AzureObjectId, a.PrimaryEmailAddress, a.UserPrincipalName }.Where(k => !string.IsNullOrEmpty(k)))
                byKey.TryAdd(key!, (a.ItemID, a.DisplayName));

        var maxDays = AzureBackupMaxLastSeenDays();
        var seenAfter = DateTime.UtcNow.AddDays(-maxDays);
        BackupReportObjectResult Seen(DateTime? last, BackupReportObjectResult outcome) =>
            last == null || last < seenAfter ? BackupReportObjectResult.NotSeen : outcome;

        var units = new List<AzureBackupUnit>();
        foreach (var r in _db.AzureBackupsProtectedItemMicrosoft365Backups.AsNoTracking().ToList())
        {
            var match = r.DirectoryObjectId != null && byKey.TryGetValue(r.DirectoryObjectId, out var byObject) ? byObject
                : r.Email != null && byKey.TryGetValue(r.Email, out var byMail) ? byMail : ((int, string?)?)null;
            if (match == null)
                continue;
            var outcome = !string.IsNullOrEmpty(r.Error) ? BackupReportObjectResult.Error
                : string.Equals(r.ProtectionStatus, "protected", StringComparison.OrdinalIgnoreCase) ? BackupReportObjectResult.Success
                : BackupReportObjectResult.Warning;
            var date = r.LastRestorePointDateTime ?? r.LastModifiedDateTime ?? r.CreatedDateTime;
            units.Add(new AzureBackupUnit(r.ProtectedItemId, AzureProtectedItemType.Microsoft365Backup, match.Value.Item2 ?? r.Email ?? r.DirectoryObjectId ?? "",
                match.Value.Item1, r.DirectoryObjectId ?? r.Email ?? "", ownerOf.GetValueOrDefault(match.Value.Item1) ?? "", date,
                outcome == BackupReportObjectResult.Success ? Seen(r.LastRestorePointDateTime, outcome) : outcome,
                r.RestorePointCount, null, r.ProtectionStatus ?? ""));
        }
        if (!whole)
            return units;

        foreach (var r in _db.AzureBackupsProtectedItemAzureFileShares.AsNoTracking().ToList())
            units.Add(new AzureBackupUnit(r.ProtectedItemId, AzureProtectedItemType.AzureFileShare, "File share " + r.ProtectedItemId, 0, "", "",
                r.LastBackupTime, Seen(r.LastBackupTime, r.LastBackupStatus == (int)AzureBackupStatus.Completed ? BackupReportObjectResult.Success : BackupReportObjectResult.Warning),
                r.RecoveryPointTotal, null, ((AzureBackupStatus)(r.LastBackupStatus ?? 0)).ToString()));
        foreach (var r in _db.AzureBackupsProtectedItemBackupAgents.AsNoTracking().ToList())
            units.Add(new AzureBackupUnit(r.ProtectedItemId, AzureProtectedItemType.BackupAgent, "Backup agent " + r.ProtectedItemId, 0, "", "",
                r.LastBackupTime, Seen(r.LastBackupTime, r.LastBackupStatus == (int)AzureBackupStatus.Completed ? BackupReportObjectResult.Success : BackupReportObjectResult.Warning),
                r.RecoveryPointTotal, null, ((AzureBackupStatus)(r.LastBackupStatus ?? 0)).ToString()));
        foreach (var r in _db.AzureBackupsProtectedItemDpms.AsNoTracking().ToList())
        {
            var latest = new[] { r.CloudRecoveryPointLatest, r.DiskRecoveryPointLatest }.Max();
            units.Add(new AzureBackupUnit(r.ProtectedItemId, AzureProtectedItemType.Dpm, "DPM server " + r.ProtectedItemId, 0, "", "",
                latest, Seen(latest, BackupReportObjectResult.Success), r.CloudRecoveryPointTotal, r.DiskRecoveryPointTotal, ""));
        }
        return units;
    }

    /// <summary>The administrator's Azure backup policy: how many days without a backup make a unit NotSeen.</summary>
    private int AzureBackupMaxLastSeenDays()
    {
        var policy = UserSettingsStore.Load(_db, GdapAdminUserId(), UserSettings.AZURE_BACKUP_REPORT_POLICY);
        return int.TryParse(policy[UserSettings.AZURE_BACKUP_REPORT_POLICY_MAX_LAST_SEEN_DAYS_COUNT], NumberStyles.Integer,
            CultureInfo.InvariantCulture, out var days) && days > 0 ? days : DefaultAzureMaxLastSeenDays;
    }

    /// <summary>
    /// The Microsoft 365 Backup units of the organization's tenant (its protection units, through the space's Microsoft
    /// Online provider) are kept as protected items for the backup report: a unit already kept (the same directory
    /// object or address and unit type) takes the tenant's state, another is added. Gives how many units were read.
    /// </summary>
    public int ImportTenantMicrosoft365Backups(int itemId)
    {
        var t = MsoTenantOf(itemId);
        var package = t.Proxy.GetMicrosoft365BackupPackage(t.Settings);
        var units = (package?.ProtectedItems ?? []).Where(i => i.Microsoft365Backup != null).Select(i => i.Microsoft365Backup).ToList();
        var kept = _db.AzureBackupsProtectedItemMicrosoft365Backups.ToList();
        foreach (var unit in units)
        {
            var row = kept.FirstOrDefault(r => r.UnitType == (int)unit.UnitType && (!string.IsNullOrEmpty(unit.DirectoryObjectId)
                ? string.Equals(r.DirectoryObjectId, unit.DirectoryObjectId, StringComparison.OrdinalIgnoreCase)
                : string.Equals(r.Email, unit.Email, StringComparison.OrdinalIgnoreCase)));
            if (row == null)
            {
                var item = new Data.Entity.Entities.AzureBackupsProtectedItemsEntity();
                row = new Data.Entity.Entities.AzureBackupsProtectedItemMicrosoft365BackupsEntity { ProtectedItem = item };
                _db.AzureBackupsProtectedItems.Add(item);
                _db.AzureBackupsProtectedItemMicrosoft365Backups.Add(row);
                kept.Add(row);
            }
            row.UnitType = (int)unit.UnitType;
            row.ProtectionStatus = unit.ProtectionStatus;
            row.CreatedDateTime = unit.CreatedDateTime;
            row.LastModifiedDateTime = unit.LastModifiedDateTime;
            row.DirectoryObjectId = unit.DirectoryObjectId;
            row.Email = unit.Email;
            row.Error = unit.Error;
            row.LastRestorePointDateTime = unit.LastRestorePointDateTime;
            row.RestorePointCount = unit.RestorePointCount;
        }
        _db.SaveChanges();
        return units.Count;
    }
}
