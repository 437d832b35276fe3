using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.Code.Packages;

/// <summary>
/// Quotas: what a plan sets, what a space is allocated (its plan's values, or its own where it overrides them, plus its
/// active add-ons times their quantity, capped by the space it is nested in), and what it uses (its items and those of
/// its nested spaces). -1 is unlimited; quota type 1 is an on/off switch.
/// </summary>
public partial class PackageController
{
    private const int QuotaTypeBoolean = 1;
    private const string CustomersQuota = "AccountManagement.Customers";
    private const string DiskspaceQuota = "OS.Diskspace";
    private const string BandwidthQuota = "OS.Bandwidth";
    private const string DomainsQuota = "OS.Domains", SubDomainsQuota = "OS.SubDomains", DomainPointersQuota = "OS.DomainPointers";
    private static readonly Dictionary<string, string> VpsSizeProperties = new()
        { [Quotas.VPS_CPU_NUMBER] = "CpuCores", [Quotas.VPS_RAM] = "RamSize", [Quotas.VPS_HDD] = "HddSize" };

    /// <summary>The space that holds the licence's quotas (the administrator's own space).</summary>
    private const int LicensePackageId = 1;

    #region Values

    private static int AddQuota(int type, int current, int addition) =>
        type == QuotaTypeBoolean ? Math.Max(current, addition)
        : current == -1 || addition == -1 ? -1 : current + addition;

    private static int CapQuota(int type, int value, int parent) =>
        type == QuotaTypeBoolean ? Math.Min(value, parent)
        : parent == -1 ? value : value == -1 ? parent : Math.Min(value, parent);

    private Dictionary<int, int> PlanQuotaValues(int? planId) => planId == null
        ? new Dictionary<int, int>()
        : _db.HostingPlanQuotas.Where(q => q.PlanID == planId.Value).ToDictionary(q => q.QuotaID, q => q.QuotaValue);

    private List<PackageAddonsEntity> ActiveAddons(int packageId) =>
        _db.PackageAddons.Where(a => a.PackageID == packageId && a.StatusID == (int)PackageStatus.Active).ToList();

    /// <summary>The administrator's own space on no plan and no quotas of its own (a new install's): every group, no limit.</summary>
    private static bool IsRootSpace(PackagesEntity package) =>
        package.PackageID == LicensePackageId && package.PlanID == null && !package.OverrideQuotas;

    /// <summary>The space's enabled resource groups with their disk space and bandwidth flags.</summary>
    private Dictionary<int, (bool DiskSpace, bool Bandwidth)> PackageGroups(PackagesEntity package, bool ignoreOverride = false)
    {
        var groups = IsRootSpace(package) ? _db.ResourceGroups.ToList().ToDictionary(g => g.GroupID, _ => (false, false))
            : package.OverrideQuotas && !ignoreOverride
            ? _db.PackageResources.Where(r => r.PackageID == package.PackageID).ToList().ToDictionary(r => r.GroupID, r => (r.CalculateDiskSpace, r.CalculateBandwidth))
            : _db.HostingPlanResources.Where(r => r.PlanID == package.PlanID).ToList().ToDictionary(r => r.GroupID, r => (r.CalculateDiskSpace, r.CalculateBandwidth));
        var addonPlans = ActiveAddons(package.PackageID).Select(a => a.PlanID).ToList();
        foreach (var r in _db.HostingPlanResources.Where(r => addonPlans.Contains(r.PlanID)).ToList())
            groups.TryAdd(r.GroupID, (r.CalculateDiskSpace, r.CalculateBandwidth));
        return groups;
    }

