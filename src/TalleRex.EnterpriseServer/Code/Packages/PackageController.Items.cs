using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.Code.Packages;

/// <summary>
/// A space's add-ons, its service items (records only: the items themselves are made and removed on their providers'
/// hosts by the servers service), search over items and spaces, disk space and bandwidth reports, and summary letters.
/// </summary>
public partial class PackageController
{
    #region Add-ons

    private List<PackageAddonInfo> AddonInfos(IEnumerable<PackageAddonsEntity> addons)
    {
        var list = addons.ToList();
        var planIds = list.Select(a => a.PlanID).Distinct().ToList();
        var plans = _db.HostingPlans.Where(p => planIds.Contains(p.PlanID)).ToDictionary(p => p.PlanID);
        var packageIds = list.Select(a => a.PackageID).Distinct().ToList();
        var packages = _db.Packages.Where(p => packageIds.Contains(p.PackageID)).ToDictionary(p => p.PackageID, p => p.PackageName);
        return list.Select(a => new PackageAddonInfo
        {
            PackageAddonId = a.PackageAddonID,
            PackageId = a.PackageID,
            PlanId = a.PlanID,
            PlanName = plans.GetValueOrDefault(a.PlanID)?.PlanName,
            PlanSetupFee = plans.GetValueOrDefault(a.PlanID)?.SetupPrice ?? 0,
            PlanRecurringFee = plans.GetValueOrDefault(a.PlanID)?.RecurringPrice ?? 0,
            Package = packages.GetValueOrDefault(a.PackageID),
            Quantity = a.Quantity,
            PurchaseDate = a.PurchaseDate,
            Comments = a.Comments,
            StatusId = (PackageStatus)a.StatusID,
            StatusName = ((PackageStatus)a.StatusID).ToString(),
            RowCount = list.Count,
        }).ToList();
    }

    public PackageAddonInfo[] GetPackageAddonsArray(int packageId)
    {
        if (ReadPackage(packageId) == null)
            return [];
        return AddonInfos(_db.PackageAddons.Where(a => a.PackageID == packageId).OrderBy(a => a.PackageAddonID).ToList()).ToArray();
    }

    public DataSet GetPackageAddons(int packageId)
    {
        var addons = GetPackageAddonsArray(packageId);
        var plans = addons.Select(a => a.PlanId).Distinct().ToList();
        var descriptions = _db.HostingPlans.Where(p => plans.Contains(p.PlanID)).ToDictionary(p => p.PlanID, p => p.PlanDescription);
        return ToDataSet(ToTable("Addons", addons.Select(a => new
        {
            PackageAddonID = a.PackageAddonId ?? 0,
            PackageID = a.PackageId,
            PlanID = a.PlanId,
            PlanName = a.PlanName,
            PlanDescription = descriptions.GetValueOrDefault(a.PlanId) ?? "",
            Quantity = a.Quantity,
            PurchaseDate = a.PurchaseDate ?? default,
            Comments = a.Comments ?? "",
            StatusID = (int)a.StatusId,
            IsEcommerceManaged = a.IsEcommerceManaged,
        })));
    }

    public PackageAddonInfo GetPackageAddon(int packageAddonId)
    {
        var addon = _db.PackageAddons.FirstOrDefault(a => a.PackageAddonID == packageAddonId);
        if (addon == null || ReadPackage(addon.PackageID) == null)
            return null!;
        return AddonInfos(new[] { addon })[0];
    }

    public PackageResult AddPackageAddonById(int packageId, int addonPlanId, int quantity) =>
        AddPackageAddonLiteral(packageId, addonPlanId, quantity, (int)PackageStatus.Active, DateTime.UtcNow, null!);

    public PackageResult AddPackageAddon(PackageAddonInfo addon) => addon == null
        ? Fail(new PackageResult(), ErrorAddonNotFound)
        : AddPackageAddonLiteral(addon.PackageId, addon.PlanId, addon.Quantity, (int)addon.StatusId, addon.PurchaseDate ?? DateTime.UtcNow, addon.Comments);

