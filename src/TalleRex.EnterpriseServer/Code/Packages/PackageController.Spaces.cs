using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Users;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.Server.Client;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.Providers.Base.Common;

namespace TalleRex.EnterpriseServer.Code.Packages;

/// <summary>
/// Spaces (packages): a user's space on a plan, nested in the space that the plan draws from, with the services of
/// the plan's server that serve each of its resource groups.
/// </summary>
public partial class PackageController
{
    #region Lists

    public List<int> GetPackageIdsNoRecurse(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        return _db.Packages.Where(p => p.UserID == userId).OrderBy(p => p.PackageID).Select(p => p.PackageID).ToList();
    }

    /// <summary>The spaces of the user and of every account below it.</summary>
    public List<PackageInfo> GetPackages(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        var users = UserTree(userId);
        return ToPackageInfos(_db.Packages.Where(p => users.Contains(p.UserID)).OrderBy(p => p.PackageName).ToList());
    }

    public List<PackageInfo> GetMyPackages(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        return ToPackageInfos(_db.Packages.Where(p => p.UserID == userId).OrderBy(p => p.PackageID).ToList());
    }

    private DataSet PackagesDataSet(IEnumerable<PackageInfo> packages) =>
        ToDataSet(ToTable("Packages", PackagesDataSetRows(packages.ToList())));

    private static IEnumerable<PackageRow> PackageRows(List<PackageInfo> list, Dictionary<int, UsersEntity> users, Dictionary<int, string?> plans) =>
        list.Select(p => new PackageRow(p.PackageId, p.ParentPackageId, p.UserId, p.PackageName, p.PackageComments, p.ServerId, p.ServerName,
            p.PlanId, plans.GetValueOrDefault(p.PlanId), p.StatusId, p.PurchaseDate, p.DefaultTopPackage, p.OverrideQuotas,
            users.GetValueOrDefault(p.UserId)?.Username, FullName(users.GetValueOrDefault(p.UserId)), users.GetValueOrDefault(p.UserId)?.Email,
            users.GetValueOrDefault(p.UserId)?.RoleID ?? 0));

    private sealed record PackageRow(int PackageID, int? ParentPackageID, int UserID, string? PackageName, string? PackageComments, int ServerID,
        string? ServerName, int PlanID, string? PlanName, int StatusID, DateTime PurchaseDate, bool DefaultTopPackage, bool OverrideQuotas,
        string? Username, string FullName, string? Email, int RoleID);

    public DataSet GetRawPackages(int userId) => PackagesDataSet(GetPackages(userId));

    public DataSet GetRawMyPackages(int userId) => PackagesDataSet(GetMyPackages(userId));

    public List<PackageInfo> GetPackagePackages(int packageId)
    {
        if (ReadPackage(packageId) == null)
            return new List<PackageInfo>();
        return ToPackageInfos(_db.Packages.Where(p => p.ParentPackageID == packageId).OrderBy(p => p.PackageName).ToList().Where(CanAccessPackage));
    }

    public PackageInfo[] GetPackagesByIds(int[] packageIds)
    {
        var ids = packageIds ?? [];
        return ToPackageInfos(_db.Packages.Where(p => ids.Contains(p.PackageID)).ToList().Where(CanAccessPackage)).ToArray();
    }

