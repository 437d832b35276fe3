using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.Code.Users;

/// <summary>
/// Notification groups (named recipient lists of an account, the recipients being users) and the security
/// compliance columns and values kept per organization.
/// </summary>
public partial class UserController
{
    public Task<PagedData<NotificationGroupInfo>> GetNotificationGroups(int userId, string filterValue, string orderBy, int pageSize, int pageIndex)
    {
        _security.CheckUserAccess(_db, userId);
        return NotificationGroupsPage(new List<int> { userId }, filterValue, orderBy, pageSize, pageIndex);
    }

    /// <summary>
    /// An account sends to its own groups and to those of the accounts above it.
    /// </summary>
    public Task<PagedData<NotificationGroupInfo>> GetNotificationGroupsForSending(int userId, string filterValue, string orderBy, int pageSize, int pageIndex)
    {
        _security.CheckUserAccess(_db, userId);
        return NotificationGroupsPage(PeerOwnerChain(userId), filterValue, orderBy, pageSize, pageIndex);
    }

    public async Task<int> AddNotificationGroup(NotificationGroupInfo group)
    {
        ArgumentNullException.ThrowIfNull(group);
        _security.CheckUserAccess(_db, group.UserId);
        if (string.IsNullOrWhiteSpace(group.Name))
            throw new ArgumentException("The group name is required.", nameof(group));

        var row = new NotificationGroupsEntity { Name = group.Name.Trim(), Description = group.Description, UserId = group.UserId };
        await SetNotificationGroupRecipients(row, group.Recipients);
        _db.NotificationGroups.Add(row);
        await _db.SaveChangesAsync();
        return row.Id;
    }

    public async Task UpdateNotificationGroup(NotificationGroupInfo group)
    {
        ArgumentNullException.ThrowIfNull(group);
        var row = await NotificationGroupRow(group.Id, true);
        if (string.IsNullOrWhiteSpace(group.Name))
            throw new ArgumentException("The group name is required.", nameof(group));
        row.Name = group.Name.Trim();
        row.Description = group.Description;
        await SetNotificationGroupRecipients(row, group.Recipients);
        await _db.SaveChangesAsync();
    }

    public async Task DeleteNotificationGroup(int groupId)
    {
        var row = await NotificationGroupRow(groupId, true);
        row.User.Clear();
        _db.NotificationGroups.Remove(row);
        await _db.SaveChangesAsync();
    }

    public async Task<NotificationGroupInfo> GetNotificationGroup(int groupId)
    {
        var row = await _db.NotificationGroups.AsNoTracking().Include(g => g.User).FirstOrDefaultAsync(g => g.Id == groupId);
        if (row == null)
            return null;
        _security.CheckUserAccess(_db, row.UserId);
        return ToNotificationGroupInfo(row);
    }

    public async Task<PagedData<SecurityComplianceDataColumn>> GetSecurityComplianceDataColumns(DataQueryOptions queryOptions)
    {
        CheckSecurityComplianceReader();
        var query = _db.SecurityComplianceDataColumn.AsNoTracking();
        var filter = queryOptions?.FilterValue;
        if (!string.IsNullOrWhiteSpace(filter))
        {
            var like = $"%{filter}%";
            var columns = queryOptions.SearchableColumns?.Length > 0 ? queryOptions.SearchableColumns
                : string.IsNullOrEmpty(queryOptions.FilterColumn) ? new[] { "Name", "ShortDescription" } : new[] { queryOptions.FilterColumn };
            var byName = columns.Contains("Name", StringComparer.OrdinalIgnoreCase);
            var byShort = columns.Contains("ShortDescription", StringComparer.OrdinalIgnoreCase);
            var byLong = columns.Contains("LongDescription", StringComparer.OrdinalIgnoreCase);
            query = query.Where(c => (byName && EF.Functions.Like(c.Name, like)) || (byShort && EF.Functions.Like(c.ShortDescription, like)) || (byLong && EF.Functions.Like(c.LongDescription, like)));
        }

        query = query.OrderBy(c => c.Name);
        var total = await query.CountAsync();
        var size = queryOptions?.PageSize > 0 ? queryOptions.PageSize : total;
        var page = await query.Skip(Math.Max(0, queryOptions?.PageIndex ?? 0) * size).Take(Math.Max(size, 0)).ToListAsync();
        return new PagedData<SecurityComplianceDataColumn> { Data = page.Select(ToSecurityComplianceDataColumn).ToList(), Total = total };
    }