    /// <summary>The allocated value of each quota of the space, by quota id.</summary>
    private Dictionary<int, int> PackageQuotaValues(PackagesEntity package, bool ignoreOverride = false, int depth = 0)
    {
        var values = IsRootSpace(package) ? _db.Quotas.ToDictionary(q => q.QuotaID, q => q.QuotaTypeID == QuotaTypeBoolean ? 1 : -1)
            : package.OverrideQuotas && !ignoreOverride
            ? _db.PackageQuotas.Where(q => q.PackageID == package.PackageID).ToDictionary(q => q.QuotaID, q => q.QuotaValue)
            : PlanQuotaValues(package.PlanID);
        var types = _db.Quotas.ToDictionary(q => q.QuotaID, q => q.QuotaTypeID);
        foreach (var addon in ActiveAddons(package.PackageID))
        {
            foreach (var (quotaId, value) in PlanQuotaValues(addon.PlanID))
            {
                var type = types.GetValueOrDefault(quotaId);
                var added = type == QuotaTypeBoolean || value == -1 ? value : value * Math.Max(1, addon.Quantity);
                values[quotaId] = values.TryGetValue(quotaId, out var current) ? AddQuota(type, current, added) : added;
            }
        }
        if (package.ParentPackageID is int parentId && depth < 32 && FindPackage(parentId) is { } parent)
        {
            var parentValues = PackageQuotaValues(parent, false, depth + 1);
            foreach (var quotaId in values.Keys.ToList())
                values[quotaId] = CapQuota(types.GetValueOrDefault(quotaId), values[quotaId], parentValues.GetValueOrDefault(quotaId, 0));
        }
        return values;
    }

