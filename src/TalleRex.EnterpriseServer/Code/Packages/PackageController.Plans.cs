using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.Code.Packages;

/// <summary>
/// Hosting plans and add-on plans. A plan belongs to a user (the administrator or a reseller); a reseller's plan draws
/// from one of the reseller's spaces (PackageID) and may not set more than that space is allocated. Plans marked
/// inheritable are offered to the resellers below their owner to import (a copy with ParentPlanID set).
/// </summary>
public partial class PackageController
{
    #region Lists

    /// <summary>
    /// With <paramref name="inheritableByReseller"/> true, the inheritable plans of the user's owners (all of them
    /// with <paramref name="importAll"/>, else those the user hasn't imported yet); otherwise the user's own plans.
    /// </summary>
    private List<HostingPlansEntity> PlansOf(int userId, bool addons, bool? inheritableByReseller, bool importAll)
    {
        _security.CheckUserAccess(_db, userId);
        if (inheritableByReseller != true)
            return _db.HostingPlans.Where(p => p.UserID == userId && p.IsAddon == addons).OrderBy(p => p.PlanName).ToList();

        var owners = new List<int>();
        int? current = _db.Users.Where(u => u.UserID == userId).Select(u => u.OwnerID).FirstOrDefault();
        for (var depth = 0; current.HasValue && depth < 64; depth++)
        {
            owners.Add(current.Value);
            var id = current.Value;
            current = _db.Users.Where(u => u.UserID == id).Select(u => u.OwnerID).FirstOrDefault();
        }
        var plans = _db.HostingPlans.Where(p => owners.Contains(p.UserID) && p.IsAddon == addons && p.InheritableByReseller).OrderBy(p => p.PlanName).ToList();
        if (importAll)
            return plans;
        var imported = _db.HostingPlans.Where(p => p.UserID == userId && p.ParentPlanID != null).Select(p => p.ParentPlanID!.Value).ToList();
        return plans.Where(p => !imported.Contains(p.PlanID)).ToList();
    }

    private DataSet PlansDataSet(IEnumerable<HostingPlanInfo> plans) => ToDataSet(ToTable("Plans", plans.Select(p => new
    {
        PlanID = p.PlanId,
        UserID = p.UserId,
        PackageID = p.PackageId,
        ServerID = p.ServerId,
        ServerName = p.ServerName,
        PlanName = p.PlanName,
        PlanDescription = p.PlanDescription,
        Available = p.Available,
        IsAddon = p.IsAddon,
        InheritableByReseller = p.InheritableByReseller,
        PackagesNumber = p.PackagesNumber,
        SetupPrice = p.SetupPrice,
        RecurringPrice = p.RecurringPrice,
    })));

    public DataSet GetHostingPlans(int userId, bool? inheritableByReseller, bool importAll) =>
        PlansDataSet(GetHostingPlansArray(userId, inheritableByReseller, importAll));

    public HostingPlanInfo[] GetHostingPlansArray(int userId, bool? inheritableByReseller, bool importAll) =>
        ToPlanInfos(PlansOf(userId, false, inheritableByReseller, importAll)).ToArray();

    public DataSet GetHostingAddons(int userId, bool? inheritableByReseller, bool importAll) =>
        PlansDataSet(ToPlanInfos(PlansOf(userId, true, inheritableByReseller, importAll)));

    public Task<HostingAddonInfo[]> GetHostingAddonsArray(int userId, bool? inheritableByReseller, bool importAll) =>
        Task.FromResult(ToPlanInfos(PlansOf(userId, true, inheritableByReseller, importAll)).Select(p => new HostingAddonInfo
        {
            PlanId = p.PlanId,
            UserId = p.UserId,
            PlanName = p.PlanName,
            PlanDescription = p.PlanDescription,
            InheritableByReseller = p.InheritableByReseller,
            PackagesNumber = p.PackagesNumber,
            HideAddons = p.HideAddons,
            ServerName = p.ServerName,
        }).ToArray());

    public Task<bool> HasAvailableInheritableAddons(int userId) =>
        Task.FromResult(PlansOf(userId, true, true, false).Count > 0);

