using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.Code.Packages;

/// <summary>
/// Hosting plans, add-ons, spaces (packages), their quotas and usage, and the service items a space holds, over the
/// context. A space is reached through its owner (<see cref="SecurityContext.CanAccessUser"/>): a customer its own
/// spaces, a reseller its customers', an administrator all. Reads of what the caller may not reach throw; changes
/// answer <see cref="ErrorAccessDenied"/> and the other negative codes below, which the portal turns into API errors.
/// Work on a provider's host (creating or moving the items on the server) belongs to the servers service; a space's
/// status and deletion reach its items through Core.Server's ServiceProvider calls of each item's service.
/// </summary>
public partial class PackageController : IPackageController
{
    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly System.ISystemController _systemController;
    // The services that make a space's resources and its items on their hosts (they take this service in turn).
    private readonly IServiceProvider? _services;

    public const int ErrorAccessDenied = -55;
    public const int ErrorPackageNotFound = -300;
    public const int ErrorPlanNotFound = -301;
    public const int ErrorQuotaExceeded = -302;
    public const int ErrorPlanNameEmpty = -303;
    public const int ErrorPlanHasPackages = -304;
    public const int ErrorPackageHasItems = -305;
    public const int ErrorPackageHasNested = -306;
    public const int ErrorAddonNotFound = -307;
    public const int ErrorUserNotFound = -101;
    public const int ErrorItemNotFound = -308;
    public const int ErrorServiceNotFound = -309;

    public PackageController(EnterpriseServerContext db, SecurityContext security, System.ISystemController systemController,
        IServiceProvider? services = null)
    {
        _services = services;
        _db = db;
        _security = security;
        _systemController = systemController;
    }

    #region Access

    private PackagesEntity? FindPackage(int packageId) =>
        _db.Packages.FirstOrDefault(p => p.PackageID == packageId);

    private bool CanAccessPackage(PackagesEntity package) => _security.CanAccessUser(_db, package.UserID);

    /// <summary>The space, or null when there is none; throws when the caller may not reach its owner.</summary>
    private PackagesEntity? ReadPackage(int packageId)
    {
        var package = FindPackage(packageId);
        if (package != null)
            _security.CheckUserAccess(_db, package.UserID);
        return package;
    }

    /// <summary>
    /// A plan is readable by whoever reaches its owner, and by the owners of the spaces built on it (a customer reads
    /// its reseller's plan through its space).
    /// </summary>
    private bool CanReadPlan(HostingPlansEntity plan)
    {
        if (_security.CanAccessUser(_db, plan.UserID))
            return true;
        var planId = plan.PlanID;
        var owners = _db.Packages.Where(p => p.PlanID == planId).Select(p => p.UserID)
            .Union(_db.Packages.Where(p => _db.PackageAddons.Any(a => a.PlanID == planId && a.PackageID == p.PackageID)).Select(p => p.UserID))
            .Distinct().ToList();
        return owners.Any(u => _security.CanAccessUser(_db, u));
    }

    private HostingPlansEntity? ReadPlan(int planId)
    {
        var plan = _db.HostingPlans.FirstOrDefault(p => p.PlanID == planId);
        if (plan != null && !CanReadPlan(plan))
            throw new UnauthorizedAccessException($"The signed-in user may not access hosting plan {planId}.");
        return plan;
    }

    #endregion

    #region Trees

    /// <summary>The user and every account below it in the owner tree.</summary>
    private List<int> UserTree(int userId) => Log.AuditLogController.UserTree(_db, userId).ToList();

    /// <summary>The space and every space nested below it (ParentPackageID).</summary>
    private List<int> NestedPackageIds(int packageId) => NestedPackageIds(_db, packageId);

    /// <summary>The space and every space nested below it (ParentPackageID); the domains of a space read it too.</summary>
    internal static List<int> NestedPackageIds(EnterpriseServerContext db, int packageId)
    {
        var result = new List<int> { packageId };
        var level = new List<int> { packageId };
        for (var depth = 0; level.Count > 0 && depth < 64; depth++)
        {
            var current = level;
            level = db.Packages.Where(p => p.ParentPackageID != null && current.Contains(p.ParentPackageID.Value)).Select(p => p.PackageID).ToList();
            level.RemoveAll(result.Contains);
            result.AddRange(level);
        }
        return result;
    }