    /// <summary>Adds the add-on to the space; refused where it would take the space above its parent space's quotas.</summary>
    public PackageResult AddPackageAddonLiteral(int packageId, int planId, int quantity, int statusId, DateTime purchaseDate, string comments)
    {
        var result = new PackageResult();
        var package = FindPackage(packageId);
        if (package == null)
            return Fail(result, ErrorPackageNotFound);
        if (!CanAccessPackage(package))
            return Fail(result, ErrorAccessDenied);
        var plan = _db.HostingPlans.FirstOrDefault(p => p.PlanID == planId && p.IsAddon);
        if (plan == null)
            return Fail(result, ErrorPlanNotFound);
        if (AddonExceedsQuota(packageId, planId, quantity).Result)
            return Fail(result, ErrorQuotaExceeded);
        var addon = new PackageAddonsEntity
        {
            PackageID = packageId,
            PlanID = planId,
            Quantity = Math.Max(1, quantity),
            StatusID = statusId > 0 ? statusId : (int)PackageStatus.Active,
            PurchaseDate = purchaseDate == default ? DateTime.UtcNow : purchaseDate,
            Comments = comments,
        };
        _db.PackageAddons.Add(addon);
        _db.SaveChanges();
        WriteAddonHistory(addon, plan.PlanName, 1, null);
        AssignServices(package);
        result.Result = addon.PackageAddonID;
        return result;
    }

    public PackageResult UpdatePackageAddon(PackageAddonInfo addon) => addon?.PackageAddonId == null
        ? Fail(new PackageResult(), ErrorAddonNotFound)
        : UpdatePackageAddonLiteral(addon.PackageAddonId.Value, addon.PlanId, addon.Quantity, (int)addon.StatusId, addon.PurchaseDate ?? default, addon.Comments);

    public PackageResult UpdatePackageAddonLiteral(int packageAddonId, int planId, int quantity, int statusId, DateTime purchaseDate, string comments)
    {
        var result = new PackageResult();
        var addon = _db.PackageAddons.FirstOrDefault(a => a.PackageAddonID == packageAddonId);
        if (addon == null)
            return Fail(result, ErrorAddonNotFound);
        var check = CheckAbilityOfPackageAddonChange(packageAddonId, addon.PackageID, planId, quantity, (PackageStatus)statusId);
        if (check < 0)
            return Fail(result, check);
        addon.PlanID = planId > 0 ? planId : addon.PlanID;
        addon.Quantity = Math.Max(1, quantity);
        addon.StatusID = statusId > 0 ? statusId : addon.StatusID;
        if (purchaseDate != default)
            addon.PurchaseDate = purchaseDate;
        addon.Comments = comments;
        _db.SaveChanges();
        WriteAddonHistory(addon, _db.HostingPlans.Where(p => p.PlanID == addon.PlanID).Select(p => p.PlanName).FirstOrDefault(), 2, null);
        result.Result = 0;
        return result;
    }

    /// <summary>
    /// 0 when the add-on may change to the new plan, quantity and status: the caller reaches the space, the plan is an
    /// add-on, and an active add-on stays within the parent space's quotas.
    /// </summary>
    public int CheckAbilityOfPackageAddonChange(int packageAddonId, int packageId, int newAddonPlanId, int newQuantity, PackageStatus newStatus)
    {
        var addon = _db.PackageAddons.FirstOrDefault(a => a.PackageAddonID == packageAddonId && a.PackageID == packageId);
        if (addon == null)
            return ErrorAddonNotFound;
        var package = FindPackage(packageId);
        if (package == null)
            return ErrorPackageNotFound;
        if (!CanAccessPackage(package))
            return ErrorAccessDenied;
        if (newAddonPlanId > 0 && !_db.HostingPlans.Any(p => p.PlanID == newAddonPlanId && p.IsAddon))
            return ErrorPlanNotFound;
        if (newStatus != PackageStatus.Active)
            return 0;
        // The check counts the new plan and quantity in place of the add-on's current ones.
        var wasActive = addon.StatusID;
        addon.StatusID = (int)PackageStatus.Cancelled;
        try
        {
            return AddonExceedsQuota(packageId, newAddonPlanId > 0 ? newAddonPlanId : addon.PlanID, newQuantity).Result ? ErrorQuotaExceeded : 0;
        }
        finally
        {
            addon.StatusID = wasActive;
        }
    }

    public int DeletePackageAddon(int packageAddonId) => DeleteAddon(packageAddonId, _security.UserId);