    /// <summary>What the space and its nested spaces use of the quota.</summary>
    private int QuotaUsage(PackagesEntity package, QuotasEntity quota)
    {
        var packageIds = NestedPackageIds(package.PackageID);
        if (quota.QuotaName == CustomersQuota)
            return _db.Users.Count(u => u.OwnerID == package.UserID && !u.IsPeer && u.RoleID == (int)UserRole.User);
        if (quota.QuotaName == DiskspaceQuota)
            return (int)(_db.PackagesDiskspace.Where(d => packageIds.Contains(d.PackageID)).Select(d => d.DiskSpace).ToList().Sum() / (1024 * 1024));
        if (quota.QuotaName == BandwidthQuota)
        {
            var monthStart = new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, 1);
            return (int)(_db.PackagesBandwidth.Where(b => packageIds.Contains(b.PackageID) && b.LogDate >= monthStart)
                .Select(b => b.BytesSent + b.BytesReceived).ToList().Sum() / (1024 * 1024));
        }
        // A virtual machine's cores, RAM (MB) and disk (GB), as its item keeps them.
        if (VpsSizeProperties.TryGetValue(quota.QuotaName, out var property))
            return _db.ServiceItemProperties.Where(p => p.PropertyName == property && _db.ServiceItems.Any(i => i.ItemID == p.ItemID
                    && i.PackageID != null && packageIds.Contains(i.PackageID.Value) && _db.ServiceItemTypes.Any(t => t.ItemTypeID == i.ItemTypeID && t.GroupID == quota.GroupID)))
                .Select(p => p.PropertyValue).ToList().Sum(v => int.TryParse(v, out var n) ? n : 0);
        // Domains, subdomains and domain pointers are the spaces' domain rows, not service items.
        if (quota.QuotaName is DomainsQuota or SubDomainsQuota or DomainPointersQuota)
            return _db.Domains.Count(d => packageIds.Contains(d.PackageID) && !d.IsInstantAlias
                && (quota.QuotaName == DomainPointersQuota ? d.IsDomainPointer : !d.IsDomainPointer && d.IsSubDomain == (quota.QuotaName == SubDomainsQuota)));
        if (quota.ItemTypeID is int itemTypeId)
            return _db.ServiceItems.Count(i => i.PackageID != null && packageIds.Contains(i.PackageID.Value) && i.ItemTypeID == itemTypeId);
        return 0;
    }

    private static bool IsExhausted(int type, int allocated, int used) =>
        type == QuotaTypeBoolean ? allocated <= 0 : allocated != -1 && used >= allocated;

    private QuotaValueInfo ToQuotaValue(QuotasEntity quota, int allocated, int used) => new()
    {
        QuotaId = quota.QuotaID,
        QuotaName = quota.QuotaName,
        QuotaDescription = quota.QuotaDescription,
        QuotaTitle = quota.QuotaDescription,
        QuotaTypeId = quota.QuotaTypeID,
        GroupId = quota.GroupID,
        QuotaAllocatedValue = allocated,
        QuotaUsedValue = used,
        QuotaExhausted = IsExhausted(quota.QuotaTypeID, allocated, used),
        Allowed = quota.QuotaTypeID == QuotaTypeBoolean ? allocated > 0 : allocated != 0,
    };

    private static HostingPlanGroupInfo ToGroupInfo(ResourceGroupsEntity g, bool enabled, bool parentEnabled, (bool DiskSpace, bool Bandwidth) flags) => new()
    {
        GroupId = g.GroupID,
        GroupName = g.GroupName,
        GroupTitle = g.GroupName,
        GroupOrder = g.GroupOrder,
        ShowGroup = g.ShowGroup,
        Enabled = enabled,
        ParentEnabled = parentEnabled,
        CalculateDiskSpace = flags.DiskSpace,
        CalculateBandwidth = flags.Bandwidth,
    };

    private static bool IsOffer(QuotasEntity quota) => quota.QuotaName.StartsWith(QuotaValueInfo.MosQuotaNamePrefix, StringComparison.Ordinal);

    #endregion

    #region Contexts

    public PackageContext GetPackageContext(int packageId, bool excludeMSOQuotas)
    {
        var package = ReadPackage(packageId);
        if (package == null)
            return null!;
        var context = new PackageContext
        {
            PackageId = package.PackageID,
            UserId = package.UserID,
            ServerId = package.ServerID ?? 0,
            PlanId = package.PlanID ?? 0,
            PlanName = _db.HostingPlans.Where(p => p.PlanID == package.PlanID).Select(p => p.PlanName).FirstOrDefault(),
            Package = ToPackageInfo(package),
        };
        context.ServerName = context.Package.ServerName;
        var groups = PackageGroups(package);
        var values = PackageQuotaValues(package);
        context.GroupsArray = _db.ResourceGroups.Where(g => groups.Keys.Contains(g.GroupID)).OrderBy(g => g.GroupOrder).ToList()
            .Select(g => ToGroupInfo(g, true, true, groups[g.GroupID])).ToArray();
        context.QuotasArray = _db.Quotas.Where(q => groups.Keys.Contains(q.GroupID)).OrderBy(q => q.GroupID).ThenBy(q => q.QuotaOrder).ToList()
            .Where(q => !excludeMSOQuotas || !IsOffer(q))
            .Select(q => ToQuotaValue(q, values.GetValueOrDefault(q.QuotaID, 0), QuotaUsage(package, q))).ToArray();
        foreach (var group in context.GroupsArray)
            context.Groups.TryAdd(group.GroupName, group);
        foreach (var quota in context.QuotasArray)
            context.Quotas.TryAdd(quota.QuotaName, quota);
        return context;
    }

    /// <summary>
    /// Only the arrays are filled: the portal adds them to the dictionaries by name itself (with Add, so filled
    /// dictionaries would throw there).
    /// </summary>
    public HostingPlanContext GetHostingPlanContext(int planId)
    {
        var plan = ReadPlan(planId);
        if (plan == null)
            return null!;
        var groups = _db.HostingPlanResources.Where(r => r.PlanID == planId).ToList().ToDictionary(r => r.GroupID, r => (r.CalculateDiskSpace, r.CalculateBandwidth));
        var values = PlanQuotaValues(planId);
        return new HostingPlanContext
        {
            HostingPlan = GetHostingPlan(planId),
            GroupsArray = _db.ResourceGroups.Where(g => groups.Keys.Contains(g.GroupID)).OrderBy(g => g.GroupOrder).ToList()
                .Select(g => ToGroupInfo(g, true, true, groups[g.GroupID])).ToArray(),
            QuotasArray = _db.Quotas.Where(q => groups.Keys.Contains(q.GroupID)).OrderBy(q => q.GroupID).ThenBy(q => q.QuotaOrder).ToList()
                .Select(q => ToQuotaValue(q, values.GetValueOrDefault(q.QuotaID, 0), 0)).ToArray(),
        };
    }

    public QuotaValueInfo GetPackageQuota(int packageId, string quotaName)
    {
        var package = ReadPackage(packageId);
        var quota = _db.Quotas.FirstOrDefault(q => q.QuotaName == quotaName);
        if (package == null || quota == null)
            return null!;
        var allocated = PackageGroups(package).ContainsKey(quota.GroupID) ? PackageQuotaValues(package).GetValueOrDefault(quota.QuotaID, 0) : 0;
        return ToQuotaValue(quota, allocated, QuotaUsage(package, quota));
    }

    /// <summary>The licence's quotas are those of the administrator's own space; a quota it lacks reads as null.</summary>
    public QuotaValueInfo GetLicenseQuota(string quotaName)
    {
        var quota = _db.Quotas.FirstOrDefault(q => q.QuotaName == quotaName);
        if (quota == null)
            return null!;
        var value = _db.PackageQuotas.Where(q => q.PackageID == LicensePackageId && q.QuotaID == quota.QuotaID).Select(q => (int?)q.QuotaValue).FirstOrDefault();
        return value == null ? null! : ToQuotaValue(quota, value.Value, 0);
    }

    public int GetPackageQuotaUsage(int packageId, int quotaId)
    {
        var package = ReadPackage(packageId);
        var quota = _db.Quotas.FirstOrDefault(q => q.QuotaID == quotaId);
        return package == null || quota == null ? 0 : QuotaUsage(package, quota);
    }

    public HostingPlanQuotaUsage[] GetPlanQuotaUsage(int planId, int quotaId)
    {
        var quota = _db.Quotas.FirstOrDefault(q => q.QuotaID == quotaId);
        if (ReadPlan(planId) == null || quota == null)
            return [];
        var packages = _db.Packages.Where(p => p.PlanID == planId).ToList().Where(CanAccessPackage).ToList();
        var userIds = packages.Select(p => p.UserID).ToList();
        var names = _db.Users.Where(u => userIds.Contains(u.UserID)).ToDictionary(u => u.UserID, u => u.Username);
        return packages.Select(p => new HostingPlanQuotaUsage
        {
            PackageId = p.PackageID,
            PackageName = p.PackageName,
            Username = names.GetValueOrDefault(p.UserID),
            QuotaName = quota.QuotaName,
            Usages = QuotaUsage(p, quota),
        }).ToArray();
    }

    #endregion

    #region Quota tables

    /// <summary>
    /// The groups and quotas a plan may set: table 0 the resource groups (Enabled where the plan has the group,
    /// ParentEnabled where the space the plan draws from has it), table 1 the quotas with the plan's value and the
    /// parent space's. No space (-1) means the administrator's plan, whose parent allows everything.
    /// </summary>
    public DataSet GetHostingPlanQuotas(int packageId, int planId, int serverId)
    {
        if (planId > 0)
            ReadPlan(planId);
        var parent = packageId > 0 ? ReadPackage(packageId) : null;
        var planGroups = planId > 0
            ? _db.HostingPlanResources.Where(r => r.PlanID == planId).ToList().ToDictionary(r => r.GroupID, r => (r.CalculateDiskSpace, r.CalculateBandwidth))
            : new Dictionary<int, (bool, bool)>();
        var planValues = PlanQuotaValues(planId > 0 ? planId : null);
        return QuotaEditTables(parent, planGroups, planValues, includeOffers: true);
    }

    public DataSet GetPackageQuotasForEdit(int packageId)
    {
        var package = ReadPackage(packageId);
        if (package == null)
            return QuotaEditTables(null, new(), new(), true);
        var parent = package.ParentPackageID is int parentId ? FindPackage(parentId) : null;
        return QuotaEditTables(parent, PackageGroups(package), PackageQuotaValues(package), true);
    }

    private DataSet QuotaEditTables(PackagesEntity? parent, Dictionary<int, (bool DiskSpace, bool Bandwidth)> groups, Dictionary<int, int> values, bool includeOffers)
    {
        var parentGroups = parent == null ? null : PackageGroups(parent);
        var parentValues = parent == null ? null : PackageQuotaValues(parent);
        var allGroups = _db.ResourceGroups.OrderBy(g => g.GroupOrder).ToList();
        var groupRows = allGroups.Select(g => new
        {
            GroupID = g.GroupID,
            GroupName = g.GroupName,
            GroupOrder = g.GroupOrder,
            ShowGroup = g.ShowGroup,
            Enabled = groups.ContainsKey(g.GroupID),
            ParentEnabled = parentGroups == null || parentGroups.ContainsKey(g.GroupID),
            CalculateDiskSpace = groups.TryGetValue(g.GroupID, out var f) && f.DiskSpace,
            CalculateBandwidth = groups.TryGetValue(g.GroupID, out var b) && b.Bandwidth,
        });
        var quotaRows = _db.Quotas.OrderBy(q => q.GroupID).ThenBy(q => q.QuotaOrder).ToList()
            .Where(q => !q.HideQuota && (includeOffers || !IsOffer(q)))
            .Select(q => new
            {
                GroupID = q.GroupID,
                QuotaID = q.QuotaID,
                QuotaName = q.QuotaName,
                QuotaDescription = q.QuotaDescription ?? "",
                QuotaTypeID = q.QuotaTypeID,
                QuotaOrder = q.QuotaOrder,
                QuotaValue = values.GetValueOrDefault(q.QuotaID, 0),
                ParentQuotaValue = parentValues == null ? -1 : parentGroups!.ContainsKey(q.GroupID) ? parentValues.GetValueOrDefault(q.QuotaID, 0) : 0,
                IsO365Addon = false,
                OfferId = IsOffer(q) ? q.QuotaName[QuotaValueInfo.MosQuotaNamePrefix.Length..] : "",
                O365UnitType = "",
            });
        return ToDataSet(ToTable("Groups", groupRows), ToTable("Quotas", quotaRows));
    }

    /// <summary>Table 0 the space's groups, table 1 its quotas with what it uses (QuotaValue the allocation).</summary>
    public DataSet GetPackageQuotas(int packageId) => PackageQuotaTables(packageId, false);

    /// <summary>As <see cref="GetPackageQuotas"/>, from the plan and add-ons even where the space keeps its own quotas.</summary>
    public DataSet GetNotOverriddenPackageQuotas(int packageId) => PackageQuotaTables(packageId, true);

    private DataSet PackageQuotaTables(int packageId, bool ignoreOverride)
    {
        var package = ReadPackage(packageId);
        var groups = package == null ? new() : PackageGroups(package, ignoreOverride);
        var values = package == null ? new() : PackageQuotaValues(package, ignoreOverride);
        var groupRows = _db.ResourceGroups.Where(g => groups.Keys.Contains(g.GroupID)).OrderBy(g => g.GroupOrder).ToList()
            .Select(g => new { GroupID = g.GroupID, GroupName = g.GroupName, GroupOrder = g.GroupOrder, CalculateDiskSpace = groups[g.GroupID].DiskSpace, CalculateBandwidth = groups[g.GroupID].Bandwidth });
        var quotaRows = _db.Quotas.Where(q => groups.Keys.Contains(q.GroupID)).OrderBy(q => q.GroupID).ThenBy(q => q.QuotaOrder).ToList()
            .Where(q => !q.HideQuota)
            .Select(q => new
            {
                GroupID = q.GroupID,
                QuotaID = q.QuotaID,
                QuotaName = q.QuotaName,
                QuotaDescription = q.QuotaDescription ?? "",
                QuotaTypeID = q.QuotaTypeID,
                QuotaValue = values.GetValueOrDefault(q.QuotaID, 0),
                QuotaUsedValue = QuotaUsage(package!, q),
            });
        return ToDataSet(ToTable("Groups", groupRows), ToTable("Quotas", quotaRows));
    }

    #endregion

    #region Offers

    private List<DataSetQuotaGroup> QuotaGroups(DataSet ds, bool offers)
    {
        var quotas = ds.Tables[1].Rows.Cast<DataRow>().Where(r => ((string)r["QuotaName"]).StartsWith(QuotaValueInfo.MosQuotaNamePrefix, StringComparison.Ordinal) == offers).ToList();
        return ds.Tables[0].Rows.Cast<DataRow>().Select(g => new DataSetQuotaGroup
        {
            GroupId = (int)g["GroupID"],
            GroupName = (string)g["GroupName"],
            GroupTitle = (string)g["GroupName"],
            GroupOrder = (int)g["GroupOrder"],
            ShowGroup = (bool)g["ShowGroup"],
            Enabled = (bool)g["Enabled"],
            ParentEnabled = (bool)g["ParentEnabled"],
            CalculateDiskSpace = (bool)g["CalculateDiskSpace"],
            CalculateBandwidth = (bool)g["CalculateBandwidth"],
            Quotas = quotas.Where(q => (int)q["GroupID"] == (int)g["GroupID"]).Select(ToDataSetQuotaValue).ToList(),
        }).ToList();
    }

    private static DataSetQuotaValue ToDataSetQuotaValue(DataRow q) => new()
    {
        QuotaId = (int)q["QuotaID"],
        QuotaName = (string)q["QuotaName"],
        QuotaDescription = (string)q["QuotaDescription"],
        QuotaTitle = (string)q["QuotaDescription"],
        QuotaTypeId = (int)q["QuotaTypeID"],
        GroupId = (int)q["GroupID"],
        QuotaAllocatedValue = (int)q["QuotaValue"],
        ParentQuotaValue = (int)q["ParentQuotaValue"],
        AvailableQuotaValue = (int)q["ParentQuotaValue"],
        OfferId = (string)q["OfferId"],
        IsO365Addon = (bool)q["IsO365Addon"],
        O365UnitType = (string)q["O365UnitType"],
    };

    private static PagedData<DataSetQuotaValue> PageOffers(List<DataSetQuotaGroup> groups, bool isO365Addon, int pageSize, int pageIndex, string searchInput, string searchColumn)
    {
        var offers = FilterLike(groups.SelectMany(g => g.Quotas).Where(q => q.IsO365Addon == isO365Addon),
            string.IsNullOrEmpty(searchColumn) ? nameof(DataSetQuotaValue.QuotaDescription) : searchColumn, searchInput).ToList();
        var size = pageSize > 0 ? pageSize : int.MaxValue;
        return new PagedData<DataSetQuotaValue> { Total = offers.Count, Data = offers.Skip(Math.Max(0, pageIndex) * (pageSize > 0 ? pageSize : 0)).Take(size).ToList() };
    }

    public Task<PagedData<DataSetQuotaValue>> GetHostingPlanOffers(int packageId, int planId, int serverId, bool isO365Addon, int pageSize, int pageIndex, string searchInput, string searchColumn) =>
        Task.FromResult(PageOffers(QuotaGroups(GetHostingPlanQuotas(packageId, planId, serverId), true), isO365Addon, pageSize, pageIndex, searchInput, searchColumn));

    public Task<List<DataSetQuotaGroup>> GetHostingPlanQuotasWithoutOffers(int packageId, int planId, int serverId) =>
        Task.FromResult(QuotaGroups(GetHostingPlanQuotas(packageId, planId, serverId), false));

    /// <summary>The offers (Microsoft 365 quotas) that the plan sets a value for.</summary>
    public Task<List<HostingPlanQuotaInfo>> GetSelectedHostingPlanOffers(int packageId, int planId, int serverId)
    {
        if (ReadPlan(planId) == null)
            return Task.FromResult(new List<HostingPlanQuotaInfo>());
        var offers = _db.HostingPlanQuotas.Where(v => v.PlanID == planId)
            .Join(_db.Quotas, v => v.QuotaID, q => q.QuotaID, (v, q) => new { v, q }).ToList()
            .Where(x => IsOffer(x.q))
            .Select(x => ToPlanQuotaInfo(planId, x.q, x.v.QuotaValue)).ToList();
        return Task.FromResult(offers);
    }

    public Task<List<HostingPlanQuotaInfo>> GetSelectedPackageOffers(int packageId)
    {
        var package = ReadPackage(packageId);
        if (package == null)
            return Task.FromResult(new List<HostingPlanQuotaInfo>());
        var values = PackageQuotaValues(package);
        var offers = _db.Quotas.ToList().Where(q => IsOffer(q) && values.ContainsKey(q.QuotaID))
            .Select(q =>
            {
                var info = ToPlanQuotaInfo(package.PlanID ?? 0, q, values[q.QuotaID]);
                info.Used = QuotaUsage(package, q);
                info.PackageName = package.PackageName;
                return info;
            }).ToList();
        return Task.FromResult(offers);
    }

    private static HostingPlanQuotaInfo ToPlanQuotaInfo(int planId, QuotasEntity q, int value) => new()
    {
        PlanId = planId,
        QuotaId = q.QuotaID,
        QuotaName = q.QuotaName,
        QuotaDescription = q.QuotaDescription,
        QuotaTypeId = q.QuotaTypeID,
        GroupId = q.GroupID,
        ItemTypeId = q.ItemTypeID ?? 0,
        ServiceQuota = q.ServiceQuota,
        PerOrganization = q.PerOrganization,
        QuotaValue = value,
        QuotaAllocatedValue = value,
        OfferId = IsOffer(q) ? q.QuotaName[QuotaValueInfo.MosQuotaNamePrefix.Length..] : null,
    };

    public Task<PagedData<DataSetQuotaValue>> GetPackageOffers(int packageId, bool isO365Addon, int pageSize, int pageIndex, string searchInput, string searchColumn) =>
        Task.FromResult(PageOffers(QuotaGroups(GetPackageQuotasForEdit(packageId), true), isO365Addon, pageSize, pageIndex, searchInput, searchColumn));

    public Task<List<DataSetQuotaGroup>> GetPackageQuotasWithoutOffers(int packageId) =>
        Task.FromResult(QuotaGroups(GetPackageQuotasForEdit(packageId), false));

    #endregion
}