    /// <summary>The plans that the owner offers the user: the owner's available plans (or add-ons); owner 0 is the user's own owner (the space page).</summary>
    public List<HostingPlanInfo> GetUserAvailableHostingPlans(int userId, int ownerId)
    {
        _security.CheckUserAccess(_db, userId);
        if (ownerId <= 0)
            ownerId = OwnerOf(userId);
        return ToPlanInfos(_db.HostingPlans.Where(p => p.UserID == ownerId && !p.IsAddon && p.Available).OrderBy(p => p.PlanName).ToList());
    }

    public List<HostingPlanInfo> GetUserAvailableHostingAddons(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        var ownerId = OwnerOf(userId);
        return ToPlanInfos(_db.HostingPlans.Where(p => p.UserID == ownerId && p.IsAddon && p.Available).OrderBy(p => p.PlanName).ToList());
    }

    private int OwnerOf(int userId) => _db.Users.Where(u => u.UserID == userId).Select(u => u.OwnerID).FirstOrDefault() ?? userId;

    public bool CheckResourceGroupExistsInHostigPlans(string groupName)
    {
        var groupId = _db.ResourceGroups.Where(g => g.GroupName == groupName).Select(g => (int?)g.GroupID).FirstOrDefault();
        return groupId != null && _db.HostingPlanResources.Any(r => r.GroupID == groupId.Value);
    }

    public HostingPlanCustomer[] GetHostingPlanCustomers(int planId)
    {
        if (ReadPlan(planId) == null)
            return [];
        return _db.Packages.Where(p => p.PlanID == planId).ToList().Where(CanAccessPackage)
            .Select(p => new HostingPlanCustomer { PackageId = p.PackageID, PackageName = p.PackageName, CompanyName = CompanyOf(p.UserID) }).ToArray();
    }

    public HostingAddOnCustomer[] GetHostingAddOnCustomers(int planId)
    {
        if (ReadPlan(planId) == null)
            return [];
        var packageIds = _db.PackageAddons.Where(a => a.PlanID == planId).Select(a => a.PackageID).Distinct().ToList();
        return _db.Packages.Where(p => packageIds.Contains(p.PackageID)).ToList().Where(CanAccessPackage)
            .Select(p => new HostingAddOnCustomer { PackageName = p.PackageName, CompanyName = CompanyOf(p.UserID) }).ToArray();
    }

    private string CompanyOf(int userId)
    {
        var user = _db.Users.FirstOrDefault(u => u.UserID == userId);
        return string.IsNullOrEmpty(user?.CompanyName) ? FullName(user) : user!.CompanyName!;
    }

    #endregion

    #region One plan

    public HostingPlanInfo GetHostingPlan(int planId)
    {
        var plan = ReadPlan(planId);
        if (plan == null)
            return null!;
        var info = ToPlanInfos(new[] { plan })[0];
        info.ParentPlanId = plan.ParentPlanID;
        var groups = _db.HostingPlanResources.Where(r => r.PlanID == planId).ToList();
        var groupEntities = _db.ResourceGroups.ToDictionary(g => g.GroupID);
        info.Groups = groups.Where(r => groupEntities.ContainsKey(r.GroupID))
            .Select(r => ToGroupInfo(groupEntities[r.GroupID], true, true, (r.CalculateDiskSpace, r.CalculateBandwidth))).ToArray();
        info.Quotas = _db.HostingPlanQuotas.Where(v => v.PlanID == planId)
            .Join(_db.Quotas, v => v.QuotaID, q => q.QuotaID, (v, q) => new { v, q }).ToList()
            .Select(x => ToPlanQuotaInfo(planId, x.q, x.v.QuotaValue)).ToArray();
        return info;
    }

    public int GetHostingPlanPackageId(int planId) => ReadPlan(planId)?.PackageID ?? 0;

    public PackagePlanSummary GetPackagePlanSummary(int packageId)
    {
        var package = ReadPackage(packageId);
        if (package == null)
            return null!;
        var plan = _db.HostingPlans.FirstOrDefault(p => p.PlanID == package.PlanID);
        var info = ToPackageInfo(package);
        return new PackagePlanSummary
        {
            PackageId = package.PackageID,
            PackageName = package.PackageName,
            PackageComments = package.PackageComments,
            PurchaseDate = package.PurchaseDate,
            DefaultTopPackage = package.DefaultTopPackage,
            UserId = package.UserID,
            ServerId = info.ServerId,
            ServerName = info.ServerName,
            StatusId = (PackageStatus)package.StatusID,
            PlanId = package.PlanID ?? 0,
            ParentPlanId = plan?.ParentPlanID,
            PlanName = plan?.PlanName,
            PlanDescription = plan?.PlanDescription,
            PlanCount = plan == null ? 0 : _db.Packages.Count(p => p.PlanID == plan.PlanID),
            IsAddon = plan?.IsAddon ?? false,
            OverrideQuotas = package.OverrideQuotas,
        };
    }

