/*
 * ASP.NET Core API controller that answers quota queries for packages and hosting plans, requiring
 * an authenticated user. Most actions pass their arguments straight to PackageQuotasService,
 * converting QuotaUi values to strings with ToStringValue where the service takes a quota name.
 * Two actions also call the Packages proxy from the base class: one to read a package's plan and
 * server, the other to read plan quota usage. Some actions return the service task directly
 * instead of awaiting it.
 */
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Package;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Server.Controllers.Packages;

/// <summary>
/// The template places the controller and action names in the URL, so GetQuota is served at
/// api/Packages/PackageQuotas/GetQuota, and every action accepts only POST.
/// </summary>
[Route("api/Packages/[controller]/[action]")]
[ApiController]
[Authorize]
public class PackageQuotasController : ControllerBaseExt, IPackageQuotasController
{
private readonly PackageQuotasService _packageQuotasService;

public PackageQuotasController(PackageQuotasService packageQuotasService, IProxyProvider proxies, AuthorizedUserProvider authorizedUser)
    : base(proxies, authorizedUser)
{
    _packageQuotasService = packageQuotasService;
}

[HttpPost]
public Task<QuotaValueInfoUi> GetQuota(int packageId, QuotaUi quota)
{
    // The service task is handed back unawaited, so the caller receives its result or exception as
    // is.
    var localQuota = _packageQuotasService.GetQuota(packageId, quota.ToStringValue());
    return localQuota;
}

[HttpPost]
public Task<List<DataSetQuotaGroupUi>> GetQuotas(int packageId, bool excludeOverridenQuotas)
{
    var result = _packageQuotasService.GetQuotas(packageId, excludeOverridenQuotas);
    return result;
}

[HttpPost]
public async Task<TablePagedDataUi<DataSetQuotaValueUi>> GetHostingPlanOffers(int packageId, int planId, int serverId, bool isO365Addon, int pageSize, int pageIndex, string searchInput, string searchColumn)
{
    var result = await _packageQuotasService.GetHostingPlanOffers(packageId, planId, serverId, isO365Addon, pageSize, pageIndex, searchInput, searchColumn);
    return result;
}

[HttpPost]
public async Task<List<DataSetQuotaGroupUi>> GetHostingPlanQuotasWithoutOffers(int packageId, int planId, int serverId)
{
    var result = await _packageQuotasService.GetHostingPlanQuotasWithoutOffers(packageId, planId, serverId);
    return result;
}

[HttpPost]
public async Task<TablePagedDataUi<DataSetQuotaValueUi>> GetPackageOffers(int packageId, bool isO365Addon, int pageSize, int pageIndex, string searchInput, string searchColumn)
{
    var result = await _packageQuotasService.GetPackageOffers(packageId, isO365Addon, pageSize, pageIndex, searchInput, searchColumn);
    return result;
}

[HttpPost]
public async Task<List<DataSetQuotaGroupUi>> GetPackageQuotasWithoutOffers(int packageId)
{
    var result = await _packageQuotasService.GetPackageQuotasWithoutOffers(packageId);
    return result;
}

[HttpPost]
public Task<List<DataSetQuotaGroupUi>> GetQuotasForEdit(int packageId)
{
    var result = _packageQuotasService.GetQuotasForEdit(packageId);
    return result;
}

[HttpPost]
public async Task<List<DataSetQuotaGroupUi>> GetHostingPlanQuotasByPackageId(int packageId)
{
    // Reads the package first so its PlanId and ServerId can be passed to the same service call
    // that GetHostingPlanQuotasForEdit makes with caller-supplied ids.
    var packageInfo = await Proxies.Packages.GetPackageAsync(packageId);
    var result = await _packageQuotasService.GetHostingPlanQuotasForEdit(packageId, packageInfo.PlanId, packageInfo.ServerId);
    return result;
}

[HttpPost]
public Task<List<DataSetQuotaGroupUi>> GetHostingPlanQuotasForEdit(int packageId, int planId, int serverId)
{
    var result = _packageQuotasService.GetHostingPlanQuotasForEdit(packageId, planId, serverId);
    return result;
}

[HttpPost]
public async Task<bool> PackageHasQuota(int packageId, QuotaUi quota)
{
    var quotaValue = quota.ToStringValue();
    var result = await _packageQuotasService.CheckQuota(packageId, quotaValue);
    return result;
}

[HttpPost]
public async Task<IDictionary<QuotaUi, bool>> PackageHasQuotas(int packageId, QuotaUi[] quotas)
{
    // Each check is awaited before the next starts, so checks run one after another. A QuotaUi
    // that appears twice in the array makes Dictionary.Add throw ArgumentException.
    Dictionary<QuotaUi, bool> result = [];
    foreach (var quota in quotas)
    {
        result.Add(quota, await _packageQuotasService.CheckQuota(packageId, quota.ToStringValue()));
    }

    return result;
}

[HttpPost]
public async Task<QuotaValueInfoUi> GetQuotaByName(int packageId, string quotaName)
{
    var result = await _packageQuotasService.GetQuota(packageId, quotaName);
    // Returns null unless the service's QuotaName matches the requested name exactly. The
    // comparison is case-sensitive and ordinal, so "Diskspace" does not match "DiskSpace".
    return result.QuotaName == quotaName ? result : null;
}

[HttpPost]
public async Task<HostingPlanQuotaUsageUi[]> GetHostingPlanQuotasUsages(int planId, int[] quotaIds)
{
    // Starts one usage query per quota id and lets them run concurrently. Task.WhenAll returns the
    // results in the same order as quotaIds.
    var results = await Task.WhenAll(quotaIds.Select(async quotaId =>
    {
        var quotaUsage = await Proxies.Packages.GetPlanQuotaUsageAsync(planId, quotaId);
        return quotaUsage;
    }));

    // Flattens each quota's usage rows into one array and drops rows whose Usages is zero or less.
    // The quota title is localized with null as the second argument.
    return results.SelectMany(x => x
            .Where(y => y.Usages > 0)
            .Select(y => new HostingPlanQuotaUsageUi()
            {
                PackageId = y.PackageId,
                PackageName = y.PackageName,
                Username = y.Username,
                QuotaName = _packageQuotasService.LocalizeQuotaTitle(y.QuotaName, null),
                Usages = y.Usages
            }))
        .ToArray();
    }
}