    public int DeletePackageAddonWithUserId(int packageAddonId, int deletedByUserId) => DeleteAddon(packageAddonId, deletedByUserId);

    /// <summary>Deletes the add-on and the space's other add-ons of the same plan.</summary>
    public int DeleteSimilarPackageAddonsWithUserId(int packageAddonId, int deletedByUserId)
    {
        var addon = _db.PackageAddons.FirstOrDefault(a => a.PackageAddonID == packageAddonId);
        if (addon == null)
            return ErrorAddonNotFound;
        foreach (var id in _db.PackageAddons.Where(a => a.PackageID == addon.PackageID && a.PlanID == addon.PlanID).Select(a => a.PackageAddonID).ToList())
        {
            var result = DeleteAddon(id, deletedByUserId);
            if (result < 0)
                return result;
        }
        return 0;
    }

    private int DeleteAddon(int packageAddonId, int deletedByUserId)
    {
        var addon = _db.PackageAddons.FirstOrDefault(a => a.PackageAddonID == packageAddonId);
        if (addon == null)
            return ErrorAddonNotFound;
        var package = FindPackage(addon.PackageID);
        if (package != null && !CanAccessPackage(package))
            return ErrorAccessDenied;
        _db.PackageAddons.Remove(addon);
        _db.SaveChanges();
        WriteAddonHistory(addon, _db.HostingPlans.Where(p => p.PlanID == addon.PlanID).Select(p => p.PlanName).FirstOrDefault(), 3, deletedByUserId);
        return 0;
    }

    /// <summary>One history row per add-on change (action 1 added, 2 changed, 3 deleted), by whom.</summary>
    private void WriteAddonHistory(PackageAddonsEntity addon, string? planName, int action, int? byUserId)
    {
        var userId = byUserId is > 0 ? byUserId : _security.UserId > 0 ? _security.UserId : null;
        var user = userId == null ? null : _db.Users.FirstOrDefault(u => u.UserID == userId);
        _db.PackageAddonsHistory.Add(new PackageAddonsHistoryEntity
        {
            PackageID = addon.PackageID,
            PackageAddonID = addon.PackageAddonID,
            PlanID = addon.PlanID,
            AddonName = planName ?? "",
            Quantity = addon.Quantity,
            PurchaseDate = addon.PurchaseDate ?? DateTime.UtcNow,
            Comments = addon.Comments ?? "",
            StatusID = addon.StatusID,
            ActionId = action,
            ModifiedBy = userId,
            ModifiedByFullName = user == null ? "" : FullName(user),
            ModifiedDate = DateTime.UtcNow,
        });
        _db.SaveChanges();
    }

    public Task<bool> GetPackageAddonsHistoryExistsForTicket(string ticketId, DateTime? startDateTime) =>
        Task.FromResult(_db.PackageAddonsHistory.Any(h => h.Ticket == ticketId && (startDateTime == null || h.ModifiedDate >= startDateTime.Value)));

    #endregion

    #region Service items

    private sealed record ItemRow(int ItemID, string? ItemName, int ItemTypeID, string? TypeName, string? DisplayName, string? GroupName,
        int PackageID, string? PackageName, int ServiceID, int ServerID, string? ServerName, int UserID, string? Username, DateTime CreatedDate);

    /// <summary>The items of the spaces given, with their type, group, space, server and owner.</summary>
    private List<ItemRow> ItemRows(IReadOnlyCollection<int> packageIds)
    {
        var items = _db.ServiceItems.Where(i => i.PackageID != null && packageIds.Contains(i.PackageID.Value)).ToList();
        var types = _db.ServiceItemTypes.ToDictionary(t => t.ItemTypeID);
        var groups = _db.ResourceGroups.ToDictionary(g => g.GroupID, g => g.GroupName);
        var packages = _db.Packages.Where(p => packageIds.Contains(p.PackageID)).ToDictionary(p => p.PackageID);
        var serviceIds = items.Select(i => i.ServiceID ?? 0).Distinct().ToList();
        var services = _db.Services.Where(s => serviceIds.Contains(s.ServiceID)).ToDictionary(s => s.ServiceID, s => s.ServerID);
        var servers = ServerNames(services.Values.Select(v => (int?)v));
        var userIds = packages.Values.Select(p => p.UserID).Distinct().ToList();
        var users = _db.Users.Where(u => userIds.Contains(u.UserID)).ToDictionary(u => u.UserID, u => u.Username);
        return items.Select(i =>
        {
            var type = types.GetValueOrDefault(i.ItemTypeID ?? 0);
            var package = packages[i.PackageID!.Value];
            var serverId = services.GetValueOrDefault(i.ServiceID ?? 0);
            return new ItemRow(i.ItemID, i.ItemName, i.ItemTypeID ?? 0, type?.TypeName, type?.DisplayName,
                type?.GroupID is int g ? groups.GetValueOrDefault(g) : null, package.PackageID, package.PackageName, i.ServiceID ?? 0,
                serverId, servers.GetValueOrDefault(serverId), package.UserID, users.GetValueOrDefault(package.UserID), i.CreatedDate ?? default);
        }).OrderBy(r => r.ItemName).ToList();
    }