    #endregion

    #region Changes

    public int AddHostingPlan(HostingPlanInfo plan) => SavePlan(plan, false, true).Result;

    public PackageResult UpdateHostingPlan(HostingPlanInfo plan) => SavePlan(plan, false, false);

    public int AddHostingAddon(HostingPlanInfo plan) => SavePlan(plan, true, true).Result;

    public PackageResult UpdateHostingAddon(HostingPlanInfo plan) => SavePlan(plan, true, false);

    public int DeleteHostingPlan(int planId) => DeletePlan(planId, false);

    public int DeleteHostingAddon(int planId) => DeletePlan(planId, true);

    /// <summary>
    /// Stores the plan with its groups and quotas. A name is required; a reseller's plan may set no quota above its
    /// source space's allocation (refused with the quotas it would exceed). Result: the plan id, or a negative code.
    /// </summary>
    private PackageResult SavePlan(HostingPlanInfo info, bool addon, bool add)
    {
        var result = new PackageResult();
        if (info == null || string.IsNullOrWhiteSpace(info.PlanName))
            return Fail(result, ErrorPlanNameEmpty);
        var ownerId = info.UserId > 0 ? info.UserId : _security.EffectiveUserId;
        if (!_security.CanAccessUser(_db, ownerId))
            return Fail(result, ErrorAccessDenied);

        HostingPlansEntity? plan;
        if (add)
        {
            plan = new HostingPlansEntity { UserID = ownerId };
        }
        else
        {
            plan = _db.HostingPlans.FirstOrDefault(p => p.PlanID == info.PlanId && p.IsAddon == addon);
            if (plan == null)
                return Fail(result, ErrorPlanNotFound);
            if (!_security.CanAccessUser(_db, plan.UserID))
                return Fail(result, ErrorAccessDenied);
        }

        PackagesEntity? source = null;
        if (info.PackageId > 0)
        {
            source = FindPackage(info.PackageId);
            if (source == null)
                return Fail(result, ErrorPackageNotFound);
            if (!_security.CanAccessUser(_db, source.UserID))
                return Fail(result, ErrorAccessDenied);
        }

        var quotas = (info.Quotas ?? []).GroupBy(q => q.QuotaId).Select(g => g.Last()).ToList();
        if (source != null)
        {
            var exceeding = ExceedingQuotas(source, quotas.ToDictionary(q => q.QuotaId, q => q.QuotaValue));
            if (exceeding.Rows.Count > 0)
            {
                result.ExceedingQuotas = ToDataSet(exceeding);
                return Fail(result, ErrorQuotaExceeded);
            }
        }

        plan.PlanName = info.PlanName.Trim();
        plan.PlanDescription = info.PlanDescription;
        plan.PackageID = source?.PackageID;
        plan.ServerID = info.ServerId > 0 ? info.ServerId : source?.ServerID;
        plan.Available = info.Available;
        plan.IsAddon = addon;
        plan.InheritableByReseller = info.InheritableByReseller;
        plan.HideAddons = info.HideAddons;
        plan.Hidden = info.Hidden;
        plan.SetupPrice = info.SetupPrice;
        plan.RecurringPrice = info.RecurringPrice;
        plan.RecurrenceUnit = info.RecurrenceUnit;
        plan.RecurrenceLength = info.RecurrenceLength;
        plan.ParentPlanID = add ? info.ParentPlanId : plan.ParentPlanID;
        plan.LastModified = DateTime.UtcNow;
        if (add)
            _db.HostingPlans.Add(plan);
        _db.SaveChanges();

        _db.HostingPlanResources.RemoveRange(_db.HostingPlanResources.Where(r => r.PlanID == plan.PlanID));
        _db.HostingPlanQuotas.RemoveRange(_db.HostingPlanQuotas.Where(q => q.PlanID == plan.PlanID));
        var groupIds = (info.Groups ?? []).Where(g => g.Enabled).GroupBy(g => g.GroupId).Select(g => g.First()).ToList();
        _db.HostingPlanResources.AddRange(groupIds.Select(g => new HostingPlanResourcesEntity
        {
            PlanID = plan.PlanID, GroupID = g.GroupId, CalculateDiskSpace = g.CalculateDiskSpace, CalculateBandwidth = g.CalculateBandwidth,
        }));
        var known = _db.Quotas.Select(q => q.QuotaID).ToHashSet();
        _db.HostingPlanQuotas.AddRange(quotas.Where(q => known.Contains(q.QuotaId))
            .Select(q => new HostingPlanQuotasEntity { PlanID = plan.PlanID, QuotaID = q.QuotaId, QuotaValue = q.QuotaValue }));
        _db.SaveChanges();

        result.Result = plan.PlanID;
        return result;
    }