    #endregion

    #region Mapping

    private Dictionary<int, string?> ServerNames(IEnumerable<int?> serverIds)
    {
        var ids = serverIds.Where(i => i.HasValue).Select(i => i!.Value).Distinct().ToList();
        return _db.Servers.Where(s => ids.Contains(s.ServerID)).ToDictionary(s => s.ServerID, s => s.ServerName);
    }

    private List<PackageInfo> ToPackageInfos(IEnumerable<PackagesEntity> packages)
    {
        var list = packages.ToList();
        var names = ServerNames(list.Select(p => p.ServerID));
        return list.Select(p => new PackageInfo
        {
            PackageId = p.PackageID,
            ParentPackageId = p.ParentPackageID,
            UserId = p.UserID,
            PackageName = p.PackageName,
            PackageComments = p.PackageComments,
            ServerId = p.ServerID ?? 0,
            ServerName = p.ServerID.HasValue && names.TryGetValue(p.ServerID.Value, out var n) ? n : null,
            PlanId = p.PlanID ?? 0,
            StatusId = p.StatusID,
            PurchaseDate = p.PurchaseDate ?? default,
            DefaultTopPackage = p.DefaultTopPackage,
            OverrideQuotas = p.OverrideQuotas,
            PackagesBandwidthUpdated = p.BandwidthUpdated,
        }).ToList();
    }

    private PackageInfo ToPackageInfo(PackagesEntity package) => ToPackageInfos(new[] { package })[0];

    private List<HostingPlanInfo> ToPlanInfos(IEnumerable<HostingPlansEntity> plans)
    {
        var list = plans.ToList();
        var ids = list.Select(p => p.PlanID).ToList();
        var counts = _db.Packages.Where(p => p.PlanID != null && ids.Contains(p.PlanID.Value))
            .GroupBy(p => p.PlanID!.Value).Select(g => new { g.Key, Count = g.Count() }).ToDictionary(g => g.Key, g => g.Count);
        var addonCounts = _db.PackageAddons.Where(a => ids.Contains(a.PlanID))
            .GroupBy(a => a.PlanID).Select(g => new { g.Key, Count = g.Select(a => a.PackageID).Distinct().Count() }).ToDictionary(g => g.Key, g => g.Count);
        var names = ServerNames(list.Select(p => p.ServerID));
        return list.Select(p => new HostingPlanInfo
        {
            PlanId = p.PlanID,
            UserId = p.UserID,
            PackageId = p.PackageID ?? 0,
            ServerId = p.ServerID ?? 0,
            ServerName = p.ServerID.HasValue && names.TryGetValue(p.ServerID.Value, out var n) ? n : null,
            PlanName = p.PlanName,
            PlanDescription = p.PlanDescription,
            Available = p.Available,
            IsAddon = p.IsAddon,
            AddonPlan = p.IsAddon,
            InheritableByReseller = p.InheritableByReseller,
            HideAddons = p.HideAddons,
            Hidden = p.Hidden,
            HiddenAddon = p.IsAddon && p.Hidden,
            SetupPrice = p.SetupPrice,
            RecurringPrice = p.RecurringPrice,
            RecurrenceUnit = p.RecurrenceUnit,
            RecurrenceLength = p.RecurrenceLength,
            PlanSetupFee = p.SetupPrice,
            PlanRecurringFee = p.RecurringPrice,
            LastModified = p.LastModified ?? default,
            PackagesNumber = (counts.TryGetValue(p.PlanID, out var c) ? c : 0) + (addonCounts.TryGetValue(p.PlanID, out var a) ? a : 0),
        }).ToList();
    }

    private static DataTable CountTable(int count) => ToTable("Total", new[] { new { Total = count } });

    private static string FullName(UsersEntity? user) =>
        user == null ? "" : $"{user.FirstName} {user.LastName}".Trim();

    #endregion
}