    private List<int> ItemPackages(int packageId, bool recursive)
    {
        if (ReadPackage(packageId) == null)
            return new();
        return recursive ? NestedPackageIds(packageId) : new List<int> { packageId };
    }

    private static bool TypeMatches(ItemRow row, string? typeName) =>
        string.IsNullOrEmpty(typeName) || string.Equals(row.TypeName, typeName, StringComparison.OrdinalIgnoreCase)
        || (row.TypeName?.Split(',')[0].Split('.').Last().Equals(typeName, StringComparison.OrdinalIgnoreCase) ?? false);

    public DataSet GetRawPackageItems(int packageId) =>
        ToDataSet(ToTable("Items", ItemRows(ItemPackages(packageId, false))));

    public DataSet GetRawPackageItemsByType(int packageId, string itemTypeName, bool recursive) =>
        ToDataSet(ToTable("Items", ItemRows(ItemPackages(packageId, recursive)).Where(r => TypeMatches(r, itemTypeName))));

    public DataSet GetRawPackageItemsPaged(int packageId, string groupName, string typeName, int serverId, bool recursive, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows) =>
        GetRawPackageItemsPagedFiltered(packageId, groupName, typeName, serverId, 0, recursive, filterColumn, filterValue, sortColumn, startRow, maximumRows);