    /// <summary>The quotas in <paramref name="values"/> above what <paramref name="source"/> is allocated.</summary>
    private DataTable ExceedingQuotas(PackagesEntity source, Dictionary<int, int> values)
    {
        var allocated = PackageQuotaValues(source);
        var groups = PackageGroups(source);
        var quotas = _db.Quotas.ToDictionary(q => q.QuotaID);
        var rows = values.Where(v => quotas.ContainsKey(v.Key)).Select(v => (Quota: quotas[v.Key], Value: v.Value))
            .Select(x => (x.Quota, x.Value, Parent: groups.ContainsKey(x.Quota.GroupID) ? allocated.GetValueOrDefault(x.Quota.QuotaID, 0) : 0))
            .Where(x => x.Parent != -1 && (x.Value == -1 ? x.Parent != -1 : x.Value > x.Parent) && x.Value != 0)
            .Select(x => new { QuotaID = x.Quota.QuotaID, QuotaName = x.Quota.QuotaName, QuotaDescription = x.Quota.QuotaDescription ?? "", QuotaValue = x.Value, ParentQuotaValue = x.Parent });
        return ToTable("ExceedingQuotas", rows);
    }

    private static PackageResult Fail(PackageResult result, int code)
    {
        result.Result = code;
        result.ErrorCodes.Add(code.ToString());
        return result;
    }

    private int DeletePlan(int planId, bool addon)
    {
        var plan = _db.HostingPlans.FirstOrDefault(p => p.PlanID == planId && p.IsAddon == addon);
        if (plan == null)
            return ErrorPlanNotFound;
        if (!_security.CanAccessUser(_db, plan.UserID))
            return ErrorAccessDenied;
        if (_db.Packages.Any(p => p.PlanID == planId) || _db.PackageAddons.Any(a => a.PlanID == planId))
            return ErrorPlanHasPackages;
        _db.HostingPlanResources.RemoveRange(_db.HostingPlanResources.Where(r => r.PlanID == planId));
        _db.HostingPlanQuotas.RemoveRange(_db.HostingPlanQuotas.Where(q => q.PlanID == planId));
        _db.HostingPlans.Remove(plan);
        _db.SaveChanges();
        return 0;
    }

    /// <summary>Whether <paramref name="quantity"/> more of the add-on would take the space above its parent space's quotas.</summary>
    public Task<bool> AddonExceedsQuota(int packageId, int addonId, int quantity)
    {
        var package = ReadPackage(packageId);
        if (package?.ParentPackageID is not int parentId || FindPackage(parentId) is not { } parent)
            return Task.FromResult(false);
        var types = _db.Quotas.ToDictionary(q => q.QuotaID, q => q.QuotaTypeID);
        var current = PackageQuotaValues(package);
        var wanted = PlanQuotaValues(addonId).ToDictionary(v => v.Key, v =>
        {
            var type = types.GetValueOrDefault(v.Key);
            var added = type == QuotaTypeBoolean || v.Value == -1 ? v.Value : v.Value * Math.Max(1, quantity);
            return current.TryGetValue(v.Key, out var c) ? AddQuota(type, c, added) : added;
        });
        return Task.FromResult(ExceedingQuotas(parent, wanted).Rows.Count > 0);
    }

    #endregion
}