    public async Task<SecurityComplianceDataColumn> GetSecurityComplianceDataColumn(int id)
    {
        CheckSecurityComplianceReader();
        var row = await _db.SecurityComplianceDataColumn.AsNoTracking().FirstOrDefaultAsync(c => c.Id == id);
        return row == null ? null : ToSecurityComplianceDataColumn(row);
    }

    /// <summary>
    /// The columns are the platform's own measures: only an administrator changes their texts or turns them off.
    /// </summary>
    public async Task UpdateSecurityComplianceDataColumn(SecurityComplianceDataColumn column)
    {
        ArgumentNullException.ThrowIfNull(column);
        if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator changes the security compliance columns.");
        var row = await _db.SecurityComplianceDataColumn.FirstOrDefaultAsync(c => c.Id == column.Id) ?? throw new KeyNotFoundException($"Column {column.Id} not found.");
        if (!string.IsNullOrWhiteSpace(column.Name))
            row.Name = column.Name;
        row.ShortDescription = column.ShortDescription;
        row.LongDescription = column.LongDescription;
        row.IsActive = column.IsActive;
        row.UpdatedDate = DateTime.UtcNow;
        await _db.SaveChangesAsync();
    }

    public async Task<SecurityComplianceDataColumnValueSnapshot[]> GetSecurityComplianceDataColumnValuesSnapshot(int itemId)
    {
        CheckOrgItemAccess(itemId);
        return (await SecurityComplianceSnapshots(new[] { itemId })).GetValueOrDefault(itemId) ?? Array.Empty<SecurityComplianceDataColumnValueSnapshot>();
    }

    public async Task<PagedData<SecurityComplianceHistoryEntry>> GetSecurityComplianceHistory(int itemId, int? columnId, DateTime? from, DateTime? to, int startRow, int maximumRows)
    {
        CheckOrgItemAccess(itemId);
        var query = _db.SecurityComplianceDataColumnValueHistory.AsNoTracking().Where(h => h.ItemId == itemId);
        if (columnId is int column)
            query = query.Where(h => h.ColumnId == column);
        if (from is DateTime start)
            query = query.Where(h => h.CreatedDate >= start);
        if (to is DateTime end)
            query = query.Where(h => h.CreatedDate <= end);

        var total = await query.CountAsync();
        var rows = await query.OrderByDescending(h => h.CreatedDate).ThenByDescending(h => h.Id)
            .Skip(Math.Max(0, startRow)).Take(maximumRows > 0 ? maximumRows : int.MaxValue)
            .Select(h => new SecurityComplianceHistoryEntry { Id = h.Id, ItemId = h.ItemId, ColumnId = h.ColumnId, OldValue = h.OldValue, NewValue = h.NewValue, CreatedDate = h.CreatedDate })
            .ToListAsync();
        return new PagedData<SecurityComplianceHistoryEntry> { Data = rows, Total = total };
    }

    public async Task<SecurityComplianceFacet[]> GetSecurityComplianceFacets(int[] orgItemIds, int[] columnIds)
    {
        var items = ReachableOrgItems(orgItemIds);
        var query = _db.SecurityComplianceDataColumnValue.AsNoTracking().Where(v => items.Contains(v.ItemId) && v.Column.IsActive == true);
        if (columnIds?.Length > 0)
            query = query.Where(v => columnIds.Contains(v.ColumnId));
        var rows = await query.Select(v => new { v.ColumnId, v.Value }).ToListAsync();
        return rows.GroupBy(v => new { v.ColumnId, v.Value })
            .Select(g => new SecurityComplianceFacet { ColumnId = g.Key.ColumnId, Value = g.Key.Value, Count = g.Count() })
            .OrderBy(f => f.ColumnId).ThenByDescending(f => f.Count).ToArray();
    }