    public DataSet GetPackagesPaged(int userId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
    {
        var rows = FilterLike(PackagesDataSetRows(GetPackages(userId)), filterColumn, filterValue).ToList();
        return ToDataSet(CountTable(rows.Count), ToTable("Packages", Page(SortBy(rows, sortColumn), startRow, maximumRows)));
    }

    private List<PackageRow> PackagesDataSetRows(List<PackageInfo> list)
    {
        var userIds = list.Select(p => p.UserId).Distinct().ToList();
        var users = _db.Users.Where(u => userIds.Contains(u.UserID)).ToDictionary(u => u.UserID);
        var planIds = list.Select(p => p.PlanId).Distinct().ToList();
        var plans = _db.HostingPlans.Where(p => planIds.Contains(p.PlanID)).ToDictionary(p => p.PlanID, p => p.PlanName);
        return PackageRows(list, users, plans).ToList();
    }

    /// <summary>The spaces nested below the space (not itself), filtered by status, plan and server where given (> 0).</summary>
    public DataSet GetNestedPackagesPaged(int packageId, string filterColumn, string filterValue, int statusId, int planId, int serverId, string sortColumn, int startRow, int maximumRows)
    {
        ReadPackage(packageId);
        var ids = NestedPackageIds(packageId).Where(i => i != packageId).ToList();
        var packages = _db.Packages.Where(p => ids.Contains(p.PackageID)).ToList().Where(CanAccessPackage)
            .Where(p => (statusId <= 0 || p.StatusID == statusId) && (planId <= 0 || p.PlanID == planId) && (serverId <= 0 || p.ServerID == serverId));
        var rows = FilterLike(PackagesDataSetRows(ToPackageInfos(packages)), filterColumn, filterValue).ToList();
        return ToDataSet(CountTable(rows.Count), ToTable("Packages", Page(SortBy(rows, sortColumn), startRow, maximumRows)));
    }

    /// <summary>Table 0 the number of nested spaces (PackagesNumber), table 1 that number by status.</summary>
    public DataSet GetNestedPackagesSummary(int packageId)
    {
        ReadPackage(packageId);
        var ids = NestedPackageIds(packageId).Where(i => i != packageId).ToList();
        var statuses = _db.Packages.Where(p => ids.Contains(p.PackageID)).Select(p => p.StatusID).ToList();
        return ToDataSet(
            ToTable("Total", new[] { new { PackagesNumber = statuses.Count } }),
            ToTable("ByStatus", statuses.GroupBy(s => s).OrderBy(g => g.Key).Select(g => new { StatusID = g.Key, PackagesNumber = g.Count() })));
    }

    #endregion

    #region One space

    public PackageInfo GetPackage(int packageId)
    {
        var package = ReadPackage(packageId);
        if (package == null)
            return null!;
        var info = ToPackageInfo(package);
        var groups = PackageGroups(package);
        var groupEntities = _db.ResourceGroups.Where(g => groups.Keys.Contains(g.GroupID)).ToList();
        info.Groups = groupEntities.Select(g => ToGroupInfo(g, true, true, groups[g.GroupID])).ToArray();
        if (package.OverrideQuotas)
            info.Quotas = _db.PackageQuotas.Where(q => q.PackageID == packageId).Join(_db.Quotas, v => v.QuotaID, q => q.QuotaID, (v, q) => new { v, q }).ToList()
                .Select(x => ToPlanQuotaInfo(package.PlanID ?? 0, x.q, x.v.QuotaValue)).ToArray();
        return info;
    }

    public int GetPackageOwnerId(int packageId) => ReadPackage(packageId)?.UserID ?? 0;

    /// <summary>The user's space marked as its default, else its first.</summary>
    public Task<int> GetDefaultPackageId(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        var ids = _db.Packages.Where(p => p.UserID == userId).OrderByDescending(p => p.DefaultTopPackage).ThenBy(p => p.PackageID).Select(p => p.PackageID).ToList();
        return Task.FromResult(ids.FirstOrDefault());
    }

    public bool SetDefaultTopPackage(int userId, int packageId)
    {
        if (!_security.CanAccessUser(_db, userId))
            return false;
        var packages = _db.Packages.Where(p => p.UserID == userId).ToList();
        if (packages.All(p => p.PackageID != packageId))
            return false;
        foreach (var p in packages)
            p.DefaultTopPackage = p.PackageID == packageId;
        _db.SaveChanges();
        return true;
    }

    #endregion

    #region Changes

    /// <summary>
    /// A space for the user on the plan, nested in the space that the plan draws from, on the plan's server, with the
    /// services of that server that serve the plan's groups.
    /// </summary>
    public PackageResult AddPackage(int userId, int planId, string packageName, string packageComments, int statusId, DateTime purchaseDate)
    {
        var result = new PackageResult();
        if (!_db.Users.Any(u => u.UserID == userId))
            return Fail(result, ErrorUserNotFound);
        if (!_security.CanAccessUser(_db, userId))
            return Fail(result, ErrorAccessDenied);
        var plan = _db.HostingPlans.FirstOrDefault(p => p.PlanID == planId && !p.IsAddon);
        if (plan == null)
            return Fail(result, ErrorPlanNotFound);
        if (!CanReadPlan(plan))
            return Fail(result, ErrorAccessDenied);

        var package = new PackagesEntity
        {
            UserID = userId,
            ParentPackageID = plan.PackageID,
            PlanID = plan.PlanID,
            ServerID = plan.ServerID,
            PackageName = string.IsNullOrWhiteSpace(packageName) ? plan.PlanName : packageName.Trim(),
            PackageComments = packageComments,
            StatusID = statusId > 0 ? statusId : (int)PackageStatus.Active,
            PurchaseDate = purchaseDate == default ? DateTime.UtcNow : purchaseDate,
            StatusIDchangeDate = DateTime.UtcNow,
            DefaultTopPackage = !_db.Packages.Any(p => p.UserID == userId),
        };
        _db.Packages.Add(package);
        _db.SaveChanges();
        AssignServices(package);
        result.Result = package.PackageID;
        result.StatusId = package.StatusID;
        return result;
    }

    /// <summary>
    /// Joins the space to a service of its server for each of its groups that has none yet (the first service on the
    /// server whose provider serves the group).
    /// </summary>
    private void AssignServices(PackagesEntity package)
    {
        if (package.ServerID is not int serverId)
            return;
        var groups = PackageGroups(package).Keys.ToList();
        var assigned = _db.PackageServices.Where(s => s.PackageID == package.PackageID)
            .Join(_db.Services, ps => ps.ServiceID, s => s.ServiceID, (ps, s) => s.ProviderID)
            .Join(_db.Providers, id => id, p => (int?)p.ProviderID, (id, p) => p.GroupID).ToList();
        var candidates = _db.Services.Where(s => s.ServerID == serverId)
            .Join(_db.Providers, s => s.ProviderID, p => (int?)p.ProviderID, (s, p) => new { s.ServiceID, p.GroupID })
            .Where(x => groups.Contains(x.GroupID)).OrderBy(x => x.ServiceID).ToList();
        foreach (var group in candidates.Where(c => !assigned.Contains(c.GroupID)).GroupBy(c => c.GroupID))
            _db.PackageServices.Add(new PackageServicesEntity { PackageID = package.PackageID, ServiceID = group.First().ServiceID });
        _db.SaveChanges();
    }

    public PackageResult UpdatePackage(PackageInfo package)
    {
        var result = new PackageResult();
        var entity = package == null ? null : FindPackage(package.PackageId);
        if (entity == null)
            return Fail(result, ErrorPackageNotFound);
        if (!CanAccessPackage(entity))
            return Fail(result, ErrorAccessDenied);
        if (package!.PlanId > 0 && package.PlanId != entity.PlanID)
        {
            var plan = _db.HostingPlans.FirstOrDefault(p => p.PlanID == package.PlanId && !p.IsAddon);
            if (plan == null)
                return Fail(result, ErrorPlanNotFound);
            entity.PlanID = plan.PlanID;
            // A space on no server yet (the administrator's, made with the database) is put on its plan's.
            entity.ServerID ??= plan.ServerID;
        }
        entity.PackageName = string.IsNullOrWhiteSpace(package.PackageName) ? entity.PackageName : package.PackageName.Trim();
        entity.PackageComments = package.PackageComments;
        if (package.StatusId > 0 && package.StatusId != entity.StatusID)
        {
            entity.StatusID = package.StatusId;
            entity.StatusIDchangeDate = DateTime.UtcNow;
        }
        if (package.PurchaseDate != default)
            entity.PurchaseDate = package.PurchaseDate;
        entity.OverrideQuotas = package.OverrideQuotas;
        if (package.OverrideQuotas)
        {
            if (package.Groups != null)
            {
                _db.PackageResources.RemoveRange(_db.PackageResources.Where(r => r.PackageID == entity.PackageID));
                _db.PackageResources.AddRange(package.Groups.Where(g => g.Enabled).GroupBy(g => g.GroupId).Select(g => new PackageResourcesEntity
                {
                    PackageID = entity.PackageID, GroupID = g.Key, CalculateDiskSpace = g.First().CalculateDiskSpace, CalculateBandwidth = g.First().CalculateBandwidth,
                }));
            }
            if (package.Quotas != null)
            {
                var values = package.Quotas.GroupBy(q => q.QuotaId).ToDictionary(g => g.Key, g => g.Last().QuotaValue);
                if (entity.ParentPackageID is int parentId && FindPackage(parentId) is { } parent)
                {
                    var exceeding = ExceedingQuotas(parent, values);
                    if (exceeding.Rows.Count > 0)
                    {
                        result.ExceedingQuotas = ToDataSet(exceeding);
                        return Fail(result, ErrorQuotaExceeded);
                    }
                }
                var known = _db.Quotas.Select(q => q.QuotaID).ToHashSet();
                _db.PackageQuotas.RemoveRange(_db.PackageQuotas.Where(q => q.PackageID == entity.PackageID));
                _db.PackageQuotas.AddRange(values.Where(v => known.Contains(v.Key)).Select(v => new PackageQuotasEntity { PackageID = entity.PackageID, QuotaID = v.Key, QuotaValue = v.Value }));
            }
        }
        _db.SaveChanges();
        AssignServices(entity);
        result.Result = 0;
        result.StatusId = entity.StatusID;
        return result;
    }

    public PackageResult UpdatePackageLiteral(int packageId, int statusId, int planId, DateTime purchaseDate, string packageName, string packageComments)
    {
        var entity = FindPackage(packageId);
        if (entity == null)
            return Fail(new PackageResult(), ErrorPackageNotFound);
        var info = ToPackageInfo(entity);
        info.StatusId = statusId;
        info.PlanId = planId;
        info.PurchaseDate = purchaseDate;
        info.PackageName = packageName;
        info.PackageComments = packageComments;
        return UpdatePackage(info);
    }

    public int UpdatePackageName(int packageId, string packageName, string packageComments)
    {
        var entity = FindPackage(packageId);
        if (entity == null)
            return ErrorPackageNotFound;
        if (!CanAccessPackage(entity))
            return ErrorAccessDenied;
        if (!string.IsNullOrWhiteSpace(packageName))
            entity.PackageName = packageName.Trim();
        entity.PackageComments = packageComments;
        _db.SaveChanges();
        return 0;
    }

    /// <summary>Moves the space (a reseller's) under another parent space and plan.</summary>
    public int UpdatePackageResellerData(int packageId, int parentPackageId, int planId)
    {
        var entity = FindPackage(packageId);
        if (entity == null)
            return ErrorPackageNotFound;
        if (!CanAccessPackage(entity))
            return ErrorAccessDenied;
        if (parentPackageId > 0)
        {
            if (FindPackage(parentPackageId) is not { } parent || !CanAccessPackage(parent))
                return ErrorPackageNotFound;
            if (NestedPackageIds(packageId).Contains(parentPackageId))
                return ErrorPackageHasNested;
            entity.ParentPackageID = parentPackageId;
        }
        if (planId > 0)
        {
            if (!_db.HostingPlans.Any(p => p.PlanID == planId && !p.IsAddon))
                return ErrorPlanNotFound;
            entity.PlanID = planId;
        }
        _db.SaveChanges();
        return 0;
    }

    /// <summary>
    /// Deletes the space with what it holds: its organizations (their Microsoft 365 users left in place for the
    /// organizations of <paramref name="organizationIdsForLeaveO365Users"/>), its other items on their services' hosts,
    /// its folder where <paramref name="deleteSpaceDirectory"/> asks, then its records. A space with spaces of its own
    /// is refused.
    /// </summary>
    public int DeletePackage(int packageId, int[] organizationIdsForLeaveO365Users, bool deleteSpaceDirectory)
    {
        var entity = FindPackage(packageId);
        if (entity == null)
            return ErrorPackageNotFound;
        if (!CanAccessPackage(entity))
            return ErrorAccessDenied;
        if (_db.Packages.Any(p => p.ParentPackageID == packageId))
            return ErrorPackageHasNested;
        if (_services != null)
        {
            var organizations = _services.GetRequiredService<HostedSolution.IOrganizationController>();
            foreach (var orgItemId in _db.ServiceItems.Where(i => i.PackageID == packageId && _db.ExchangeOrganizations.Any(o => o.ItemID == i.ItemID)).Select(i => i.ItemID).ToList())
            {
                var result = organizations.DeleteOrganization(orgItemId, (organizationIdsForLeaveO365Users ?? []).Contains(orgItemId));
                if (result < 0)
                    return result;
            }
        }
        var homeFolderType = typeof(TalleRex.Providers.Base.OS.HomeFolder).FullName!;
        OnHosts([packageId], t => t.Disposable == true && !t.TypeName!.StartsWith(homeFolderType + ","), (proxy, items) => proxy.DeleteServiceItems(items));
        if (deleteSpaceDirectory)
            foreach (var folder in ItemsOf([packageId], t => t.TypeName!.StartsWith(homeFolderType + ",")))
                ServiceProxyFactory.GetServiceProxy<OperatingSystemProxy>(_db, folder.Item.ServiceID!.Value).DeleteFile(folder.Item.ItemName);
        var itemIds = _db.ServiceItems.Where(i => i.PackageID == packageId).Select(i => i.ItemID).ToList();
        _db.ServiceItemProperties.RemoveRange(_db.ServiceItemProperties.Where(p => itemIds.Contains(p.ItemID)));
        _db.ServiceItems.RemoveRange(_db.ServiceItems.Where(i => i.PackageID == packageId));
        _db.Domains.RemoveRange(_db.Domains.Where(d => d.PackageID == packageId));
        _db.PackageIPAddresses.RemoveRange(_db.PackageIPAddresses.Where(a => a.PackageID == packageId));
        _db.PackageQuotas.RemoveRange(_db.PackageQuotas.Where(q => q.PackageID == packageId));
        _db.PackageResources.RemoveRange(_db.PackageResources.Where(q => q.PackageID == packageId));
        _db.PackageServices.RemoveRange(_db.PackageServices.Where(q => q.PackageID == packageId));
        _db.PackageSettings.RemoveRange(_db.PackageSettings.Where(q => q.PackageID == packageId));
        _db.PackageAddons.RemoveRange(_db.PackageAddons.Where(q => q.PackageID == packageId));
        _db.PackagesDiskspace.RemoveRange(_db.PackagesDiskspace.Where(q => q.PackageID == packageId));
        _db.PackagesBandwidth.RemoveRange(_db.PackagesBandwidth.Where(q => q.PackageID == packageId));
        _db.Packages.Remove(entity);
        _db.SaveChanges();
        return 0;
    }

    /// <summary>
    /// Sets the status of the space and of the spaces nested in it; their suspendable items follow on their hosts
    /// (enabled when active, else disabled).
    /// </summary>
    public int ChangePackageStatus(int packageId, PackageStatus status)
    {
        var entity = FindPackage(packageId);
        if (entity == null)
            return ErrorPackageNotFound;
        if (!CanAccessPackage(entity))
            return ErrorAccessDenied;
        var ids = NestedPackageIds(packageId);
        OnHosts(ids, t => t.Suspendable == true, (proxy, items) => proxy.ChangeServiceItemsState(items, status == PackageStatus.Active));
        foreach (var p in _db.Packages.Where(p => ids.Contains(p.PackageID)).ToList())
        {
            p.StatusID = (int)status;
            p.StatusIDchangeDate = DateTime.UtcNow;
        }
        _db.SaveChanges();
        return 0;
    }

    /// <summary>The items of the spaces whose type the filter takes, with their types' names.</summary>
    private List<(ServiceItemsEntity Item, string TypeName)> ItemsOf(List<int> packageIds, Func<ServiceItemTypesEntity, bool> types)
    {
        var typeNames = _db.ServiceItemTypes.Where(t => t.TypeName != null).ToList().Where(types).ToDictionary(t => t.ItemTypeID, t => t.TypeName!);
        return _db.ServiceItems.Where(i => i.PackageID != null && packageIds.Contains(i.PackageID.Value) && i.ServiceID != null && i.ItemTypeID != null)
            .OrderBy(i => i.ItemID).ToList()
            .Where(i => typeNames.ContainsKey(i.ItemTypeID!.Value)).Select(i => (i, typeNames[i.ItemTypeID!.Value])).ToList();
    }

    /// <summary>Hands the spaces' items of the types that the filter takes to Core.Server, one call per item's service.</summary>
    private void OnHosts(List<int> packageIds, Func<ServiceItemTypesEntity, bool> types, Action<ServiceProviderProxy, SoapServiceProviderItem[]> call)
    {
        foreach (var service in ItemsOf(packageIds, types).GroupBy(i => i.Item.ServiceID!.Value))
        {
            var items = service.Select(i => Common.SpaceItems.Wrap(_db, i.Item, i.TypeName)).OfType<SoapServiceProviderItem>().ToArray();
            if (items.Length > 0)
                call(ServiceProxyFactory.GetServiceProxy<ServiceProviderProxy>(_db, service.Key), items);
        }
    }

    #endregion

    #region Services

    private List<(int ServiceID, int? ClusterServiceId, string GroupName)> ServicesOf(int packageId) =>
        _db.PackageServices.Where(ps => ps.PackageID == packageId)
            .Join(_db.Services, ps => ps.ServiceID, s => s.ServiceID, (ps, s) => new { ps.ServiceID, ps.ClusterServiceId, s.ProviderID })
            .Join(_db.Providers, x => x.ProviderID, p => (int?)p.ProviderID, (x, p) => new { x.ServiceID, x.ClusterServiceId, p.GroupID })
            .Join(_db.ResourceGroups, x => x.GroupID, g => g.GroupID, (x, g) => new { x.ServiceID, x.ClusterServiceId, g.GroupName })
            .ToList().Select(x => (x.ServiceID, x.ClusterServiceId, x.GroupName)).ToList();

    private List<(int ServiceID, int? ClusterServiceId, string GroupName)> ServicesOf(int packageId, string groupName)
    {
        if (ReadPackage(packageId) == null)
            return new();
        return ServicesOf(packageId).Where(s => string.Equals(s.GroupName, groupName, StringComparison.OrdinalIgnoreCase)).OrderBy(s => s.ServiceID).ToList();
    }

    public int GetPackageServiceId(int packageId, string groupName) => ServicesOf(packageId, groupName).Select(s => s.ServiceID).FirstOrDefault();

    /// <summary>The service of the group, where the space's groups (its quota groups) include it.</summary>
    public int GetPackageServiceIdByQuotaGroup(int packageId, string groupName)
    {
        var package = FindPackage(packageId);
        if (package == null)
            return 0;
        var groupId = _db.ResourceGroups.Where(g => g.GroupName == groupName).Select(g => (int?)g.GroupID).FirstOrDefault();
        return groupId != null && PackageGroups(package).ContainsKey(groupId.Value) ? GetPackageServiceId(packageId, groupName) : 0;
    }

    public List<int> GetPackageServiceIds(int packageId, string groupName) => ServicesOf(packageId, groupName).Select(s => s.ServiceID).ToList();

    public int[] GetPackageServiceIdsAsCluster(int packageId, string groupName) =>
        ServicesOf(packageId, groupName).Select(s => s.ClusterServiceId ?? s.ServiceID).Distinct().ToArray();

    public int[] GetAllPackageServiceIdsDynamic(int packageId, string groupName) =>
        ServicesOf(packageId, groupName).SelectMany(s => s.ClusterServiceId is int c ? new[] { s.ServiceID, c } : new[] { s.ServiceID }).Distinct().ToArray();

    public int GetPackageServiceIDByParentPackageIdAndGroupName(int parentPackageId, string groupName) => GetPackageServiceId(parentPackageId, groupName);

    /// <summary>Makes <paramref name="serviceId"/> the space's service of the group, in place of the one it had.</summary>
    public int SwitchPackageService(int packageId, int serviceId, string resourceGroupName)
    {
        var entity = FindPackage(packageId);
        if (entity == null)
            return ErrorPackageNotFound;
        if (!CanAccessPackage(entity))
            return ErrorAccessDenied;
        if (!_db.Services.Any(s => s.ServiceID == serviceId))
            return ErrorServiceNotFound;
        var old = ServicesOf(packageId, resourceGroupName).Select(s => s.ServiceID).ToList();
        _db.PackageServices.RemoveRange(_db.PackageServices.Where(ps => ps.PackageID == packageId && old.Contains(ps.ServiceID)));
        _db.PackageServices.Add(new PackageServicesEntity { PackageID = packageId, ServiceID = serviceId });
        _db.SaveChanges();
        return 0;
    }

    /// <summary>Joins the spaces on the server to its services for the groups they have none for (after a service is added).</summary>
    public void DistributePackageServices(int serverId)
    {
        if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator distributes a server's services.");
        foreach (var package in _db.Packages.Where(p => p.ServerID == serverId).ToList())
            AssignServices(package);
    }

    #endregion

    #region Settings

    public PackageSettings GetPackageSettings(int packageId, string settingsName)
    {
        var settings = GetPackageSettingsRecord(0, packageId, settingsName);
        if (settings.KeyValuePairs.Count > 0)
            return settings;
        // A space without its own settings takes those of the space it is nested in.
        var parentId = FindPackage(packageId)?.ParentPackageID;
        return parentId is int p ? GetPackageSettings(p, settingsName) : settings;
    }

    public PackageSettings GetPackageSettingsRecord(int userId, int packageId, string settingsName)
    {
        ReadPackage(packageId);
        var settings = new PackageSettings { PackageId = packageId, SettingsName = settingsName };
        foreach (var s in _db.PackageSettings.Where(s => s.PackageID == packageId && s.SettingsName == settingsName).ToList())
            settings[s.PropertyName] = s.PropertyValue;
        return settings;
    }

    public int UpdatePackageSettings(PackageSettings settings)
    {
        var entity = settings == null ? null : FindPackage(settings.PackageId);
        if (entity == null)
            return ErrorPackageNotFound;
        if (!CanAccessPackage(entity))
            return ErrorAccessDenied;
        _db.PackageSettings.RemoveRange(_db.PackageSettings.Where(s => s.PackageID == settings!.PackageId && s.SettingsName == settings.SettingsName));
        _db.PackageSettings.AddRange(settings!.KeyValuePairs.Select(kv => new PackageSettingsEntity
        {
            PackageID = settings.PackageId, SettingsName = settings.SettingsName, PropertyName = kv.Key, PropertyValue = kv.Value ?? "",
        }));
        _db.SaveChanges();
        return 0;
    }

    #endregion
}