    /// <summary>Table 0 the number of matching items, table 1 the page.</summary>
    public DataSet GetRawPackageItemsPagedFiltered(int packageId, string groupName, string typeName, int serverId, int serviceId, bool recursive, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
    {
        // An item type stands for every group that keeps it (one SqlDatabase type for MySQL, MySQL Linux...), so an
        // item is also of the group of its service's provider.
        var groupServices = (from s in _db.Services join p in _db.Providers on s.ProviderID equals p.ProviderID
            join g in _db.ResourceGroups on p.GroupID equals g.GroupID where g.GroupName == groupName select s.ServiceID).ToList();
        var rows = ItemRows(ItemPackages(packageId, recursive))
            .Where(r => string.IsNullOrEmpty(groupName) || string.Equals(r.GroupName, groupName, StringComparison.OrdinalIgnoreCase) || groupServices.Contains(r.ServiceID))
            .Where(r => TypeMatches(r, typeName) && (serverId <= 0 || r.ServerID == serverId) && (serviceId <= 0 || r.ServiceID == serviceId));
        var filtered = FilterLike(rows, string.IsNullOrEmpty(filterColumn) ? nameof(ItemRow.ItemName) : filterColumn, filterValue).ToList();
        return ToDataSet(CountTable(filtered.Count), ToTable("Items", Page(SortBy(filtered, sortColumn), startRow, maximumRows)));
    }

    /// <summary>Forgets the item (its space keeps no record of it); the item stays on its provider's host.</summary>
    public int DetachPackageItem(int itemId)
    {
        var item = _db.ServiceItems.FirstOrDefault(i => i.ItemID == itemId);
        if (item == null)
            return ErrorItemNotFound;
        if (item.PackageID is int packageId && FindPackage(packageId) is { } package && !CanAccessPackage(package))
            return ErrorAccessDenied;
        _db.ServiceItemProperties.RemoveRange(_db.ServiceItemProperties.Where(p => p.ItemID == itemId));
        _db.ServiceItems.Remove(item);
        _db.SaveChanges();
        return 0;
    }

    /// <summary>Points the item's record at another service of the same group; moving its content is the servers service's work.</summary>
    public int MovePackageItem(int itemId, int destinationServiceId)
    {
        var item = _db.ServiceItems.FirstOrDefault(i => i.ItemID == itemId);
        if (item == null)
            return ErrorItemNotFound;
        if (!_security.IsAdministrator)
            return ErrorAccessDenied;
        if (!_db.Services.Any(s => s.ServiceID == destinationServiceId))
            return ErrorServiceNotFound;
        item.ServiceID = destinationServiceId;
        _db.SaveChanges();
        return 0;
    }

    public int GetPackageItemServiceId(int itemId)
    {
        var item = _db.ServiceItems.FirstOrDefault(i => i.ItemID == itemId);
        if (item?.PackageID is int packageId)
            ReadPackage(packageId);
        return item?.ServiceID ?? 0;
    }

    public DataSet GetSearchableServiceItemTypes() =>
        ToDataSet(ToTable("ItemTypes", _db.ServiceItemTypes.Where(t => t.Searchable == true).OrderBy(t => t.TypeOrder).ToList()
            .Select(t => new { ItemTypeID = t.ItemTypeID, DisplayName = t.DisplayName, TypeName = t.TypeName, GroupID = t.GroupID ?? 0 })));

    #endregion

    #region Search

    /// <summary>The spaces of the user and of the accounts below it, for the searches.</summary>
    private List<int> SearchPackages(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        var users = UserTree(userId);
        return _db.Packages.Where(p => users.Contains(p.UserID)).Select(p => p.PackageID).ToList();
    }

    public DataSet SearchServiceItemsPaged(int userId, int itemTypeId, string filterValue, string sortColumn, int startRow, int maximumRows)
    {
        var rows = FilterLike(ItemRows(SearchPackages(userId)).Where(r => itemTypeId <= 0 || r.ItemTypeID == itemTypeId), nameof(ItemRow.ItemName), filterValue).ToList();
        return ToDataSet(CountTable(rows.Count), ToTable("Items", Page(SortBy(rows, sortColumn), startRow, maximumRows)));
    }

    /// <summary>A search hit; the header search also reads the account's full name, and an account id, service level and
    /// colour, which no hit of these kinds has.</summary>
    private sealed record SearchRow(int ItemID, string? TextSearch, string? ColumnType, string? FullType, int PackageID, string? PackageName,
        int UserID, string? Username, int StatusID, int RoleID, string? Fullname, int? AccountID = null, int? LevelID = null, string? Color = null);

    /// <summary>Accounts, spaces and items below the user whose names match, as one list.</summary>
    private List<SearchRow> SearchRows(int userId, string? filterValue, int statusId, int roleId, string? colType)
    {
        _security.CheckUserAccess(_db, userId);
        var userIds = UserTree(userId);
        var users = _db.Users.Where(u => userIds.Contains(u.UserID) && !u.IsPeer).ToList();
        var rows = users.Where(u => u.UserID != userId)
            .Select(u => new SearchRow(u.UserID, u.Username, "Users", "Users", 0, null, u.UserID, u.Username, u.StatusID, u.RoleID, FullName(u))).ToList();
        var names = users.ToDictionary(u => u.UserID);
        var packages = _db.Packages.Where(p => userIds.Contains(p.UserID)).ToList();
        rows.AddRange(packages.Select(p => new SearchRow(p.PackageID, p.PackageName, "Space", "Space", p.PackageID, p.PackageName, p.UserID,
            names.GetValueOrDefault(p.UserID)?.Username, p.StatusID, names.GetValueOrDefault(p.UserID)?.RoleID ?? 0, FullName(names.GetValueOrDefault(p.UserID)))));
        rows.AddRange(ItemRows(packages.Select(p => p.PackageID).ToList()).Select(i => new SearchRow(i.ItemID, i.ItemName, i.DisplayName ?? i.TypeName,
            i.TypeName, i.PackageID, i.PackageName, i.UserID, i.Username, 0, names.GetValueOrDefault(i.UserID)?.RoleID ?? 0, FullName(names.GetValueOrDefault(i.UserID)))));
        return FilterLike(rows, nameof(SearchRow.TextSearch), filterValue)
            .Where(r => (statusId <= 0 || r.StatusID == statusId) && (roleId <= 0 || r.RoleID == roleId))
            .Where(r => string.IsNullOrEmpty(colType) || colType.Split(',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries)
                .Any(t => string.Equals(t.Trim('\''), r.ColumnType, StringComparison.OrdinalIgnoreCase)))
            .ToList();
    }

    public DataSet GetSearchObject(int userId, string filterColumn, string filterValue, int statusId, int roleId, string sortColumn, int startRow, int maximumRows, string colType, string fullType)
    {
        var rows = SearchRows(userId, filterValue, statusId, roleId, colType);
        var types = rows.GroupBy(r => r.ColumnType).Select(g => new { ColumnType = g.Key, Count = g.Count() });
        return ToDataSet(CountTable(rows.Count), ToTable("Results", Page(SortBy(rows, sortColumn), startRow, maximumRows)), ToTable("Types", types));
    }

    public DataSet GetSearchObjectQuickFind(int userId, string filterColumn, string filterValue, int statusId, int roleId, string sortColumn, int maximumRows, string colType, string fullType) =>
        GetSearchObject(userId, filterColumn, filterValue, statusId, roleId, sortColumn, 0, maximumRows, colType, fullType);

    /// <summary>Table 2 the matches, as the global search reads them (tables 0 and 1 the count and the kinds found).</summary>
    public DataSet GetTextSearchObject(int userId, string filterValue)
    {
        var rows = SearchRows(userId, filterValue, 0, 0, null);
        return ToDataSet(CountTable(rows.Count), ToTable("Types", rows.GroupBy(r => r.ColumnType).Select(g => new { ColumnType = g.Key, Count = g.Count() })), ToTable("Results", rows));
    }

    /// <summary>The items below the space (recursive: and its nested spaces) of the named type or group, filtered and paged.</summary>
    public DataSet GetSearchTableByColumns(string PagedStored, string FilterValue, int MaximumRows, bool Recursive, int PoolID, int ServerID, int StatusID, int PlanID, int OrgID, string ItemTypeName, string GroupName, int packageId, string VPSType, int RoleID, int UserID, string FilterColumns) =>
        GetRawPackageItemsPagedFiltered(packageId, GroupName, ItemTypeName, ServerID, 0, Recursive, FilterColumns, FilterValue, null!, 0, MaximumRows);

    #endregion

    #region Disk space and bandwidth

    private List<int> ReportPackages(int userId, int packageId)
    {
        if (packageId > 0)
            return ItemPackages(packageId, true);
        return SearchPackages(userId);
    }

    /// <summary>
    /// A space's row of the disk space and bandwidth dashboards: its nested spaces, status, owner (with e-mail and
    /// comments), the quota's allocation (MB, -1 unlimited) and what the space and its nested spaces use of it (MB, and
    /// as a percentage of a limited allocation).
    /// </summary>
    private sealed record UsageRow(int PackageID, string? PackageName, int PackagesNumber, int StatusID, int UserID, string? Username,
        string? Email, string? UserComments, int QuotaValue, int Used, int UsagePercentage);

    /// <summary>Per space: the MB used of the quota (disk space or bandwidth) against its allocation.</summary>
    private List<UsageRow> UsageRows(IEnumerable<int> packageIds, string quotaName, Func<List<int>, Dictionary<int, long>> used)
    {
        var packages = _db.Packages.Where(p => packageIds.Contains(p.PackageID)).ToList();
        var quota = _db.Quotas.FirstOrDefault(q => q.QuotaName == quotaName);
        var userIds = packages.Select(p => p.UserID).Distinct().ToList();
        var users = _db.Users.Where(u => userIds.Contains(u.UserID)).ToDictionary(u => u.UserID);
        var nested = packages.ToDictionary(p => p.PackageID, p => NestedPackageIds(p.PackageID));
        var usage = used(nested.Values.SelectMany(ids => ids).Distinct().ToList());
        return packages.Select(p =>
        {
            var allocated = quota == null ? -1 : PackageQuotaValues(p).GetValueOrDefault(quota.QuotaID, 0);
            var mb = (int)(nested[p.PackageID].Sum(id => usage.GetValueOrDefault(id)) / (1024 * 1024));
            var user = users.GetValueOrDefault(p.UserID);
            return new UsageRow(p.PackageID, p.PackageName, nested[p.PackageID].Count - 1, p.StatusID, p.UserID, user?.Username,
                user?.Email, user?.Comments, allocated, mb, allocated > 0 ? (int)(mb * 100L / allocated) : 0);
        }).ToList();
    }

    /// <summary>The rows as a table named as the use they give (Diskspace, Bandwidth), whose used MB column takes that name too.</summary>
    private static DataTable UsageTable(string name, IEnumerable<UsageRow> rows)
    {
        var table = ToTable(name, rows);
        table.Columns[nameof(UsageRow.Used)]!.ColumnName = name;
        return table;
    }

    private Dictionary<int, long> DiskspaceUsed(List<int> ids) =>
        _db.PackagesDiskspace.Where(d => ids.Contains(d.PackageID)).ToList().GroupBy(d => d.PackageID).ToDictionary(g => g.Key, g => g.Sum(d => d.DiskSpace));

    private Func<List<int>, Dictionary<int, long>> BandwidthUsed(DateTime start, DateTime end) => ids =>
        _db.PackagesBandwidth.Where(b => ids.Contains(b.PackageID) && b.LogDate >= start && b.LogDate <= end).ToList()
            .GroupBy(b => b.PackageID).ToDictionary(g => g.Key, g => g.Sum(b => b.BytesSent + b.BytesReceived));

    public DataSet GetPackagesDiskspacePaged(int userId, int packageId, string sortColumn, int startRow, int maximumRows)
    {
        var rows = UsageRows(ReportPackages(userId, packageId), DiskspaceQuota, DiskspaceUsed);
        return ToDataSet(CountTable(rows.Count), UsageTable("Diskspace", Page(SortBy(rows, sortColumn), startRow, maximumRows)));
    }

    public DataSet GetPackagesBandwidthPaged(int userId, int packageId, DateTime startDate, DateTime endDate, string sortColumn, int startRow, int maximumRows)
    {
        var rows = UsageRows(ReportPackages(userId, packageId), BandwidthQuota, BandwidthUsed(startDate, endDate));
        return ToDataSet(CountTable(rows.Count), UsageTable("Bandwidth", Page(SortBy(rows, sortColumn), startRow, maximumRows)));
    }

    /// <summary>The space's disk space by resource group, in MB.</summary>
    public DataSet GetPackageDiskspace(int packageId)
    {
        var ids = ItemPackages(packageId, true);
        var groups = _db.ResourceGroups.ToDictionary(g => g.GroupID, g => g.GroupName);
        var rows = _db.PackagesDiskspace.Where(d => ids.Contains(d.PackageID)).ToList().GroupBy(d => d.GroupID)
            .Select(g => new { GroupID = g.Key, GroupName = groups.GetValueOrDefault(g.Key), Diskspace = g.Sum(d => d.DiskSpace) / (1024 * 1024), DiskspaceBytes = g.Sum(d => d.DiskSpace) });
        return ToDataSet(ToTable("Diskspace", rows));
    }

    /// <summary>The space's traffic in the period by resource group, in MB.</summary>
    public DataSet GetPackageBandwidth(int packageId, DateTime startDate, DateTime endDate)
    {
        var ids = ItemPackages(packageId, true);
        var groups = _db.ResourceGroups.ToDictionary(g => g.GroupID, g => g.GroupName);
        var rows = _db.PackagesBandwidth.Where(b => ids.Contains(b.PackageID) && b.LogDate >= startDate && b.LogDate <= endDate).ToList().GroupBy(b => b.GroupID)
            .Select(g => new
            {
                GroupID = g.Key,
                GroupName = groups.GetValueOrDefault(g.Key),
                BytesSent = g.Sum(b => b.BytesSent),
                MegaBytesSent = g.Sum(b => b.BytesSent) / (1024 * 1024),
                BytesReceived = g.Sum(b => b.BytesReceived),
                MegaBytesReceived = g.Sum(b => b.BytesReceived) / (1024 * 1024),
                BytesTotal = g.Sum(b => b.BytesSent + b.BytesReceived),
                MegaBytesTotal = g.Sum(b => b.BytesSent + b.BytesReceived) / (1024 * 1024),
            });
        return ToDataSet(ToTable("Bandwidth", rows));
    }

    /// <summary>
    /// The spaces as the overusage reports read them (HostingSpace: each one's id, name, number of child spaces, plan,
    /// names from the top space down, creation date, server, status and owner).
    /// </summary>
    private DataTable HostingSpaceTable(List<int> ids)
    {
        var all = _db.Packages.ToDictionary(p => p.PackageID);
        var plans = _db.HostingPlans.ToDictionary(p => p.PlanID, p => p.PlanName);
        var users = _db.Users.ToDictionary(u => u.UserID, u => u.Username);
        var servers = ServerNames(ids.Where(all.ContainsKey).Select(id => all[id].ServerID));
        string TreeName(PackagesEntity p) =>
            p.ParentPackageID is int parent && all.TryGetValue(parent, out var up) ? TreeName(up) + "/" + p.PackageName : p.PackageName ?? "";
        return ToTable("HostingSpace", ids.Where(all.ContainsKey).Select(id => all[id]).Select(p => new
        {
            HostingSpaceId = p.PackageID, HostingSpaceName = p.PackageName ?? "",
            ChildSpaceQuantity = all.Values.Count(c => c.ParentPackageID == p.PackageID),
            HostingPlanId = p.PlanID, HostingPlanName = p.PlanID is int plan ? plans.GetValueOrDefault(plan) : null,
            HostingSpaceFullTreeName = TreeName(p), HostingSpaceCreationDate = p.PurchaseDate,
            Location = p.ServerID is int server ? servers.GetValueOrDefault(server) : null,
            Status = p.StatusID.ToString(CultureInfo.InvariantCulture),
            UserId = p.UserID, UserName = users.GetValueOrDefault(p.UserID) ?? "",
        }));
    }

    /// <summary>A space's MB used and allocated, named as the overusage reports read them.</summary>
    private static DataTable OverusageTable(string name, IEnumerable<UsageRow> rows) =>
        ToTable(name, rows.Select(r => new { HostingSpaceId = r.PackageID, Used = (long)r.Used, Allocated = (long)r.QuotaValue }));

    private static bool Overused(UsageRow r) => r.QuotaValue >= 0 && r.Used > r.QuotaValue;

    /// <summary>
    /// The overusage report as the reports page reads it: the spaces (HostingSpace), then those over their disk space
    /// quota and over their bandwidth quota in the period (DiskspaceOverusage, BandwidthOverusage: the space's id, MB used
    /// and allocated).
    /// </summary>
    public DataSet GetOverusageSummaryReport(int userId, int packageId, DateTime startDate, DateTime endDate)
    {
        var ids = ReportPackages(userId, packageId);
        return ToDataSet(HostingSpaceTable(ids),
            OverusageTable("DiskspaceOverusage", UsageRows(ids, DiskspaceQuota, DiskspaceUsed).Where(Overused)),
            OverusageTable("BandwidthOverusage", UsageRows(ids, BandwidthQuota, BandwidthUsed(startDate, endDate)).Where(Overused)));
    }

    /// <summary>
    /// One space's disk space overusage: the space (HostingSpace), its MB used and allocated (DiskspaceOverusage) and its
    /// use by resource group against the allocation (OverusageDetails).
    /// </summary>
    public DataSet GetDiskspaceOverusageDetailsReport(int userId, int packageId)
    {
        var ids = ItemPackages(packageId, false);
        var usage = UsageRows(ids, DiskspaceQuota, DiskspaceUsed);
        var allowed = usage.Select(r => (long)r.QuotaValue).FirstOrDefault();
        return ToDataSet(HostingSpaceTable(ids), OverusageTable("DiskspaceOverusage", usage),
            ToTable("OverusageDetails", GetPackageDiskspace(packageId).Tables[0].Rows.Cast<DataRow>().Select(g => new
            {
                OverusageType = "Diskspace", ResourceGroupName = g["GroupName"] as string ?? "", Used = (long)g["Diskspace"], Allowed = allowed,
            })));
    }

    /// <summary>One space's bandwidth overusage in the period: the space (HostingSpace) and its MB used and allocated (BandwidthOverusage).</summary>
    public DataSet GetBandwidthOverusageDetailsReport(int userId, int packageId, DateTime startDate, DateTime endDate)
    {
        var ids = ItemPackages(packageId, false);
        return ToDataSet(HostingSpaceTable(ids), OverusageTable("BandwidthOverusage", UsageRows(ids, BandwidthQuota, BandwidthUsed(startDate, endDate))));
    }

    #endregion
}