    public async Task<SecurityComplianceOrgSnapshot[]> GetSecurityComplianceSnapshotsByOrgs(int[] orgItemIds)
    {
        var items = ReachableOrgItems(orgItemIds);
        var snapshots = await SecurityComplianceSnapshots(items);
        return items.Select(i => new SecurityComplianceOrgSnapshot { ItemId = i, Values = snapshots.GetValueOrDefault(i) ?? Array.Empty<SecurityComplianceDataColumnValueSnapshot>() }).ToArray();
    }

    /// <summary>
    /// The organizations whose value of the column equals <paramref name="valueEquals"/>, or contains
    /// <paramref name="valueLike"/> (any case) when no exact value is asked for.
    /// </summary>
    public async Task<SecurityComplianceOrgSnapshot[]> GetOrgsBySecurityCompliance(int columnId, string valueEquals, string valueLike, int[] orgItemIds)
    {
        var items = ReachableOrgItems(orgItemIds);
        var query = _db.SecurityComplianceDataColumnValue.AsNoTracking().Where(v => v.ColumnId == columnId && items.Contains(v.ItemId));
        if (valueEquals != null)
            query = query.Where(v => v.Value == valueEquals);
        else if (!string.IsNullOrEmpty(valueLike))
            query = query.Where(v => EF.Functions.Like(v.Value, $"%{valueLike}%"));
        var matched = await query.Select(v => v.ItemId).Distinct().ToListAsync();
        return await GetSecurityComplianceSnapshotsByOrgs(matched.ToArray());
    }

    public async Task<SecurityComplianceDataColumnValue> GetSecurityComplianceDataColumnValue(int itemId, int columnId)
    {
        CheckOrgItemAccess(itemId);
        return await _db.SecurityComplianceDataColumnValue.AsNoTracking().Where(v => v.ItemId == itemId && v.ColumnId == columnId)
            .Select(v => new SecurityComplianceDataColumnValue { Id = v.Id, ItemId = v.ItemId, ColumnId = v.ColumnId, Value = v.Value, CreatedDate = v.CreatedDate, UpdatedDate = v.UpdatedDate })
            .FirstOrDefaultAsync();
    }

    public async Task<SecurityComplianceDataColumn[]> GetAllSecurityComplianceDataColumns()
    {
        CheckSecurityComplianceReader();
        return (await _db.SecurityComplianceDataColumn.AsNoTracking().OrderBy(c => c.Name).ToListAsync()).Select(ToSecurityComplianceDataColumn).ToArray();
    }

    private async Task<PagedData<NotificationGroupInfo>> NotificationGroupsPage(List<int> owners, string filterValue, string orderBy, int pageSize, int pageIndex)
    {
        var query = _db.NotificationGroups.AsNoTracking().Include(g => g.User).Where(g => owners.Contains(g.UserId));
        if (!string.IsNullOrWhiteSpace(filterValue))
        {
            var like = $"%{filterValue}%";
            query = query.Where(g => EF.Functions.Like(g.Name, like) || EF.Functions.Like(g.Description, like));
        }

        var descending = orderBy?.TrimEnd().EndsWith(" DESC", StringComparison.OrdinalIgnoreCase) == true;
        query = (orderBy ?? "").Trim().Split(' ')[0] switch
        {
            "Description" => descending ? query.OrderByDescending(g => g.Description) : query.OrderBy(g => g.Description),
            "Id" => descending ? query.OrderByDescending(g => g.Id) : query.OrderBy(g => g.Id),
            _ => descending ? query.OrderByDescending(g => g.Name) : query.OrderBy(g => g.Name)
        };

        var total = await query.CountAsync();
        var size = pageSize > 0 ? pageSize : Math.Max(total, 1);
        var rows = await query.Skip(Math.Max(0, pageIndex) * size).Take(size).ToListAsync();
        return new PagedData<NotificationGroupInfo> { Data = rows.Select(ToNotificationGroupInfo).ToList(), Total = total };
    }

    private async Task<NotificationGroupsEntity> NotificationGroupRow(int groupId, bool withRecipients)
    {
        var query = _db.NotificationGroups.AsQueryable();
        if (withRecipients)
            query = query.Include(g => g.User);
        var row = await query.FirstOrDefaultAsync(g => g.Id == groupId) ?? throw new KeyNotFoundException($"Notification group {groupId} not found.");
        _security.CheckUserAccess(_db, row.UserId);
        return row;
    }

    /// <summary>
    /// Recipients are users the group's owner reaches; others are left out.
    /// </summary>
    private async Task SetNotificationGroupRecipients(NotificationGroupsEntity row, NotificationGroupUserInfo[] recipients)
    {
        var ids = (recipients ?? Array.Empty<NotificationGroupUserInfo>()).Select(r => r.Id).Distinct().ToList();
        row.User.Clear();
        foreach (var user in await _db.Users.Where(u => ids.Contains(u.UserID)).ToListAsync())
        {
            if (_security.CanAccessUser(_db, user.UserID) || IsRecipientOnly(user.UserID))
                row.User.Add(user);
        }
    }

    private static NotificationGroupInfo ToNotificationGroupInfo(NotificationGroupsEntity g) => new()
    {
        Id = g.Id,
        Name = g.Name,
        Description = g.Description,
        UserId = g.UserId,
        Recipients = g.User.OrderBy(u => u.Email).Select(u => new NotificationGroupUserInfo { Id = u.UserID, Email = u.Email, FirstName = u.FirstName, LastName = u.LastName }).ToArray()
    };

    private async Task<Dictionary<int, SecurityComplianceDataColumnValueSnapshot[]>> SecurityComplianceSnapshots(IReadOnlyCollection<int> itemIds)
    {
        var rows = await _db.SecurityComplianceDataColumnValue.AsNoTracking()
            .Where(v => itemIds.Contains(v.ItemId) && v.Column.IsActive == true)
            .Select(v => new
            {
                v.ItemId,
                Snapshot = new SecurityComplianceDataColumnValueSnapshot
                {
                    ColumnId = v.ColumnId,
                    ColumnName = v.Column.Name,
                    Value = v.Value,
                    ShortDescription = v.Column.ShortDescription,
                    LongDescription = v.Column.LongDescription,
                    LastUpdatedDate = v.UpdatedDate ?? v.CreatedDate
                }
            }).ToListAsync();
        return rows.GroupBy(r => r.ItemId).ToDictionary(g => g.Key, g => g.Select(r => r.Snapshot).OrderBy(s => s.ColumnName).ToArray());
    }

    private void CheckSecurityComplianceReader()
    {
        if (!_security.IsAuthenticated)
            throw new UnauthorizedAccessException("Sign in first.");
    }

    /// <summary>
    /// The database ties an organization to its owner only through the peers linked to its users: an administrator
    /// reaches every organization, anyone else those with a user linked to a peer it reaches.
    /// </summary>
    private bool CanReachOrgItem(int itemId)
    {
        if (_security.IsAdministrator)
            return true;
        if (!_security.IsAuthenticated)
            return false;
        var peers = _db.ExchangeAccounts.Where(a => a.ItemID == itemId && a.PeerId != null).Select(a => a.PeerId!.Value).Distinct().ToList();
        return peers.Any(p => _security.CanAccessUser(_db, p));
    }

    private void CheckOrgItemAccess(int itemId)
    {
        if (!CanReachOrgItem(itemId))
            throw new UnauthorizedAccessException($"The signed-in user may not read organization {itemId}.");
    }

    private List<int> ReachableOrgItems(int[] orgItemIds)
    {
        CheckSecurityComplianceReader();
        var items = orgItemIds?.Length > 0 ? orgItemIds.Distinct().ToList()
            : _security.IsAdministrator ? _db.SecurityComplianceDataColumnValue.Select(v => v.ItemId).Distinct().ToList() : new List<int>();
        return items.Where(CanReachOrgItem).ToList();
    }

    private static SecurityComplianceDataColumn ToSecurityComplianceDataColumn(SecurityComplianceDataColumnEntity c)
        => new() { Id = c.Id, Name = c.Name, ShortDescription = c.ShortDescription, LongDescription = c.LongDescription, IsActive = c.IsActive ?? false };
}
